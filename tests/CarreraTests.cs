/*
 * Race-scene tests drive the game through text commands passed to Ordenes: calls named
 * Class.Method, plus wait, press, axis and move. Saved values are set in PlayerPrefs first, and
 * the result is read back from scene objects, the visible text returned by Pantalla and
 * PlayerPrefs. Steps such as Carrera, Vuelta and Recoger stand for starting a race, completing a
 * lap and picking up an item. Waits advance game time, so the order and length of commands decide
 * what is on screen when each assertion runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

/// <summary>Trabajos 10 a 18: la carrera.</summary>
public class CarreraTests : Prueba
{
    [Fact]
    public void SalidaDeLaCarrera()
    {
        Nombrar();
        // Selecting vehicle 2 before loading makes the race instantiate Modelo2, and the player's
        // car model must be parented under the Jugador object.
        PlayerPrefs.SetInt("vehiculoSeleccionado", 2);
        Ordenes("MenuManager.JugarCarrera", "CircuitSelectionManager.CargarEscena", "wait 0.1");
        Assert.NotNull(Objeto("Circuito1(Clone)"));
        Assert.Equal("Jugador", Objeto("Modelo2(Clone)").transform.parent.name);
        Assert.Equal(LightShadows.Soft, Componente<Light>().shadows);
        // Exactly one of Luces or Faros must exist: NotEqual on the two presence flags fails if
        // both or neither are present.
        Assert.NotEqual(Objeto("Luces") != null, Objeto("Faros") != null);
        GameController juego = Objeto("Jugador").GetComponent<GameController>();
        // At 0.1 s the race is in its countdown: the first countdown image is enabled and the
        // short beep is playing.
        Assert.True(juego.imagenesCountdown[0].enabled);
        Assert.True(juego.beepCorto.isPlaying);

        // Las 50 monedas están en puntos de PosicionesPowerups, repartidas entre ellos.
        var sitios = Motor.Activos().Where(o => o.name == "Posicion").Select(o => (o.transform.position.x, o.transform.position.z)).ToList();
        // Coins are compared with spawn points by x and z only, so a height offset between a coin
        // and its point does not matter. More than four distinct positions shows the 50 coins are
        // spread out, not stacked on one point.
        var monedas = GameObject.FindGameObjectsWithTag("moneda").Select(m => (m.transform.position.x, m.transform.position.z)).ToList();
        Assert.Equal(50, monedas.Count);
        Assert.All(monedas, m => Assert.Contains(m, sitios));
        Assert.True(monedas.Distinct().Count() > 4);

        // After 4.3 s in total the countdown is over, so the status is PLAYING and the HUD still
        // shows its starting values.
        Ordenes("wait 4.2");
        Assert.Equal("PLAYING", juego.status);
        string pantalla = Pantalla();
        Assert.Contains("TextoVelocidad: 0 Km/h", pantalla);
        Assert.Contains("TextoVueltas: 1/3", pantalla);
        Assert.Contains("TextoTiempo: 00:00m", pantalla);
        // Any place from 1 to 4 is accepted because the start order is not fixed.
        Assert.Matches(@"TextoPosicion: Pos\. [1-4]", pantalla);
        string[] etiquetas = { "pila", "rayo", "ruedas", "aceite", "bomba" };
        // None of the five tags exists right after the start; 5.1 s later exactly one tagged
        // object exists, so one has spawned in that window.
        Assert.Empty(etiquetas.SelectMany(GameObject.FindGameObjectsWithTag));
        Ordenes("wait 5.1");
        Assert.Single(etiquetas.SelectMany(GameObject.FindGameObjectsWithTag));
    }

    [Fact]
    public void VueltasYMeta()
    {
        Carrera();
        Vuelta();
        Ordenes("wait 0.02");
        Assert.Contains("TextoVueltas: 2/3", Pantalla());
        Vuelta();
        Vuelta();
        // Finishing three laps saves the fastest lap, here between 0.01 and 1 s, and a record that
        // is not lower than that lap. It also pays 1000 coins and raises numcircuito to 2,
        // unlocking the next circuit.
        float vuelta = PlayerPrefs.GetFloat("vueltaCircuito1");
        Assert.InRange(vuelta, 0.01f, 1f);
        Assert.InRange(PlayerPrefs.GetFloat("recordCircuito1"), vuelta, 1f);
        Assert.Equal(1000, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(2, PlayerPrefs.GetInt("numcircuito"));
        string pantalla = Pantalla();
        Assert.Contains("Nombre0: Ana", pantalla);
        Assert.Contains("BotonMenu: MENU", pantalla);
        Assert.Contains("BotonReiniciar: RESTART", pantalla);
        Assert.DoesNotContain("BotonSiguiente", pantalla);
        // The four result times are compared as strings, so the table must list them from fastest
        // to slowest.
        string[] tiempos = Enumerable.Range(0, 4).Select(i => Objeto("Valor" + i).GetComponent<Text>().text).ToArray();
        Assert.Equal(tiempos.OrderBy(t => t), tiempos);

        // Otra carrera, más lenta: cada rival sale una vez y la vuelta rápida no cambia.
        Ordenes("GameController.Reiniciar", "wait 4.2");
        // The 0.5 s wait before each lap makes this race slower than the first. The saved fastest
        // lap must therefore stay the same, while the coins grow by another 1000 to 2000.
        for (int i = 0; i < 3; i++)
        {
            Ordenes("wait 0.5");
            Vuelta();
        }
        string[] nombres = Enumerable.Range(1, 3).Select(i => Objeto("Nombre" + i).GetComponent<Text>().text).ToArray();
        // Both lists are sorted before comparing, so each rival name must appear exactly once in
        // rows 1 to 3, in any order.
        Assert.Equal(Escenas.NombresRivales.OrderBy(n => n), nombres.OrderBy(n => n));
        Assert.Equal(vuelta, PlayerPrefs.GetFloat("vueltaCircuito1"));
        Assert.Equal(2000, PlayerPrefs.GetInt("monedas"));
    }

    [Fact]
    public void ContrarrelojTimeAttack()
    {
        Nombrar();
        // Time Attack counts down from the saved record. The countdown lasts about 4 s, so after
        // 4.4 s the clock has between 5 and 6 s left and shows 00:05m.
        PlayerPrefs.SetFloat("recordCircuito1", 6f);
        Ordenes("MenuManager.JugarTimeAttack", "CircuitSelectionManager.CargarEscena", "wait 4.4");
        // No rivals are spawned in this mode.
        Assert.Null(Objeto("Rival1"));
        Assert.Contains("TextoTiempo: 00:05m", Pantalla());
        Vuelta();
        Vuelta();
        Vuelta();
        // Three laps in very little game time beat the 6 s record, so the new-record panel
        // appears.
        Assert.Contains("PanelTimeAttackRecord", Pantalla());

        // Con el récord nuevo, de menos de un segundo, el reloj llega a cero enseguida.
        Ordenes("GameController.Reiniciar", "wait 5.5");
        string pantalla = Pantalla();
        Assert.Contains("TextoTiempo: 00:00m", pantalla);
        // When the clock reaches zero, the time-out panel is shown and the record panel is not.
        Assert.Contains("PanelTimeAttackTime", pantalla);
        Assert.DoesNotContain("PanelTimeAttackRecord", pantalla);
    }

    [Fact]
    public void CarreraDeCampeonato()
    {
        Nombrar();
        // With numcircuito 9 the championship opens. Points keys are puntos followed by the racer
        // digit and the round digit, so puntos00 holds the player's 5 points for round 0, and the
        // round counter moves to 1.
        PlayerPrefs.SetInt("numcircuito", 9);
        Ordenes("MenuManager.PulsarCampeonato", "ChampionshipManager.Jugar", "wait 4.4");
        Vuelta();
        Vuelta();
        Vuelta();
        Assert.Equal(5, PlayerPrefs.GetInt("puntos00"));
        Assert.Equal(1, PlayerPrefs.GetInt("ronda"));
        string pantalla = Pantalla();
        // At the end of a championship race the finish screen offers NEXT instead of MENU and
        // RESTART.
        Assert.Contains("BotonSiguiente: NEXT", pantalla);
        Assert.DoesNotContain("BotonMenu", pantalla);
        Assert.DoesNotContain("BotonReiniciar", pantalla);
        Ordenes("GameController.ContinuarCampeonato", "wait 0.1");
        Assert.Equal("campeonato", Motor.Escena);
        Assert.Equal("5", Objeto("Total0").GetComponent<Text>().text);
        // The four totals add up to 9, the points handed out in one round. With the player holding
        // 5, the three rivals share the other 4.
        Assert.Equal("9", Enumerable.Range(0, 4).Sum(c => int.Parse(Objeto("Total" + c).GetComponent<Text>().text)).ToString());
    }

    [Fact]
    public void Pausa()
    {
        Carrera();
        Ordenes("CarController.AplicarNitro");
        // Nitro gives the car a clear speed before pausing. The saved velocity and position show
        // that the pause freezes the car, and that Continuar restores the speed with at most 0.1
        // m/s lost.
        Vector3 velocidad = Cuerpo("Jugador").velocity;
        Ordenes("press BotonPausa");
        Vector3 posicion = Objeto("Jugador").transform.position;
        Ordenes("wait 0.5");
        Assert.Contains("PanelPausa: PAUSE", Pantalla());
        Assert.Null(Objeto("HUD"));
        Assert.Null(Objeto("Mandos"));
        Assert.Equal(posicion, Objeto("Jugador").transform.position);

        Ordenes("GameController.Continuar");
        Assert.DoesNotContain("PanelPausa", Pantalla());
        Assert.NotNull(Objeto("HUD"));
        Assert.InRange(Cuerpo("Jugador").velocity.magnitude, velocidad.magnitude - 0.1f, velocidad.magnitude);
        Assert.False(Cuerpo("Jugador").isKinematic);

        // Reiniciar during play goes back to COUNTDOWN with the race clock at zero; after the next
        // lap the lap timer starts again from 00:00m.
        Ordenes("wait 2.5", "GameController.Reiniciar");
        Assert.Equal("COUNTDOWN", Objeto("Jugador").GetComponent<GameController>().status);
        Assert.Contains("TextoTiempo: 00:00m", Pantalla());
        Ordenes("wait 4.3");
        Vuelta();
        Assert.Contains("TextoTiempoVuelta: 00:00m", Pantalla());

        PlayerPrefs.SetInt("ronda", 4);
        // Leaving a championship from the pause menu resets the round counter, here from 4 to 0.
        Ordenes("GameController.VolverAlMenuDesdePausaCampeonato");
        Assert.Equal(0, PlayerPrefs.GetInt("ronda"));
        // Leaving through the pause menu shows a loading screen with a percentage at 0.04 s; the
        // main menu is loaded by 0.14 s.
        Ordenes("press BotonPausa", "GameController.VolverAlMenuDesdePausa", "wait 0.04");
        Assert.Matches(@"Loading\.\.\. \d+%", Pantalla());
        Ordenes("wait 0.1");
        Assert.Equal("menuPrincipal", Motor.Escena);
    }

    [Fact]
    public void Conduccion()
    {
        // Un nitro en la cuenta atrás se gasta, pero el coche, congelado, no se mueve.
        Nombrar();
        // The player starts with the default 3 nitros. One is spent during the countdown and one
        // below, which leaves TextoNitros at 1.
        Ordenes("MenuManager.JugarCarrera", "CircuitSelectionManager.CargarEscena", "wait 1", "CarController.AplicarNitro", "wait 3.2");
        Assert.Contains("TextoVelocidad: 0 Km/h", Pantalla());
        Ordenes("axis Horizontal -1", "axis Vertical 1");
        // Full left input (-1) turns the front wheels to -25, and full throttle gives the rear
        // wheels a motor torque of 2000.
        Assert.Equal(-25f, Rueda("Jugador", "RuedaDelanteraDerecha").steerAngle);
        Assert.Equal(2000f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);

        Ordenes("CarController.AplicarNitro");
        CarController coche = Objeto("Jugador").GetComponent<CarController>();
        Assert.Contains("TextoNitros: 1", Pantalla());
        Assert.True(coche.sonidoNitro.isPlaying);
        Assert.True(coche.efectoNitro.GetComponent<ParticleSystem>().isPlaying);
        // The nitro takes the body to 19–20 m/s, and the engine sound's pitch rises above 2.
        Assert.InRange(Cuerpo("Jugador").velocity.magnitude, 19f, 20f);
        Assert.True(Objeto("Jugador").GetComponent<AudioSource>().pitch > 2f);

        // Fuera de la pista la velocidad baja a maxSpeed / (nivel + 1) y por encima frena.
        Vector3 cesped = Objeto("Cesped").transform.position;
        Ordenes($"move Jugador {cesped.x} 0.5 {cesped.z}");
        // Speed in m/s times 3.6 gives km/h, which must stay just under 50 km/h, the grass cap at
        // the current settings.
        Assert.InRange(Cuerpo("Jugador").velocity.magnitude * 3.6f, 49.5f, 50.01f);
        Ordenes("CarController.AplicarNitro", "wait 0.02");
        // A nitro on the grass cannot lift the car over the cap: the rear wheels get no motor
        // torque and a brake torque of 20000.
        Assert.Equal(0f, Rueda("Jugador", "RuedaTraseraDerecha").motorTorque);
        Assert.Equal(20000f, Rueda("Jugador", "RuedaTraseraDerecha").brakeTorque);
    }

    [Fact]
    public void PowerUps()
    {
        Carrera();
        Recoger("rayo");
        Assert.Contains("Cartelrayo(Clone): +1 NITRO", Pantalla());
        Assert.True(Objeto("Efecto(Clone)").GetComponent<AudioSource>().isPlaying);
        Recoger("moneda");
        string pantalla = Pantalla();
        // The rayo adds one nitro to the default 3, and one moneda adds 100 coins.
        Assert.Contains("TextoNitros: 4", pantalla);
        Assert.Contains("TextoMonedas: 100", pantalla);

        // Con la pila el tope sube 30 km/h: a 110 km/h ya no frena.
        Ordenes("axis Vertical 1");
        // 110 km/h is set straight along the car's forward axis. Without the pila this is over the
        // cap, so there is no torque; the pila raises the cap and the torque goes back to 2000.
        Cuerpo("Jugador").velocity = Objeto("Jugador").transform.forward * (110f / 3.6f);
        Ordenes("wait 0.02");
        Assert.Equal(0f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);
        Recoger("pila");
        Assert.Equal(2000f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);
        Assert.DoesNotContain("Cartelmoneda", Pantalla());

        // Al volver a la pista desde el césped la pila sigue dando +30: a 125 km/h no frena.
        Vector3 pista = Objeto("Jugador").transform.position;
        Vector3 cesped = Objeto("Cesped").transform.position;
        Ordenes($"move Jugador {cesped.x} 0.5 {cesped.z}", $"move Jugador {pista.x} {pista.y} {pista.z}");
        Cuerpo("Jugador").velocity = Objeto("Jugador").transform.forward * (125f / 3.6f);
        Ordenes("wait 0.02");
        Assert.Equal(2000f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);

        // Un powerup que nadie coge desaparece a los 20 s.
        GameObject bomba = Object.Instantiate(Objeto("Jugador").GetComponent<GameController>().powerUpsMalos[1], new Vector3(0f, 50f, 0f), Quaternion.identity);
        Ordenes("wait 19.9");
        Assert.True(bomba);
        Ordenes("wait 0.2");
        Assert.False(bomba);
    }

    [Fact]
    public void RivalesLleganAMeta()
    {
        Carrera();
        // Rival1 finishes its three laps first, so it is marked llegoAMeta and the rival named
        // Carlos takes first place. Second place pays 500 instead of 1000 coins and leaves
        // numcircuito at 1.
        Vuelta("Rival1");
        Vuelta("Rival1");
        Vuelta("Rival1");
        Assert.True(Objeto("Rival1").GetComponent<CarAI>().llegoAMeta);
        Vuelta();
        Vuelta();
        Vuelta();
        Assert.Equal("Carlos", Objeto("Nombre0").GetComponent<Text>().text);
        Assert.Equal("Ana", Objeto("Nombre1").GetComponent<Text>().text);
        Assert.Equal(500, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(1, PlayerPrefs.GetInt("numcircuito"));
    }

    [Fact]
    public void ModoDeControl()
    {
        Carrera();
        // In BUTTONS mode the on-screen steering buttons are shown. After TILT is saved and the
        // race scene is reloaded, the tilt control replaces them.
        Assert.NotNull(Objeto("BotonIzquierda"));
        Assert.Null(Objeto("ControlTilt"));
        PlayerPrefs.SetString("modoDeConduccion", "TILT");
        Cargar("jugar");
        Assert.Null(Objeto("BotonDerecha"));
        Assert.NotNull(Objeto("ControlTilt"));
    }
}
