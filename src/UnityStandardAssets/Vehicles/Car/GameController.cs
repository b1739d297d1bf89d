using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.Generic;

namespace UnityStandardAssets.Vehicles.Car{

	[RequireComponent(typeof (CarController))]
	public class GameController : MonoBehaviour {

		//Variables de GameController
		private CarController m_Car;
		public Camera camara;

		//Variables del HUD
		[Header("HUD")]
		public Text txt_velocidad;
		public Text txt_vueltas;
		public Text txt_tiempo;
		public Text txt_tiempo_vuelta;
		public Text txt_posicion;
		public GameObject mandos;
		public GameObject hud;
		public Image[] imagenesCountdown;
		private float tiempo_carrera;
		private float tiempo_vuelta;
		private float tiempo_atras;
		private float tiempo_countdown;
		private int countdown;

		//Variables de power ups
		[Header("POWERUPS")]
		public GameObject[] powerUpsBuenos;
		public GameObject[] powerUpsMalos;
		private GameObject[] powerUps;
		private float tiempo_powerup;
		private int nivel;
		private GameObject pistas;
		private Transform[] posiciones;
		public GameObject[] coches;
		private float tiempoEntrePowerUps;
		public GameObject objMoneda;

		//Variable de Checkpoints
		[Header("CHECKPOINTS")]
		public GameObject[] checkpoints;
		private int numeroCheckpointAlcanzado;

		//Variables de aleatorización de objetos
		private int[] numPowerUp;
		private Vector3[] posPowerUp;
		private int indicePowerUp;
		private Quaternion[] oriPowerUp;

		//Variables de sonidos
		[Header("SONIDOS")]
		public AudioSource beepCorto;
		public AudioSource beepLargo;
		public AudioSource cancion_final;
		public AudioSource cancion_pausa;
		public AudioSource click;

		//Variables de waypoints y clasificacion
		[Header("WAYPOINTS Y CLASIFICACION")]
		public GameObject contenedor_waypoints;
		public int vueltas;
		public int waypointSiguiente;
		public int puntosClasificacion;
		public GameObject[] clasificacion;
		public float[] tiemposCarrera;
		public  List<GameObject> cochesQueFaltan;

		//Variables de textos para carga de escenas
		public Text textoProgresoPausa;
		public Text textoProgresoClasificacion;
		public Text textoProgresoTimeAttack;
		public Text textoProgresoPausaCampeonato;
		public Text textoProgresoContinueChampionship;

		//Variables para el desbloqueo de circuitos en el campeonato
		public int numeroCircuitoQueAbre;
		private int monedasAGenerar = 50;
		Vector3 posicionInicialTextoPosicion;

		// Variables relativas al estado del juego
		public string status;
		private bool llegoAMeta;

		// Variables de identificacion
		[Header("IDENTIFICACION")]
		public string nombre;
		public GameObject nombre3D;

		// Paneles de clasificaicon y pausa
		[Header("PANELES DE PAUSA Y CLASIFICACION")]
		public GameObject panelClasificacion;
		public GameObject panelPausa;
		public GameObject panelPausaCampeonato;
		public GameObject panelTimeAttackRecord;
		public GameObject panelTimeAttackTime;
		private Vector3[] velocidades;
		private string oldStatus;
		private int monedasPorClasificacion;

		//Variables de control de sonido
		private AudioSource motor;
		AsyncOperation load;
		bool haySonido = false;
		public Light luz;
		public GameObject luces;

		//Variables para obtener registro en carreras clasificatorias y time atack
		private float recordVuelta;
		private float recordCircuito;
		private int numeroCircuitoActual;

		//Variables de gestion de vehiculo de jugador y circuitos
		[Header("CIRCUITOS")]
		public GameObject[] circuitos;
		public GameObject[] vehiculos;
		private string modoDeJuego;
		private GameObject circuito;

		//Variables de utilidades
		public GameObject botonMenuClasificacion;
		public GameObject botonSiguienteClasificacion;
		public GameObject botonReiniciarClasificacion;
		private Rigidbody _rigidBody;

		// * * * * * * * It's the "Constructor"...it handles how somethings it's set at the beginnnig" * * * * *  * * * * *  * * * *//

		private void Start()
		{	
			// IMPORTANTE: El orden en las llamadas a estos métodos es importante, no cambiar el orden de las llamadas

			// Instanciamos el circuito que toque
			InstanciarCircuito();

			// Instanciamos el vehiculo con el que jugará el jugador
			InstanciarVehiculoJugador();

			// Establecemos y ajustamos el juego en función del modo de juego que haya seleccionado el usuario desde el menú
			EstablecerModoDeJuego();

			// Establecemos y ajustamos el juego en función de la calidad seleccionada por el usuario desde el menú
			ConfigurarCalidad();

			// Hacemos visibles los controles de la pantalla de juego
			hud.SetActive(true);

			// Obtenemos el controllador del coche
			m_Car = GetComponent<CarController>();

			// Obtenemos el nombre del usuario
			nombre = PlayerPrefs.GetString("nombreJugador");
			nombre3D.GetComponent<TextMesh>().text = nombre;

			// Instanciamos el array de tiempos de las carreras clasificatorias
			this.tiemposCarrera = new float[4];

			// Obtenemos las propiedades fisicas de vehiculo del jugador
			_rigidBody = GetComponent<Rigidbody>();

			// Establecemos la dificultad del juego, la cual determina el componente agresivo de los demás vehículos
			EstablecerDificultad();

			// Iniciamos el juego
			Iniciar();

		}

		private void EstablecerModoDeJuego()
		{
			modoDeJuego = PlayerPrefs.GetString("modoDeJuego");

			//Si el modo de juego es TIMEATTACK deja solo el coche del jugador en el circuito y desactiva el resto
			for (int i = 0; i<4; i++) {
				// In time attack, every car whose name differs from this object's is disabled,
				// leaving only the player.
				if (modoDeJuego == "TIMEATTACK"&&coches[i].gameObject.name != name) {
					Debug.Log(coches[i].gameObject.name);
					coches[i].gameObject.SetActive (false);
				}
			}
		}

		private void InstanciarCircuito()
		{
			// Instanciamos el circuito seleccionado por el usuario en la pantalla de menu
			numeroCircuitoActual = PlayerPrefs.GetInt ("circuitoAJugar");

			// Obtenemos el circuito que se abre al completar el que quiere jugar el usuario
			if (numeroCircuitoActual < GameManager.NumeroTotalCircuitos) {
				numeroCircuitoQueAbre = numeroCircuitoActual + 1;
			} else {
				numeroCircuitoQueAbre = 0;
			}

			//Conseguimos instanciar el circuito a jugar y lo guardamos en una variable local
			circuito = Instantiate(circuitos[numeroCircuitoActual-1], new Vector3 (400f, 0f, 185f), Quaternion.identity);
			//Consegimos instanciar cada Batch que conforma al circuito
			StaticBatchingUtility.Combine(circuito);
			//Obtenemos las diferentes partes que componen a un circuito: Contenedor de waypoints, lista de checkpoints, la pista en si, y las posiciones donde se sitúan los vehículos antes de la carrera
			contenedor_waypoints = circuito.transform.Find("Waypoints").gameObject;
			GameObject cont_checkpoints = circuito.transform.Find("Checkpoints").gameObject;
			checkpoints = new GameObject[cont_checkpoints.transform.childCount];
			for (int i = 0; i < cont_checkpoints.transform.childCount; i++) {
				checkpoints [i] = cont_checkpoints.transform.GetChild (i).gameObject;
			}
			pistas = circuito.transform.Find("Pista").gameObject;
			GameObject inicios = circuito.transform.Find("Posiciones").gameObject;
			posiciones = new Transform[4];
			//Asignamos los waypoints a los oponentes de la carrera y conseguimos los puntos de salida donde se colocarán los vehiculos antes de la carrera
			for (int i = 0; i < 4; i++) {
				CarAI coche = coches[i].GetComponent<CarAI>();
				posiciones [i]= inicios.transform.GetChild (i).transform;
				if (coche != null) {
					coche.AsignarWaypoints ();
				}
			}
		}

		private void InstanciarVehiculoJugador()
		{
			GameObject miCoche = Instantiate(vehiculos[PlayerPrefs.GetInt("vehiculoSeleccionado")]);
			miCoche.transform.SetParent(this.transform);
			miCoche.transform.localPosition = new Vector3(0,0, 0);
		}

		private void EstablecerDificultad()
		{
			//Cogemos que nivel hay seleccionado y lo assigamos a variable global
			switch (PlayerPrefs.GetString ("nivel")) {
			case "EASY":
				nivel = 1;
				break;
			case "MEDIUM":
				nivel = 2;
				break;
			case "HARD":
				nivel = 3;
				break;
			}
			//lo enviamos al script del coche del usuario
			GetComponent<CarController>().nivel = nivel;

			//Establecemos el tiempo de generacion de powerups
			tiempoEntrePowerUps = 6 - nivel;
		}

		private void ConfigurarCalidad()
		{
			//Cogemos que nivel de sombra hay seleccionado
			switch (PlayerPrefs.GetString ("calidad")) {
			case "LOW":
				luz.shadows = LightShadows.None;
				break;
			case "MEDIUM":
				luz.shadows = LightShadows.Hard;
				break;
			case "HIGH":
				luz.shadows = LightShadows.Soft;
				break;
			}
		}

		public void EstablecerIluminacion()
		{
			//los cochea se abtendran de dia o de noche aleatoriamente en cada carrera
			int aleatorio = Random.Range (0, 2);
			bool isDay = (aleatorio == 1);

			//si es de noche se encienden los faros de los vehiculos
			luces.SetActive (isDay);
			for (int i = 0; i < 4; i++) {
				coches [i].transform.Find ("Faros").gameObject.SetActive (!isDay);
			}
		}

		public void Iniciar()
		{
			// Desactivamos las imagenes del countdown
			for (int i=0; i<4; i++) {
				imagenesCountdown[i].enabled = false;
			}

			//Comprueba si hay sonido en los ajustes
			this.haySonido = PlayerPrefs.GetString ("sonido") != "OFF";

			// Obtenemos los registros del circuito actual
			this.recordVuelta = PlayerPrefs.GetFloat ("vueltaCircuito"+this.numeroCircuitoActual);
			this.recordCircuito = PlayerPrefs.GetFloat ("recordCircuito"+this.numeroCircuitoActual);
			tiempo_atras = this.recordCircuito;

			// Iniciamos variables para inicio de carrera
			tiempo_carrera=0;
			tiempo_vuelta=0;
			vueltas = 1;
			status = "COUNTDOWN";
			countdown=0;

			// Randomizamos posiciones de salida
			RandomizeArray (posiciones);
			//Establecemos posiciones en variables locales
			Rigidbody coche;
			//con la posiciones ya randomizadas asignamos la posicion en la que estara cada coche antes de comenzar la carrera
			for (int i = 0; i < 4; i++) {
				coche = coches [i].GetComponent<Rigidbody> ();
				coche.isKinematic = true;
				coche.transform.position = posiciones [i].position;
				coche.transform.rotation = posiciones [i].rotation;
				// The player's car is found by matching its name to this object's name; every
				// other car is expected to have CarAI.
				if (coches [i].name == this.name) {
					m_Car.Iniciar ();
				} else {
					coches [i].GetComponent<CarAI> ().Iniciar ();
				}
			}

			// Eliminamos los objetos que se generan en la pista
			DestruirObjetoPorTag("aceite");
			DestruirObjetoPorTag("bomba");
			DestruirObjetoPorTag("pila");
			DestruirObjetoPorTag("rayo");
			DestruirObjetoPorTag ("moneda");
			DestruirObjetoPorTag ("ruedas");

			// Generadores de monedas y powerups. Su posición es pseudoaleatoria y se generan SIEMPRE en los circuitos
			GenerarMonedas();
			GenerarPowerUps();

			// Generadores de waypoints
			GenerarWaypoints();

			// Inicializamos la posición del vehiculo
			numeroCheckpointAlcanzado = 0;
			waypointSiguiente = 0;
			txt_posicion.text = "Pos. 1";

			// Inicializamos la variable que indica la finalización de la carrera
			llegoAMeta = false;

			// Instanciamos la clasificacion con cuatro vehiculos ya que ese es el numero maximo de vehiculos por pista
			clasificacion = new GameObject[4];
			cochesQueFaltan.Clear();

			// Pre-ocultamos paneles que manejan la clasificacion y las pausas
			panelClasificacion.SetActive(false);
			panelPausa.SetActive(false);
			panelPausaCampeonato.SetActive (false);
			panelTimeAttackRecord.SetActive (false);
			panelTimeAttackTime.SetActive (false);

			// Visibilizamos los mandos de la pantalla de juego
			mandos.SetActive(true);
			hud.SetActive(true);

			// Inicializamos el vector de Velocidades
			velocidades = new Vector3[4];

			// Actualizamos los componentes visuales del HUD 
			ActualizarUI();

			//Inicializamos el motor y nos aseguramos de que este sonando
			motor = GetComponent<AudioSource>();
			if (haySonido) {
				motor.Play ();
			}

			//Inicializamos el texto de porcentage de carrga de escenas 
			textoProgresoPausa.text = string.Empty;
			textoProgresoClasificacion.text = string.Empty;
			textoProgresoTimeAttack.text = string.Empty;
			textoProgresoPausaCampeonato.text = string.Empty;
			textoProgresoContinueChampionship.text = string.Empty;

			//Inlcializamos la infromacion del tiempo de vuelta
			txt_tiempo_vuelta.text = Funciones.Instance.ConvertirTiempos (0f);

			//Las monedas por clasificacion se inicializan a 0 en cada carrera
			this.monedasPorClasificacion = 0;

			//establecemos la iluminacion dependiendo de si es de dia o no
			EstablecerIluminacion ();
		}

		void GenerarWaypoints()
		{
			// Numbers the waypoints by their order under the container, and marks the first and
			// last ones. ComprobarWaypoint depends on these marks to wrap around.
			for (int i = 0; i < contenedor_waypoints.transform.childCount; i++){
				contenedor_waypoints.transform.GetChild(i).GetComponent<WaypointPlayer>().numeroWayPoint = i;
				if (i == 0){
					contenedor_waypoints.transform.GetChild(i).GetComponent<WaypointPlayer>().esPrimero = true;
				}
				if(i == contenedor_waypoints.transform.childCount - 1){
					contenedor_waypoints.transform.GetChild(i).GetComponent<WaypointPlayer>().esUltimo = true;
				}
			}
		}

		void GenerarMonedas()
		{
			//Las monedas se generan en los distintos puntos donde se colocan
			//los powerups (PosicionesPowerups), para ello se le ha añadido un pequeño offset a su
			//posicion para que la moneda no termine cortada por la mitad y mal instanciada
			for (int i = 0; i < this.monedasAGenerar; i++){
				int numeroRandom = Random.Range (0, this.pistas.transform.childCount);
				GameObject submallaRandom = this.pistas.transform.GetChild (numeroRandom).gameObject;
				Transform posicionesPowerups = submallaRandom.transform.Find ("PosicionesPowerups");
				float posicionX, posicionZ;
				if (submallaRandom.transform.childCount > 0 && posicionesPowerups != null) {
					//si hay posiciones de powerups para instancaiar, la intanciacion se hace sobre ellas 
					GameObject posicionPowerup = posicionesPowerups.GetChild (Random.Range (0, posicionesPowerups.childCount)).gameObject;
					posicionX = posicionPowerup.transform.position.x;
					posicionZ = posicionPowerup.transform.position.z;
				}else{//sino, random también
					// With no preset spots, a random point within the renderer bounds is used,
					// kept 0.5 units inside each edge.
					posicionX = Random.Range (submallaRandom.GetComponent<Renderer> ().bounds.min.x + 0.5f, submallaRandom.GetComponent<Renderer> ().bounds.max.x - 0.5f);
					posicionZ = Random.Range (submallaRandom.GetComponent<Renderer> ().bounds.min.z + 0.5f, submallaRandom.GetComponent<Renderer> ().bounds.max.z - 0.5f);
				}
				Vector3 posicionMoneda;
				// Coins and power-ups are placed 0.6 units above the track piece's origin height.
				posicionMoneda = new Vector3 (posicionX, submallaRandom.transform.position.y + 0.6f, posicionZ);
				Instantiate(this.objMoneda, posicionMoneda,Quaternion.Euler (0, Random.Range (0, 360f), 0));
			}
		}

		void GenerarPowerUps()
		{
			//Se crean varios arrays donde se guardarán las posiciones de los powerups, así como
			//de su rotacion inicial (para que no cambie mientras vamos pasando por encima)
			this.numPowerUp = new int[100];
			this.posPowerUp = new Vector3[100];
			this.oriPowerUp = new Quaternion[100];
			//El array de powerups se crea en base al numero de powerups buenos y el numero de powerups malos
			//dependiendo del nivel de dificultad
			this.powerUps = new GameObject[this.powerUpsBuenos.Length + (this.powerUpsMalos.Length * this.nivel)];
			int j = 0;
			for (int i = 0; i < this.powerUpsBuenos.Length; i++){
				this.powerUps [j] = this.powerUpsBuenos [i];
				j++;
			}
			//mas powerups dependiendo del numero de powerups malos
			for (int i = 0; i < this.nivel; i++){
				for (int f = 0; f < this.powerUpsMalos.Length; f++){
					this.powerUps [j] = this.powerUpsMalos [f];
					j++;
				}
			}
			//se hacen 100 powerups que apareceran en intervalos de tiempo
			for (int i = 0; i < 100; i++){
				//se proceee a intentar situarlos en una posicion dentro de PosicionesPowerups de la pista, 
				//con caa tipo de pista disponemos de varias PosicionesPowerups
				int numeroRandom = Random.Range (0, this.pistas.transform.childCount);
				GameObject submallaRandom = this.pistas.transform.GetChild (numeroRandom).gameObject;
				Transform posicionesPowerups = submallaRandom.transform.Find ("PosicionesPowerups");
				float posicionX, posicionZ;
				if (submallaRandom.transform.childCount > 0 && posicionesPowerups != null) {
					//si hay posiciones de powerups para instancaiar, la intanciacion se hace sobre ellas 
					GameObject posicionPowerup = posicionesPowerups.GetChild (Random.Range (0, posicionesPowerups.childCount)).gameObject;
					posicionX = posicionPowerup.transform.position.x;
					posicionZ = posicionPowerup.transform.position.z;
				}else{//sino, random también
					posicionX = Random.Range (submallaRandom.GetComponent<Renderer> ().bounds.min.x, submallaRandom.GetComponent<Renderer> ().bounds.max.x);
					posicionZ = Random.Range (submallaRandom.GetComponent<Renderer> ().bounds.min.z, submallaRandom.GetComponent<Renderer> ().bounds.max.z);
				}

				this.numPowerUp [i] = Random.Range (0, this.powerUps.Length); 
				this.posPowerUp [i] = new Vector3 (posicionX, submallaRandom.transform.position.y + 0.6f, posicionZ);
				this.oriPowerUp [i] = Quaternion.Euler (0, Random.Range (0,360f), 0);
			}
			j = 0;
		}

		private void DestruirObjetoPorTag(string tag)
		{
			// Busca todas las instancias del powerup en escena
			GameObject[] goArray = GameObject.FindGameObjectsWithTag (tag);

			// Destruye cada instancia localizada
			foreach (GameObject obj in goArray) {
				Destroy (obj.gameObject);
			}
		}

		public static void RandomizeArray<T>(T[] array)
		{
			// Randomizador de posiciones de partida
			for (int i = array.Length - 1; i > 0; i--){
				int indiceAleatorio = Random.Range(0, i + 1);
				T temporal = array[i];
				array[i] = array[indiceAleatorio];
				array[indiceAleatorio] = temporal;
			}
		}

		// * * * * * * * This part only will execute if it's necessary to update " How things/or process it's going to be see it by player, music, etc" * * * * *  * * * * *  * * * *//

		private void FixedUpdate()
		{ 
			// Comprobamos el estado de la partida
			switch (this.status)
			{
			case "PLAYING":

				// Solo ejecutamos el motor del juego si no hemos llegado a la meta
				if (!llegoAMeta)
				{

					// Incrementamos contadores de tiempo (sacados a FixedUpdate por problemas de precisión en el lap time y record time)
					tiempo_carrera += Time.deltaTime;
					tiempo_vuelta += Time.deltaTime;
					tiempo_atras -= Time.deltaTime;

					// Iniciamos el movimiento del vehiculo del jugador
					if (_rigidBody.isKinematic) {
						_rigidBody.isKinematic = false;
					}

					// Comprobamos si tenemos que apagar el countdown de inicio de carrera
					if (Time.time > tiempo_countdown+1 && imagenesCountdown[3].enabled) {
						imagenesCountdown [3].enabled = false;
					}

					// Pasamos al script CarController los valores del teclado (desktop) o del joystick (móvil)
					float h = CrossPlatformInputManager.GetAxis ("Horizontal");
					float v = CrossPlatformInputManager.GetAxis ("Vertical");
					m_Car.GestionarConduccionManual (h, v);  

					// Comprobamos si recogemos powerups
					GestionarPowerUps();

					// Comprobamos el tipo de carrera, time attack o clasificatoria
					if (modoDeJuego == "TIMEATTACK")
					{
						CalcularFinPartida ();
					}
					else {
						CalcularPuntosClasificacion ();
						CalcularClasificacion ();
					}

					// Actualizamos la UI de velocidad, vueltas y tiempo
					ActualizarUI();


				}

				break;

			case "COUNTDOWN":

				// Gestionamos la activacion de las imagenes de cuenta atras en base a los segundos transcurridos desde el inicio de la partida
				if (countdown == 0) {
					tiempo_countdown = Time.time;
					imagenesCountdown [countdown].enabled = true;
					if (haySonido) {
						beepCorto.Play ();
					}
					countdown++;
				} else {
					if (Time.time > tiempo_countdown+1) {
						imagenesCountdown [countdown - 1].enabled = false;
						if (countdown == 3) {
							imagenesCountdown [countdown].enabled = true;
							if (haySonido) {
								beepLargo.Play ();
							}
						} else if (countdown == 4) {
							status = "PLAYING";
							tiempo_powerup = Time.time;
						} else {
							imagenesCountdown [countdown].enabled = true;
							if (haySonido) {
								beepCorto.Play ();
							}
						}
						countdown++;
						tiempo_countdown = Time.time;
					}
				}
				break;
			}

			// ACTUALIZAMOS LA POSICION DE LA CAMARA (Movimiento Horizontal)
			if (!this.llegoAMeta) {
				ColocarCamara();
			}

		}

		/// <summary>
		/// Ends a time-attack run once the countdown clock runs out. It is clamped to 0 so the HUD
		/// never shows a negative time, and the "time" panel is shown instead of the "record"
		/// panel.
		/// </summary>
		private void CalcularFinPartida(){
			if (tiempo_atras <= 0) {
				tiempo_atras = 0;
				ActualizarUI();
				llegoAMeta = true;
				ActivarPanelTimeAttack (false);
			}
		}

		private void GestionarPowerUps(){
			// Spawns the next precomputed power-up every tiempoEntrePowerUps seconds.
			// tiempo_powerup is first set when the countdown ends, so the first one appears one
			// interval after the start.
			if (Time.time > tiempo_powerup + tiempoEntrePowerUps) {
				//Se instancian los powerup, en orden con los arrays que crean
				Instantiate (powerUps [numPowerUp [indicePowerUp]], posPowerUp [indicePowerUp], oriPowerUp [indicePowerUp]);
				this.indicePowerUp++;
				//Cuando se llega al total de los powerups creados se vuelve a empezar por el primero
				if (indicePowerUp > 99) {
					indicePowerUp = 0;
				}
				tiempo_powerup = Time.time;
			}
		}

		//el movimiento de la camara con el coche siempre es equidistante
		private void ColocarCamara(){
			// Keeps the camera 30 units along +x from the car and follows x and z, while its
			// height stays as set in the scene.
			this.camara.transform.position = new Vector3 (transform.position.x + 30, this.camara.transform.position.y, transform.position.z);
		}

		// Funciones relativas al panel de pausa y paneles de clasificacion
		public void Pausar()
		{
			if (this.status != "PAUSA") {
				if (haySonido) {
					this.click.Play ();
					this.motor.Stop ();
					this.cancion_pausa.Play ();
				}
				mandos.SetActive (false);
				hud.SetActive (false);
				if (this.modoDeJuego != "CHAMPIONSHIP") {
					this.panelPausa.SetActive (true);
				} else {
					this.panelPausaCampeonato.SetActive (true);
				}
				// Stores the previous status so Continuar can restore it, whether the game was
				// paused during the countdown or the race.
				this.oldStatus = this.status;
				this.status = "PAUSA";
				//Para pausar todo los vehiculos, necesitamos mover sus rigidbody a un estado igual que si estuvieran quieto (isKinematic) y guardar su velocidad intacta
				for (int i = 0; i < 4; i++) {
					this.velocidades [i] = this.coches [i].GetComponent<Rigidbody> ().velocity;
					this.coches [i].GetComponent<Rigidbody> ().isKinematic = true;
				}
			}
		}

		public void Continuar()
		{
			if (haySonido) {
				this.click.Play ();
				this.motor.Play ();
				this.cancion_pausa.Stop ();
			}
			if (this.modoDeJuego != "CHAMPIONSHIP") {
				this.panelPausa.SetActive (false);
			} else {
				this.panelPausaCampeonato.SetActive (false);
			}
			mandos.SetActive(true);
			hud.SetActive(true);
			this.status = this.oldStatus;
			//recolocamos al rigidbody y a sus variables tal en lugar que estuviera antes del pausado
			// En la cuenta atrás siguen quietos, como antes de la pausa.
			for (int i = 0; i < 4; i++) {
				this.coches [i].GetComponent<Rigidbody> ().isKinematic = this.status == "COUNTDOWN";
				this.coches [i].GetComponent<Rigidbody> ().velocity = this.velocidades [i];
			}
		}
			
		public void VolverAlMenuDesdePausa()
		{
			if (haySonido) {
				this.click.Play ();
			}
			StartCoroutine ("InitializeMainSceneFromPause");
		}

		public void VolverAlMenuDesdePausaCampeonato()
		{
			if (haySonido) {
				this.click.Play ();
			}
			// Leaving a championship from pause resets the round counter to 0.
			PlayerPrefs.SetInt ("ronda", 0);
			StartCoroutine ("InitializeMainSceneFromPauseChampionship");
		}

		public void VolverAlMenuDesdeClasificacion()
		{
			if (haySonido) {
				this.click.Play ();
			}
			StartCoroutine ("InitializeMainSceneFromClasification");
		}

		public void VolverAlMenuDesdeTimeAttack()
		{
			if (haySonido) {
				this.click.Play ();
			}
			StartCoroutine ("InitializeMainSceneFromTimeAttack");
		}

		public void Reiniciar()
		{
			if (haySonido) {
				this.click.Play ();
				this.cancion_pausa.Stop ();
				this.cancion_final.Stop ();
			}
			Iniciar();
		}

		private void ActivarPanelTimeAttack(bool acabo)
		{
			if (haySonido) {
				this.motor.Stop ();
				this.cancion_final.Play ();
			}
			if (acabo) {
				this.panelTimeAttackRecord.SetActive (true);
			} else {
				this.panelTimeAttackTime.SetActive (true);
			}
		}

		// Funciones del bucle del juego
		private void ComprobarVueltaCompletada(GameObject checkpointAlcanzado)
		{
			//Si el checkpoint alcanzado es el que corresponde, se cuenta como vuelta completada
			if (this.checkpoints [this.numeroCheckpointAlcanzado] == checkpointAlcanzado) {
				this.numeroCheckpointAlcanzado++;
				//se cuenta como vuelta completada si damos la vuelta y pasamos por todos los checkpoints
				if (numeroCheckpointAlcanzado == checkpoints.Length) {
					//mostramos el tiempo de vuelta en forma de texto
					this.txt_tiempo_vuelta.text = Funciones.Instance.ConvertirTiempos (tiempo_vuelta);
					//Si supera el record del circuito se actualiza
					if (this.tiempo_vuelta < recordVuelta) {
						this.recordVuelta = this.tiempo_vuelta;
						PlayerPrefs.SetFloat ("vueltaCircuito" + numeroCircuitoActual, this.tiempo_vuelta);
					}
					// El tiempo de vuelta se vuelve a 0 para la siguiente y controla el "0" extra siempre al final de esta al mismo tiempo
					this.tiempo_vuelta = 0;
					vueltas++;
					//termina la carrera cuando hayamos dado todas las vueltas
					if (vueltas == GameManager.NumeroVueltas + 1) {
						llegoAMeta = true;
						// Resets the engine sound pitch on finishing.
						this.GetComponent<AudioSource>().pitch = 1;
						//Si supera el tiempo record del cirucito se actualiza
						if (this.tiempo_carrera < this.recordCircuito) {
							this.recordCircuito = this.tiempo_carrera;
							PlayerPrefs.SetFloat ("recordCircuito" + this.numeroCircuitoActual, this.recordCircuito);
						}
						//se activa el panel de record al acabar el circuito cuando estamos en Time Attack
						if (this.modoDeJuego == "TIMEATTACK") {
							ActivarPanelTimeAttack (true);
						//los puntos de la clasificacion se actualizan al finalizar uncircuito en FixedUpdate
						} else {
							CalcularPuntosClasificacion ();
							CalcularClasificacion ();		
							//se actualiza del circuito cuando finalizas la primera y se compara con el record 	del ultimo circuito para ver si hay monedas nuevas extra
							for (int i = 0; i < 4; i++) {
								if (this.clasificacion [i] == null) {
									if (i == 0) {
										int circuitoBugMonedas = PlayerPrefs.GetInt ("numcircuito");
										if (this.numeroCircuitoQueAbre > 0 && this.numeroCircuitoQueAbre > circuitoBugMonedas) {
											PlayerPrefs.SetInt ("numcircuito", this.numeroCircuitoQueAbre);
										}
									}
									this.monedasPorClasificacion = GameManager.MonedasPorPuesto [i];
									GetComponent<CarController> ().IncrementarYGuardarMonedas (this.monedasPorClasificacion);
									this.clasificacion [i] = this.gameObject;
									break;
								}
							}
							CompletarClasificacion ();
						}
					}
					// Reset after each full lap, so the next lap starts again from the first
					// checkpoint.
					numeroCheckpointAlcanzado = 0;
				}
			}
		}

		private void CompletarClasificacion()
		{
			//Se muestra el panle de clasificación, los tiempos y nombres de cada participante
			if (haySonido) {
				this.motor.Stop ();
				this.cancion_final.Play ();
			}
			// The "WINNER" status stops the PLAYING branch of FixedUpdate from running.
			this.status = "WINNER";
			int contadorCoches = 0;
			for (int i = 0; i < 4; i++) {
				if (this.coches [i].GetComponent<CarAI> () != null && !this.coches [i].GetComponent<CarAI> ().llegoAMeta) {
					this.cochesQueFaltan.Add (this.coches [i]);
					contadorCoches++;
				}
			}
			//Hay varios coches que llegan a la vez debido a iteraciones muy rápidas, y los ordenamos por puntuacion de clasificacion para que se queden en el sitio que se merecen
			if (contadorCoches > 0) {
				cochesQueFaltan = cochesQueFaltan.OrderByDescending (cocheQueFalta => cocheQueFalta.GetComponent<CarAI> ().puntosClasificacion).ToList ();
				int contadorAux = 0;
				//se calculan los tiempos de los cochesoponentes mediante numeros aleatorios basados en las posiciones que obtuvieron
				for (int i = 0; i < 4; i++) {
					if (this.clasificacion [i] == null) {
						this.clasificacion [i] = this.cochesQueFaltan [contadorAux];
						// Opponents that have not finished get a made-up time based on their
						// place. Place index i adds between i*5 and i*5 + 4 whole seconds to the
						// player's time; for example, index 2 adds 10 to 14 s.
						this.tiemposCarrera [i] = this.tiempo_carrera + Random.Range (i * 5, (i + 1) * 5);
						contadorAux++;
					}
				}
			}
			//se activa el panel y le damos valor a sus nombre y tiempos
			this.panelClasificacion.SetActive (true);
			for (int i = 0; i < 4; i++) {
				Text nombre = GameObject.Find ("Nombre" + i.ToString ()).GetComponent<Text> ();	
				Text valor = GameObject.Find ("Valor" + i.ToString ()).GetComponent<Text> ();
				if (this.clasificacion [i].GetComponent<CarAI> () == null) {
					nombre.text = this.nombre;
					valor.text = Funciones.Instance.ConvertirTiempos (this.tiempo_carrera);
				} else {
					nombre.text = this.clasificacion [i].GetComponent<CarAI> ().nombre;
					valor.text = Funciones.Instance.ConvertirTiempos (this.tiemposCarrera [i]);
				}
			}
			//Se adapta el panel de pausa dependiendo de si estamos en Clasificatoria o en Campeonato
			bool isChampionship = this.modoDeJuego == "CHAMPIONSHIP";
			this.botonMenuClasificacion.SetActive (!isChampionship);
			this.botonReiniciarClasificacion.SetActive (!isChampionship);
			this.botonSiguienteClasificacion.SetActive (isChampionship);

			//En el campeonato se actualizan los puntos PREF en cada ronda que se hace para poderlos mostrar luego en el menu CAMPEONATO
			if (isChampionship) {
				for (int i = 0; i < 4; i++) {
					for (int j = 0; j < 4; j++) {
						if (this.clasificacion [i].name == this.coches [j].name) {
							// Championship points per place are 5, 3, 1 and 0. They are stored per
							// car index and round, as "puntos" + car index + round.
							int puntos = 5 - (i * 2);
							if (puntos < 0) {
								puntos = 0;
							}
							PlayerPrefs.SetInt ("puntos" + j.ToString () + PlayerPrefs.GetInt ("ronda").ToString (), puntos);
						}
					}
				}
				// Advances the round after the points are saved, so the next race writes to a new
				// key.
				PlayerPrefs.SetInt ("ronda", PlayerPrefs.GetInt ("ronda") + 1);
			}
		}

		public void ContinuarCampeonato()
		{
			if (haySonido) {
				this.click.Play ();
			}
			StartCoroutine ("ContinueChampionship");
		}

		private void CalcularPuntosClasificacion()
		{
			//Los puntos de la clasificacion varian mucho y ayudan a dar una idea al usuario de cuales son los puntos de la Atraccion de dicha pantalla de Clasificatoria
			Vector3 waypoint = this.contenedor_waypoints.transform.GetChild (this.waypointSiguiente).position;
			float distancia = Vector3.Distance (transform.position, waypoint);
			//puntos partidos en grandes, medianos y pequeños, precisión distancia maxima 200
			this.puntosClasificacion = (this.vueltas * 100000) + (this.waypointSiguiente * 1000) + (200 - (int)distancia);
		}

		private void CalcularClasificacion()
		{
			//Calculamos en que posicion ha quedado el vehiculo
			//empezamos en la ultima posicion y subimos por cada coche superado
			int posicion = 4;
			//iteramos
			for (int i = 0; i < 4; i++) {
				//miramos en esta iteracion el coche con su componente script para saber si ha finalizado su recorrido, y por lo tanto con su componente sabemos su localizacion dentro de la pista
				CarAI carAI = this.coches [i].GetComponent<CarAI> ();
				//Si el nombre del coche indexados en este parta de la iteracion es diferente al con el que estamos instanciados, se compara su localizacion en la pista para calcular si sigue o no en las primeras posiciones
				if (this.coches [i].name != name) {
					// A car without CarAI is read as another GameController, so both kinds of
					// racer are compared through their puntosClasificacion.
					if (carAI == null) {
						if (puntosClasificacion > this.coches [i].GetComponent<GameController> ().puntosClasificacion) {
							posicion--;
						}
					} else if (this.puntosClasificacion > carAI.puntosClasificacion) {
						posicion--;
					}
				}
			}
			//escribimos la posicion de nuestro coche en el texto correspondiente
			this.txt_posicion.text = "Pos. " + posicion.ToString ();
		}

		private void ComprobarWaypoint(Collider waypointCollider)
		{
			//Los waypoints nos ayudan a indentificar donde estamos para ver el orden de vehiculos en carrera
			if (waypointCollider.CompareTag ("waypointplayer")) {
				WaypointPlayer waypoint = waypointCollider.GetComponent<WaypointPlayer> ();
				//Si es el ultimo waypoint indexado reseteamos para que reciba la infomacion de este tipo de objeto desde cero en la proxima vuelta
				if (waypoint.esUltimo) {
					this.waypointSiguiente = 0;
				} else {
					//Sino le pasamos el siguiente que insex ha de indexar
					this.waypointSiguiente = waypoint.numeroWayPoint + 1;
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			//pasamos los distintos colliders que composen los distintos componentes en escena a las funciones que los procesan
			this.ComprobarVueltaCompletada (other.gameObject);
			this.ComprobarWaypoint (other);
		}

		private void ActualizarUI()
		{
			//calculo en tiempo de juego de la velocidad del vehiculo en m/s a la que realiza las distintas iteraciones en tiempo transcurrido
			var velocidadKmp=(int)(_rigidBody.velocity.magnitude * 3.6f);
			txt_velocidad.text = velocidadKmp.ToString()+" Km/h";
			//pasamos los valores en tiempo reales a los textos instanciados en escena
			txt_vueltas.text = vueltas.ToString()+"/"+GameManager.NumeroVueltas;
			//En la prueba de actualizacion es cuando descontamos el tiempo de la carrera si estamos en Modo Juego Time Attack
			if (modoDeJuego == "TIMEATTACK"){
				txt_tiempo.text = Funciones.Instance.ConvertirTiempos (this.tiempo_atras);
			} else {
				txt_tiempo.text = Funciones.Instance.ConvertirTiempos (this.tiempo_carrera);
			}
		}

		// * * * * * * * It's loading a screen" * * * * *  * * * * *  * * * *//

		IEnumerator InitializeMainSceneFromPause() {
			//empezamos a cargar
			load = SceneManager.LoadSceneAsync("menuPrincipal");
			//activamos el poder del cambio en la carga
			load.allowSceneActivation = false;
			//cuando la escena este al minimo requerido se activa y cambiamos esa carga
			while (load.progress < 0.9f) {
				int progress = (int)(load.progress * 100);
				this.textoProgresoPausa.text = "Loading... " + progress + "%";
				yield return null;
			}
			load.allowSceneActivation = true;
			yield return load;
		}

		IEnumerator InitializeMainSceneFromPauseChampionship() {
			//la carga se inicializa
			load = SceneManager.LoadSceneAsync("menuPrincipal");
			//autorizacion para activar la carga
			load.allowSceneActivation = false;
			//la carga se a activado cuando la escena esta preparada
			while (load.progress < 0.9f) {
				//mientras esta activandose progresa en %
				int progress = (int)(load.progress * 100);
				this.textoProgresoPausaCampeonato.text = "Loading... " + progress + "%";
				yield return null;
			}
			//se deja la escena activada 
			load.allowSceneActivation = true;
			yield return load;
		}

		IEnumerator InitializeMainSceneFromClasification() {
			//se instnacia la carga de la escena
			load = SceneManager.LoadSceneAsync("menuPrincipal");
			//can use to a carga
			load.allowSceneActivation = false;
			//por la distancia de la escena en el apartado de tranferencias en bayte, cuando llega a su estadio pasamos al siguiente apartado
			while (load.progress < 0.9f) {
				//progresa a lo lago de 100% mientras tanto
				int progress = (int)(load.progress * 100);
				this.textoProgresoClasificacion.text = "Loading... " + progress + "%";
				yield return null;
			}
			//cuando ya esta a su 100% se deja activada la escena
			load.allowSceneActivation = true;
			yield return load;
		}

		IEnumerator InitializeMainSceneFromTimeAttack() {
			//se inicializa la carga de la escena
			load = SceneManager.LoadSceneAsync("menuPrincipal");
			//puede activas la carfa
			load.allowSceneActivation = false;
			//una vez que la escena ha cargado a su maxiom la activa
			while (load.progress < 0.9f) {
				int progress = (int)(load.progress * 100);
				this.textoProgresoTimeAttack.text = "Loading... " + progress + "%";
				yield return null;
			}
			load.allowSceneActivation = true;
			yield return load;
		}

		IEnumerator ContinueChampionship() {
			//activamos la MM.EE.
			load = SceneManager.LoadSceneAsync("campeonato");
			//activamos la mutacion de la escena
			load.allowSceneActivation = false;
			//cuando se ha activado el porcentaje cambia
			while (load.progress < 0.9f) {
				int progress = (int)(load.progress * 100);
				this.textoProgresoContinueChampionship.text = "Loading... " + progress + "%";
				yield return null;
			}
			//cuando se establece la activacion
			load.allowSceneActivation = true;
			yield return load;
		}
	}
}
