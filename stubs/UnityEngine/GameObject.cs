// Stand-in for Unity's UnityEngine GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool persistent, m_Active = true;
        private Transform m_Transform;

        public GameObject(string name) : this(name, false, SceneManager.SceneForNew())
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, SceneManager.SceneForNew())
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool rect, SceneData scene)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            sceneData = scene;
            scene?.roots.Add(this);
        }

        public Transform transform => m_Transform;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_Active;
        internal bool Inert => sceneData == null || sceneData.building;

        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            m_Active = value;
            EngineLoop.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            if (!(c is Transform))
                EngineLoop.components.Add(c);
        }

        internal void SetScene(SceneData scene)
        {
            sceneData = scene;
            foreach (Transform child in m_Transform.children)
                child.gameObject.SetScene(scene);
        }

        internal void Collect<T>(List<T> list, bool includeInactive, bool gameObjects)
        {
            if (!includeInactive && !m_Active)
                return;
            if (gameObjects && (object)this is T self)
                list.Add(self);
            foreach (Component c in components)
            {
                if (!gameObjects && c is T t)
                    list.Add(t);
            }
            foreach (Transform child in m_Transform.children)
                child.gameObject.Collect(list, includeInactive, gameObjects);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return m_Transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            EngineLoop.Sync(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                Collect(list, includeInactive, false);
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null,
            SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && b.m_Enabled && !c.destroyed && activeInHierarchy)
                    received |= EngineLoop.Send(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            return Array.Find(FindObjectsByType<GameObject>(FindObjectsSortMode.None), go =>
            {
                Transform t = go.m_Transform;
                for (int i = path.Length - 1; i >= 0; i--, t = t?.m_Parent)
                {
                    if (i == 0 && path[0].Length == 0 ? t != null : t == null || t.gameObject.m_Name != path[i])
                        return false;
                }
                return true;
            });
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken, started, live, startQueued;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public string tag
        {
            get => m_GameObject.tag;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                EngineLoop.Sync(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
    }
}
