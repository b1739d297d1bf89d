using UnityEngine;

/// <summary>
/// Makes the sign blink: it is hidden for 0.3 s, then visible at scale 0.7 for 0.7 s, and this
/// repeats.
/// </summary>
public class EfectoCartel : MonoBehaviour {

    private float tiempo;               // Guarda el instante en que se controla la aparición y desaparición del cartel.
    private bool activo;                // Nos indica si el cartel esta activo.

    private void Start ()
    {
        tiempo = Time.time;
        activo = true;
    }

    // Gestiona la aparición y desaparición del cartel.
    private void Update ()
    {
        if (activo)
        {
            // 100 × 0.003 is 0.3 seconds.
            if (Time.time > tiempo + 100f*0.003f)
            {
                transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                tiempo = Time.time;
                activo = false;
            }
        }
        else
        {
            // 100 × 0.007 is 0.7 seconds.
            if (Time.time > tiempo + 100f * 0.007f)
            {
                transform.localScale = new Vector3(0f, 0f, 0f);
                tiempo = Time.time;
                activo = true;
            }
        }
	}
}
