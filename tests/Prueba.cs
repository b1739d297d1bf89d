using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

// El motor sustituto es estático: las pruebas van de una en una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Cada prueba arranca el juego como el anfitrión, con los datos guardados vacíos, y juega con
/// sus órdenes.
/// </summary>
public abstract class Prueba
{
    protected readonly StringWriter salida = new StringWriter();
    protected readonly Consola consola;

    protected Prueba()
    {
        GameManager.EsDebug = false;
        consola = Consola.Arrancar(salida);
    }

    protected void Ordenes(params string[] lineas)
    {
        foreach (string linea in lineas)
        {
            consola.Ejecutar(linea);
        }
    }

    /// <summary>Lo que muestra la orden show.</summary>
    protected string Pantalla()
    {
        salida.GetStringBuilder().Clear();
        Ordenes("show");
        return salida.ToString();
    }

    protected static GameObject Objeto(string nombre)
    {
        return GameObject.Find(nombre);
    }

    protected static T Componente<T>() where T : Component
    {
        return Motor.Activos().Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    protected void Nombrar()
    {
        Ordenes("type ValorNombre Ana", "MenuManager.AceptarNombre");
    }

    // Vuelve a cargar una escena, como al volver a ella desde otra.
    protected static void Cargar(string escena)
    {
        SceneManager.LoadScene(escena);
        Motor.Fotograma();
    }

    /// <summary>Desde el menú: nombre, modo y circuito elegidos, hasta que acaba la cuenta atrás.</summary>
    protected void Carrera()
    {
        Nombrar();
        Ordenes("MenuManager.JugarCarrera", "CircuitSelectionManager.CargarEscena", "wait 4.2");
    }

    protected void Vuelta(string coche = "Jugador")
    {
        Ordenes($"move {coche} Checkpoint1", $"move {coche} Checkpoint2", $"move {coche} Checkpoint3", $"move {coche} Checkpoint4");
    }

    protected static WheelCollider Rueda(string coche, string rueda)
    {
        return Objeto(coche).transform.Find(rueda).GetComponent<WheelCollider>();
    }

    protected static Rigidbody Cuerpo(string coche)
    {
        return Objeto(coche).GetComponent<Rigidbody>();
    }

    // Pone un powerup del juego sobre el coche y deja que lo recoja.
    protected void Recoger(string etiqueta, string coche = "Jugador")
    {
        GameController juego = Objeto("Jugador").GetComponent<GameController>();
        GameObject prefab = juego.powerUpsBuenos.Concat(juego.powerUpsMalos).Append(juego.objMoneda).First(p => p.tag == etiqueta);
        Object.Instantiate(prefab, Objeto(coche).transform.position, Quaternion.identity);
        Ordenes("wait 0.04");
    }
}
