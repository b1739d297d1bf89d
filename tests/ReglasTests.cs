using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

/// <summary>Las reglas en que se apoyan los trabajos, con sus ramas y casos de error.</summary>
public class ReglasTests : Prueba
{
    private static string Texto(string nombre)
    {
        return Objeto(nombre).GetComponent<Text>().text;
    }

    [Fact]
    public void TiemposYSeleccionDeCircuito()
    {
        Assert.Equal("01:15m", Funciones.Instance.ConvertirTiempos(75.4f));
        Assert.Equal("00:05m", Funciones.Instance.ConvertirTiempos(5f));
        Assert.Equal("00:09m", Funciones.Instance.ConvertirTiempos(9.6f));
        Assert.Equal("00:59m", Funciones.Instance.ConvertirTiempos(59.6f));

        Nombrar();
        PlayerPrefs.SetFloat("vueltaCircuito1", 9999.5f);
        PlayerPrefs.SetFloat("recordCircuito1", 9998f);
        Ordenes("MenuManager.JugarCarrera", "wait 0.5");
        Assert.Equal("Not available", Texto("FastestLapValue1"));
        Assert.Equal("166:38m", Texto("RecordValue1"));
        Assert.Null(Objeto("BotonAnterior"));

        // En el último circuito no hay Siguiente, y con depuración se elige aunque esté cerrado.
        PlayerPrefs.SetInt("numcircuito", 9);
        Cargar("seleccionCircuito");
        Ordenes("wait 0.5");
        Assert.Null(Objeto("BotonSiguiente"));
        PlayerPrefs.SetInt("numcircuito", 1);
        PlayerPrefs.SetString("modoDebug", "ON");
        Ordenes("CircuitSelectionManager.CambiarSiguienteCircuito", "wait 1");
        Assert.NotNull(Objeto("BotonSeleccionar"));
    }

    [Fact]
    public void PuestosDelCampeonatoConEmpates()
    {
        Nombrar();
        PlayerPrefs.SetInt("ronda", 1);
        PlayerPrefs.SetInt("puntos00", 5);
        PlayerPrefs.SetInt("puntos20", 5);
        PlayerPrefs.SetInt("puntos10", 1);
        Cargar("campeonato");
        // El primero de los empatados comprobado se queda el puesto mejor.
        float[] filas = { 130f, -50f, 40f, -140f };
        for (int c = 0; c < 4; c++)
        {
            Assert.Equal(filas[c], Objeto("Nombre" + c).transform.localPosition.y);
            Assert.Equal(filas[c], Objeto("Valor" + c + "5").transform.localPosition.y);
        }
    }

    [Fact]
    public void PuntosDeClasificacionYPosicion()
    {
        Carrera();
        Vuelta("Rival1");
        Vuelta();
        Ordenes("wait 0.04");
        // Vuelta 2, siguiente waypoint 7 y a 20 m de él.
        Assert.Equal(207180, Objeto("Rival1").GetComponent<CarAI>().puntosClasificacion);
        Assert.Equal(207180, Objeto("Jugador").GetComponent<GameController>().puntosClasificacion);
        Assert.Equal("Pos. 2", Texto("TextoPosicion"));
        Vector3 meta = Objeto("Checkpoint4").transform.position;
        Ordenes($"move Jugador {meta.x - 5f} {meta.y} {meta.z}", "wait 0.04");
        Assert.Equal("Pos. 1", Texto("TextoPosicion"));
    }

    [Fact]
    public void CheckpointsFueraDeOrden()
    {
        Carrera();
        foreach (string coche in new[] { "Jugador", "Rival1" })
        {
            Ordenes($"move {coche} Checkpoint2", $"move {coche} Checkpoint1", $"move {coche} Checkpoint3", $"move {coche} Checkpoint4");
        }
        Ordenes("wait 0.04");
        Assert.Equal("1/3", Texto("TextoVueltas"));
        Assert.Equal("00:00m", Texto("TextoTiempoVuelta"));
        Assert.Equal(1, Objeto("Rival1").GetComponent<CarAI>().vueltas);
        foreach (string coche in new[] { "Jugador", "Rival1" })
        {
            Ordenes($"move {coche} Checkpoint2", $"move {coche} Checkpoint3", $"move {coche} Checkpoint4");
        }
        Ordenes("wait 0.04");
        Assert.Equal("2/3", Texto("TextoVueltas"));
        Assert.Equal(2, Objeto("Rival1").GetComponent<CarAI>().vueltas);
    }

    [Fact]
    public void ConduccionDeLosRivales()
    {
        Carrera();
        CarAI ia = Objeto("Rival1").GetComponent<CarAI>();
        Assert.Equal(0.1f, Cuerpo("Rival1").drag);

        // Solo en la recta de arriba: gira hacia el primer waypoint, a su derecha, y acelera. Una
        // moneda delante no es un obstáculo; otro coche delante a la izquierda sí.
        Vector3 p = Objeto("Waypoint5").transform.position;
        GameObject moneda = Object.Instantiate(Objeto("Jugador").GetComponent<GameController>().objMoneda, new Vector3(p.x + 3.5f, p.y, p.z), Quaternion.identity);
        Ordenes("move Rival1 Waypoint5", "wait 0.02");
        Assert.Equal(15f, Rueda("Rival1", "RuedaDelanteraIzquierda").steerAngle, 3);
        Assert.Equal(2000f, Rueda("Rival1", "RuedaTraseraDerecha").motorTorque);
        Assert.Equal(0f, Rueda("Rival1", "RuedaTraseraDerecha").brakeTorque);
        Object.Destroy(moneda);
        Ordenes($"move Rival2 {p.x + 6f} {p.y} {p.z + 0.8f}", "wait 0.02");
        Assert.Equal(20f, Rueda("Rival1", "RuedaDelanteraDerecha").steerAngle, 3);
        Assert.Equal(100f, Rueda("Rival1", "RuedaTraseraDerecha").brakeTorque);

        // Fuera de la pista su tope es velocidadMax / (5 - nivel).
        Vector3 cesped = Objeto("Cesped").transform.position;
        Cuerpo("Rival1").velocity = Objeto("Rival1").transform.forward * 30f;
        Ordenes($"move Rival1 {cesped.x} 0.5 {cesped.z}");
        Assert.InRange(Cuerpo("Rival1").velocity.magnitude * 3.6f, ia.velocidadMax / 4f * 0.99f, ia.velocidadMax / 4f);

        // El sector de frenado frena por encima de minCarSpeed y suelta al salir.
        Cuerpo("Rival1").velocity = Objeto("Rival1").transform.forward * 30f;
        Ordenes("move Rival1 SectorFrenado", "wait 0.02");
        Assert.True(ia.inSector);
        Assert.Equal(1000f, Rueda("Rival1", "RuedaTraseraIzquierda").brakeTorque);
        Ordenes("move Rival1 Waypoint5");
        Assert.False(ia.inSector);
        Assert.Equal(ia.dragNivel, Cuerpo("Rival1").drag);

        // Sus powerups les afectan según el nivel.
        Recoger("bomba", "Rival1");
        Assert.Equal(0.5f, Cuerpo("Rival1").drag);

        // Parado más de 3 s (nivel fácil) vuelve al waypoint anterior a su objetivo.
        Cuerpo("Rival1").velocity = Vector3.zero;
        Ordenes("wait 3.1");
        Assert.Equal(Objeto("Waypoint8").transform.position, Objeto("Rival1").transform.position);

        // Lento dos veces 2 s, con un arranque entre medias, no está bloqueado: no vuelve atrás.
        Ordenes("wait 2");
        Cuerpo("Rival1").velocity = Objeto("Rival1").transform.forward * 30f;
        Ordenes("wait 0.02");
        Cuerpo("Rival1").velocity = Vector3.zero;
        Vector3 donde = Objeto("Rival1").transform.position;
        Ordenes("wait 2");
        Assert.Equal(donde, Objeto("Rival1").transform.position);
    }

    [Fact]
    public void EfectosDeLosPowerUpsDuranSuTiempo()
    {
        Carrera();
        Ordenes("axis Vertical 1");
        Recoger("aceite");
        Assert.Equal(0f, Cuerpo("Jugador").drag);
        Assert.Equal(2500f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);
        Recoger("bomba");
        Recoger("ruedas");
        Assert.Equal(0.5f, Cuerpo("Jugador").drag);

        // Con ruedas, salir de la pista no frena el coche.
        Vector3 cesped = Objeto("Cesped").transform.position;
        Cuerpo("Jugador").velocity = Objeto("Jugador").transform.forward * 30f;
        Ordenes($"move Jugador {cesped.x} 0.5 {cesped.z}");
        Assert.True(Cuerpo("Jugador").velocity.magnitude > 29f);

        // A los 10 s todo vuelve a ser como antes.
        Ordenes("wait 10");
        Assert.Equal(0.1f, Cuerpo("Jugador").drag);
        Assert.Equal(2000f, Rueda("Jugador", "RuedaTraseraIzquierda").motorTorque);
        Ordenes($"move Jugador {cesped.x + 1f} 0.5 {cesped.z}");
        Assert.True(Cuerpo("Jugador").velocity.magnitude * 3.6f <= 50.01f);
    }
}
