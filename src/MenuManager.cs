/*
 * Runs the main menu. Start first fills in any missing saved preferences with defaults, then reads
 * the sound setting and whether a player name exists. It then shows either the name panel or the
 * menu buttons. Each button plays a click when sound is on, saves the chosen game mode in
 * PlayerPrefs and loads the matching scene. The enPausa flag is set while the locked-championship
 * panel is open, and it makes most buttons do nothing until CerrarPanel clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using UnityStandardAssets.Vehicles.Car;

public class MenuManager : MonoBehaviour
{

    public AudioSource click;

    private bool haySonido;
    private bool hayNombre;

    public GameObject panelNombre;
    public GameObject[] botones;
    public Text valorNombre;
	public GameObject panelBloqueado;

	private bool enPausa;

    #region INICIO
    // Use this for initialization
    void Start()
    {

        InicializarValoresGuardados();

        haySonido = PlayerPrefs.GetString("sonido") != "OFF";
        if (haySonido)
        {
            this.GetComponent<AudioSource>().Play();
        }

        hayNombre = PlayerPrefs.HasKey("nombreJugador");

        ActivarPaneles();
    }


    /// <summary>
    /// Only absent keys get a value, so saved progress and settings survive; vehiculoComprado0 and
    /// modoDebug are the exceptions below.
    /// </summary>
    private void InicializarValoresGuardados()
    {
        

        if (!PlayerPrefs.HasKey("vehiculoSeleccionado"))
        {
            PlayerPrefs.SetInt("vehiculoSeleccionado", 0);
        }

        // With the default of five cars this covers vehiculoComprado0 to vehiculoComprado4, each
        // set to 0 when missing.
        for (int i = 0; i < GameManager.NumeroTotalCoches; i++)
        {
            string valor = "vehiculoComprado" + i.ToString();
            if (!PlayerPrefs.HasKey(valor))
            {
                PlayerPrefs.SetInt(valor, 0);
            }
        }

        // The first car is marked bought on every start, so at least one car is always owned.
        PlayerPrefs.SetInt("vehiculoComprado0", 1);

        if (!PlayerPrefs.HasKey("monedas"))
        {
            PlayerPrefs.SetInt("monedas", 0);
        }


        if (!PlayerPrefs.HasKey("nitros"))
        {
            PlayerPrefs.SetInt("nitros", 3);
        }

        if (!PlayerPrefs.HasKey("maxSpeed"))
        {
            PlayerPrefs.SetInt("maxSpeed", 100);
        }

        if (!PlayerPrefs.HasKey("calidad"))
        {
            PlayerPrefs.SetString("calidad", "HIGH");
        }
        if (!PlayerPrefs.HasKey("nivel"))
        {
            PlayerPrefs.SetString("nivel", "EASY");
        }

        if (!PlayerPrefs.HasKey("sonido"))
        {
            PlayerPrefs.SetString("sonido", "ON");
        }
        if (!PlayerPrefs.HasKey("numcircuito"))
        {
            PlayerPrefs.SetInt("numcircuito", 1);
        }
        if (!PlayerPrefs.HasKey("modoDeConduccion"))
        {
            PlayerPrefs.SetString("modoDeConduccion", "BUTTONS");
        }
        // Debug is forced OFF on each menu start unless GameManager.EsDebug is true, so an ON
        // chosen in settings only lasts until the menu loads again.
        if (!PlayerPrefs.HasKey("modoDebug") || !GameManager.EsDebug)
        {
            PlayerPrefs.SetString("modoDebug", "OFF");
        }
        if (!PlayerPrefs.HasKey("modoDeJuego"))
        {
            PlayerPrefs.SetString("modoDeJuego", "RACE");
        }


        // Circuits are numbered from 1, so with nine circuits this fills vueltaCircuito1 to
        // vueltaCircuito9 and the matching recordCircuito keys with 9999.99.
        for (int i = 0; i < GameManager.NumeroTotalCircuitos; i++)
        {
            int num = (i + 1);
            if (!PlayerPrefs.HasKey("vueltaCircuito" + num.ToString()))
            {
                PlayerPrefs.SetFloat("vueltaCircuito" + num.ToString(), 9999.99f);
            }
            if (!PlayerPrefs.HasKey("recordCircuito" + num.ToString()))
            {
                PlayerPrefs.SetFloat("recordCircuito" + num.ToString(), 9999.99f);
            }
        }
    }


    #endregion INICIO

    #region Update
    // Update is called once per frame
    void Update()
    {
        // Escape quits the application from the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
	#endregion Update

	#region ACTIVAR PANELES
	/// <summary>
	/// Also clears enPausa because it hides the locked panel; without a saved name only the name
	/// panel shows and every menu button is hidden.
	/// </summary>
	private void ActivarPaneles()
    {
	           panelBloqueado.SetActive(false);
	        enPausa = false;
        panelNombre.SetActive(!hayNombre);
		
        for (int i = 0; i < botones.Length; i++)
        {
            botones[i].SetActive(hayNombre);
        }
    }
	#endregion ACTIVAR PANELES

	#region BOTONES

    public void Salir()
    {
		// Ignored while the locked panel is open.
		if (!enPausa) {


        if (haySonido)
        {
            click.Play();
        }
        Application.Quit();

		}
    }

    public void JugarCarrera()
    {
		
		if (!enPausa) {
		

        if (haySonido)
        {
            click.Play();
        }

        PlayerPrefs.SetString("modoDeJuego", "RACE");
        SceneManager.LoadScene("seleccionCircuito");
		}
    }

	public void PulsarCampeonato() {

	// Championship opens only when numcircuito equals the circuit count, e.g. 9 of 9, or debug is
	// ON. Otherwise the locked panel opens and enPausa blocks the other buttons.
	if (PlayerPrefs.GetInt ("numcircuito") == GameManager.NumeroTotalCircuitos || PlayerPrefs.GetString ("modoDebug")=="ON") {
			JugarCampeonato ();
		} else {

			panelBloqueado.SetActive (true);
			enPausa = true;
		}

	}

	public void CerrarPanel() {
		panelBloqueado.SetActive(false);
		enPausa = false;
	}

    /// <summary>
    /// Has no enPausa check; PulsarCampeonato calls it only once the championship is unlocked.
    /// </summary>
    public void JugarCampeonato()
    {
		
        if (haySonido)
        {
            click.Play();
        }

        // ronda is set to 0 only if it is absent, so an existing round value carries over.
        if (!PlayerPrefs.HasKey("ronda"))
        {
            PlayerPrefs.SetInt("ronda", 0);
        }
        PlayerPrefs.SetString("modoDeJuego", "CHAMPIONSHIP");
        SceneManager.LoadScene("campeonato");
    }

    public void JugarTimeAttack()
    {
		if (!enPausa) {


        if (haySonido)
        {
            click.Play();
        }

        PlayerPrefs.SetString("modoDeJuego", "TIMEATTACK");
        SceneManager.LoadScene("seleccionCircuito");
		}
    }


    public void Settings()
    {
		if (!enPausa) {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("settings");
		}
    }

    public void Garage()
    {
		if (!enPausa) {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("seleccionVehiculo");
		}
    }
    public void Creditos()
    {
		if (!enPausa) {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("creditos");
		}
    }

    #endregion BOTONES

    #region NOMBRE JUGADOR

    public void AceptarNombre()
    {
        // An empty entry is ignored; a saved name makes the menu buttons appear.
        if (valorNombre.text != string.Empty)
        {
            PlayerPrefs.SetString("nombreJugador", valorNombre.text);
            hayNombre = true;
            ActivarPaneles();
        }
    }

    #endregion NOMBRE JUGADOR

}
