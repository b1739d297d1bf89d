using UnityEngine;

/// <summary>
/// Shows its object only in debug mode and hides it in builds.
/// </summary>
public class ActivarEnDebug : MonoBehaviour
{
    void Start()
    {
        // si es una build, se desactiva, si está en modo debug se activa
        gameObject.SetActive(GameManager.EsDebug);
    }
}
