using UnityEngine;

public class Funciones : MonoBehaviour
{
    // Referencia a la clase para ser usada desde cualquier escena.
    private static Funciones instance;

    // Obtiene la instancia de la clase.
    public static Funciones Instance
    {
        get
        {
            // Creates the object the first time it is used. It does not survive a scene change, so
            // the next scene builds a new one when needed.
            return instance ?? (instance = new GameObject("Funciones").AddComponent<Funciones>());
        }
    }

    // Convierte el tiempo con formato de segundos en formata tiempo (minutos - segundos).
    public string ConvertirTiempos(float tiempo)
    {
        // For example, 75.4 s gives minute 1 and 15.4 s, which prints as "01:15m".
        float minutos = Mathf.Floor(tiempo / 60f);
        float segundos = Mathf.Floor(tiempo % 60f);
        string textMin = minutos.ToString("F0");      // Indica la precisión de decimales que debe almacenar.
        if (minutos < 10f)
        {
            textMin = "0" + textMin;
        }
        string textSec = segundos.ToString("F0");    // Indica la precisión de decimales que debe almacenar.
        if (segundos < 10f)
        {
            textSec = "0" + textSec;
        }
        return textMin + ":" + textSec + "m";
    }
}
