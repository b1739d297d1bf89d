// Sustituto del motor de juego: objetos, componentes, jerarquía de transformaciones y atributos.
// No es el motor; solo hace lo que los scripts de src/ y el anfitrión de example/ usan.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destruido;
        private string nombre;

        public virtual string name
        {
            get { return nombre; }
            set { nombre = value; }
        }

        // Regla del motor: un objeto destruido se compara igual a null y se convierte en false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNulo = ReferenceEquals(a, null) || a.destruido;
            bool bNulo = ReferenceEquals(b, null) || b.destruido;
            if (aNulo || bNulo)
            {
                return aNulo && bNulo;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object o)
        {
            return o is Object otro ? this == otro : (o == null && this == null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Motor.Copiar(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 posicion, Quaternion rotacion) where T : Object
        {
            return Motor.Copiar(original, posicion, rotacion);
        }

        // La destrucción se aplica al final del fotograma, como en el motor.
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                Motor.porDestruir.Add(obj);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string etiqueta)
        {
            return gameObject.tag == etiqueta;
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool iniciado;

        public static void print(object mensaje)
        {
            Console.WriteLine(mensaje);
        }

        // Busca el método por nombre, privado incluido, y lo ejecuta como corrutina.
        public void StartCoroutine(string metodo)
        {
            StartCoroutine((IEnumerator)Motor.BuscarMetodo(GetType(), metodo).Invoke(this, null));
        }

        public void StartCoroutine(IEnumerator rutina)
        {
            Motor.IniciarCorrutina(this, rutina);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> componentes = new List<Component>();
        internal bool esAsset;
        private bool activo = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activo; } }

        public bool activeInHierarchy
        {
            get { return activo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // Un objeto cuenta en la escena si ni él ni sus padres se guardan como asset.
        internal bool EnEscena
        {
            get { return !destruido && !esAsset && (transform.parent == null || transform.parent.gameObject.EnEscena); }
        }

        public GameObject(string nombre, params Type[] tipos)
        {
            name = nombre;
            transform = tipos.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            componentes.Add(transform);
            Motor.objetos.Add(this);
            foreach (Type tipo in tipos.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(tipo);
            }
        }

        public void SetActive(bool valor)
        {
            activo = valor;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type tipo)
        {
            // [RequireComponent] añade antes lo que el componente necesita.
            foreach (RequireComponent requerido in tipo.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(requerido.m_Type0) == null)
                {
                    AddComponent(requerido.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(tipo);
            c.gameObject = this;
            // Como el serializador del motor: las listas y arrays públicos o serializados nunca son null.
            for (Type t = tipo; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo campo in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serializado = campo.IsPublic || campo.IsDefined(typeof(SerializeField));
                    bool coleccion = campo.FieldType.IsArray || (campo.FieldType.IsGenericType && campo.FieldType.GetGenericTypeDefinition() == typeof(List<>));
                    if (serializado && coleccion && campo.GetValue(c) == null)
                    {
                        campo.SetValue(c, campo.FieldType.IsArray ? Array.CreateInstance(campo.FieldType.GetElementType(), 0) : Activator.CreateInstance(campo.FieldType));
                    }
                }
            }
            componentes.Add(c);
            if (c is MonoBehaviour mb)
            {
                Motor.porIniciar.Add(mb);
            }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type tipo)
        {
            return componentes.FirstOrDefault(c => !c.destruido && tipo.IsInstanceOfType(c));
        }

        public static GameObject Find(string nombre)
        {
            return Motor.Activos().FirstOrDefault(o => o.name == nombre);
        }

        public static GameObject[] FindGameObjectsWithTag(string etiqueta)
        {
            return Motor.Activos().Where(o => o.tag == etiqueta).ToArray();
        }
    }

    public class Transform : Component
    {
        private Transform padre;
        internal readonly List<Transform> hijos = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return padre; } }
        public int childCount { get { return hijos.Count; } }

        public Quaternion rotation
        {
            get { return padre == null ? localRotation : padre.rotation * localRotation; }
            set { localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
        }

        public Vector3 position
        {
            get { return padre == null ? localPosition : padre.TransformPoint(localPosition); }
            set { localPosition = padre == null ? value : padre.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return padre == null ? localScale : Vector3.Scale(padre.lossyScale, localScale); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        public Vector3 TransformPoint(Vector3 punto)
        {
            return position + rotation * Vector3.Scale(lossyScale, punto);
        }

        public Vector3 InverseTransformPoint(Vector3 punto)
        {
            Vector3 escala = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (punto - position);
            return new Vector3(Dividir(local.x, escala.x), Dividir(local.y, escala.y), Dividir(local.z, escala.z));
        }

        private static float Dividir(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // Mantiene la posición y el giro en el mundo, como hace el motor por defecto.
        public void SetParent(Transform nuevoPadre)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            padre?.hijos.Remove(this);
            padre = nuevoPadre;
            nuevoPadre?.hijos.Add(this);
            position = pos;
            rotation = rot;
        }

        public Transform Find(string nombre)
        {
            return hijos.FirstOrDefault(h => !h.gameObject.destruido && h.name == nombre);
        }

        public Transform GetChild(int indice)
        {
            return hijos[indice];
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type tipo)
        {
            m_Type0 = tipo;
        }
    }
}
