// Stand-in for the Unity engine: objects, components, the hierarchy and the Awake/OnEnable rules.
// Plain replacement written from the game's calls; nothing is drawn.
namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        /// <summary>Unique, in order of creation; the physics step orders its pairs by it.</summary>
        internal int id = nextId++;
        /// <summary>
        /// Each object here keeps its own name, unlike Unity, where a component's name is its
        /// GameObject's name, so a component made by AddComponent has a null name.
        /// </summary>
        public string name;

        /// <summary>Clones the object, its children and components with their field values under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = Clone(original, parent);
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which adds "(Clone)" to it.
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.parent = parent;
            // The original's world position is copied, whereas Unity's Instantiate with a parent
            // takes the original's position as local to that parent.
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Skip(1))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.id = nextId++;
                if (clone is MonoBehaviour b) b.awoken = false;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Objects().SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool active = true;
        /// <summary>Counts activations, so the physics step tells a reused object from its former life.</summary>
        internal int life;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>Only RectTransform is taken from the list: it replaces the plain Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            // Nothing is sent when the object goes inactive, unlike Unity, which calls OnDisable.
            if (!was && activeInHierarchy) Engine.Activate(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>This object first, then its descendants in order; inactive objects are left out.</summary>
        public T[] GetComponentsInChildren<T>() =>
            activeInHierarchy ? Engine.Walk(transform).SelectMany(o => o.components.OfType<T>()).ToArray() : new T[0];

        /// <summary>The active object with that name, or null.</summary>
        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position, as Unity does by default.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                (parentTransform == null ? Engine.roots : parentTransform.children).Remove(this);
                parentTransform = value;
                (value == null ? Engine.roots : value.children).Add(this);
                position = world;
            }
        }

        /// <summary>Follows the parent by translation only.</summary>
        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale here.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 right => rotation * Vector3.right;
        public Transform GetChild(int index) => children[index];
        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    public class RectTransform : Transform { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public class WaitForFixedUpdate { }
}
