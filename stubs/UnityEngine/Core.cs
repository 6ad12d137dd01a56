// Stand-in for the Unity engine (UnityEngine): objects, components, the MonoBehaviour life cycle, transforms
// and the frame loop that a host program drives. Written from how the game calls Unity; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null) || lhs.m_destroyed;
            bool rhsNull = ReferenceEquals(rhs, null) || rhs.m_destroyed;
            if (lhsNull || rhsNull)
            {
                return lhsNull && rhsNull;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator !=(Object lhs, Object rhs) { return !(lhs == rhs); }

        public static implicit operator bool(Object obj) { return obj != null; }

        /// <summary>
        /// Unity's Equals goes through the same null-aware comparison as ==. Here it is plain
        /// reference equality, so Equals(null) on a destroyed object gives false in this stub but
        /// true in Unity.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// The object goes at the end of the current frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyLater(obj);
        }

        /// <summary>
        /// There is one scene and it is never unloaded, so every object already survives.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Only the overload with a parent exists in this stub. Unity also has
        /// Instantiate(original), overloads taking a position and rotation, and one with
        /// instantiateInWorldSpace.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.instantiate(original, parent);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            bool isRect = components.Any(type => typeof(RectTransform).IsAssignableFrom(type));
            m_transform = isRect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get { return m_transform; } }

        public string tag { get; set; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return !m_destroyed;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_transform;
            }
            Component component = Engine.createComponent(this, componentType);
            if (activeInHierarchy)
            {
                Engine.awake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// This object and its children in hierarchy order; inactive objects only when asked for.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            collectInChildren(m_transform, result, includeInactive);
            return result.ToArray();
        }

        private static void collectInChildren<T>(Transform transform, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !transform.m_gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in transform.m_gameObject.m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    result.Add((T)(object)component);
                }
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                collectInChildren(child, result, includeInactive);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            Engine.onActiveChanged(m_transform, wasActive);
        }

        /// <summary>
        /// The first active object with the tag, in creation order.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws. Any
            // string is accepted as a tag here, since there is no tag list.
            return Engine.objects.FirstOrDefault(gameObject => gameObject.tag == tag && gameObject.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.m_transform; } }

        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public new string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_gameObject.activeInHierarchy && Engine.isAwake(this))
                {
                    Engine.notifyEnabled(this, value);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Empty in this stub, so none of Unity's MonoBehaviour members, such as StartCoroutine, Invoke
    /// or CancelInvoke, exist for the game to call.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = Vector3.one;

        public virtual Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// With worldPositionStays the object keeps its place and size in the world; otherwise it keeps its local values.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool wasActive = m_gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(divide(worldScale.x, parentScale.x, m_localScale.x),
                    divide(worldScale.y, parentScale.y, m_localScale.y), divide(worldScale.z, parentScale.z, m_localScale.z));
                position = worldPosition;
            }
            Engine.onActiveChanged(this, wasActive);
        }

        public void SetAsFirstSibling()
        {
            // A root transform is left where it is here, in this method and in SetAsLastSibling.
            // Unity reorders root objects within the scene. Roots keep their creation order, which
            // is the order the event system's raycast walks, so a root cannot be brought to the
            // top by these calls.
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Add(this);
            }
        }

        /// <summary>
        /// Local space to world space. The stand-in has no rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 delta = point - position;
            return new Vector3(divide(delta.x, scale.x, 0), divide(delta.y, scale.y, 0), divide(delta.z, scale.z, 0));
        }

        internal static float divide(float value, float by, float fallback)
        {
            return Math.Abs(by) < 1e-9f ? fallback : value / by;
        }
    }

    /// <summary>
    /// A transform laid out inside its parent's rect by anchors, pivot, anchoredPosition and sizeDelta, as in Unity.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchoredPosition;
        private Vector2 m_sizeDelta = new Vector2(100, 100);
        private float m_z;

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        /// <summary>
        /// The rect in local space, worked out from the parent's rect.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(parentRect.size, m_anchorMax - m_anchorMin) + m_sizeDelta;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = anchorReference;
                return new Vector3(reference.x + m_anchoredPosition.x, reference.y + m_anchoredPosition.y, m_z);
            }
            set
            {
                m_anchoredPosition = new Vector2(value.x, value.y) - anchorReference;
                m_z = value.z;
            }
        }

        private Rect parentRect
        {
            get
            {
                RectTransform parentRectTransform = m_parent as RectTransform;
                return parentRectTransform == null ? Rect.zero : parentRectTransform.rect;
            }
        }

        private Vector2 anchorReference
        {
            get
            {
                Rect parent = parentRect;
                Vector2 anchor = new Vector2(m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x, m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y);
                return parent.min + Vector2.Scale(anchor, parent.size);
            }
        }

        /// <summary>
        /// The rect in world space; used by the event system's raycast.
        /// </summary>
        internal Rect worldRect
        {
            get
            {
                Rect local = rect;
                Vector3 min = TransformPoint(new Vector3(local.xMin, local.yMin));
                Vector3 max = TransformPoint(new Vector3(local.xMax, local.yMax));
                return new Rect { min = new Vector2(Math.Min(min.x, max.x), Math.Min(min.y, max.y)), max = new Vector2(Math.Max(min.x, max.x), Math.Max(min.y, max.y)) };
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// The event system here follows a single pointer whatever this is set to. In Unity, false
        /// makes the input system report only the first touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with fixed defaults. In Unity, Screen.width, Screen.height and Screen.dpi
        /// are read-only and come from the device or window.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
    }

    /// <summary>
    /// An orthographic camera: screen pixels map to the world around its position, orthographicSize world units from
    /// the centre to the top of the screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Engine.objects)
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled && gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float unitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>
        /// position.z comes back unchanged. Unity, for a camera facing along z, gives the camera's
        /// z plus position.z. Likewise WorldToScreenPoint below returns the world z instead of the
        /// distance from the camera. Camera rotation and the viewport rect are not taken into
        /// account in either.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) / unitsPerPixel + Screen.width / 2f,
                (position.y - centre.y) / unitsPerPixel + Screen.height / 2f, position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }

    /// <summary>
    /// Prefabs and other assets are registered by the host under their paths, since no asset files exist. A sprite
    /// path that nothing registered gives a blank placeholder of a card's size, named by its path.
    /// </summary>
    public static class Resources
    {
        public const float PLACEHOLDER_WIDTH = 200;
        public const float PLACEHOLDER_HEIGHT = 280;

        private static Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        public static void register(string path, Object asset)
        {
            m_assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (m_assets.TryGetValue(path, out asset) && asset is T)
            {
                return (T)asset;
            }
            if (typeof(T) == typeof(Sprite))
            {
                Sprite sprite = new Sprite(path, PLACEHOLDER_WIDTH, PLACEHOLDER_HEIGHT);
                m_assets[path] = sprite;
                return (T)(Object)sprite;
            }
            return null;
        }
    }

    /// <summary>
    /// The frame loop a host calls in place of Unity's player: Start and Update, tweens, the end of destroyed objects,
    /// and the application messages.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static List<Behaviour> m_behaviours = new List<Behaviour>();
        private static HashSet<Component> m_awake = new HashSet<Component>();
        private static HashSet<Behaviour> m_started = new HashSet<Behaviour>();
        private static HashSet<Behaviour> m_enabledNotified = new HashSet<Behaviour>();
        private static List<Object> m_toDestroy = new List<Object>();
        private static List<Action> m_nextFrame = new List<Action>();
        private static Dictionary<Tuple<Type, string>, MethodInfo> m_messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>
        /// Runs when a tween library or other frame-driven code is to advance; LeanTween hooks in here.
        /// </summary>
        public static event Action<float> onFrame;

        internal static IEnumerable<GameObject> roots { get { return objects.Where(gameObject => gameObject.m_transform.m_parent == null); } }

        /// <summary>
        /// How many actions wait for the next frame.
        /// </summary>
        public static int queuedActions { get { return m_nextFrame.Count; } }

        public static void nextFrame(Action action)
        {
            m_nextFrame.Add(action);
        }

        /// <summary>
        /// Only Start and Update are sent each frame. Unlike Unity's player, no FixedUpdate,
        /// LateUpdate or coroutines run, and time moves only by the deltaTime the host passes here.
        /// </summary>
        public static void step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Action[] queued = m_nextFrame.ToArray();
            m_nextFrame.Clear();
            foreach (Action action in queued)
            {
                guard(action);
            }
            Behaviour[] behaviours = m_behaviours.ToArray();
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.m_destroyed && behaviour.isActiveAndEnabled && m_awake.Contains(behaviour) && m_started.Add(behaviour))
                {
                    send(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.m_destroyed && behaviour.isActiveAndEnabled && m_started.Contains(behaviour))
                {
                    send(behaviour, "Update");
                }
            }
            if (onFrame != null)
            {
                guard(() => onFrame(deltaTime));
            }
            endDestroyed();
        }

        public static void pause(bool pauseStatus)
        {
            broadcast("OnApplicationPause", pauseStatus);
        }

        public static void focus(bool hasFocus)
        {
            broadcast("OnApplicationFocus", hasFocus);
        }

        /// <summary>
        /// What Unity does when the player quits: OnApplicationQuit, then PlayerPrefs go to disk.
        /// </summary>
        public static void quit()
        {
            broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        private static void broadcast(string message, params object[] args)
        {
            foreach (Behaviour behaviour in m_behaviours.ToArray())
            {
                if (!behaviour.m_destroyed && behaviour.isActiveAndEnabled)
                {
                    send(behaviour, message, args);
                }
            }
        }

        internal static void guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                // As in Unity, an exception in the game's code is logged and the frame goes on.
                Debug.LogException(exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception);
            }
        }

        internal static void register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static bool isAwake(Component component)
        {
            return m_awake.Contains(component);
        }

        internal static Component createComponent(GameObject gameObject, Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = gameObject;
            gameObject.m_components.Add(component);
            if (component is Behaviour)
            {
                m_behaviours.Add((Behaviour)component);
            }
            return component;
        }

        /// <summary>
        /// Finds a message by name through the class hierarchy, whatever its access, as Unity does.
        /// </summary>
        internal static void send(Component component, string message, params object[] args)
        {
            Type type = component.GetType();
            Tuple<Type, string> key = Tuple.Create(type, message);
            MethodInfo method;
            if (!m_messages.TryGetValue(key, out method))
            {
                for (Type current = type; current != null && method == null; current = current.BaseType)
                {
                    method = current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(candidate => candidate.Name == message && candidate.GetParameters().Length == args.Length);
                }
                m_messages[key] = method;
            }
            if (method != null)
            {
                guard(() => method.Invoke(component, args));
            }
        }

        internal static void awake(Component component)
        {
            if (component.m_destroyed || !m_awake.Add(component))
            {
                return;
            }
            send(component, "Awake");
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_enabled && behaviour.m_gameObject.activeInHierarchy)
            {
                notifyEnabled(behaviour, true);
            }
        }

        /// <summary>
        /// OnEnable or OnDisable, each once per change of state.
        /// </summary>
        internal static void notifyEnabled(Behaviour behaviour, bool enabled)
        {
            if (enabled ? m_enabledNotified.Add(behaviour) : m_enabledNotified.Remove(behaviour))
            {
                send(behaviour, enabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// After an object's active state or parent changed: Awake and OnEnable on what became active, OnDisable on what
        /// stopped being active, object by object in hierarchy order.
        /// </summary>
        internal static void onActiveChanged(Transform transform, bool wasActive)
        {
            bool isActive = transform.m_gameObject.activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            walk(transform, isActive);
        }

        private static void walk(Transform transform, bool activating)
        {
            GameObject gameObject = transform.m_gameObject;
            if (!gameObject.m_activeSelf || gameObject.m_destroyed)
            {
                return;
            }
            foreach (Component component in gameObject.m_components.ToArray())
            {
                if (activating && !m_awake.Contains(component))
                {
                    awake(component);
                }
                else if (component is Behaviour && ((Behaviour)component).m_enabled && m_awake.Contains(component))
                {
                    notifyEnabled((Behaviour)component, activating);
                }
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                walk(child, activating);
            }
        }

        internal static void destroyLater(Object obj)
        {
            if (obj != null && !m_toDestroy.Contains(obj))
            {
                m_toDestroy.Add(obj);
            }
        }

        private static void endDestroyed()
        {
            while (m_toDestroy.Count > 0)
            {
                Object obj = m_toDestroy[0];
                m_toDestroy.RemoveAt(0);
                if (obj.m_destroyed)
                {
                    continue;
                }
                GameObject gameObject = obj as GameObject;
                if (gameObject != null)
                {
                    if (gameObject.m_transform.m_parent != null)
                    {
                        gameObject.m_transform.m_parent.m_children.Remove(gameObject.m_transform);
                    }
                    destroyTree(gameObject.m_transform);
                }
                else
                {
                    destroyComponent((Component)obj);
                }
            }
        }

        private static void destroyTree(Transform transform)
        {
            foreach (Transform child in transform.m_children.ToArray())
            {
                destroyTree(child);
            }
            GameObject gameObject = transform.m_gameObject;
            foreach (Component component in gameObject.m_components.ToArray())
            {
                destroyComponent(component);
            }
            gameObject.m_destroyed = true;
            objects.Remove(gameObject);
        }

        private static void destroyComponent(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                notifyEnabled(behaviour, false);
            }
            if (m_awake.Contains(component))
            {
                send(component, "OnDestroy");
            }
            component.m_destroyed = true;
            m_awake.Remove(component);
            if (behaviour != null)
            {
                m_behaviours.Remove(behaviour);
                m_started.Remove(behaviour);
            }
            if (!(component is Transform))
            {
                component.m_gameObject.m_components.Remove(component);
            }
        }

        /// <summary>
        /// A deep copy of the object's tree. Like Unity, it copies what a scene serializes: the public fields of the
        /// game's components and the state of the engine's own; references into the original tree are pointed at the
        /// copy's counterparts. Then the copy wakes if it is active.
        /// </summary>
        internal static Object instantiate(Object original, Transform parent)
        {
            GameObject originalObject = original is Component ? ((Component)original).m_gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = copyTree(originalObject.m_transform, map);
            copy.name = originalObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    copyFields(pair.Key, pair.Value, map);
                }
            }
            copy.m_transform.m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(copy.m_transform);
            }
            if (copy.activeInHierarchy)
            {
                walk(copy.m_transform, true);
            }
            return map[original];
        }

        private static GameObject copyTree(Transform transform, Dictionary<Object, Object> map)
        {
            GameObject original = transform.m_gameObject;
            GameObject copy = new GameObject(original.name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = original.tag;
            copy.m_activeSelf = original.m_activeSelf;
            map[original] = copy;
            map[transform] = copy.m_transform;
            copy.m_transform.m_localScale = transform.m_localScale;
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                RectTransform copyRect = (RectTransform)copy.m_transform;
                copyRect.anchorMin = rect.anchorMin;
                copyRect.anchorMax = rect.anchorMax;
                copyRect.pivot = rect.pivot;
                copyRect.anchoredPosition = rect.anchoredPosition;
                copyRect.sizeDelta = rect.sizeDelta;
            }
            else
            {
                copy.m_transform.m_localPosition = transform.m_localPosition;
            }
            foreach (Component component in original.m_components)
            {
                if (!(component is Transform))
                {
                    map[component] = createComponent(copy, component.GetType());
                }
            }
            foreach (Transform child in transform.m_children)
            {
                GameObject childCopy = copyTree(child, map);
                childCopy.m_transform.m_parent = copy.m_transform;
                copy.m_transform.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        private static void copyFields(Object original, Object copy, Dictionary<Object, Object> map)
        {
            bool engineType = original.GetType().Assembly == typeof(Engine).Assembly;
            if (copy is Behaviour)
            {
                ((Behaviour)copy).m_enabled = ((Behaviour)original).m_enabled;
            }
            for (Type type = original.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                // Unity copies what it serializes: public fields and private fields marked with
                // SerializeField, skipping NonSerialized ones and types it cannot serialize. For
                // the game's components this copies every public instance field whatever its
                // attributes or type, such as a Dictionary or a delegate, and no private field at
                // all.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engineType ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    field.SetValue(copy, remap(field.GetValue(original), map));
                }
            }
        }

        private static object remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (obj != null && map.ContainsKey(obj))
            {
                return map[obj];
            }
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            // Any other value keeps the same reference in the copy, so original and copy share it.
            // This covers a list, an array of plain values, or an instance of a serializable
            // class. Unity's Instantiate gives the copy its own deserialized instance of these.
            // Object references that point outside the copied tree stay as they are, as in Unity.
            return value;
        }
    }
}
