using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the screen music when sound is on and goes back to the main menu.
/// </summary>
public class CreditsManager : MonoBehaviour {

    public AudioSource click;               // Componente que lanza el sonido de un boton.
    private bool haySonido;                 // Nos indica si el sonido esta activado.

    private void Start ()
    {
        // Comprueba y activa el sonido.
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";

        if (haySonido)
        {
            GetComponent<AudioSource>().Play();
        }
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
