using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class BrakeSectorAI : MonoBehaviour
    {

        public float maxBreakTorque;
        public float minCarSpeed;

        // mientras está dentro del sector de frenado
        void OnTriggerStay(Collider other)
        {

            // Looked up before the tag check, so other colliders pay for the lookup too.
            CarAI carAI = other.GetComponent<CarAI>();

            // obtenemos los elementos que se van a modificar
            Rigidbody rigidBody = other.GetComponent<Rigidbody>();

            // sólo actuamos en los coches IA
            if (other.CompareTag("AI"))
            {
                // Speed in km/h, written by CarAI.Mover on each physics step.
                float velocidad_actual = carAI.velocidad_actual;

                // sólo si la velocidad es mayor que la velocidad de control, los frenamos
                if (velocidad_actual >= minCarSpeed)
                {
                    // indicamos que están en el sector
                    carAI.inSector = true;

                    // damos el valor del drag de frenado de cada coche
                    rigidBody.drag = carAI.dragFrenado;

                    // frenar los frenos traseros...
                    carAI.m_WheelColliders[2].brakeTorque = maxBreakTorque;
                    // Indexes 2 and 3 are the rear, driven wheels, the same ones CarAI drives.
                    carAI.m_WheelColliders[3].brakeTorque = maxBreakTorque;
                    carAI.m_WheelColliders[2].motorTorque = 0f;
                    carAI.m_WheelColliders[3].motorTorque = 0f;
                }
                else
                {
                    // indicamos que no están en el sector
                    carAI.inSector = false;

                    // damos el valor del drag del nivel de cada coche
                    rigidBody.drag = carAI.dragNivel;


                    // Below minCarSpeed the brakes are released so the car can pick up speed again
                    // inside the sector.
                    carAI.m_WheelColliders[2].brakeTorque = 0f;
                    carAI.m_WheelColliders[3].brakeTorque = 0f;
                }

            }
        }//OnTriggerStay()		

         // en el sector de frenado, OnTriggerExit se llama al salir de él
        void OnTriggerExit(Collider other)
        {

            // obtenemos los elementos que se van a modificar
            Rigidbody rigidBody = other.GetComponent<Rigidbody>();
            CarAI carAI = other.GetComponent<CarAI>();

            // sólo actuamos en los coches IA
            if (other.CompareTag("AI"))
            {
                // damos el valor del drag del nivel de cada coche
                rigidBody.drag = carAI.dragNivel;
                // Clearing the flag hands rear torque control back to CarAI.Mover.
                carAI.inSector = false;

                // soltar los frenos traseros
                carAI.m_WheelColliders[2].brakeTorque = 0f;
                carAI.m_WheelColliders[3].brakeTorque = 0f;
            }

        }//OnTriggerExit()

    }//BrakeSectorAI
}
