using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /**
     * Este script controla cada coche rival, el jugador y la clasificación
     * 
     * teniendo los waypoints del circuito, el coche los busca y en su localización le ponen rumbo
     * 
     * también comprueba si alcanza el checkpoint y va completando vueltas
     * lo mismo con la clasificación. Indica la posición y el tiempo.
     * 
     * contiene el código de valores de velocidades, desgaste de ruedas, etc...
     * 
     * también controla colisiones con los powerups y se notifica cuando se coge uno
     * 
     * NOTA IMPORTANTE: se ha recurrido a optimizar el código eliminando referencias caras del mismo
     * 
     * por ello, hay partes de código copiadas y pegadas para evitar el uso de funciones muy costosas que derivan a lag.
     * 
     */


    public class CarAI : MonoBehaviour
    {

        /// <summary>
        /// Standings score is laps, then the next tracked waypoint, then distance to it.
        /// </summary>
        [Header("WAYPOINTS Y CLASIFICACION")]
        public GameObject contenedor_waypoints;
        public int vueltas;
        private int indice_waypoint = 0;
        public int puntosClasificacion;
        public bool llegoAMeta;

        [Header("FÍSICAS Y VELOCIDADES")]
        public Vector3 center_of_mass;
        public float velocidadMax = 100.0f;
        public float radio = 20.0f;
        public float max_torque = 2000f;
        public float max_steer = 15f;
        public float velocidad_freno = 100f;
        public WheelCollider[] m_WheelColliders;
        public float velocidad_actual;

        private bool enCircuito = true;

        // duración generica de los powerups
        private float tiempoPowerUpActivo = 10.0f;

        [Header("IDENTIFICACION")]
        public string nombre;
        public GameObject nombre3D;

        // Sensors
        public float sensorLength = 5f; // largo del ray
        public float frontSensorAngle = 30.0f;
        public float sidewaysSensorLenght = 5f;

        private Rigidbody m_Rigidbody;
        private float velocidadMaxEnJuego;
        private int elementos; // cantidad de elementos del waypoint

        /// <summary>
        /// Waypoint positions cached once so steering does not walk the transform children every
        /// step.
        /// </summary>
        private Vector3[] ruta_calculada; // contendrá los waypoints a alcanzar

        // variables para controlar el sector de frenado
        public bool inSector;

        private bool enAceite;
        private float tiempoAceite;

        private bool conPila;
        private float tiempoPila;

        private bool conBomba;
        private float tiempoBomba;

        [Header("SENSORES")]
        public Transform SensorFrontalCentral;
        public Transform SensorFrontalIzquierdo;
        public Transform SensorFrontalDerecho;
        /// <summary>
        /// Counts the sensor rays that hit something collidable this step; any hit replaces path
        /// steering with avoidance.
        /// </summary>
        private int flag = 0;

        /// <summary>
        /// Seconds at low speed before the car is moved back; set from the difficulty level.
        /// </summary>
        private float respawnWait; // tiempo que deja sin moverse si está bloqueado
        private float respawnCounter;

        // variables para gestionar los checkpoints
        [Header("CHECKPOINTS")]
        public GameObject[] checkpoints;
        private int numeroCheckpointAlcanzado;

        // powerups
        public float avoidSpeed = 20.0f;

        private bool conRuedas;
        private float tiempoRuedas;

        public GameObject gameController;
        public float tiempo_carrera;

        private int waypointSiguiente;
        private int nivel;
        public float dragNivel;
        public float dragFrenado;

        private string modoDeJuego;

        private GameController _gameController;

        [SerializeField] private LayerMask _layerMask;


        /// <summary>
        /// Starts kinematic through Iniciar; FixedUpdate releases it once the race is PLAYING.
        /// </summary>
        void Start()
        {
            // obtenemos el rigidBody y asignamos valores en los objetos cedidos por POOLING
            m_Rigidbody = GetComponent<Rigidbody>();

            // el centro de masas varía en función del coche. Definimos el de cada uno en su gameobject en Editor
            m_Rigidbody.centerOfMass = center_of_mass;

            // tomamos el modo de juego
            modoDeJuego = PlayerPrefs.GetString("modoDeJuego");

            _gameController = gameController.GetComponent<GameController>();

            // dificultad aplicada
            EstablecerDificultad();

            Iniciar();
        }

        // asociar une el objeto de los waypoints que ha asignado el GameController (el de la selección de nivel) al coche
        public void AsignarWaypoints()
        {

            // Must run after Start, because it reads _gameController, which Start assigns.
            contenedor_waypoints = _gameController.contenedor_waypoints;

            elementos = contenedor_waypoints.transform.childCount;

            // guardamos la ruta para saber sus posiciones sin tener que procesar con las ruedas
            // esto se hace para no sobrecargar el sistema en tiempo de ejecución
            GenerarRutaCalculada();
        }

        // dar valores en función de la dificultad
        private void EstablecerDificultad()
        {

            // An unknown or missing level keeps the Inspector speed and leaves nivel at 0, so
            // respawnWait becomes 4 s and the off-track cap becomes velocidadMax / 5.
            switch (PlayerPrefs.GetString("nivel"))
            {
                case "EASY":
                    velocidadMax = 100f;
                    nivel = 1;
                    dragNivel = 0.1f;
                    dragFrenado = dragNivel;
                    break;
                case "MEDIUM":
                    velocidadMax = 125f;
                    nivel = 2;
                    dragNivel = 0.05f;
                    dragFrenado = 0.3f;
                    break;
                case "HARD":
                    velocidadMax = 150f;
                    nivel = 3;
                    dragNivel = 0f;
                    dragFrenado = 0.5f;
                    break;
                default:
                    break;
            }

            m_Rigidbody.drag = dragNivel;

            // Random spread so rivals differ, for example MEDIUM 125 gives between 115 and 145
            // km/h.
            velocidadMax = velocidadMax + Random.Range(-10f, 20f);

            // EASY waits 3 s before respawning and HARD waits 1 s.
            respawnWait = 4 - nivel;
        }//EstablecerDificultad


        // iniciar o reiniciar valores del coche
        public void Iniciar()
        {

            enCircuito = true;
            conPila = false;
            conRuedas = false;

            velocidadMaxEnJuego = velocidadMax;

            waypointSiguiente = 0;
            indice_waypoint = 0;
            vueltas = 1;

            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
            // Holds the car still until FixedUpdate sees the PLAYING status.
            m_Rigidbody.isKinematic = true;
            respawnCounter = 0f;

            numeroCheckpointAlcanzado = 0;

            llegoAMeta = false;

            tiempo_carrera = 0;

            // hay que cambiar el array en cada reset para obtener los gameobjects sin nulls
            // porque el array es obtenido durante el start
            checkpoints = new GameObject[_gameController.checkpoints.Length];
            // Shares the GameController array rather than a copy, so the new array on the line
            // above is discarded.
            checkpoints = _gameController.checkpoints;

        }//Iniciar



        // Función que almacena nuestros waypoints en un array para evitar lag 
        // ya que si sólo localizamos el objeto y sus childs, el sistema consume recursos 
        // que no son eficientes para juegos en plataformas móviles
        private void GenerarRutaCalculada()
        {

            ruta_calculada = new Vector3[elementos];

            for (int i = 0; i < contenedor_waypoints.transform.childCount; i++)
            {
                ruta_calculada[i] = contenedor_waypoints.transform.GetChild(i).position;
            }

        }//GenerarRutaCalculada



        private void FixedUpdate()
        {
            // Finished cars stop being driven, and their lap time stops counting.
            if (_gameController.status == "PLAYING" && !llegoAMeta)
            {
                if (m_Rigidbody.isKinematic)
                {
                    m_Rigidbody.isKinematic = false;
                }

                GestionarConduccionAutomatica();
            }
        }


        // comprobar si las ruedas salen de la pista
        // en estos casos, se sale de la pista y reduce la velocidad
        private void ComprobarSalidaDePista()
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
                // Off-track cap: EASY 100 / 4 = 25 km/h, HARD 150 / 2 = 75 km/h.
                velocidadMaxEnJuego = velocidadMax / (5 - nivel); // velocidad en función del nivel

                if (enCircuito)
                {
                    // The speed is cut only on the step the car leaves the track; after that the
                    // cap in Mover holds it down.
                    m_Rigidbody.velocity = (velocidadMaxEnJuego / 3.6f) * m_Rigidbody.velocity.normalized; // km/h a m/s
                    enCircuito = false;
                }
            }
            else
            {
                if (!enCircuito)
                {
                    if (conPila)
                    {
                        // Restores the battery boost if it is still running when the car returns
                        // to the track.
                        velocidadMaxEnJuego = velocidadMax + 30f; // aumenta esa velocidad
                    }
                    else
                    {
                        velocidadMaxEnJuego = velocidadMax; // vuelve a la velocidad máxima anterior
                    }

                    enCircuito = true;

                }//if

            }//else

        }//ComprobarSalidaDePista



        private void Girar()
        {

            // Uses the car's own height so the slope to the waypoint does not affect the steering.
            Vector3 relativeVector = transform.InverseTransformPoint(new Vector3(ruta_calculada[indice_waypoint].x,
            transform.position.y, ruta_calculada[indice_waypoint].z));

            // relativeVector.x / magnitude goes from -1 to 1; a waypoint directly to the right
            // gives the full max_steer of 15.
            float endSteerAngle = max_steer * (relativeVector.x / relativeVector.magnitude);

            m_WheelColliders[0].steerAngle = endSteerAngle;
            m_WheelColliders[1].steerAngle = endSteerAngle;

            // si estoy a punto de llegar a mi destino, cambiar por el siguiente
            if (relativeVector.magnitude <= radio) // cuanto más radio, más largo es el tragado de los puntos de waypoint
            {

                indice_waypoint++;

                // Wraps back to the first waypoint, so the route loops every lap.
                if (indice_waypoint >= elementos)
                {
                    indice_waypoint = 0;
                }

            }//if

        }//Girar



        private void Mover()
        {

            // Converts m/s to km/h, for example 25 m/s becomes 90 km/h.
            velocidad_actual = m_Rigidbody.velocity.magnitude * 3.6f; // para usarse desde otra clase, al estar oculto en el inspector el rigidbody

            // si la velocidad del coche es inferior a la máxima (en func del terreno), puede seguir acelerando
            if (velocidad_actual <= velocidadMaxEnJuego && !inSector)
            {
                m_WheelColliders[2].motorTorque = max_torque;
                m_WheelColliders[3].motorTorque = max_torque;

                m_WheelColliders[2].brakeTorque = 0f;
                m_WheelColliders[3].brakeTorque = 0f;
            }
            else
            {
                if (!inSector)
                {
                    m_WheelColliders[2].motorTorque = 0f;
                    m_WheelColliders[3].motorTorque = 0f;

                    // si no frenamos, seguiría aumentando la velocidad
                    m_WheelColliders[2].brakeTorque = velocidad_freno;
                    m_WheelColliders[3].brakeTorque = velocidad_freno;
                }

            }//else
        }


        /// <summary>
        /// Order matters: Sensors runs after Girar and Mover, so avoidance steering and obstacle
        /// braking override them within the same step.
        /// </summary>
        private void GestionarConduccionAutomatica()
        {
            Girar();
            Mover();
            ComprobarFinPowerUps();
            Sensors();
            Respawn();
            ComprobarSalidaDePista();
            CalcularPuntosClasificacion();

            tiempo_carrera += Time.deltaTime;

        }//GestionarConduccionAutomatica


        private void CalcularPuntosClasificacion()
        {

            // waypointSiguiente must be a valid child index; ComprobarWaypoint wraps it to 0 after
            // the last one.
            Vector3 waypoint = contenedor_waypoints.transform.GetChild(waypointSiguiente).position;

            // distancia entre el coche y el siguiente waypoint
            float distancia = Vector3.Distance(transform.position, waypoint);

            // Example: lap 2, next waypoint 5, 50 m away gives 200000 + 5000 + 150 = 205150. Past
            // 200 m the distance term goes negative.
            puntosClasificacion = (vueltas * 100000) + (waypointSiguiente * 1000) + (200 - (int)distancia);


        }//CalcularPuntosClasificacion



        private void ComprobarFinPowerUps()
        {

            if (enAceite && Time.time > tiempoAceite + tiempoPowerUpActivo)
            {
                enAceite = false;
                m_Rigidbody.drag = dragNivel;
                m_Rigidbody.angularDrag = 1f;
                // Restores the torque that the oil pickup raised to 2500.
                max_torque = 2000f; // valor que devuelve el powerUp a su condición antigua
            }


            if (conPila && Time.time > tiempoPila + tiempoPowerUpActivo)
            {

                conPila = false;
                velocidadMaxEnJuego = velocidadMax;

            }

            if (conBomba && Time.time > tiempoBomba + tiempoPowerUpActivo)
            {

                conBomba = false;
                m_Rigidbody.drag = dragNivel;

            }

            if (conRuedas && Time.time > tiempoRuedas + tiempoPowerUpActivo)
            {

                conRuedas = false;

            }
        }//ComprobarFinPowerUps


        private void ComprobarVueltaCompletada(GameObject checkpointAlcanzado)
        {

            // si el checkpoint alcanzado es igual al que tengo marcado como necesario en mi array, pasa al siguiente
            if (checkpoints[numeroCheckpointAlcanzado] == checkpointAlcanzado)
            {

                numeroCheckpointAlcanzado++;

                // A lap counts only after every checkpoint is passed in array order; any
                // checkpoint out of order is ignored.
                if (numeroCheckpointAlcanzado == checkpoints.Length)
                {

                    vueltas++;

                    // vueltas starts at 1, so the finish comes after NumeroVueltas complete laps.
                    if (vueltas == GameManager.NumeroVueltas + 1) // llega a meta
                    {
                        llegoAMeta = true;
                        // Ya no se conduce: sin motor, no sigue acelerando tras la meta.
                        m_WheelColliders[2].motorTorque = 0f;
                        m_WheelColliders[3].motorTorque = 0f;
                        CalcularPuntosClasificacion();

                        // a la clasificación metemos el objeto cuando llegue aquí
                        for (int i = 0; i < 4; i++)
                        {
                            // Takes the first free of the four standings slots, so slots follow
                            // the finishing order.
                            if (_gameController.clasificacion[i] == null)
                            {
                                _gameController.clasificacion[i] = this.gameObject;
                                _gameController.tiemposCarrera[i] = tiempo_carrera;
                                break;
                            }
                        }

                    }

                    numeroCheckpointAlcanzado = 0; // se reinicia el número de los checkpoints
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Every trigger goes through all three checks; each one filters by object or tag
            // itself.
            ComprobarVueltaCompletada(other.gameObject);
            ComprobarPowerUps(other);
            ComprobarWaypoint(other);
        }//CarAI_OnTriggerEnter

        private void ComprobarWaypoint(Collider waypointCollider)
        {

            // para que la clasificación se gestione bien, hay varios waypoints para ir guardando el punto siguiente
            if (waypointCollider.CompareTag("waypointplayer"))
            {

                WaypointPlayer wp = waypointCollider.GetComponent<WaypointPlayer>();

                // si el waypoint que ha pasado es el último, se reinicia
                if (wp.esUltimo)
                {
                    waypointSiguiente = 0;
                }
                else
                {
                    // The wheel trigger numbering is separate from ruta_calculada; it only feeds
                    // the standings score.
                    waypointSiguiente = wp.numeroWayPoint + 1; // +1 para indicar el siguiente punto
                }

            }

        }//ComprobarWaypoint

        private void ComprobarPowerUps(Collider other)
        {

            //avisamos a los powerUps 
            GestionarPowerUp pu = other.GetComponent<GestionarPowerUp>();

            switch (other.tag)
            {

                case "pila":

                    conPila = true;
                    tiempoPila = Time.time;
                    velocidadMaxEnJuego = velocidadMax + 30f;
                    pu.Alcanzar(false);
                    break;

                case "rayo":

                    // efecto hiperactivado
                    m_Rigidbody.AddForce(transform.forward * 10, ForceMode.Impulse);
                    pu.Alcanzar(false);
                    break;

                case "aceite":

                    enAceite = true;
                    tiempoAceite = Time.time;
                    m_Rigidbody.drag = 0f;
                    // Angular drag by level: 0, 0.5 or 1; any other level gets 1.
                    m_Rigidbody.angularDrag = (nivel == 1 ? 0f : (nivel == 2 ? 0.5f : 1f));
                    max_torque = 2500f;
                    pu.Alcanzar(false);
                    break;

                case "bomba":

                    conBomba = true;
                    tiempoBomba = Time.time;
                    // Drag by level: 0.5, 0.3 or 0; any other level gets 0.
                    m_Rigidbody.drag = (nivel == 1 ? 0.5f : (nivel == 2 ? 0.3f : 0f));
                    pu.Alcanzar(false);
                    break;

                case "ruedas":

                    conRuedas = true;
                    tiempoRuedas = Time.time;
                    pu.Alcanzar(false);
                    break;

                case "moneda":

                    // la monedas desaparecen al ser cogidas
                    pu.Alcanzar(false); //para la doble recompensa que no se ejecuta para los rivales

                    break;

            }//switch

        }//ComprobarPowerUps

        // comprueba si lo que ha detectado el rayo en los sensores es un elemento colsionable
        public bool EsElementoColisionable(RaycastHit hit)
        {

            // es más eficiente comparar etiquetas
            if (hit.collider.CompareTag("nofrenar") || hit.collider.CompareTag("moneda") || hit.collider.CompareTag("pila") ||
            hit.collider.CompareTag("checkpoint") || hit.collider.CompareTag("ruedas") || hit.collider.CompareTag("waypointplayer") ||
            hit.collider.CompareTag("rayo") || hit.collider.CompareTag("circuito"))
                return false;

            // Anything without one of these tags counts as an obstacle, including other cars and
            // untagged objects.
            return true;
        }


        public void Sensors()
        {

            flag = 0;

            float sensitivity = 0;

            RaycastHit frontHit;

            // direcciones desde donde se detectan colisiones
            Vector3 frontRightSensorPos = Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward;
            Vector3 frontLeftSensorPos = Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward;

            // front sensor for accelerate and brake
            if (
                    Physics.Raycast(SensorFrontalCentral.position, transform.forward, out frontHit, sensorLength)
                )
            {

                // A hit on a non-collidable object leaves the brake values that Mover set.
                if (EsElementoColisionable(frontHit))
                {

                    flag++;

                    // frenar los frenos traseros...
                    m_WheelColliders[2].brakeTorque = velocidad_freno;
                    m_WheelColliders[3].brakeTorque = velocidad_freno;
                }
            }
            else
            {
                // Releases the brake that Mover may have set above the speed cap, even on this
                // step.
                m_WheelColliders[2].brakeTorque = 0f;
                m_WheelColliders[3].brakeTorque = 0f;
            }


            // front right sensor
            if (
                    Physics.Raycast(SensorFrontalDerecho.position, transform.forward, out frontHit, sensorLength)
                )
            {

                if (EsElementoColisionable(frontHit))
                {

                    flag++;

                    // Negative sensitivity steers left, away from an obstacle on the right; the
                    // straight ray weighs 1 and the angled ray 0.5.
                    sensitivity -= 1.0f;
                }//if

            }
            else if (
                        Physics.Raycast(SensorFrontalDerecho.position, frontRightSensorPos, out frontHit, sensorLength)
                    )
            {

                if (EsElementoColisionable(frontHit))
                {

                    flag++;

                    sensitivity -= 0.5f;
                }//if
            }


            // front left sensor
            if (
                    Physics.Raycast(SensorFrontalIzquierdo.position, transform.forward, out frontHit, sensorLength)
                )
            {
                if (EsElementoColisionable(frontHit))
                {

                    flag++;

                    sensitivity += 1.0f;
                }//if

            }
            else if (
                    Physics.Raycast(SensorFrontalIzquierdo.position, frontLeftSensorPos, out frontHit, sensorLength)
                )
            {
                if (EsElementoColisionable(frontHit))
                {

                    flag++;

                    sensitivity += 0.5f;
                }
            }


            // front right sensor to side avoidance
            if (
                    Physics.Raycast(SensorFrontalDerecho.position, transform.right, out frontHit, sidewaysSensorLenght)
                    && EsElementoColisionable(frontHit)
                )
            {

                flag++;

                // Side rays add a smaller ±0.25 correction; the total stays within ±1.25.
                sensitivity -= 0.25f;
            }


            // front left sensor to side avoidance
            if (
                    Physics.Raycast(SensorFrontalIzquierdo.position, -transform.right, out frontHit, sidewaysSensorLenght)
                    && EsElementoColisionable(frontHit)
                )
            {

                flag++;

                sensitivity += 0.25f;
            }


            if (flag != 0)
            {
                // gire para esquivar
                AvoidSteer(sensitivity);
            }

        }//Sensors


        private void AvoidSteer(float sensitivity)
        {
            // avoidSpeed is used as an angle gain: with 20 and full sensitivity 1.25 the wheels
            // turn 25 degrees.
            m_WheelColliders[0].steerAngle = avoidSpeed * sensitivity;
            m_WheelColliders[1].steerAngle = avoidSpeed * sensitivity;
        }

        //Si el coche rival se bloquea, en el respawn cambiará su posición a la última que pasó por algún waypoint
        private void Respawn()
        {

            // 2 m/s is about 7 km/h.
            if (m_Rigidbody.velocity.magnitude < 2f)
            {

                respawnCounter += Time.deltaTime;

                if (respawnCounter >= respawnWait)
                {
                    Vector3 pos;

                    // Sends the car back to the waypoint before its current target, wrapping to
                    // the last one.
                    if (indice_waypoint == 0)
                    {
                        pos = ruta_calculada[ruta_calculada.Length - 1];
                    }
                    else
                    {
                        pos = ruta_calculada[indice_waypoint - 1];
                    }

                    transform.position = pos;

                    respawnCounter = 0; //reinicia el contador
                }
            }
            else
            {
                // Solo cuenta el tiempo parado seguido: si vuelve a moverse, no está bloqueado.
                respawnCounter = 0;
            }
        }

    }//CarAI
}
