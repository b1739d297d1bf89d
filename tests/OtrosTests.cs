/*
 * Tests for ads, asynchronous loading, the FPS label, visual effects and data kept between runs.
 * Most of them capture what the game prints to standard output and count or match lines in it.
 * Capturar swaps Console.Out for a StringWriter while an action runs. Arrancar also feeds command
 * lines to Programa.Main through Console.In, so a whole run of the host can be replayed and
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Trabajos 19 a 22: anuncios, carga asíncrona, FPS y efectos.</summary>
public class OtrosTests : Prueba
{
    // Lo que se escribe por la salida estándar mientras corre la acción.
    private static string Capturar(Action accion)
    {
        // The previous writer is restored in finally, so later output goes back to the console
        // even if the action throws.
        TextWriter antes = Console.Out;
        StringWriter escrito = new StringWriter();
        Console.SetOut(escrito);
        try
        {
            accion();
        }
        finally
        {
            Console.SetOut(antes);
        }
        return escrito.ToString();
    }

    // Lo que el juego escribe mientras corren las órdenes.
    private string Escrito(params string[] lineas)
    {
        return Capturar(() => Ordenes(lineas));
    }

    // Un arranque del anfitrión, con las órdenes como entrada; devuelve lo que escribe.
    private static string Arrancar(params string[] lineas)
    {
        // Main reads its commands from standard input, so the lines are joined with newlines and
        // set as Console.In. Callers restore the original reader.
        Console.SetIn(new StringReader(string.Join("\n", lineas)));
        return Capturar(() => Programa.Main(new string[0]));
    }

    private static int ContarAnuncios(string texto)
    {
        // Each ad shown prints one line containing [anuncio], so counting those lines counts ads.
        return texto.Split('\n').Count(l => l.Contains("[anuncio]"));
    }

    [Fact]
    public void Anuncios()
    {
        // El arranque ya ha mostrado el primero; la sexta visita después muestra otro.
        Assert.Equal(1, PlayerPrefs.GetInt("vecesPrincipal"));
        Nombrar();
        // After six trips from the menu to the credits and back, only the sixth shows an ad, and
        // vecesPrincipal is back at 1 afterwards.
        int[] vistos = Enumerable.Range(0, 6).Select(_ => ContarAnuncios(Escrito("MenuManager.Creditos", "CreditsManager.VolverAtras"))).ToArray();
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1 }, vistos);
        Assert.Equal(1, PlayerPrefs.GetInt("vecesPrincipal"));
        Assert.Equal(1, ContarAnuncios(Escrito("UnityAdsExample.ShowAd")));

        // Sin el servicio iniciado, ShowAd no muestra nada.
        Motor.Reiniciar();
        Escenas.Registrar();
        PlayerPrefs.SetInt("vecesPrincipal", 2);
        Cargar("menuPrincipal");
        Assert.Equal(0, ContarAnuncios(Escrito("UnityAdsExample.ShowAd", "wait 0.1")));
    }

    [Fact]
    public void DatosGuardadosEntreArranques()
    {
        // Each run executes in a new temporary folder set as the current directory. The finally
        // block restores the directory and the input reader, then deletes the folder.
        string carpeta = Directory.CreateTempSubdirectory().FullName;
        string antes = Directory.GetCurrentDirectory();
        TextReader entrada = Console.In;
        try
        {
            Directory.SetCurrentDirectory(carpeta);
            Arrancar("type ValorNombre Ana Maria", "MenuManager.AceptarNombre", "MenuManager.Settings", "SettingsManager.CambiarNivel");
            // The second run starts without the name panel and shows the name and level saved by
            // the first run. vecesPrincipal goes up by one per run: 2 here, 3 after the third.
            string segundo = Arrancar("show", "prefs", "MenuManager.Salir");
            Assert.DoesNotContain("PanelNombre", segundo);
            Assert.Contains("nombreJugador = Ana Maria", segundo);
            Assert.Contains("nivel = MEDIUM", segundo);
            Assert.Equal(2, PlayerPrefs.GetInt("vecesPrincipal"));
            Assert.Equal(9999.99f, PlayerPrefs.GetFloat("vueltaCircuito1"));
            Arrancar();
            Assert.Equal(3, PlayerPrefs.GetInt("vecesPrincipal"));
        }
        finally
        {
            Directory.SetCurrentDirectory(antes);
            Console.SetIn(entrada);
            Directory.Delete(carpeta, true);
        }
    }

    [Fact]
    public void CargaAsincrona()
    {
        string escrito = Escrito("CargarAsincrono.Jugar", "wait 0.1");
        // Both a 0% line and a 0.6% line must be printed before the scene becomes circuito02.
        Assert.Contains("0%", escrito);
        Assert.Contains("0.6%", escrito);
        Assert.Equal("circuito02", Motor.Escena);
    }

    [Fact]
    public void MuestraDeFps()
    {
        Carrera();
        Assert.Null(Objeto("FPS"));
        Assert.Empty(Motor.Etiquetas);
        GameManager.EsDebug = true;
        Cargar("jugar");
        Ordenes("wait 2");
        // GUI.Label adds its text to Motor.Etiquetas, and with EsDebug on there is exactly one FPS
        // label. It shows milliseconds with one decimal and whole fps; a 0.02 s frame gives 20.0
        // ms (50 fps).
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", Motor.Etiquetas.Single());
        Assert.Contains("gui: 20.0 ms (50 fps)", Pantalla());
    }

    [Fact]
    public void Efectos()
    {
        Screen.width = 1000;
        Screen.height = 600;
        Cargar("menuPrincipal");
        Vector2 tamaño = Objeto("Fondo").GetComponent<RectTransform>().sizeDelta;
        // On a 1000×600 screen the background is sized 1020 by 600, which is 20 wider than the
        // screen.
        Assert.Equal((1020f, 600f), (tamaño.x, tamaño.y));

        Transform cartel = Objeto("Cartel").transform;
        Ordenes("wait 0.32");
        // 0.32 s after the menu loads, the sign's scale is 0.7 and its text is visible. By 1.02 s
        // the scale is 0 and the text is gone.
        Assert.Equal(0.7f, cartel.localScale.x);
        Assert.Contains("Cartel: NEW CARS", Pantalla());
        Ordenes("wait 0.7");
        Assert.Equal(0f, cartel.localScale.x);
        Assert.DoesNotContain("Cartel: NEW CARS", Pantalla());

        // El cartel de un powerup dura 2 s y su efecto 3 s.
        Carrera();
        Recoger("pila");
        // Counted from the pickup, the sign is present at 1.86 s and gone at 2.06 s while the
        // effect remains; by 3.06 s the effect is gone too.
        Ordenes("wait 1.86");
        Assert.NotNull(Objeto("Cartelpila(Clone)"));
        Ordenes("wait 0.2");
        Assert.Null(Objeto("Cartelpila(Clone)"));
        Assert.NotNull(Objeto("Efecto(Clone)"));
        Ordenes("wait 1");
        Assert.Null(Objeto("Efecto(Clone)"));
    }
}
