/*
 * Runs the car selection screen. A touch on a car opens one of three panels through
 * ActivarVehiculo: select it if owned, buy it if the coins cover the price, or a no-money notice.
 * The car's index and price stay in fields until the panel's button calls ComprarVehiculo or
 * SeleccionarVehiculo. Those methods write PlayerPrefs and refresh every car's CarProperties
 * display. While any panel is open, panelActivado stops further touches from picking another car.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using UnityStandardAssets.Vehicles.Car;

public class VehicleSelectionManager : MonoBehaviour
{

    public AudioSource click;

    private bool haySonido;

    private int vehiculo;
    private int precio;

    public GameObject panelSeleccionar;
    public GameObject panelComprar;
    public GameObject panelNoHayDinero;

    public Text textoMonedas;

    private bool panelActivado;

    public GameObject[] coches;

    // Use this for initialization
    void Start()
    {
        haySonido = PlayerPrefs.GetString("sonido") != "OFF";
        if (haySonido)
        {
            this.GetComponent<AudioSource>().Play();
        }

        // Reads coches by index up to NumeroTotalCoches, so the array needs at least that many
        // entries, each with CarProperties.
        for (int i = 0; i < GameManager.NumeroTotalCoches; i++)
        {
            coches[i].GetComponent<CarProperties>().PonerTextoSeleccionado();
            coches[i].GetComponent<CarProperties>().ActualizarCompra();
        }

        panelComprar.SetActive(false);
        panelSeleccionar.SetActive(false);
        panelNoHayDinero.SetActive(false);
        ActualizarMonedas();
        panelActivado = false;
    }

    public void ActualizarMonedas()
    {
        textoMonedas.text = PlayerPrefs.GetInt("monedas").ToString();
    }

    public void CerrarPanelNoHayDinero()
    {
        if (haySonido)
        {
            click.Play();
        }
        panelActivado = false;
        panelNoHayDinero.SetActive(false);
    }


    public void CerrarPanelComprar()
    {
        if (haySonido)
        {
            click.Play();
        }
        panelActivado = false;
        panelComprar.SetActive(false);
    }

    public void CerrarPanelSeleccionar()
    {
        if (haySonido)
        {
            click.Play();
        }
        panelActivado = false;
        panelSeleccionar.SetActive(false);
    }

    public void ActivarVehiculo(CarProperties propiedadesVehiculo)
    {
        if (haySonido)
        {
            click.Play();
        }
        vehiculo = propiedadesVehiculo.indice;
        precio = propiedadesVehiculo.precio;

        int monedas = PlayerPrefs.GetInt("monedas");
        // Ownership is checked first, then price: a car costing 300 with 250 coins shows the
        // no-money panel, and with 300 coins the buy panel.
        if (propiedadesVehiculo.comprado)
        {
            panelSeleccionar.SetActive(true);
        }
        else if (monedas < precio)
        {
            panelNoHayDinero.SetActive(true);
        }
        else
        {
            panelComprar.SetActive(true);
        }

        panelActivado = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!panelActivado)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch, in the frame it begins, casts a ray from the main camera.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        // Only a hit on a car (an object with CarProperties) selects it.
                        CarProperties propiedades = hit.collider.gameObject.GetComponent<CarProperties>();
                        if (propiedades != null)
                        {
                            ActivarVehiculo(propiedades);
                        }
                    }

                }
            }
        }
    }

    public void ComprarVehiculo()
    {
        if (haySonido)
        {
            click.Play();
        }
        // Subtracts the stored price from the coins; the buy panel only opened when the coins
        // covered it.
        PlayerPrefs.SetInt("monedas", PlayerPrefs.GetInt("monedas") - precio);
        PlayerPrefs.SetInt("vehiculoComprado" + vehiculo.ToString(), 1);
        // Buying also selects the car, which sets its speed and refreshes the owned and selected
        // markers.
        SeleccionarVehiculo();
        ActualizarMonedas();
        CerrarPanelComprar();
    }

    public void SeleccionarVehiculo()
    {
        if (haySonido)
        {
            click.Play();
        }
        PlayerPrefs.SetInt("vehiculoSeleccionado", vehiculo);
        // Base top speed grows by 10 per index, e.g. car 3 gets 130; this replaces any speed
        // bought in the garage.
        PlayerPrefs.SetInt("maxSpeed", 100 + vehiculo * 10);
        for (int i = 0; i < GameManager.NumeroTotalCoches; i++)
        {
            coches[i].GetComponent<CarProperties>().PonerTextoSeleccionado();
            coches[i].GetComponent<CarProperties>().ActualizarCompra();
        }
        CerrarPanelSeleccionar();
    }

    public void VolverAtras()
    {
        if (haySonido)
        {
            click.Play();
        }
        SceneManager.LoadScene("menuPrincipal");
    }
}
