// Sustituto del motor de juego: datos guardados (en un archivo de texto), tiempo, entrada,
// pantalla, GUI, registro, aplicación, sonido, partículas, luces, textos 3D y renderers. Guardan
// su estado y no dibujan ni suenan.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Valores guardados. Con un archivo abierto (Abrir) duran de un arranque al siguiente: una
    /// línea por clave, "tipo&lt;tab&gt;clave&lt;tab&gt;valor", con tipo int, float o string.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> valores = new SortedDictionary<string, object>(StringComparer.Ordinal);
        internal static string archivo;

        /// <summary>Lee los valores del archivo, si existe, y guarda en él a partir de ahora.</summary>
        public static void Abrir(string ruta)
        {
            archivo = ruta;
            if (!File.Exists(ruta))
            {
                return;
            }
            foreach (string[] partes in File.ReadAllLines(ruta).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3))
            {
                valores[partes[1]] = partes[0] == "int" ? int.Parse(partes[2], CultureInfo.InvariantCulture)
                    : partes[0] == "float" ? float.Parse(partes[2], CultureInfo.InvariantCulture) : (object)partes[2];
            }
        }

        /// <summary>Escribe los valores en el archivo abierto; sin archivo quedan solo en memoria.</summary>
        public static void Save()
        {
            if (archivo != null)
            {
                File.WriteAllLines(archivo, valores.Select(par => (par.Value is int ? "int" : par.Value is float ? "float" : "string")
                    + "\t" + par.Key + "\t" + Convert.ToString(par.Value, CultureInfo.InvariantCulture)));
            }
        }

        public static bool HasKey(string clave) { return valores.ContainsKey(clave); }
        public static void DeleteAll() { valores.Clear(); }
        public static void SetString(string clave, string valor) { valores[clave] = valor; }
        public static void SetInt(string clave, int valor) { valores[clave] = valor; }
        public static void SetFloat(string clave, float valor) { valores[clave] = valor; }
        public static string GetString(string clave) { return valores.TryGetValue(clave, out object v) && v is string s ? s : ""; }
        public static int GetInt(string clave) { return valores.TryGetValue(clave, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string clave) { return valores.TryGetValue(clave, out object v) && v is float f ? f : 0f; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Teclas y toques del anfitrión: cada uno dura un fotograma.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> teclas = new HashSet<KeyCode>();
        private static readonly List<Touch> toques = new List<Touch>();

        public static int touchCount { get { return toques.Count; } }
        public static bool GetKeyDown(KeyCode tecla) { return teclas.Contains(tecla); }
        public static Touch GetTouch(int indice) { return toques[indice]; }

        public static void Pulsar(KeyCode tecla) { teclas.Add(tecla); }
        public static void Tocar(Vector2 punto) { toques.Add(new Touch { phase = TouchPhase.Began, position = punto }); }

        internal static void Limpiar()
        {
            teclas.Clear();
            toques.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect posicion, string texto, GUIStyle estilo)
        {
            Motor.Etiquetas.Add(texto);
        }
    }

    public static class Debug
    {
        public static void Log(object mensaje)
        {
            Console.WriteLine(mensaje);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Motor.Terminado = true;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public static class StaticBatchingUtility
    {
        // Une mallas para dibujarlas de una vez; aquí no hay nada que dibujar.
        public static void Combine(GameObject raiz)
        {
        }
    }
}
