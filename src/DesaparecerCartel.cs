using UnityEngine;

/// <summary>
/// Removes the sign from the scene once it has been shown for tiempoVisible seconds.
/// </summary>
public class DesaparecerCartel : MonoBehaviour {

    public float tiempoVisible;         // Tiempo en segundos que se muestra el cartel en pantalla.
    private float tiempo;               // Almacena el instante en que se ha mostrado.

    private void Start ()
    {
        tiempo = Time.time;
    }

    private void Update ()
    {
        // Cuando se cumple el tiempo establecido de vida el cartel, lo destruye.
        if (Time.time > tiempo + tiempoVisible)
        {
            Destroy(gameObject);
        }
    }
}
