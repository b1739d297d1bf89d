using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Holds the steering buttons and the tilt control for the two driving modes.
/// </summary>
public class GestionarControles : MonoBehaviour
{
    public GameObject botonIzquierda;
    public GameObject botonDerecha;
    public GameObject controlTilt;

    // Muestra los mandos del modo de conducción elegido en los ajustes y oculta los demás.
    void Start()
    {
        bool botones = PlayerPrefs.GetString("modoDeConduccion") == "BUTTONS";
        botonIzquierda.SetActive(botones);
        botonDerecha.SetActive(botones);
        controlTilt.SetActive(!botones);
    }
}
