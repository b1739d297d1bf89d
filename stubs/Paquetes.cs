// Sustitutos de los paquetes del motor: UI (Text, Image), EventSystems, el servicio de anuncios
// (sin red: "mostrar" un anuncio escribe una línea) y la entrada multiplataforma.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static bool iniciado;

        public static void Initialize(string gameId, bool testMode)
        {
            iniciado = true;
        }

        public static bool IsReady()
        {
            return iniciado;
        }

        public static void Show()
        {
            Console.WriteLine("[anuncio] se muestra un anuncio");
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> ejes = new Dictionary<string, float>();

        public static float GetAxis(string nombre)
        {
            return ejes.TryGetValue(nombre, out float valor) ? valor : 0f;
        }

        /// <summary>El anfitrión mantiene el eje en ese valor.</summary>
        public static void SetAxis(string nombre, float valor)
        {
            ejes[nombre] = valor;
        }
    }
}
