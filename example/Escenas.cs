/*
 * Builds every game scene in code as plain GameObjects, texts and boxes, and wires each scene's
 * manager component through its public fields. Registrar hands Motor one builder per scene name,
 * and Programa's Arrancar calls it before the first LoadScene. Every builder follows the same
 * pattern: make a Canvas, put the manager on its own root object with Gestor, then create the
 * texts and buttons it points at, sometimes looking one up by name right after creating it. Jugar
 * is the largest builder: it assembles three AI rivals, the player car with GameController and
 * CarController, the HUD and panels, and the circuit, car-model and powerup objects that
 * Motor.Asset keeps as prefabs.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Construye cada escena que cargan los scripts, con los objetos, componentes y campos que la
/// escena del motor tendría. No hay arte: solo objetos vacíos, textos y cajas.
/// </summary>
public static class Escenas
{
    /// <summary>
    /// Nombres de los rivales de la carrera, los mismos que muestra la tabla del campeonato.
    /// </summary>
    public static readonly string[] NombresRivales = { "Carlos", "Lucia", "Marta" };

    /// <summary>
    /// Each name is the string a scene load asks for, so "settings" leads to Ajustes and "jugar" to
    /// Jugar; a name left out here has no builder to run.
    /// </summary>
    public static void Registrar()
    {
        Motor.RegistrarEscena("menuPrincipal", MenuPrincipal);
        Motor.RegistrarEscena("settings", Ajustes);
        Motor.RegistrarEscena("seleccionVehiculo", SeleccionVehiculo);
        Motor.RegistrarEscena("seleccionCircuito", SeleccionCircuito);
        Motor.RegistrarEscena("campeonato", Campeonato);
        Motor.RegistrarEscena("creditos", Creditos);
        Motor.RegistrarEscena("jugar", Jugar);
        // Solo CargarAsincrono la carga; es una escena vacía.
        Motor.RegistrarEscena("circuito02", () => { });
    }

    #region AYUDAS

    /// <summary>
    /// SetParent runs before the position is written, so posicion is a world position even under a
    /// moved parent. Every type in tipos is added when the object is created.
    /// </summary>
    private static GameObject Objeto(string nombre, Transform padre, Vector3 posicion, params Type[] tipos)
    {
        GameObject o = new GameObject(nombre, tipos);
        o.transform.SetParent(padre);
        o.transform.position = posicion;
        return o;
    }

    private static GameObject Objeto(string nombre, Transform padre = null, params Type[] tipos)
    {
        // Chosen over the other overload whenever the third argument is not a Vector3, so
        // Objeto(nombre, padre, typeof(RectTransform)) lands here. The object sits at its parent's
        // world position, or at the origin when it has no parent.
        return Objeto(nombre, padre, padre == null ? Vector3.zero : padre.position, tipos);
    }

    /// <summary>
    /// Unlike Objeto, x and y are local to the parent. The Campeonato and classification tables use
    /// them to lay out their rows and columns.
    /// </summary>
    private static Text Texto(string nombre, string texto, Transform padre, float x = 0f, float y = 0f)
    {
        Text t = Objeto(nombre, padre, typeof(RectTransform)).AddComponent<Text>();
        t.transform.localPosition = new Vector3(x, y, 0f);
        t.text = texto;
        return t;
    }

    // Los botones y paneles son textos: el texto es su rótulo.
    private static GameObject Boton(string nombre, string texto, Transform padre)
    {
        // The returned object carries a Text, so callers can add behaviour components to it or use
        // it as a parent for child buttons.
        return Texto(nombre, texto, padre).gameObject;
    }

    private static AudioSource Sonido(string nombre, Transform padre = null)
    {
        return Objeto(nombre, padre).AddComponent<AudioSource>();
    }

    /// <summary>
    /// The manager gets a root object of its own with no parent, and that object also carries an
    /// AudioSource.
    /// </summary>
    private static T Gestor<T>(string nombre) where T : Component
    {
        return Objeto(nombre, null, typeof(AudioSource)).AddComponent<T>();
    }

    private static TextMesh Texto3D(string nombre, string texto, Transform padre)
    {
        // Placed at the parent's world position through the short Objeto overload. Show prints
        // these texts with the parent's name in front, for example "Rival1/Nombre3D".
        TextMesh t = Objeto(nombre, padre).AddComponent<TextMesh>();
        t.text = texto;
        return t;
    }

    // Caja con collider; de trigger si se pide.
    private static BoxCollider Caja(string nombre, Transform padre, Vector3 posicion, Vector3 tamaño, string etiqueta, bool trigger)
    {
        // The box is placed at a world position, and its tag comes from etiqueta. Circuito uses
        // these tags to tell waypoints, checkpoints, track, grass and powerups apart.
        BoxCollider caja = Objeto(nombre, padre, posicion).AddComponent<BoxCollider>();
        caja.size = tamaño;
        caja.isTrigger = trigger;
        caja.tag = etiqueta;
        return caja;
    }

    // Da valor a un campo privado serializado, como lo hace el cargador de escenas del motor.
    private static void Fijar(object componente, string campo, object valor)
    {
        // The field is looked up on the component's runtime type, so it must be declared on that
        // exact class. GetField does not return private fields of base classes, and a null result
        // makes SetValue throw.
        componente.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(componente, valor);
    }

    private static GameObject PanelNombre(Transform lienzo)
    {
        // The name field and the OK button are children of the panel, so hiding the panel hides
        // them too. Callers find ValorNombre by name right after this call, which relies on it
        // being the only object with that name in the scene.
        GameObject panel = Boton("PanelNombre", "ENTER YOUR NAME", lienzo);
        Texto("ValorNombre", "", panel.transform);
        Boton("BotonAceptar", "OK", panel.transform);
        return panel;
    }

    #endregion AYUDAS

    #region PANTALLAS

    /// <summary>
    /// The main menu: background, MenuManager with its name panel and seven buttons, the locked
    /// panel, the garage banner, the ad objects and the async loader.
    /// </summary>
    private static void MenuPrincipal()
    {
        Transform lienzo = Objeto("Canvas").transform;
        Objeto("Fondo", lienzo, typeof(RectTransform)).AddComponent<EscalarImagen>();
        MenuManager menu = Gestor<MenuManager>("MenuManager");
        menu.click = Sonido("Click");
        menu.panelNombre = PanelNombre(lienzo);
        // This lookup has to run after PanelNombre has created ValorNombre.
        menu.valorNombre = GameObject.Find("ValorNombre").GetComponent<Text>();
        menu.botones = new[]
        {
            Boton("BotonCarrera", "RACE", lienzo),
            Boton("BotonTimeAttack", "TIME ATTACK", lienzo),
            Boton("BotonCampeonato", "CHAMPIONSHIP", lienzo),
            Boton("BotonSettings", "SETTINGS", lienzo),
            Boton("BotonGarage", "GARAGE", lienzo),
            Boton("BotonCreditos", "CREDITS", lienzo),
            Boton("BotonSalir", "EXIT", lienzo)
        };
        // The locked-content notice is a panel with its own CLOSE child.
        menu.panelBloqueado = Boton("PanelBloqueado", "LOCKED: FINISH EVERY CIRCUIT FIRST", lienzo);
        Boton("BotonCerrar", "CLOSE", menu.panelBloqueado.transform);
        Boton("Cartel", "NEW CARS IN THE GARAGE!", lienzo).AddComponent<EfectoCartel>();
        GameObject anuncios = Objeto("Anuncios");
        anuncios.AddComponent<SimpleAdScript>();
        anuncios.AddComponent<UnityAdsExample>();
        // CargarAsincrono is the only thing that loads circuito02, which Registrar maps to an
        // empty builder.
        Objeto("CargarAsincrono").AddComponent<CargarAsincrono>();
    }

    /// <summary>
    /// The name panel is built the same way as in the menu, and the same ValorNombre lookup must
    /// follow it. The BACK button is created but not assigned to any SettingsManager field.
    /// </summary>
    private static void Ajustes()
    {
        Transform lienzo = Objeto("Canvas").transform;
        SettingsManager ajustes = Gestor<SettingsManager>("SettingsManager");
        ajustes.click = Sonido("Click");
        ajustes.txtControles = Texto("BotonControl", "", lienzo);
        ajustes.txtSonido = Texto("BotonSonido", "", lienzo);
        ajustes.txtCalidad = Texto("BotonCalidad", "", lienzo);
        ajustes.txtNivel = Texto("BotonNivel", "", lienzo);
        ajustes.txtDebug = Texto("BotonDebug", "", lienzo);
        ajustes.textoNombre = Texto("BotonNombre", "", lienzo);
        ajustes.panelNombre = PanelNombre(lienzo);
        ajustes.valorNombre = GameObject.Find("ValorNombre").GetComponent<Text>();
        Boton("BotonVolver", "BACK", lienzo);
    }

    /// <summary>
    /// A tagged main camera comes first, because taps become rays from Camera.main, and the stub's
    /// Camera.main only finds cameras tagged "MainCamera".
    /// </summary>
    private static void SeleccionVehiculo()
    {
        Transform lienzo = Objeto("Canvas").transform;
        Objeto("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        VehicleSelectionManager seleccion = Gestor<VehicleSelectionManager>("VehicleSelectionManager");
        seleccion.click = Sonido("Click");
        seleccion.panelSeleccionar = Boton("PanelSeleccionar", "SELECT THIS CAR?", lienzo);
        seleccion.panelComprar = Boton("PanelComprar", "BUY THIS CAR?", lienzo);
        seleccion.panelNoHayDinero = Boton("PanelNoHayDinero", "NOT ENOUGH COINS", lienzo);
        seleccion.textoMonedas = Texto("TextoMonedas", "", lienzo);
        // Cinco coches delante de la cámara; un toque en la pantalla sobre uno lo elige.
        seleccion.coches = new GameObject[GameManager.NumeroTotalCoches];
        // x = -10 + 5 × i spaces the cars 5 units apart at z = 20; with five cars they sit at x =
        // -10, -5, 0, 5 and 10. Indices here start at 0.
        for (int i = 0; i < seleccion.coches.Length; i++)
        {
            // These are solid boxes, not triggers. The stub's rays still hit them because
            // Physics.Raycast includes every box.
            BoxCollider coche = Caja("Coche" + i, null, new Vector3(-10f + 5f * i, 0f, 20f), new Vector3(3f, 2f, 3f), "Untagged", false);
            CarProperties propiedades = coche.gameObject.AddComponent<CarProperties>();
            propiedades.indice = i;
            // The price grows with the index: car 0 costs 0 and car 3 costs 3000. The same number
            // is shown in TextPrice.
            propiedades.precio = 1000 * i;
            // Both labels are children of the car, so Show prints them as "Coche2/TextPrice:
            // 2000".
            Texto3D("TextoSeleccionado", "SELECTED", coche.transform);
            Texto3D("TextPrice", propiedades.precio.ToString(), coche.transform);
            seleccion.coches[i] = coche.gameObject;
        }
        // The garage lives in the same scene and shares the selection screen's click sound.
        GestionarGarage garage = Gestor<GestionarGarage>("GestionarGarage");
        garage.click = seleccion.click;
        garage.txtNitros = Texto("TextoNitros", "", lienzo);
        garage.txtVelocidad = Texto("TextoVelocidad", "", lienzo);
        garage.txtMonedas = Texto("TextoMonedasGarage", "", lienzo);
        Boton("BotonNitros", "BUY NITRO (50)", lienzo);
        Boton("BotonVelocidad", "BUY SPEED (100)", lienzo);
        Boton("BotonVolver", "BACK", lienzo);
    }

    private static void SeleccionCircuito()
    {
        Transform lienzo = Objeto("Canvas").transform;
        CircuitSelectionManager seleccion = Gestor<CircuitSelectionManager>("CircuitSelectionManager");
        seleccion.click = Sonido("Click");
        // Circuit panels are numbered from 1, unlike the car indices, so the children are
        // FastestLapValue1, RecordValue1 and so on up to NumeroTotalCircuitos.
        for (int n = 1; n <= GameManager.NumeroTotalCircuitos; n++)
        {
            Transform panel = Boton("PanelCircuito" + n, "CIRCUIT " + n, lienzo).transform;
            Texto("FastestLapValue" + n, "", panel);
            Texto("RecordValue" + n, "", panel);
        }
        seleccion.botonAnterior = Boton("BotonAnterior", "<", lienzo);
        seleccion.botonSiguiente = Boton("BotonSiguiente", ">", lienzo);
        seleccion.botonSeleccionar = Boton("BotonSeleccionar", "SELECT", lienzo);
        seleccion.textoProgreso = Texto("TextoProgreso", "", lienzo);
    }

    private static void Campeonato()
    {
        Transform lienzo = Objeto("Canvas").transform;
        ChampionshipManager campeonato = Gestor<ChampionshipManager>("ChampionshipManager");
        campeonato.click = Sonido("Click");
        // Una fila por piloto: nombre, los puntos de las seis rondas y el total.
        for (int c = 0; c < 4; c++)
        {
            // Rows are 90 units apart at y = 130, 40, -50 and -140. Row 0 is the player and starts
            // with an empty name; rows 1 to 3 take NombresRivales[c - 1].
            float y = 130 - 90 * c;
            Texto("Nombre" + c, c == 0 ? "" : NombresRivales[c - 1], lienzo, -300f, y);
            for (int n = 0; n < 6; n++)
            {
                // Names join the row and round digits, so Valor23 is row 2, round 3, at x = -150 +
                // 60 × 3 = 30. The names stay unique only while both indices have a single digit.
                Texto("Valor" + c + n, "", lienzo, -150f + 60f * n, y);
            }
            Texto("Total" + c, "", lienzo, 250f, y);
        }
        // Six particle systems, named Fuego1 to Fuego6, with no parent.
        campeonato.fireworks = new ParticleSystem[6];
        for (int i = 0; i < campeonato.fireworks.Length; i++)
        {
            campeonato.fireworks[i] = Objeto("Fuego" + (i + 1)).AddComponent<ParticleSystem>();
        }
        campeonato.botonJugar = Boton("BotonJugar", "PLAY", lienzo);
        Boton("BotonReiniciar", "RESTART", lienzo);
        Boton("BotonVolver", "BACK", lienzo);
        // The restart confirmation carries YES and NO as children, so they show and hide with it.
        campeonato.panelQuitar = Boton("PanelQuitar", "RESTART THE CHAMPIONSHIP?", lienzo);
        Boton("BotonSi", "YES", campeonato.panelQuitar.transform);
        Boton("BotonNo", "NO", campeonato.panelQuitar.transform);
        campeonato.textoProgreso = Texto("TextoProgreso", "", lienzo);
    }

    private static void Creditos()
    {
        Transform lienzo = Objeto("Canvas").transform;
        // CreditsManager gets only its click sound; the title and BACK are plain texts.
        Gestor<CreditsManager>("CreditsManager").click = Sonido("Click");
        Boton("Titulo", "CREDITS", lienzo);
        Boton("BotonVolver", "BACK", lienzo);
    }

    #endregion PANTALLAS

    #region CARRERA

    /// <summary>
    /// The race scene. The player object is created first but only gets its components after the
    /// rivals, so the array and each rival's gameController can refer to it from the start.
    /// </summary>
    private static void Jugar()
    {
        Transform lienzo = Objeto("Canvas").transform;
        Camera camara = Objeto("Main Camera", null, new Vector3(0f, 20f, 0f)).AddComponent<Camera>();
        camara.tag = "MainCamera";

        // Los rivales se crean antes que el coche del jugador para que empiecen antes que el
        // GameController, que les asigna los waypoints.
        GameObject jugador = new GameObject("Jugador");
        // Index 0 is always the player; the loop fills indices 1 to 3 with the rivals in creation
        // order.
        GameObject[] coches = { jugador, null, null, null };
        for (int i = 1; i < 4; i++)
        {
            GameObject rival = new GameObject("Rival" + i);
            // Every rival is tagged "AI" and takes its name from NombresRivales, so rival i
            // matches championship row i.
            rival.tag = "AI";
            CarAI ia = rival.AddComponent<CarAI>();
            // Coche returns the wheels front first, left before right, which is the order CarAI
            // receives them in.
            ia.m_WheelColliders = Coche(rival);
            ia.nombre = NombresRivales[i - 1];
            ia.nombre3D = Texto3D("Nombre3D", ia.nombre, rival.transform).gameObject;
            ia.gameController = jugador;
            // Rivals are created at the origin, so these world positions also act as offsets: the
            // sensors sit 2.1 ahead of the car's centre, at the centre and 0.9 to each side.
            ia.SensorFrontalCentral = Objeto("SensorFrontalCentral", rival.transform, new Vector3(0f, 0f, 2.1f)).transform;
            ia.SensorFrontalIzquierdo = Objeto("SensorFrontalIzquierdo", rival.transform, new Vector3(-0.9f, 0f, 2.1f)).transform;
            ia.SensorFrontalDerecho = Objeto("SensorFrontalDerecho", rival.transform, new Vector3(0.9f, 0f, 2.1f)).transform;
            coches[i] = rival;
        }

        // The player's body and wheels are built only after all three rivals exist.
        WheelCollider[] ruedas = Coche(jugador);
        jugador.AddComponent<AudioSource>();
        GameController juego = jugador.AddComponent<GameController>();
        CarController coche = jugador.GetComponent<CarController>();
        // These private serialized CarController fields are written by reflection, as a scene file
        // would: steer angle 25, torque 2000 over all wheels, brake torque 20000, and the wheels
        // returned by Coche.
        Fijar(coche, "m_MaximumSteerAngle", 25f);
        Fijar(coche, "m_FullTorqueOverAllWheels", 2000f);
        Fijar(coche, "m_BrakeTorque", 20000f);
        Fijar(coche, "m_WheelColliders", ruedas);
        // The player is still at the origin, so the centre of gravity ends up 0.3 below the car's
        // centre.
        coche.centroDeGravedad = Objeto("CentroDeGravedad", jugador.transform, new Vector3(0f, -0.3f, 0f)).transform;
        coche.gearRatio = new[] { 25, 50, 80, 120, 180 };
        coche.efectoNitro = Objeto("EfectoNitro", jugador.transform).AddComponent<ParticleSystem>().gameObject;
        coche.sonidoNitro = Sonido("SonidoNitro", jugador.transform);
        juego.nombre3D = Texto3D("Nombre3D", "", jugador.transform).gameObject;
        juego.coches = coches;
        juego.camara = camara;

        // HUD, mandos y paneles.
        GameObject hud = Objeto("HUD", lienzo);
        // Speed, laps, time, lap time, position, coins and nitros all sit under HUD, so hiding the
        // HUD hides them all.
        juego.hud = hud;
        juego.txt_velocidad = Texto("TextoVelocidad", "", hud.transform);
        juego.txt_vueltas = Texto("TextoVueltas", "", hud.transform);
        juego.txt_tiempo = Texto("TextoTiempo", "", hud.transform);
        juego.txt_tiempo_vuelta = Texto("TextoTiempoVuelta", "", hud.transform);
        juego.txt_posicion = Texto("TextoPosicion", "", hud.transform);
        coche.txt_monedas = Texto("TextoMonedas", "", hud.transform);
        coche.txtNitros = Texto("TextoNitros", "", hud.transform);
        // The pause button gets Pausar, which points at the player object that holds
        // GameController.
        Boton("BotonPausa", "PAUSE", hud.transform).AddComponent<Pausar>().gameController = jugador;
        // The mobile controls are grouped under Mandos. The NITRO button below is created but not
        // given to GestionarControles.
        juego.mandos = Objeto("Mandos", lienzo);
        GestionarControles controles = juego.mandos.AddComponent<GestionarControles>();
        controles.botonIzquierda = Boton("BotonIzquierda", "<", juego.mandos.transform);
        controles.botonDerecha = Boton("BotonDerecha", ">", juego.mandos.transform);
        controles.controlTilt = Boton("ControlTilt", "TILT", juego.mandos.transform);
        Boton("BotonNitro", "NITRO", juego.mandos.transform);
        // Four countdown images, named Cuenta1 to Cuenta4.
        juego.imagenesCountdown = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            juego.imagenesCountdown[i] = Objeto("Cuenta" + (i + 1), lienzo, typeof(RectTransform)).AddComponent<Image>();
        }

        juego.panelClasificacion = Boton("PanelClasificacion", "CLASSIFICATION", lienzo);
        Transform panel = juego.panelClasificacion.transform;
        // Four result rows 60 units apart at y = 90, 30, -30 and -90, with the name at x = -100
        // and the value at x = 100. Their names match Campeonato's only by chance, since they live
        // in another scene.
        for (int i = 0; i < 4; i++)
        {
            Texto("Nombre" + i, "", panel, -100f, 90f - 60f * i);
            Texto("Valor" + i, "", panel, 100f, 90f - 60f * i);
        }
        juego.botonMenuClasificacion = Boton("BotonMenu", "MENU", panel);
        juego.botonReiniciarClasificacion = Boton("BotonReiniciar", "RESTART", panel);
        juego.botonSiguienteClasificacion = Boton("BotonSiguiente", "NEXT", panel);
        juego.textoProgresoClasificacion = Texto("TextoProgresoClasificacion", "", panel);
        juego.textoProgresoContinueChampionship = Texto("TextoProgresoContinueChampionship", "", panel);
        // Two pause panels are built, one of them for championship races, and each has its own
        // progress text.
        juego.panelPausa = Boton("PanelPausa", "PAUSE", lienzo);
        juego.textoProgresoPausa = Texto("TextoProgresoPausa", "", juego.panelPausa.transform);
        juego.panelPausaCampeonato = Boton("PanelPausaCampeonato", "PAUSE", lienzo);
        juego.textoProgresoPausaCampeonato = Texto("TextoProgresoPausaCampeonato", "", juego.panelPausaCampeonato.transform);
        juego.panelTimeAttackRecord = Boton("PanelTimeAttackRecord", "FINISHED!", lienzo);
        juego.panelTimeAttackTime = Boton("PanelTimeAttackTime", "TIME IS UP", lienzo);
        juego.textoProgresoTimeAttack = Texto("TextoProgresoTimeAttack", "", lienzo);

        juego.beepCorto = Sonido("BeepCorto");
        juego.beepLargo = Sonido("BeepLargo");
        juego.cancion_final = Sonido("CancionFinal");
        juego.cancion_pausa = Sonido("CancionPausa");
        juego.click = Sonido("Click");
        juego.luz = Objeto("Luz").AddComponent<Light>();
        juego.luces = Objeto("Luces");
        GameObject fps = Objeto("FPS");
        fps.AddComponent<FPSDisplay>();
        fps.AddComponent<ActivarEnDebug>();

        // Prefabs: circuitos, modelos de coche, powerups, moneda, efecto y carteles.
        juego.circuitos = new GameObject[GameManager.NumeroTotalCircuitos];
        // Circuits are numbered from 1 but stored from 0, so circuitos[0] is Circuito1 (length
        // 110).
        for (int n = 1; n <= juego.circuitos.Length; n++)
        {
            juego.circuitos[n - 1] = Circuito(n);
        }
        juego.vehiculos = new GameObject[GameManager.NumeroTotalCoches];
        for (int i = 0; i < juego.vehiculos.Length; i++)
        {
            // The car models are empty objects kept by Motor.Asset, one for each car on the
            // selection screen.
            juego.vehiculos[i] = Motor.Asset(new GameObject("Modelo" + i));
        }
        // One effect object is shared by every powerup and the coin; it plays particles and sound,
        // and carries DestroyFireworks.
        GameObject efecto = Motor.Asset(new GameObject("Efecto", typeof(ParticleSystem), typeof(AudioSource), typeof(DestroyFireworks)));
        // Each powerup's tag is its name, for example "pila" or "bomba", because PowerUp uses
        // etiqueta as both the name and the tag.
        juego.powerUpsBuenos = new[] { PowerUp("pila", "+30 KM/H", efecto), PowerUp("rayo", "+1 NITRO", efecto), PowerUp("ruedas", "OFF-ROAD WHEELS", efecto) };
        juego.powerUpsMalos = new[] { PowerUp("aceite", "OIL", efecto), PowerUp("bomba", "BOMB", efecto) };
        juego.objMoneda = PowerUp("moneda", "+100 COINS", efecto);
        // Only the coin has desaparece set to false; every other powerup keeps the component's
        // default.
        juego.objMoneda.GetComponent<GestionarPowerUp>().desaparece = false;
    }

    // Cuerpo de un coche: rigidbody, caja, cuatro ruedas (delanteras primero) y faros.
    private static WheelCollider[] Coche(GameObject coche)
    {
        // The body is a 2 × 1 × 4 box on a Rigidbody, and Faros is an empty child at the car's
        // centre.
        coche.AddComponent<Rigidbody>();
        coche.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
        Objeto("Faros", coche.transform);
        string[] nombres = { "RuedaDelanteraIzquierda", "RuedaDelanteraDerecha", "RuedaTraseraIzquierda", "RuedaTraseraDerecha" };
        WheelCollider[] ruedas = new WheelCollider[4];
        for (int i = 0; i < 4; i++)
        {
            // An even i goes left (x = -0.9) and i below 2 goes front (z = 1.4). For example, i =
            // 3 gives (0.9, -0.3, -1.4), the rear right wheel, which matches nombres[3].
            Vector3 posicion = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.4f : -1.4f);
            ruedas[i] = Objeto(nombres[i], coche.transform, posicion).AddComponent<WheelCollider>();
        }
        return ruedas;
    }

    /// <summary>
    /// Each powerup is a 1 × 1 × 1 trigger at the origin, tagged and named with etiqueta. Its
    /// banner is a separate text object that DesaparecerCartel shows for 2 seconds; both objects go
    /// through Motor.Asset.
    /// </summary>
    private static GameObject PowerUp(string etiqueta, string textoCartel, GameObject efecto)
    {
        BoxCollider caja = Caja(etiqueta, null, Vector3.zero, new Vector3(1f, 1f, 1f), etiqueta, true);
        GestionarPowerUp powerUp = caja.gameObject.AddComponent<GestionarPowerUp>();
        powerUp.efecto = efecto;
        GameObject cartel = Boton("Cartel" + etiqueta, textoCartel, null);
        cartel.AddComponent<DesaparecerCartel>().tiempoVisible = 2f;
        powerUp.cartel = Motor.Asset(cartel);
        return Motor.Asset(caja.gameObject);
    }

    /// <summary>
    /// Circuito rectangular de largo 100 + 10 × n y ancho 60: cuatro tramos con sus posiciones de
    /// powerups y césped dentro, ocho waypoints, cuatro checkpoints (el último en la salida),
    /// cuatro posiciones de salida mirando a +x y un sector de frenado para la IA.
    /// </summary>
    private static GameObject Circuito(int n)
    {
        // The length grows by 10 for each circuit while the width stays 60, so circuit 1 is 110 ×
        // 60 and circuit 3 is 130 × 60.
        float largo = 100f + 10f * n, ancho = 60f;
        GameObject circuito = Motor.Asset(new GameObject("Circuito" + n));
        Transform waypoints = Objeto("Waypoints", circuito.transform).transform;
        Transform checkpoints = Objeto("Checkpoints", circuito.transform).transform;
        Transform pista = Objeto("Pista", circuito.transform).transform;
        Transform posiciones = Objeto("Posiciones", circuito.transform).transform;

        // The waypoints run anticlockwise seen from above: along z = 0 towards +x, up the x =
        // largo side, back along z = ancho and down x = 0. Each corner and each midpoint gets one
        // waypoint, ending at the origin.
        Vector3[] puntos =
        {
            new Vector3(largo / 2f, 0.5f, 0f), new Vector3(largo, 0.5f, 0f), new Vector3(largo, 0.5f, ancho / 2f), new Vector3(largo, 0.5f, ancho),
            new Vector3(largo / 2f, 0.5f, ancho), new Vector3(0f, 0.5f, ancho), new Vector3(0f, 0.5f, ancho / 2f), new Vector3(0f, 0.5f, 0f)
        };
        for (int i = 0; i < puntos.Length; i++)
        {
            Caja("Waypoint" + (i + 1), waypoints, puntos[i], new Vector3(10f, 4f, 10f), "waypointplayer", true).gameObject.AddComponent<WaypointPlayer>();
        }
        // Each checkpoint is a thin gate across its straight: 2 deep in the direction of travel
        // and 10 across. The first three sit at the midpoints of the other three sides.
        Caja("Checkpoint1", checkpoints, new Vector3(largo, 1f, ancho / 2f), new Vector3(10f, 4f, 2f), "checkpoint", true);
        Caja("Checkpoint2", checkpoints, new Vector3(largo / 2f, 1f, ancho), new Vector3(2f, 4f, 10f), "checkpoint", true);
        Caja("Checkpoint3", checkpoints, new Vector3(0f, 1f, ancho / 2f), new Vector3(10f, 4f, 2f), "checkpoint", true);
        // The fourth checkpoint, the finish, is at x = 20, just ahead of the front row of the grid
        // at x = 14.
        Caja("Checkpoint4", checkpoints, new Vector3(20f, 1f, 0f), new Vector3(2f, 4f, 10f), "checkpoint", true);

        // Tramos: centro, tamaño y los extremos de su recta, donde van las posiciones de powerups.
        Vector3[,] tramos =
        {
            { new Vector3(largo / 2f, -0.1f, 0f), new Vector3(largo + 10f, 0.2f, 10f), new Vector3(0f, 0.5f, 0f), new Vector3(largo, 0.5f, 0f) },
            { new Vector3(largo, -0.1f, ancho / 2f), new Vector3(10f, 0.2f, ancho + 10f), new Vector3(largo, 0.5f, 0f), new Vector3(largo, 0.5f, ancho) },
            { new Vector3(largo / 2f, -0.1f, ancho), new Vector3(largo + 10f, 0.2f, 10f), new Vector3(0f, 0.5f, ancho), new Vector3(largo, 0.5f, ancho) },
            { new Vector3(0f, -0.1f, ancho / 2f), new Vector3(10f, 0.2f, ancho + 10f), new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0.5f, ancho) }
        };
        // Each straight is 10 wide and reaches 5 past both corners, so neighbouring straights
        // overlap at the corners. Its top face sits at y = 0.
        for (int t = 0; t < 4; t++)
        {
            BoxCollider tramo = Caja("Tramo" + (t + 1), pista, tramos[t, 0], tramos[t, 1], "circuito", false);
            Transform sitios = Objeto("PosicionesPowerups", tramo.transform).transform;
            float[] fracciones = { 0.25f, 0.4f, 0.75f };
            foreach (float f in fracciones)
            {
                // The powerup slots lie at 25%, 40% and 75% along the straight. On the bottom
                // straight of circuit 1 (largo 110) that gives x = 27.5, 44 and 82.5.
                Objeto("Posicion", sitios, tramos[t, 2] + (tramos[t, 3] - tramos[t, 2]) * f);
            }
        }
        // The grass fills exactly the inside of the track: for largo 110 it spans x 5 to 105 and z
        // 5 to 55, which are the inner edges of the 10-wide straights.
        Vector3 centro = new Vector3(largo / 2f, -0.1f, ancho / 2f), tamaño = new Vector3(largo - 10f, 0.2f, ancho - 10f);
        // El césped no es un tramo de la pista: ahí no van monedas ni powerups.
        Caja("Cesped", circuito.transform, centro, tamaño, "fuera_circuito", false);

        // Two rows of two: the front row at x = 14 and the back row at x = 8, each 2.5 either side
        // of the centre line.
        Vector3[] salidas = { new Vector3(14f, 0.5f, -2.5f), new Vector3(14f, 0.5f, 2.5f), new Vector3(8f, 0.5f, -2.5f), new Vector3(8f, 0.5f, 2.5f) };
        for (int i = 0; i < 4; i++)
        {
            // A yaw of 90 degrees turns each car's forward direction to +x, the direction the
            // waypoints run on the start straight.
            Objeto("Salida" + (i + 1), posiciones, salidas[i]).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        }
        // The braking zone is a 10-unit trigger centred 10 before the first corner at x = largo,
        // tagged "nofrenar".
        BrakeSectorAI frenado = Caja("SectorFrenado", circuito.transform, new Vector3(largo - 10f, 1f, 0f), new Vector3(10f, 4f, 10f), "nofrenar", true).gameObject.AddComponent<BrakeSectorAI>();
        frenado.maxBreakTorque = 1000f;
        frenado.minCarSpeed = 60f;
        return circuito;
    }

    #endregion CARRERA
}
