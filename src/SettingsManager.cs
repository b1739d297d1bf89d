/*
 * Drives the settings screen. Start loads the stored control mode, sound, quality, level, debug
 * flag and player name into the labels. Each button then rewrites one PlayerPrefs value and
 * updates its label at once, so a change persists with no separate save step. The values it cycles
 * are the ones MenuManager sets as defaults, and the scenes shown here read them back in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using UnityStandardAssets.Vehicles.Car;

public class SettingsManager : MonoBehaviour
{

    public Text txtControles;
    public Text txtSonido;
    public Text txtDebug;
    public Text txtCalidad;
    public Text txtNivel;
    public AudioSource click;
    private bool haySonido;

    public GameObject panelNombre;
    public Text valorNombre;
    public Text textoNombre;


    // Use this for initialization
    void Start()
    {
        // Sound counts as on for anything other than OFF, including a missing key.
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";
        if (haySonido)
        {
            this.GetComponent<AudioSource>().Play();
        }

        txtControles.text = "CONTROL: " + PlayerPrefs.GetString("modoDeConduccion");
        txtSonido.text = "SOUND: " + PlayerPrefs.GetString("sonido");
        txtCalidad.text = "QUALITY: " + PlayerPrefs.GetString("calidad");
        txtNivel.text = "LEVEL: " + PlayerPrefs.GetString("nivel");
        txtDebug.text = "DEBUG: " + PlayerPrefs.GetString("modoDebug");

        // The name panel stays hidden until CambiarNombre opens it.
        panelNombre.SetActive(false);

        PonerNombre();
    }



    public void VolverAtras()
    {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("menuPrincipal");
    }

    public void CambiarControl()
    {
        if (haySonido)
        {
            click.Play();
        }
        // Any value other than TILT switches to TILT.
        if (PlayerPrefs.GetString("modoDeConduccion") == "TILT")
        {
            PlayerPrefs.SetString("modoDeConduccion", "BUTTONS");
            txtControles.text = "CONTROL: BUTTONS";
        }
        else
        {
            PlayerPrefs.SetString("modoDeConduccion", "TILT");
            txtControles.text = "CONTROL: TILT";
        }
    }



    /// <summary>
    /// Opens the name panel; the name button calls it.
    /// </summary>
    public void CambiarNombre()
    {
        panelNombre.SetActive(true);
    }

    /// <summary>
    /// Called from Start and again after a name is accepted, to refresh the label.
    /// </summary>
    private void PonerNombre()
    {
        textoNombre.text = "NAME: " + PlayerPrefs.GetString("nombreJugador");
    }

    public void AceptarNombre()
    {
        // An empty entry leaves the panel open and the name unchanged.
        if (valorNombre.text != string.Empty)
        {
            PlayerPrefs.SetString("nombreJugador", valorNombre.text);
            PonerNombre();
            panelNombre.SetActive(false);
        }
    }

    public void CambiarSonido()
    {
        // The click uses the old setting, so switching sound off still clicks and switching it on
        // does not.
        if (haySonido)
        {
            click.Play();
        }
        if (PlayerPrefs.GetString("sonido") == "ON")
        {
            PlayerPrefs.SetString("sonido", "OFF");
            txtSonido.text = "SOUND: OFF";
            haySonido = false;
            // Also stops this scene's own AudioSource, which Start played when sound was on.
            this.GetComponent<AudioSource>().Stop();
        }
        else
        {
            PlayerPrefs.SetString("sonido", "ON");
            txtSonido.text = "SOUND: ON";
            haySonido = true;
            this.GetComponent<AudioSource>().Play();
        }
    }
    public void CambiarDebug()
    {
        if (haySonido)
        {
            click.Play();
        }
        // Any value other than ON becomes ON; MenuManager resets it to OFF on its next Start
        // unless GameManager.EsDebug is true.
        if (PlayerPrefs.GetString("modoDebug") == "ON")
        {
            PlayerPrefs.SetString("modoDebug", "OFF");
            txtDebug.text = "DEBUG: OFF";
        }
        else
        {
            PlayerPrefs.SetString("modoDebug", "ON");
            txtDebug.text = "DEBUG: ON";
        }
    }

    public void CambiarCalidad()
    {
        if (haySonido)
        {
            click.Play();
        }
        // Cycles LOW, MEDIUM, HIGH, then back to LOW. An unknown stored value matches no case and
        // stays as it is, though the label is still rewritten.
        switch (PlayerPrefs.GetString("calidad"))
        {
            case "LOW":
                PlayerPrefs.SetString("calidad", "MEDIUM");
                break;
            case "MEDIUM":
                PlayerPrefs.SetString("calidad", "HIGH");
                break;
            case "HIGH":
                PlayerPrefs.SetString("calidad", "LOW");
                break;
        }
        txtCalidad.text = "QUALITY: " + PlayerPrefs.GetString("calidad");
    }

    public void CambiarNivel()
    {
        if (haySonido)
        {
            click.Play();
        }
        // Difficulty follows the same kind of cycle: EASY, MEDIUM, HARD, then EASY.
        switch (PlayerPrefs.GetString("nivel"))
        {
            case "EASY":
                PlayerPrefs.SetString("nivel", "MEDIUM");
                break;
            case "MEDIUM":
                PlayerPrefs.SetString("nivel", "HARD");
                break;
            case "HARD":
                PlayerPrefs.SetString("nivel", "EASY");
                break;
        }
        txtNivel.text = "LEVEL: " + PlayerPrefs.GetString("nivel");
    }

}
