using UnityEngine;

/// <summary>
/// Destroys the firework object tiempoActivo seconds after it appears, 3 by default.
/// </summary>
public class DestroyFireworks : MonoBehaviour {

    private float tiempoAparicion;              // Guarda el instante en que se ha lanzado el fuego.      
    public float tiempoActivo = 3f;             // Tiempo al cabo del cual el fuego desaparece.

    private void Start ()
    {
        tiempoAparicion = Time.time;
	}

    // Comprueba cuando el fuego ha alcanzado el tiempo de vida para destruirlo.
    private void Update ()
    {
		if (Time.time > tiempoAparicion + tiempoActivo)
        {
            Destroy(gameObject);
        }
	}
}
