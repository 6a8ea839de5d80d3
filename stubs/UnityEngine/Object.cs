// Stand-in for Unity's UnityEngine Object (null once destroyed, Instantiate, Destroy, Find*) and ScriptableObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None,
        InstanceID
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum Space
    {
        Self
    }

    public class Object
    {
        private static int s_NextID;
        private int m_InstanceID = ++s_NextID;
        internal string m_Name = "";
        internal bool destroyed, dying;

        public string name
        {
            get => this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            set
            {
                if (this is Component c && c.m_GameObject != null)
                    c.m_GameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        public int GetInstanceID() => m_InstanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        /// <summary>
        /// Equality is by reference only, so a destroyed object does not Equals(null) here, while
        /// in Unity Equals treats a destroyed object as null just as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => m_InstanceID;
        private static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextID;
            copy.destroyed = copy.dying = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                EngineLoop.DestroyLater(obj, t);
        }

        /// <summary>
        /// The allowDestroyingAssets flag is ignored in this stub, whereas Unity refuses to destroy
        /// an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsByType<T>(FindObjectsSortMode.None);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var list = new List<T>();
            foreach (SceneData scene in SceneManager.scenes)
            {
                foreach (GameObject root in scene.roots)
                    root.Collect(list, false, typeof(T) == typeof(GameObject));
            }
            if (sortMode == FindObjectsSortMode.InstanceID)
                list.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
            return list.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.Send(so, "Awake");
            EngineLoop.Send(so, "OnEnable");
            return so;
        }
    }
}
