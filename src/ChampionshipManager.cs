using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps a four-driver, six-round table in PlayerPrefs under keys "puntos" + driver + round, and
/// ranks the drivers by their totals on screen.
/// </summary>
public class ChampionshipManager : MonoBehaviour {

    private int ronda;                      // Guarda en que ronda vamos.
    private AsyncOperation load;            // Objeto necesario para hacer la barra de progreso.
    public Text textoProgreso;              // Componente que muestra el texto de progreso.
    public GameObject botonJugar;           // Objeto que guarda el boton de Jugar.
    private bool haySonido;                 // Nos indica si el sonido esta activado.
    public AudioSource click;               // Componente que lanza el sonido de un boton.
    public GameObject panelQuitar;          // Panel que nos pregunta si queremos reiniciar el campeonato.
    private bool enPausa;                   // Indica si hay un panel de dialogo activado.
    public ParticleSystem[] fireworks;      // Fuegos artificiales final del campeonato.
    private float tiempoFirework;           // Variable que guarda los intervalos en que se lanza un fuego artificial.

    private void Start ()
    {
        panelQuitar.SetActive(false);
        enPausa = false;

        // Comprueba y activa el sonido.
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";

        if (haySonido)
        {
            GetComponent<AudioSource>().Play();
        }

        // Obtiene de la memoria la ronda en que se esta jugando el campeonato.
        ronda = PlayerPrefs.GetInt("ronda");

        // Realiza la gestion de la Ronda correspondiente.
        GestionarRonda();
	}
	
    // Gestiona las rondas de juego del campeonato.
    private void GestionarRonda()
    {
        // Si se esta jugando la ronda inicial, se realiza el reinicio del Campeonato.
        if (ronda == 0)
        {
            // Round 0 zeroes all 24 point keys, so a new championship never shows scores left over
            // from the last one.
            for (int x = 0; x < 4; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    PlayerPrefs.SetInt("puntos" + x.ToString() + y.ToString(), 0);
                }
            }
        }

        // En caso de haber acabado la ultima ronda se desactiva el boton Jugar.
        // Tambien se inicializa el temporizador de la aparición de los fuegos artificiales.
        if (ronda == 6)
        {
            // Round 6 is the last one, so Jugar is hidden and the fireworks timer starts from this
            // moment.
            botonJugar.SetActive(false);
            tiempoFirework = Time.time;
        }

        // Mostramos la información de la tabla de clasificacion.
        MostrarRonda();
    }

    private void Update()
    {
        // Si estamos en la ultima ronda hacemos aparecer cada 0.1 segundos un fuego artificial de forma aleatoria en uno de los 6 que hay.
        if (ronda == 6 && Time.time > tiempoFirework + 100f*0.001f)
        {
            // Random.Range with ints excludes the upper bound, so this picks an index from 0 to 5
            // and the array needs at least six entries.
            fireworks[Random.Range(0, 6)].Play();
            tiempoFirework = Time.time;
        }
    }

    // Muestra la información de la tabla de clasificacion.
    private void MostrarRonda()
    {
        // Busca en la ventana el componente del nombre del jugador y le asigna el que tiene guardado en la memoria.
        GameObject.Find("Nombre0").GetComponent<Text>().text = PlayerPrefs.GetString("nombreJugador");

        // Almacena la información de las 4 tablas de clasificación.
        Text valor, total;
        int puntosRonda, puntosTotal;

        // Carga la información de los 6 circuitos de cada coche.
        for (int c = 0; c < 4; c++)
        {
            // The running total has to start at zero for each driver, otherwise one driver's
            // points carry into the next.
            puntosTotal = 0;
            for (int n = 0; n < 6; n++)
            {
                // Leemos los puntos que tiene en memoria.
                puntosRonda = PlayerPrefs.GetInt("puntos" + c.ToString() + n.ToString());

                // Busca en la ventana el componente que contiene los puntos y le asigna el valor obtenido de la memoria.
                valor = GameObject.Find("Valor" + c.ToString() + n.ToString()).GetComponent<Text>();
                valor.text = puntosRonda.ToString();

                // Acumula los puntos a los acumulados de ese conductor.
                puntosTotal += puntosRonda;
            }

            // Busca en la ventana el componente que contiene la suma de los puntos de cada conductor.
            total = GameObject.Find("Total" + c.ToString()).GetComponent<Text>();
            total.text = puntosTotal.ToString();
            puntosTotal = 0;
        }

        // Almacena si el puesto que se ocupa esta ya usado.
        bool[] puestos = new bool[4];

        // Ordena cada tabla de cada coche de mejor a peor puntuacion.
        for (int n = 0; n < 4; n++)
        {
            // The place starts at 4 and drops by one for every rival this driver ties or beats, so
            // 3 wins gives place 1.
            int puesto = 4;

            // Leer la puntuacion acumulada.
            total = GameObject.Find("Total" + n.ToString()).GetComponent<Text>();
            puntosTotal = int.Parse(total.text);

            // Comprueba los puntos de cuantos conductores consigue superar.
            // Al final obtenemos el puesto que ocuparia desde el tercer al ultimo,
            // ya que, si es de los dos unicos que queda gana seguro y no hay que realizar comprobaciones.
            for (int c = 0; c < 4; c++)
            {
                // Evita que se compare a si mismo.
                if (n != c)
                {
                    // Leer la puntuacion acumulada.
                    total = GameObject.Find("Total" + c.ToString()).GetComponent<Text>();
                    int puntos = int.Parse(total.text);

                    // Si supera o iguala los puntos de ese conductor suma una posición mas a su puesto.
                    if (puntosTotal >= puntos)
                    {
                        // Ties count as beaten for both drivers, so two tied leaders both reach
                        // place 1 and the free-slot search below separates them.
                        puesto -= 1;
                    }
                }
            }

            // Obtiene el primero libre.
            for (int p = puesto-1; p < 4; p++)
            {
                // Takes the first place not yet used, starting from the computed one. On a tie the
                // driver checked first keeps the better place and the other moves down one.
                if (!puestos[p])
                {
                    // Asigna el puesto obtenido y marca como ocupado el puesto obtenido.
                    puesto = p + 1;
                    puestos[p] = true;
                    break;
                }
            }

            // Rellena la ventana con los puestos ocupados en cada coche.
            Text nombre;

            // Se establece uno a uno los componentes de la tabala para que vayan de arriba hacia abajo.
            nombre = GameObject.Find("Nombre" + n.ToString()).GetComponent<Text>();
            Vector3 temp = nombre.GetComponent<RectTransform>().localPosition;
            // The rows are 90 units apart with the top row at y = 130: place 1 goes to 130, place
            // 2 to 40, place 4 to -140.
            temp.y = 130 - (90*(puesto-1));
            nombre.GetComponent<RectTransform>().localPosition = temp;

            total = GameObject.Find("Total" + n.ToString()).GetComponent<Text>();
            temp = total.GetComponent<RectTransform>().localPosition;
            temp.y = 130 - (90 * (puesto - 1));
            total.GetComponent<RectTransform>().localPosition = temp;

            for (int c = 0; c < 6; c++)
            {
                valor = GameObject.Find("Valor" + n.ToString() + c.ToString()).GetComponent<Text>();
                temp = valor.GetComponent<RectTransform>().localPosition;
                temp.y = 130 - (90 * (puesto - 1));
                valor.GetComponent<RectTransform>().localPosition = temp;
            }
        }
        
    }

    // Carga la escena 'jugar' con la priemra vuelta del campeonato preparada.
    public void Jugar()
    {
        // Comprueba que puede realizarse la acción.
        if (!enPausa)
        {
            if (haySonido)
            {
                click.Play();
            }

            // Establece aleatoriamente el circuito a jugar.
            PlayerPrefs.SetInt("circuitoAJugar", Random.Range(1, GameManager.NumeroTotalCircuitos + 1));

            // Carga la escena 'jugar'.
            StartCoroutine("InitializeMainScene");
        }
    }

    // Permite mostrar un una barra de progreso al cargar una escena con esta característica.
    private IEnumerator InitializeMainScene()
    {
        // Obtiene el objeto necesario para cargar la escena.
        load = SceneManager.LoadSceneAsync("jugar");

        // Impide la carga de la escena.
        load.allowSceneActivation = false;

        // Muestra el porcentaje de carga en el componente de texto.
        while (load.progress < 0.9f)
        {
            // Loading reports at most 0.9 while activation is held back, so this text stops at
            // 90%.
            int progress = (int)(load.progress * 100f);
            textoProgreso.text = "Loading... " + progress.ToString() + "%";
            yield return null;
        }

        // Carga la escena.
        load.allowSceneActivation = true;

        // The coroutine waits here until the scene has actually been activated.
        yield return load;
    }

    // Lanza el panel de dialogo en que se pregunta si se quiere reiniciar el campeonato.
    public void ConfirmarReiniciar()
    {
        if (haySonido)
        {
            click.Play();
        }

        panelQuitar.SetActive(true);
        enPausa = true;
    }

    // Elimina en memoria los datos del campeonato para reiniciarlo.
    public void ReiniciarCampeonato()
    {
        if (haySonido)
        {
            click.Play();
        }

        PlayerPrefs.SetInt("ronda", 0);
        ronda = 0;
        panelQuitar.SetActive(false);
        botonJugar.SetActive(true);
        enPausa = false;
        GestionarRonda();
    }

    // Permite cancelar el quitar los datos del campeonato en memoria.
    public void CerrarPanel()
    {
        if (haySonido)
        {
            click.Play();
        }

        panelQuitar.SetActive(false);
        enPausa = false;
    }

    // Regresa al menu principal.
    public void VolverAtras()
    {
        // Comprueba que puede realizarse la acción.
        if (!enPausa)
        {
            if (haySonido)
            {
                click.Play();
            }

            SceneManager.LoadScene("menuPrincipal");
        }
    }
}
