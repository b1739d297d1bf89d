using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.Vehicles.Car
{

    /**
     * este script controla las físicas del coche
     * entre ellas: velocidad máxima en función de cada terreno,
     * aceleración, desaceleración, freno, powerups,
     * si me he salido de la pista, reducir la velocidad del coche, etc...
     */


    [RequireComponent(typeof(WaypointPlayer))]
    public class CarController : MonoBehaviour
    {

        [SerializeField] private float m_MaximumSteerAngle;
        [SerializeField] private float m_FullTorqueOverAllWheels;
        [SerializeField] private float m_BrakeTorque;


        // contendrá un array de cuatro WheelColliders para controlar la fuerza de cada rueda
        [SerializeField] private WheelCollider[] m_WheelColliders = new WheelCollider[4];
        // no se usa a menos que controles manualmente la inversion desde el script
        [SerializeField] private float m_TopBackSpeed = -30;

        // COCHE
        public float velocidadMax = 100f; //en km
        public float AntiRoll = 20000.0f;

        private Vector3 m_Prevpos, m_Pos;	// se usa para el control visual de la posición del coche y comprobar si se mueve
        private float m_SteerAngle;			// guarda el ángulo de giro
        private Rigidbody m_Rigidbody;		// controla su gravedad y su comportamiento en el motor de físicas
        private bool enCircuito = true;		 // variable para reducir la velocidad cuando el coche se sale del circuito
        private AudioSource _efectoSonido;
        private ParticleSystem _particulasNitro;
        public Transform centroDeGravedad;
        public int[] gearRatio; // para calcular la velocidad del coche
        private int currentGear;
        public float tiempoPowerUpActivo = 10.0f; // duracion generica de los powerups



        private float velocidadMaxEnJuego; // velocidad máxima a la que puede ir el coche en cada superfice / movimiento


        // coordenadas para derrapes
        private float myForwardFriction;
        private float mySidewayFriction;
        private float slipSidewayFriction;
        private float slipForwardFriction;

        // power ups
        private bool enAceite;
        private float tiempoAceite;
        private float torqueInicial; // fuerza del coche antes del aceite
        private bool conPila;
        private float tiempoPila;
        private bool conBomba;
        private float tiempoBomba;
        private bool conRuedas;
        private float tiempoRuedas;

        // texto
        public Text txt_monedas;
        private int monedas;

        // nitros
        private int nitros;
        public Text txtNitros;// texto del panel
        public GameObject efectoNitro; // ParticleSystem


        public AudioSource sonidoNitro;

        // configurar en el editor
        public int nivel;

        // información del coche
        public bool Skidding { get; private set; }
        public float BrakeInput { get; private set; }
        public float CurrentSteerAngle { get { return m_SteerAngle; } }
        /// <summary>
        /// m/s to miles per hour.
        /// </summary>
        public float CurrentSpeed { get { return m_Rigidbody.velocity.magnitude * 2.2369363f; } }
        public float Revs { get; private set; }
        public float AccelInput { get; private set; }


        // INICIO
        private void Start()
        {

            // obtenemos los componentes del objeto
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Rigidbody.centerOfMass = centroDeGravedad.localPosition;
            torqueInicial = m_FullTorqueOverAllWheels;

            _efectoSonido = GetComponent<AudioSource>();
            _particulasNitro = efectoNitro.GetComponent<ParticleSystem>();

        }//Start

        public void IncrementarYGuardarMonedas(int cuantas)
        {
            monedas += cuantas;
            ActualizarMonedas();
            // Adds the whole run total to the saved coins, not only cuantas.
            PlayerPrefs.SetInt("monedas", PlayerPrefs.GetInt("monedas") + monedas);
        }

        public void Iniciar()
        {

            enCircuito = true;
            conPila = false;
            conRuedas = false;

            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
            m_Rigidbody.isKinematic = true;

            monedas = 0;
            ActualizarMonedas();

            _efectoSonido.pitch = 1f;

            // Nitro charges per race: 3 at level 1 and 1 at level 3.
            nitros = 4 - nivel;
            // A missing "maxSpeed" key gives 0, which leaves the car with no drive torque.
            velocidadMax = PlayerPrefs.GetInt("maxSpeed");
            velocidadMaxEnJuego = velocidadMax;
            MostrarNitros();

        }//Iniciar

        private void MostrarNitros()
        {

            txtNitros.text = nitros.ToString();

        }//MostrarNitros

        public void DetenerCoche()
        {
            m_Rigidbody.isKinematic = true;
        }//DetenerCoche


        // monedas
        // cada vez que coges una moneda, llama a esta función
        private void ActualizarMonedas()
        {

            // usa el mismo texto para cada coche en el nivel
            txt_monedas.text = monedas.ToString();

        }//ActualizarMonedas

        // comprobar si las ruedas salen de la pista
        // en estos casos, se sale de la pista y reduce la velocidad
        private void ComprobarTerreno()
        {

            bool fueraDePista = false;

            if (!conRuedas)
            {
                // comprobar si las ruedas salen del circuito
                for (int i = 0; i < 4; i++)
                {
                    WheelHit hit;

                    if (m_WheelColliders[i].GetGroundHit(out hit))
                    {
                        if (hit.collider.CompareTag("fuera_circuito"))
                        {
                            fueraDePista = true;
                            break;
                        }
                    }

                }//for

            }//if

            if (fueraDePista)
            {
                // Off-track cap: at level 1, 100 km/h becomes 50.
                velocidadMaxEnJuego = velocidadMax / (nivel + 1); // velocidad en func del nivel

                if (enCircuito)
                {
                    m_Rigidbody.velocity = (velocidadMaxEnJuego / 3.6f) * m_Rigidbody.velocity.normalized; // kmh to ms
                    enCircuito = false;
                }

            }//if
            else
            {
                if (!enCircuito)
                {

                    if (conPila)
                    {
                        // Restores the battery boost (+30, as the pickup gives) if it is still
                        // running when the car returns to the track.
                        velocidadMaxEnJuego = velocidadMax + 30f;
                    }
                    else
                    {
                        velocidadMaxEnJuego = velocidadMax;
                    }

                    enCircuito = true;

                }//if

            }//else

        }//ComprobarTerreno


        // conducción controlada por el jugador
        public void GestionarConduccionManual(float steering, float accel)
        {


            // CONTROL DE VELOCIDAD
            float velocidad = m_Rigidbody.velocity.magnitude * 3.6f;


            // CONTROL DE GIROS
            m_WheelColliders[0].steerAngle = steering * m_MaximumSteerAngle;
            m_WheelColliders[1].steerAngle = steering * m_MaximumSteerAngle;

            // si la velocidad del coche es inferior a la máxima (en func del terreno), puede seguir acelerando
            if (velocidad <= velocidadMaxEnJuego)
            {

                m_WheelColliders[2].motorTorque = m_FullTorqueOverAllWheels * accel;
                m_WheelColliders[3].motorTorque = m_FullTorqueOverAllWheels * accel;
                m_WheelColliders[2].brakeTorque = 0f;
                m_WheelColliders[3].brakeTorque = 0f;


            }
            else
            {
                // si superamos la velocidad, se quedan sin motor y frena
                m_WheelColliders[2].motorTorque = 0f;
                m_WheelColliders[3].motorTorque = 0f;

                // si no frenamos, seguiría aumentando la velocidad
                m_WheelColliders[2].brakeTorque = m_BrakeTorque;
                m_WheelColliders[3].brakeTorque = m_BrakeTorque;
            }

            ComprobarTerreno();
            ComprobarFinPowerUps();
            SonidoMotor();


        }//GestionarConduccionManual


        // reset power ups
        private void ComprobarFinPowerUps()
        {

            if (enAceite && Time.time > tiempoAceite + tiempoPowerUpActivo)
            {
                enAceite = false;
                // Resets to a fixed drag of 0.1 rather than a value chosen by level.
                m_Rigidbody.drag = 0.1f;
                m_Rigidbody.angularDrag = 1f;
                m_FullTorqueOverAllWheels = torqueInicial; // valor que devuelve el powerUp a su condición antigua
            }


            if (conPila && Time.time > tiempoPila + tiempoPowerUpActivo)
            {

                conPila = false;
                velocidadMaxEnJuego = velocidadMax;

            }

            if (conBomba && Time.time > tiempoBomba + tiempoPowerUpActivo)
            {

                conBomba = false;
                m_Rigidbody.drag = 0.1f;

            }

            if (conRuedas && Time.time > tiempoRuedas + tiempoPowerUpActivo)
            {

                conRuedas = false;

            }

        }//ComprobarFinPowerUps


        private void SonidoMotor()
        {

            float minSpeed;
            float maxSpeed;

            // calcular el sonido en función de la velocidad de la engine del coche
            float speed = m_Rigidbody.velocity.magnitude * 3.6f;

            int i = 0;

            for (; i < gearRatio.Length; i++)
            {
                // Takes the first gear whose top speed reaches the current speed.
                if (gearRatio[i] >= speed)
                {
                    currentGear = i;
                    break;
                }

            }
            // Por encima de la última marcha se queda en ella.
            if (i == gearRatio.Length)
            {
                i--;
            }

            if (i == 0)
            {
                minSpeed = 0;
            }
            else
            {
                minSpeed = gearRatio[i - 1];
            }

            // Clamps to index 4: at most five gears are used.
            if (i > 4)
            {
                i = 4;
            }

            maxSpeed = gearRatio[i];

            // Example: gear range 40 to 80 at 60 km/h gives pitch 2.
            float pitch = ((speed - minSpeed) / (maxSpeed - minSpeed)) * 2f + 1f; // de 1 a 3

            _efectoSonido.pitch = pitch;

        }//SonidoMotor

        public void AplicarNitro()
        {

            if (nitros > 0)
            {

                nitros--;

                sonidoNitro.Play();
                _particulasNitro.Play();

                // Impulse ignores mass, so heavier cars gain less speed.
                m_Rigidbody.AddForce(transform.forward * 20, ForceMode.Impulse);
                MostrarNitros();

            }//if

        }//AplicarNitro

        // al entrar en contacto con un powerup
        private void OnTriggerEnter(Collider other)
        {

            //avisamos a los powerUps 
            GestionarPowerUp pu = other.GetComponent<GestionarPowerUp>();

            switch (other.tag)
            {

                case "pila":

                    conPila = true;
                    tiempoPila = Time.time;
                    velocidadMaxEnJuego = velocidadMax + 30f;
                    pu.Alcanzar(true);
                    break;

                case "rayo":

                    nitros++; // aumentar el nitro
                    MostrarNitros();
                    pu.Alcanzar(true);
                    // Only rayo is destroyed here; the other pickups rely on Alcanzar.
                    Destroy(other.gameObject);
                    break;

                case "aceite":

                    enAceite = true;
                    tiempoAceite = Time.time;
                    m_Rigidbody.drag = 0f;
                    m_Rigidbody.angularDrag = 0f;
                    m_FullTorqueOverAllWheels = 2500f;
                    pu.Alcanzar(true);
                    break;

                case "bomba":

                    conBomba = true;
                    tiempoBomba = Time.time;
                    m_Rigidbody.drag = 0.5f;
                    pu.Alcanzar(true);
                    break;

                case "ruedas":

                    conRuedas = true;
                    tiempoRuedas = Time.time;
                    pu.Alcanzar(true);
                    break;

                case "moneda":

                    // la monedas desaparecen al ser cogidas
                    monedas += 100;
                    ActualizarMonedas();
                    pu.Alcanzar(true);
                    break;

            }//switch

        }//PowerUps

    }//CarController
}
