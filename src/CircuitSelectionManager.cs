using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene switching runs as a state machine: "desapareciendo" shrinks the current panel,
/// "apareciendo" grows the next one, and "esperando" is idle.
/// </summary>
public class CircuitSelectionManager : MonoBehaviour {

    public float velocidad = 2f;            // Variable que controla como de rapido se redimensiona el recuadro del circuito.
    private int circuito;                   // Guarda el circuito que se muestra en pantalla.
    public GameObject botonSiguiente;       // Componente del boton Siguiente.
    public GameObject botonAnterior;        // Componente del boton Anterior.
    public GameObject botonSeleccionar;     // Componente del boton Seleccionar.
    private bool haySonido;                 // Nos indica si el sonido esta activado.
    public AudioSource click;               // Componente que lanza el sonido de un boton.
    private AsyncOperation load;            // Objeto necesario para hacer la barra de progreso.
    public Text textoProgreso;              // Componente que muestra el texto de progreso.
    private string status;                  // Guarda en que estado se encuentra la ventana.
    private int incremento;                 // Control que incremente o decrementa el numero de circuito a mostrar.
    private bool cambiando;                 // Indica si la ventana esta en proceso de cambio de circuito.

    private void Start ()
    {
        cambiando = false;
        status = "esperando";

        // Comprueba y activa el sonido.
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";

        if (haySonido)
        {
            GetComponent<AudioSource>().Play();
        }

        // Guarda en el circuito que se debe mostrar.
        circuito = PlayerPrefs.GetInt("numcircuito");

        // Ajusta el recuadro del circuito a 0.
        for (int n = 0; n < GameManager.NumeroTotalCircuitos; n++)
        {
            // Every panel starts with zero width, so the first one opens with the "apareciendo"
            // animation.
            GameObject.Find("PanelCircuito" + (n + 1).ToString()).GetComponent<RectTransform>().localScale = new Vector3(0f, 0.6f, 0.6f);
        }

        // Cambia el estado de la ventana a aparecer el circuito.
        status = "apareciendo";

        // Obtiene en memoria los tiempos de vuelta rapida y record de circuito.
        ComprobarVueltasRapidas();

        // Activa o desactiva los botones si se debe mostrar.
        ComprobarBotones();
    }

    // Activa o desactiva los botones si se debe mostrar.
    private void ComprobarBotones()
    {
        botonAnterior.SetActive(circuito != 1);
        // Hides Siguiente on the last circuit and Anterior on the first, so the index stays within
        // 1 to NumeroTotalCircuitos.
        botonSiguiente.SetActive(circuito != GameManager.NumeroTotalCircuitos);
        // Only circuits up to the stored "numcircuito" can be chosen, unless debug mode is "ON".
        botonSeleccionar.SetActive(circuito <= PlayerPrefs.GetInt("numcircuito") || PlayerPrefs.GetString("modoDebug") == "ON");
    }

    /// <summary>
    /// Turns a lap time in seconds into text. Any value above 9999 is taken to mean no lap has been
    /// recorded.
    /// </summary>
    private string ConvertirATexto(float segundos)
    {
        // Si el tiempo es mayor de 9999 se considera que no se ha realizado ninguna vuelta con anterioridad.
        if (segundos > 9999)
        {
            return "Not available";
        }

        return Funciones.Instance.ConvertirTiempos(segundos);
    }

    // Obtiene y muestra en la ventana el record y la vuelta rapida de cada circuito.
    private void ComprobarVueltasRapidas()
    {
        for (int n = 0; n < GameManager.NumeroTotalCircuitos; n++)
        {
            int num = n + 1;
            GameObject rapida = GameObject.Find("FastestLapValue" + num.ToString());
            GameObject record = GameObject.Find("RecordValue" + num.ToString());
            float recordTemp = PlayerPrefs.GetFloat("recordCircuito" + num.ToString());
            float vueltaTemp = PlayerPrefs.GetFloat("vueltaCircuito" + num.ToString());
            rapida.GetComponent<Text>().text = ConvertirATexto(vueltaTemp);
            record.GetComponent<Text>().text = ConvertirATexto(recordTemp);
        }
    }

    private void Update()
    {
        // Gestiona los diferentes estados en que se encuentra la ventana.
        switch (status)
        {
            // Estado en que se desactiva el recuadro del circuito.
            case "desapareciendo":
                // Va rebajando el tamaño hasta 0 y entonces pasa al estado de aparecer.
                float escala = GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale.x;
                // The width can go below zero on the last frame. The else branch then sets it to
                // exactly 0 before moving to the next circuit.
                if (escala > 0)
                {
                    GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale = new Vector3(escala - Time.deltaTime * velocidad, 0.6f, 0.6f);
                }
                else
                {
                    GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale = new Vector3(0f, 0.6f, 0.6f);
                    // The index only changes once the panel is fully hidden, so the new panel is
                    // the one that grows.
                    circuito += incremento;
                    status = "apareciendo";
                }
                break;

            // Estado en que se activa el recuadro del circuito.
            case "apareciendo":
                // Va aumentado el tamaño hasta 0.6 y entonces pasa finaliza el proceso de cambio.
                escala = GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale.x;
                if (escala < 0.6f)
                {
                    GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale = new Vector3(escala + Time.deltaTime * velocidad, 0.6f, 0.6f);
                }
                else
                {
                    // Growing can overshoot 0.6, so the final size is set exactly.
                    GameObject.Find("PanelCircuito" + circuito.ToString()).GetComponent<RectTransform>().localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    status = "esperando";
                    // Input stays blocked until the panel has fully opened, so a click during the
                    // animation cannot skip circuits.
                    cambiando = false;

                    // Activa o desactiva los botones si se debe mostrar.
                    ComprobarBotones();
                }
                break;
        }
    }

    // Cambia la ventana para que se muestre uno de los circuitos dependiendo la función llamada.
    // Gestiona el cambio actual del circuito mostrado.

    public void CambiarSiguienteCircuito()
    {
        if (!cambiando)
        {
            if (haySonido)
            {
                click.Play();
            }

            incremento = 1;
            status = "desapareciendo";
            cambiando = true;
        }
    }

    public void CambiarAnteriorCircuito()
    {
        if (!cambiando)
        {
            if (haySonido)
            {
                click.Play();
            }
            incremento = -1;
            status = "desapareciendo";
            cambiando = true;
        }

    }

    // Carga la escena 'jugar' indicandole que circuito debe cargar.
    // Permite mostrar un una barra de progreso al cargar la escena.
    public void CargarEscena()
    {
        if (haySonido)
        {
            click.Play();
        }

        StartCoroutine("InitializeMainScene");
    }

    // Permite mostrar un una barra de progreso al cargar una escena con esta característica.
    private IEnumerator InitializeMainScene()
    {
        // Guarda en memoria el circuito a jugar.
        PlayerPrefs.SetInt("circuitoAJugar", circuito);

        // Obtiene el objeto necesario para cargar la escena.
        load = SceneManager.LoadSceneAsync("jugar");

        // Impide la carga de la escena.
        load.allowSceneActivation = false;

        // Muestra el porcentaje de carga en el componente de texto.
        while (load.progress < 0.9f)
        {
            int progress = (int)(load.progress * 100f);
            textoProgreso.text = "Loading... " + progress.ToString() + "%";
            yield return null;
        }

        // Carga la escena.
        load.allowSceneActivation = true;

        yield return load;
    }

    // Regresa al menu principal.
    public void VolverAtras()
    {
        if (haySonido)
        {
            click.Play();
        }

        SceneManager.LoadScene("menuPrincipal");
    }
}
