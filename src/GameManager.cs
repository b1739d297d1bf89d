/*
 * Holds game-wide settings in static fields, so every scene reads and writes the same values while
 * the application runs. These are the circuit and car counts, coins per finishing place, a debug
 * flag, the power-up sign on screen and the lap count. Each value has a plain get/set property
 * with no checks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameManager
{
    private static int numeroTotalCircuitos = 9;

    private static int numeroTotalCoches = 5;
    public static int NumeroTotalCircuitos
    {
        get { return numeroTotalCircuitos; }
        set { numeroTotalCircuitos = value; }
    }

    public static int NumeroTotalCoches
    {
        get { return numeroTotalCoches; }
        set { numeroTotalCoches = value; }
    }
    
    private static int[] monedasPorPuesto = { 1000, 500, 250, 0 };

    public static int[] MonedasPorPuesto
    {
        get { return monedasPorPuesto; }
        set { monedasPorPuesto = value; }
    }

    private static bool esDebug = false;
    public static bool EsDebug
    {
        get { return esDebug; }
        set { esDebug = value; }
    }
    /// <summary>
    /// GestionarPowerUp destroys the sign stored here before storing a new one.
    /// </summary>
    private static GameObject cartelPowerup = null;
    public static GameObject CartelPowerup
    {
        get { return cartelPowerup; }
        set { cartelPowerup = value; }
    }
    private static int numeroVueltas = 3;
    public static int NumeroVueltas
    {
        get { return numeroVueltas; }
        set { numeroVueltas = value; }
    }
   
}
