using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Power-up that vanishes after a set time and, when collected, leaves a particle effect and
/// optionally a sign.
/// </summary>
public class GestionarPowerUp : MonoBehaviour
{

    private float tiempo;
    public float tiempoVisible = 20f;
    public bool desaparece = true;
    public GameObject efecto;
    private bool haySonido;
    public GameObject cartel;

    // Use this for initialization
    void Start()
    {
        tiempo = Time.time;
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";
    }

    // Update is called once per frame
    void Update()
    {
        // Lifetime counts from Start, so 20 seconds by default; with "desaparece" false it stays
        // until collected.
        if (Time.time > tiempo + tiempoVisible)
        {
            if (desaparece)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Spawns the effect before destroying itself so the effect outlives the power-up; "efecto"
    /// needs a ParticleSystem and, for the player, an AudioSource.
    /// </summary>
    public void Alcanzar(bool esJugador)
    {

        GameObject nube = Instantiate(efecto, this.transform.position, Quaternion.identity);
        nube.GetComponent<ParticleSystem>().Play();

        if (esJugador && cartel)
        {
            GameObject cartelTemporal = Instantiate(cartel);
            // The sign shown is kept globally; when one already exists it is destroyed and the new
            // one takes its place.
            if (GameManager.CartelPowerup == null)
            {
                GameManager.CartelPowerup = cartelTemporal;
            }
            else
            {
                Destroy(GameManager.CartelPowerup.gameObject);
                GameManager.CartelPowerup = cartelTemporal;
            }

        }
        if (haySonido && esJugador)
        {
            nube.GetComponent<AudioSource>().Play();
        }
        Destroy(this.gameObject);
    }


}
