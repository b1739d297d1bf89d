/*
 * Tests for the screens outside a race: first-start defaults and the name prompt, main menu
 * buttons, the locked championship, settings, buying and selecting cars with screen taps, garage
 * upgrades, browsing circuits and the championship table. Each fact sets PlayerPrefs, loads or
 * moves to a scene, then checks Motor.Escena, the visible text from Pantalla and the stored
 * values. Tap positions are in pixels on the default 1280×720 screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Trabajos 1 a 9: las pantallas fuera de la carrera.</summary>
public class PantallasTests : Prueba
{
    [Fact]
    public void NombreYValoresPorDefecto()
    {
        // First start stores defaults: 3 nitros, a 9999.99 record (checked here on circuit 9) and
        // BUTTONS control.
        Assert.Equal(3, PlayerPrefs.GetInt("nitros"));
        Assert.Equal(9999.99f, PlayerPrefs.GetFloat("recordCircuito9"));
        Assert.Equal("BUTTONS", PlayerPrefs.GetString("modoDeConduccion"));
        Assert.Contains("PanelNombre: ENTER YOUR NAME", Pantalla());
        Assert.DoesNotContain("BotonCarrera", Pantalla());

        // Un nombre vacío no hace nada; con nombre se guarda y salen los botones.
        Ordenes("MenuManager.AceptarNombre");
        Assert.False(PlayerPrefs.HasKey("nombreJugador"));
        Nombrar();
        Assert.Equal("Ana", PlayerPrefs.GetString("nombreJugador"));
        Assert.DoesNotContain("PanelNombre", Pantalla());
        Assert.Contains("BotonCarrera: RACE", Pantalla());

        // Lo guardado se respeta, salvo el coche 0 (siempre comprado) y la depuración (apagada).
        PlayerPrefs.SetInt("monedas", 70);
        PlayerPrefs.SetInt("vehiculoComprado0", 0);
        PlayerPrefs.SetString("modoDebug", "ON");
        Cargar("menuPrincipal");
        Assert.Equal(70, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(1, PlayerPrefs.GetInt("vehiculoComprado0"));
        Assert.Equal("OFF", PlayerPrefs.GetString("modoDebug"));
    }

    [Fact]
    public void BotonesDelMenu()
    {
        Nombrar();
        (string boton, string escena, string modo)[] botones =
        {
            ("JugarCarrera", "seleccionCircuito", "RACE"), ("JugarTimeAttack", "seleccionCircuito", "TIMEATTACK"),
            ("Settings", "settings", null), ("Garage", "seleccionVehiculo", null), ("Creditos", "creditos", null)
        };
        // Each entry names a MenuManager method, the scene it must open and the modoDeJuego it
        // must store; null means the mode is not checked. The menu is reloaded between entries.
        foreach (var (boton, escena, modo) in botones)
        {
            Ordenes("MenuManager." + boton);
            Assert.Equal(escena, Motor.Escena);
            Assert.True(modo == null || modo == PlayerPrefs.GetString("modoDeJuego"));
            Cargar("menuPrincipal");
        }
        // Escape on the main menu quits, which sets Motor.Terminado.
        Ordenes("key Escape");
        Assert.True(Motor.Terminado);
    }

    [Fact]
    public void CampeonatoBloqueado()
    {
        Nombrar();
        // While PanelBloqueado is open, Settings and Salir are ignored: the scene stays and the
        // game does not quit. After CerrarPanel, Salir works.
        Ordenes("MenuManager.PulsarCampeonato", "MenuManager.Settings", "MenuManager.Salir");
        Assert.Contains("PanelBloqueado", Pantalla());
        Assert.Equal("menuPrincipal", Motor.Escena);
        Assert.False(Motor.Terminado);
        Ordenes("MenuManager.CerrarPanel", "MenuManager.Salir");
        Assert.True(Motor.Terminado);

        // Con los nueve circuitos abiertos se juega, y una ronda empezada se conserva.
        PlayerPrefs.SetInt("numcircuito", 9);
        PlayerPrefs.SetInt("ronda", 3);
        Ordenes("MenuManager.PulsarCampeonato");
        Assert.Equal("campeonato", Motor.Escena);
        Assert.Equal(3, PlayerPrefs.GetInt("ronda"));
        Assert.Equal("CHAMPIONSHIP", PlayerPrefs.GetString("modoDeJuego"));
    }

    [Fact]
    public void Ajustes()
    {
        Nombrar();
        Ordenes("MenuManager.Settings");
        string pantalla = Pantalla();
        foreach (string texto in new[] { "CONTROL: BUTTONS", "SOUND: ON", "QUALITY: HIGH", "LEVEL: EASY", "DEBUG: OFF", "NAME: Ana" })
        {
            Assert.Contains(texto, pantalla);
        }
        AudioSource musica = Objeto("SettingsManager").GetComponent<AudioSource>();
        // Toggling control, sound, debug and quality once each, and level twice, turns each
        // setting as shown below. Quality goes from HIGH to LOW, and level from EASY through
        // MEDIUM to HARD; turning sound OFF stops the music.
        Ordenes("SettingsManager.CambiarControl", "SettingsManager.CambiarSonido", "SettingsManager.CambiarDebug",
            "SettingsManager.CambiarCalidad", "SettingsManager.CambiarNivel", "SettingsManager.CambiarNivel");
        Assert.False(musica.isPlaying);
        pantalla = Pantalla();
        foreach (string texto in new[] { "CONTROL: TILT", "SOUND: OFF", "QUALITY: LOW", "LEVEL: HARD", "DEBUG: ON" })
        {
            Assert.Contains(texto, pantalla);
        }
        // A second quality step goes from LOW to MEDIUM, a second control step goes back to
        // BUTTONS, and sound back ON restarts the music.
        Ordenes("SettingsManager.CambiarSonido", "SettingsManager.CambiarCalidad", "SettingsManager.CambiarControl");
        Assert.True(musica.isPlaying);
        Assert.Equal("MEDIUM", PlayerPrefs.GetString("calidad"));
        Assert.Equal("BUTTONS", PlayerPrefs.GetString("modoDeConduccion"));

        // Accepting with an empty name keeps the name panel open; typing Bea and accepting updates
        // NAME and closes the panel.
        Ordenes("SettingsManager.CambiarNombre", "SettingsManager.AceptarNombre");
        Assert.Contains("PanelNombre", Pantalla());
        Ordenes("type ValorNombre Bea", "SettingsManager.AceptarNombre");
        Assert.Contains("NAME: Bea", Pantalla());
        Assert.DoesNotContain("PanelNombre", Pantalla());
        Ordenes("SettingsManager.VolverAtras");
        Assert.Equal("menuPrincipal", Motor.Escena);
    }

    [Fact]
    public void SeleccionDeCoche()
    {
        Nombrar();
        PlayerPrefs.SetInt("monedas", 1500);
        Ordenes("MenuManager.Garage", "tap 328 360", "tap 484 360");
        Assert.Contains("PanelSeleccionar", Pantalla());
        Assert.DoesNotContain("PanelComprar", Pantalla());
        Ordenes("VehicleSelectionManager.CerrarPanelSeleccionar", "tap 640 360");
        Assert.Contains("PanelNoHayDinero", Pantalla());
        Ordenes("VehicleSelectionManager.CerrarPanelNoHayDinero", "tap 484 360");
        Assert.Contains("PanelComprar", Pantalla());

        // Buying car 1 takes 1500 coins down to 500, so it costs 1000. The car is then bought and
        // selected, and maxSpeed becomes 110.
        Ordenes("VehicleSelectionManager.ComprarVehiculo");
        Assert.Equal(500, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(1, PlayerPrefs.GetInt("vehiculoComprado1"));
        Assert.Equal(1, PlayerPrefs.GetInt("vehiculoSeleccionado"));
        Assert.Equal(110, PlayerPrefs.GetInt("maxSpeed"));
        string pantalla = Pantalla();
        Assert.Contains("Coche1/TextPrice: YOURS", pantalla);
        Assert.Contains("Coche1/TextoSeleccionado: SELECTED", pantalla);
        Assert.DoesNotContain("Coche0/TextoSeleccionado", pantalla);
        Assert.DoesNotContain("PanelComprar", pantalla);
    }

    [Fact]
    public void Garaje()
    {
        Nombrar();
        PlayerPrefs.SetInt("monedas", 160);
        // Starting from 160 coins, one nitro and one speed step leave 10, so both together cost
        // 150. Nitros go from 3 to 4, and maxSpeed ends at 105.
        Ordenes("MenuManager.Garage", "GestionarGarage.ComprarNitros", "GestionarGarage.ComprarVelocidad");
        Assert.Equal(4, PlayerPrefs.GetInt("nitros"));
        Assert.Equal(105, PlayerPrefs.GetInt("maxSpeed"));
        string pantalla = Pantalla();
        Assert.Contains("TextoNitros: 4", pantalla);
        Assert.Contains("TextoVelocidad: 105Km/h.", pantalla);
        Assert.Contains("TextoMonedasGarage: 10", pantalla);

        // Con pocas monedas no cambia nada, y al volver las monedas siguen gastadas.
        Ordenes("GestionarGarage.ComprarNitros", "GestionarGarage.ComprarVelocidad", "GestionarGarage.VolverAtras", "MenuManager.Garage");
        Assert.Equal(4, PlayerPrefs.GetInt("nitros"));
        Assert.Equal(105, PlayerPrefs.GetInt("maxSpeed"));
        Assert.Contains("TextoMonedasGarage: 10", Pantalla());

        // La velocidad no pasa de 150.
        PlayerPrefs.SetInt("monedas", 1000);
        PlayerPrefs.SetInt("maxSpeed", 150);
        Cargar("seleccionVehiculo");
        // At the 150 cap a speed purchase neither raises maxSpeed nor takes coins.
        Ordenes("GestionarGarage.ComprarVelocidad");
        Assert.Equal(150, PlayerPrefs.GetInt("maxSpeed"));
        Assert.Equal(1000, PlayerPrefs.GetInt("monedas"));

        // Tras comprar un coche en la misma visita, cada compra gasta de lo que queda.
        PlayerPrefs.SetInt("monedas", 1900);
        Cargar("seleccionVehiculo");
        Ordenes("tap 484 360", "VehicleSelectionManager.ComprarVehiculo", "GestionarGarage.ComprarNitros", "GestionarGarage.ComprarVelocidad");
        // 1900 − 1000 for car 1 − 150 for both upgrades = 750. maxSpeed is the car's 110 plus one
        // step of 5 = 115.
        Assert.Equal(750, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(115, PlayerPrefs.GetInt("maxSpeed"));
    }

    [Fact]
    public void SeleccionDeCircuito()
    {
        Nombrar();
        PlayerPrefs.SetFloat("vueltaCircuito2", 75.4f);
        PlayerPrefs.SetInt("numcircuito", 2);
        Ordenes("MenuManager.JugarCarrera", "wait 0.5");
        // A fastest lap of 75.4 s shows as 01:15m, minutes and whole seconds. The record, which
        // the test does not set, shows Not available. Circuit 2's panel is at scale 0.6 after 0.5
        // s.
        Assert.Contains("FastestLapValue2: 01:15m", Pantalla());
        Assert.Contains("RecordValue2: Not available", Pantalla());
        Assert.Equal(0.6f, Objeto("PanelCircuito2").transform.localScale.x);

        // Un clic durante el cambio no cuenta.
        Ordenes("CircuitSelectionManager.CambiarSiguienteCircuito", "CircuitSelectionManager.CambiarSiguienteCircuito", "wait 1");
        // After one transition panel 3 is shown and panel 2 is at scale 0. With numcircuito 2
        // there is no select button for circuit 3.
        Assert.Equal(0f, Objeto("PanelCircuito2").transform.localScale.x);
        Assert.Equal(0.6f, Objeto("PanelCircuito3").transform.localScale.x);
        Assert.Null(Objeto("BotonSeleccionar"));

        Ordenes("CircuitSelectionManager.CambiarAnteriorCircuito", "wait 1", "CircuitSelectionManager.CargarEscena", "wait 0.04");
        // Going back to circuit 2 and loading stores circuitoAJugar 2. The loading text shows at
        // 0.04 s, and the jugar scene is loaded by 0.14 s.
        Assert.Equal(2, PlayerPrefs.GetInt("circuitoAJugar"));
        Assert.Matches(@"TextoProgreso: Loading\.\.\. \d+%", Pantalla());
        Ordenes("wait 0.1");
        Assert.Equal("jugar", Motor.Escena);
    }

    [Fact]
    public void TablaDelCampeonato()
    {
        Nombrar();
        PlayerPrefs.SetInt("puntos35", 9);
        PlayerPrefs.SetInt("ronda", 0);
        Cargar("campeonato");
        // Round 0 means a new championship, so loading the table clears old points such as
        // puntos35.
        Assert.Equal(0, PlayerPrefs.GetInt("puntos35"));

        PlayerPrefs.SetInt("ronda", 2);
        // Keys are puntos followed by the racer digit and the round digit. Racer 1 has 5 + 3 = 8,
        // with 3 shown in Valor11; racer 0, Ana, has 5. Rows are ordered by total: racer 1 is on
        // the top row at y 130, and Ana on the next row at y 40.
        PlayerPrefs.SetInt("puntos10", 5);
        PlayerPrefs.SetInt("puntos11", 3);
        PlayerPrefs.SetInt("puntos01", 5);
        Cargar("campeonato");
        Assert.Equal("Ana", Objeto("Nombre0").GetComponent<Text>().text);
        Assert.Equal("3", Objeto("Valor11").GetComponent<Text>().text);
        Assert.Equal("8", Objeto("Total1").GetComponent<Text>().text);
        Assert.Equal(130f, Objeto("Nombre1").transform.localPosition.y);
        Assert.Equal(40f, Objeto("Total0").transform.localPosition.y);

        // El panel de reinicio bloquea Jugar y Volver.
        Ordenes("ChampionshipManager.ConfirmarReiniciar", "ChampionshipManager.Jugar", "ChampionshipManager.VolverAtras", "wait 0.2");
        Assert.Equal("campeonato", Motor.Escena);
        // Restarting sets the totals to 0. Jugar then chooses a circuit from 1 to 9 and opens
        // jugar.
        Ordenes("ChampionshipManager.ReiniciarCampeonato");
        Assert.Equal("0", Objeto("Total1").GetComponent<Text>().text);
        Ordenes("ChampionshipManager.Jugar", "wait 0.1");
        Assert.Equal("jugar", Motor.Escena);
        Assert.InRange(PlayerPrefs.GetInt("circuitoAJugar"), 1, 9);

        // Tras la sexta ronda no se juega más y hay fuegos artificiales.
        PlayerPrefs.SetInt("ronda", 6);
        Cargar("campeonato");
        Ordenes("wait 0.2");
        Assert.Null(Objeto("BotonJugar"));
        Assert.Contains(Objeto("ChampionshipManager").GetComponent<ChampionshipManager>().fireworks, f => f.isPlaying);
        // Confirming and restarting from the finished state brings BotonJugar back.
        Ordenes("ChampionshipManager.ConfirmarReiniciar", "ChampionshipManager.ReiniciarCampeonato");
        Assert.NotNull(Objeto("BotonJugar"));
    }

    [Fact]
    public void Creditos()
    {
        Nombrar();
        Ordenes("MenuManager.Creditos");
        // The credits music plays with the default sound setting and stays silent when sonido is
        // OFF on load.
        Assert.True(Objeto("CreditsManager").GetComponent<AudioSource>().isPlaying);
        PlayerPrefs.SetString("sonido", "OFF");
        Cargar("creditos");
        Assert.False(Objeto("CreditsManager").GetComponent<AudioSource>().isPlaying);
        Ordenes("CreditsManager.VolverAtras");
        Assert.Equal("menuPrincipal", Motor.Escena);
    }
}
