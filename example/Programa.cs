using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Arranque del juego: construye las escenas, carga el menú principal y juega por órdenes
/// escritas, una por línea, con un fotograma después de cada una.
/// </summary>
public static class Programa
{
    public static void Main(string[] args)
    {
        // Con --debug arranca como una build de depuración.
        GameManager.EsDebug = args.Contains("--debug");
        // Los datos guardados duran entre arranques en playerprefs.txt, en la carpeta de arranque.
        Consola consola = Consola.Arrancar(Console.Out, "playerprefs.txt");
        string linea;
        while (!Motor.Terminado && (linea = Console.ReadLine()) != null)
        {
            consola.Ejecutar(linea);
        }
        PlayerPrefs.Save();
        if (Motor.Terminado)
        {
            Console.WriteLine("El juego se ha cerrado.");
        }
    }
}

/// <summary>
/// Interpreta las órdenes del jugador: pulsar botones (Componente.Metodo), tocar la pantalla,
/// escribir, mover objetos, esperar y ver la pantalla o los datos guardados.
/// </summary>
public class Consola
{
    private readonly TextWriter salida;

    public Consola(TextWriter salida)
    {
        this.salida = salida;
    }

    /// <summary>
    /// Deja el motor limpio, lee los datos guardados del archivo (sin archivo empiezan vacíos y
    /// quedan en memoria), registra las escenas y abre el menú principal.
    /// </summary>
    public static Consola Arrancar(TextWriter salida, string archivoGuardados = null)
    {
        Motor.Reiniciar();
        if (archivoGuardados != null)
        {
            PlayerPrefs.Abrir(archivoGuardados);
        }
        Escenas.Registrar();
        SceneManager.LoadScene("menuPrincipal");
        Motor.Fotograma();
        return new Consola(salida);
    }

    public void Ejecutar(string linea)
    {
        string[] partes = linea.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0)
        {
            return;
        }
        try
        {
            if (partes[0] == "wait" && partes.Length == 2)
            {
                Motor.Esperar(Numero(partes[1]));
                return;
            }
            Orden(partes, linea);
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
        {
            salida.WriteLine("Orden no válida: " + linea.Trim());
        }
        Motor.Fotograma();
    }

    private void Orden(string[] partes, string linea)
    {
        switch (partes[0])
        {
            case "show":
                Mostrar();
                break;
            case "prefs":
                foreach (var par in Motor.Guardados)
                {
                    salida.WriteLine(par.Key + " = " + Convert.ToString(par.Value, CultureInfo.InvariantCulture));
                }
                break;
            case "press":
                GameObject boton = Buscar(partes[1]);
                IPointerDownHandler receptor = boton?.GetComponent<IPointerDownHandler>();
                receptor?.OnPointerDown(new PointerEventData());
                if (boton != null && receptor == null)
                {
                    salida.WriteLine(partes[1] + " no responde a una pulsación.");
                }
                break;
            case "type":
                Text campo = Buscar(partes[1])?.GetComponent<Text>();
                if (campo != null)
                {
                    // El texto es el resto de la línea, espacios incluidos.
                    string[] tres = linea.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    campo.text = tres.Length == 3 ? tres[2] : "";
                }
                break;
            case "tap":
                Input.Tocar(new Vector2(Numero(partes[1]), Numero(partes[2])));
                break;
            case "key":
                Input.Pulsar(Enum.Parse<KeyCode>(partes[1]));
                break;
            case "axis":
                CrossPlatformInputManager.SetAxis(partes[1], Numero(partes[2]));
                break;
            case "move":
                GameObject objeto = Buscar(partes[1]);
                if (objeto != null && partes.Length == 5)
                {
                    objeto.transform.position = new Vector3(Numero(partes[2]), Numero(partes[3]), Numero(partes[4]));
                }
                else if (objeto != null && Buscar(partes[2]) is GameObject destino)
                {
                    objeto.transform.position = destino.transform.position;
                }
                break;
            default:
                Pulsar(partes);
                break;
        }
    }

    // Componente.Metodo [argumento]: lo que hace un botón enlazado a ese método.
    private void Pulsar(string[] partes)
    {
        string[] nombre = partes[0].Split('.');
        Type tipo = nombre.Length == 2 ? typeof(MenuManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == nombre[0]) : null;
        if (tipo == null)
        {
            salida.WriteLine("Orden desconocida: " + partes[0]);
            return;
        }
        Component componente = Motor.Activos().Select(o => o.GetComponent(tipo)).FirstOrDefault(c => c != null);
        MethodInfo metodo = tipo.GetMethod(nombre[1], BindingFlags.Instance | BindingFlags.Public);
        if (componente == null || metodo == null)
        {
            salida.WriteLine(componente == null ? "No hay " + nombre[0] + " en la escena." : nombre[0] + " no tiene el método " + nombre[1] + ".");
            return;
        }
        object[] argumentos = metodo.GetParameters().Select((p, i) => Convert.ChangeType(partes[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try
        {
            metodo.Invoke(componente, argumentos);
        }
        catch (TargetInvocationException e)
        {
            salida.WriteLine(e.InnerException);
        }
    }

    private GameObject Buscar(string nombre)
    {
        GameObject objeto = GameObject.Find(nombre);
        if (objeto == null)
        {
            salida.WriteLine("No hay ningún objeto " + nombre + " en la escena.");
        }
        return objeto;
    }

    private static float Numero(string texto)
    {
        return float.Parse(texto, CultureInfo.InvariantCulture);
    }

    // La escena, cada texto visible (activo y con escala) y las etiquetas de la GUI.
    private void Mostrar()
    {
        salida.WriteLine("escena: " + Motor.Escena);
        var textos = Motor.Activos()
            .Select(o => (o, texto: o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text))
            .Where(t => t.texto != null && t.o.transform.lossyScale.x != 0f).ToList();
        foreach (var (o, texto) in textos)
        {
            // Un texto 3D lleva delante el nombre del objeto sobre el que está.
            bool enObjeto = o.GetComponent<TextMesh>() != null && o.transform.parent != null;
            salida.WriteLine((enObjeto ? o.transform.parent.name + "/" : "") + o.name + ": " + texto);
        }
        foreach (string etiqueta in Motor.Etiquetas)
        {
            salida.WriteLine("gui: " + etiqueta);
        }
    }
}
