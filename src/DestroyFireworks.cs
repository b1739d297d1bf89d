using UnityEngine;

/// <summary>
/// Destroys the firework object tiempoActivo seconds after it appears, 3 by default.
/// </summary>
public class DestroyFireworks : MonoBehaviour {

    private float tiempoAparacion;              // Guarda el instante en que se ha lanzado el fuego.      
    public float tiempoActivo = 3f;             // Tiempo al cabo del cual el fuego desaparece.

    private void Start ()
    {
        tiempoAparacion = Time.time;
	}

    // Comprueba cuando el fuego ha alcanzado el tiempo de vida para destruirlo.
    private void Update ()
    {
		if (Time.time > tiempoAparacion + tiempoActivo)
        {
            Destroy(gameObject);
        }
	}
}
