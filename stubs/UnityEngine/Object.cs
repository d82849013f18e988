// Stand-in for the Unity engine's Object, GameObject, Component and MonoBehaviour (no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool Dead(Object o) => o is null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && m_Destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.DestroyLater(obj);
        /// <summary>
        /// Only GameObject originals are cloned here, so a component passed in reaches Clone as
        /// null; Unity also accepts a component, cloning its whole GameObject and returning the
        /// copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Cloner.Clone(original as GameObject);
        public static T FindObjectOfType<T>() where T : Object
        {
            var type = typeof(T);
            foreach (var go in EngineHost.s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                {
                    var c = go.GetComponent(type);
                    if (c != null) return (T)(Object)c;
                }
            return null;
        }

        // The one scene never unloads; Unity only accepts root objects here.
        public static void DontDestroyOnLoad(Object target)
        {
            var t = target is GameObject g ? g.transform : (target as Component)?.transform;
            if (t != null && t.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Live, m_Prefab;

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        // A live object takes part in the scene at once; an inert one waits for EngineHost.MakeLive.
        internal GameObject(string name, bool live)
        {
            this.name = name;
            // Every object gets a RectTransform here, even outside a canvas, while a new
            // GameObject in Unity gets a plain Transform.
            m_Components.Add(new RectTransform { m_GameObject = this });
            if (live) EngineHost.MakeLive(this);
        }

        // An active scene object by name.
        public static GameObject Find(string name) =>
            EngineHost.s_Objects.FirstOrDefault(go => !go.m_Destroyed && go.activeInHierarchy && go.name == name);

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            EngineHost.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineHost.Refresh(this, false);
            return c;
        }

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var ch in go.transform.m_Children) Collect(ch.gameObject, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy && !Send(methodName, value)) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        // Calls the method on every component; returns whether one had it.
        internal bool Send(string methodName, object value)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
                if (!c.m_Destroyed) found |= EngineHost.Call(c, methodName, value);
            return found;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_On, m_Started;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled != value) { m_Enabled = value; EngineHost.Refresh(m_GameObject, false); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, false);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(c => c == routine && c.m_Owner == this);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(c => c.m_Owner == this && c.m_Name == methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(c => c.m_Owner == this);
    }
}
