using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using UnityStandardAssets.Vehicles.Car;

public class GestionarGarage : MonoBehaviour
{

    public Text txtVelocidad;
    public Text txtNitros;
    public Text txtMonedas;
    public AudioSource click;
    private bool haySonido;

    private int nitros;
    private int velocidad;
    private int monedas;


    // Use this for initialization
    void Start()
    {
        // Sound counts as on unless the saved value is exactly "OFF", so a missing key means on.
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";
        if (haySonido)
        {
            this.GetComponent<AudioSource>().Play();
        }
        // A missing key reads as 0, which MenuManager avoids by seeding defaults first.
        nitros = PlayerPrefs.GetInt("nitros");
        velocidad = PlayerPrefs.GetInt("maxSpeed");
        monedas = PlayerPrefs.GetInt("monedas");
        MostrarNitros();
        MostrarVelocidad();
        MostrarMonedas();
    }

    private void MostrarNitros()
    {
        txtNitros.text = nitros.ToString();
    }

    private void MostrarMonedas()
    {
        txtMonedas.text = monedas.ToString();
    }

    private void MostrarVelocidad()
    {
        txtVelocidad.text = velocidad.ToString() + "Km/h.";
    }



    public void VolverAtras()
    {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("menuPrincipal");
    }

    /// <summary>
    /// A nitro costs 50 coins. The nitro count and the coins left are saved.
    /// </summary>
    public void ComprarNitros()
    {
        // La compra de un coche en la misma escena cambia las monedas guardadas.
        monedas = PlayerPrefs.GetInt("monedas");
        if (monedas >= 50)
        {
            if (haySonido)
            {
                click.Play();
            }
            monedas -= 50;
            nitros += 1;
            MostrarNitros();
            MostrarMonedas();
            PlayerPrefs.SetInt("nitros", nitros);
            PlayerPrefs.SetInt("monedas", monedas);
        }
    }

    public void ComprarVelocidad()
    {
        // Each upgrade costs 100 coins and adds 5 km/h, capped at 150: from 100 that is ten
        // purchases. The coins left are saved too.
        // La compra de un coche en la misma escena cambia las monedas y la velocidad guardadas.
        monedas = PlayerPrefs.GetInt("monedas");
        velocidad = PlayerPrefs.GetInt("maxSpeed");
        if (monedas >= 100 && velocidad < 150)
        {
            if (haySonido)
            {
                click.Play();
            }
            monedas -= 100;
            velocidad += 5;
            MostrarVelocidad();
            MostrarMonedas();
            PlayerPrefs.SetInt("maxSpeed", velocidad);
            PlayerPrefs.SetInt("monedas", monedas);
        }
    }


}
