using UnityEngine;

public class CarProperties : MonoBehaviour
{
    public bool comprado;
    public int precio;
    public bool seleccionado;
    public int indice;

    private string textoPrecio;

    // Use this for initialization
    void Start()
    {
        PonerTextoSeleccionado();
        ActualizarCompra();
    }//Start

    // coches
    public void PonerTextoSeleccionado()
    {

        // si el número que tengo en playerprefs es igual al que tengo yo aquí, es que lo estoy seleccionando en este mismo instante
        seleccionado = (PlayerPrefs.GetInt("vehiculoSeleccionado") == indice);
        // si está seleccionado, que el textSelected se vea
        transform.Find("TextoSeleccionado").gameObject.SetActive(seleccionado);

    }//PonerTextoSeleccionado

    // comprobar el precio
    public void ActualizarCompra()
    {

        // compraTemp sera así:
        // vehiculoComprado0, vehiculoComprado1, ... (1 = comprado, otro valor = no comprado)
        string compraTemp = "vehiculoComprado" + indice.ToString();
        // A missing key reads 0, so a car counts as bought only when the key is saved as 1.
        comprado = (PlayerPrefs.GetInt(compraTemp) == 1);

        if (comprado)
        {

            // si el vehículo está comprado, su texto de precio pasa a YOURS
            transform.Find("TextPrice").gameObject.GetComponent<TextMesh>().text = "YOURS";
        }

    }//ActualizarCompra

}//CarProperties
