// Sustituto del motor de juego: cuerpos rígidos, colliders de caja, ruedas, rayos y cámara.
// Física sencilla: cada paso mueve los cuerpos por su velocidad frenada por su drag y avisa de
// los triggers; las ruedas no mueven el coche.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public struct LayerMask
    {
        public int value;
    }

    public class Rigidbody : Component
    {
        private Vector3 velocidad;
        private bool cinematico;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public Vector3 centerOfMass;

        // Como en el motor, un cuerpo cinemático no tiene velocidad: la pierde al congelarse y no
        // toma la que se le da.
        public bool isKinematic
        {
            get { return cinematico; }
            set
            {
                cinematico = value;
                if (value)
                {
                    velocidad = Vector3.zero;
                }
            }
        }

        public Vector3 velocity
        {
            get { return velocidad; }
            set
            {
                if (!cinematico)
                {
                    velocidad = value;
                }
            }
        }

        // Un cuerpo cinemático no recibe empujes: velocity no toma la nueva velocidad.
        public void AddForce(Vector3 fuerza, ForceMode modo)
        {
            velocity = velocity + fuerza / mass;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        // Caja en el mundo alineada con los ejes que envuelve la caja girada.
        internal (Vector3 min, Vector3 max) Caja()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 esquina = center + Vector3.Scale(size / 2f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = transform.TransformPoint(esquina);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (min, max);
        }

        // Distancia a la que el rayo entra en la caja desde fuera, o null.
        internal float? Entrada(Vector3 origen, Vector3 direccion)
        {
            Vector3 o = transform.InverseTransformPoint(origen) - center;
            Vector3 d = transform.InverseTransformPoint(origen + direccion) - center - o;
            float entra = float.NegativeInfinity, sale = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, medios = { size.x / 2f, size.y / 2f, size.z / 2f };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > medios[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (-medios[i] - os[i]) / ds[i], t2 = (medios[i] - os[i]) / ds[i];
                entra = Math.Max(entra, Math.Min(t1, t2));
                sale = Math.Min(sale, Math.Max(t1, t2));
            }
            if (entra > sale || entra <= 0f)
            {
                return null;
            }
            return entra;
        }
    }

    public struct WheelHit
    {
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle;
        public float motorTorque;
        public float brakeTorque;

        // El suelo es el collider sólido que hay justo debajo de la rueda (a menos de 1 unidad).
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (Physics.Lanzar(transform.position, new Vector3(0f, -1f, 0f), 1f, false, out RaycastHit suelo))
            {
                hit.collider = suelo.collider;
                return true;
            }
            return false;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origen, Vector3 direccion)
        {
            origin = origen;
            direction = direccion.normalized;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> contactos = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Vector3 origen, Vector3 direccion, out RaycastHit hit, float distancia)
        {
            return Lanzar(origen, direccion, distancia, true, out hit);
        }

        public static bool Raycast(Ray rayo, out RaycastHit hit)
        {
            return Lanzar(rayo.origin, rayo.direction, float.PositiveInfinity, true, out hit);
        }

        internal static bool Lanzar(Vector3 origen, Vector3 direccion, float distancia, bool conTriggers, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 d = direccion.normalized;
            foreach (BoxCollider caja in Colliders().Where(c => conTriggers || !c.isTrigger))
            {
                float? t = caja.Entrada(origen, d);
                if (t.HasValue && t.Value <= distancia && t.Value < hit.distance)
                {
                    hit = new RaycastHit { collider = caja, distance = t.Value };
                }
            }
            return hit.collider != null;
        }

        private static List<BoxCollider> Colliders()
        {
            return Motor.Activos().SelectMany(o => o.componentes.OfType<BoxCollider>()).ToList();
        }

        // Mueve los cuerpos y avisa OnTriggerEnter, OnTriggerStay y OnTriggerExit a los dos objetos.
        internal static void Paso()
        {
            // Bodies here move only by their velocity, slowed by drag; there is no gravity and no
            // collision with solid boxes. In Unity a non-kinematic body falls by default and is
            // stopped by solid colliders.
            foreach (Rigidbody cuerpo in Motor.Activos().Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic))
            {
                cuerpo.velocity = cuerpo.velocity * Math.Max(0f, 1f - cuerpo.drag * Motor.DuracionFotograma);
                cuerpo.transform.position = cuerpo.transform.position + cuerpo.velocity * Motor.DuracionFotograma;
            }
            Dictionary<BoxCollider, (Vector3, Vector3)> cajas = Colliders().ToDictionary(c => c, c => c.Caja());
            var ahora = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in cajas.Keys.Where(c => c.GetComponent<Rigidbody>() != null))
            {
                // A pair counts only when one box is on a Rigidbody object and the other is a
                // trigger on another object. If the moving body's own box is the trigger and the
                // other box is solid with no Rigidbody, this stub sends nothing, while Unity sends
                // trigger messages then too.
                foreach (BoxCollider b in cajas.Keys.Where(c => c.isTrigger && c.gameObject != a.gameObject))
                {
                    var (amin, amax) = cajas[a];
                    var (bmin, bmax) = cajas[b];
                    if (amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z)
                    {
                        ahora.Add(a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var par in ahora)
            {
                Avisar(par, contactos.Contains(par) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var par in contactos.Where(p => !ahora.Contains(p) && p.Item1 && p.Item2).ToList())
            {
                Avisar(par, "OnTriggerExit");
            }
            contactos.Clear();
            contactos.UnionWith(ahora);
        }

        private static void Avisar((BoxCollider a, BoxCollider b) par, string mensaje)
        {
            Motor.EnviarA(par.a.gameObject, mensaje, par.b);
            Motor.EnviarA(par.b.gameObject, mensaje, par.a);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return Motor.Activos().Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // Cámara en perspectiva; el punto (0, 0) de la pantalla es la esquina inferior izquierda.
        public Ray ScreenPointToRay(Vector3 punto)
        {
            float alto = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float ancho = alto * Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * punto.x / Screen.width - 1f) * ancho, (2f * punto.y / Screen.height - 1f) * alto, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
