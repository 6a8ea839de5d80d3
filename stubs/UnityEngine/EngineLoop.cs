// Stand-in for Unity's UnityEngine player loop: frames, lifecycle messages, destroys, Time and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), (MethodInfo, int)> messages = new();

        public static void Reset()
        {
            SceneManager.Unload(false);
            components.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            Coroutine.Clear();
            Time.Reset();
            Input.Clear();
            Guard(Physics.ResetState);
            Guard(DOTween.ResetState);
            Guard(EventSystem.ResetState);
            Graphic.ResetFades();
        }

        public static void Frame()
        {
            RunStarts();
            Broadcast("FixedUpdate");
            Guard(() => Physics.Step(Time.fixedDeltaTime));
            Guard(() => Graphic.TickFades(Time.deltaTime));
            Guard(EventSystem.Tick);
            RunStarts();
            Broadcast("Update");
            Guard(() => Animator.TickAll(Time.deltaTime));
            SceneManager.Tick();
            Coroutine.Tick();
            Guard(() => DOTween.Tick(Time.deltaTime));
            Broadcast("LateUpdate");
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                if (pendingDestroy[i].time <= Time.time + 1e-4f)
                {
                    Object obj = pendingDestroy[i].obj;
                    pendingDestroy.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            components.RemoveAll(c => c.destroyed);
            Time.Advance();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4); i > 0; i--)
                Frame();
        }

        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go?.transform.Unlink();
            go?.SetScene(null);
            return obj;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static bool Send(Object target, string name, object arg = null)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, name), out (MethodInfo method, int args) m))
                messages[(type, name)] = m = FindMessage(type, name);
            if (m.method == null)
                return false;
            Guard(() =>
            {
                object result = m.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.args == 0 ? null : new[] { arg }, null);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                    behaviour.StartCoroutine(routine);
            });
            return true;
        }

        private static (MethodInfo, int) FindMessage(Type type, string name)
        {
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1)
                        return (m.GetBaseDefinition(), m.GetParameters().Length);
                }
            }
            return (null, 0);
        }

        internal static void Sync(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.destroyed || c.dying || go == null || go.Inert)
                return;
            if (!c.awoken && go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool live = c.awoken && !c.destroyed && go.activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled);
            if (live == c.live)
                return;
            c.live = live;
            Send(c, live ? "OnEnable" : "OnDisable");
            if (live && !c.started && !c.startQueued)
            {
                c.startQueued = true;
                pendingStart.Add(c);
            }
        }

        internal static void Refresh(GameObject root)
        {
            if (root.Inert)
                return;
            var all = new List<GameObject>();
            root.Collect(all, true, true);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                    Sync(c);
                if (!go.activeInHierarchy)
                    Coroutine.StopOn(go);
            }
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    c.startQueued = false;
                    if (!c.started && c.live && !c.destroyed && !c.m_GameObject.Inert)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && c.live && !c.destroyed && !c.m_GameObject.Inert)
                    Send(c, message);
            }
        }

        internal static void DestroyLater(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj.dying)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var all = new List<GameObject>();
            (obj as GameObject)?.Collect(all, true, true);
            var parts = obj is Component part ? new List<Component> { part } : new List<Component>();
            all.ForEach(go => parts.AddRange(go.components));
            obj.dying = true;
            all.ForEach(go => go.dying = true);
            parts.ForEach(c => c.dying = true);
            foreach (Component c in parts.FindAll(c => c.live))
            {
                c.live = false;
                Send(c, "OnDisable");
            }
            parts.FindAll(c => c.awoken).ForEach(c => Send(c, "OnDestroy"));
            obj.destroyed = true;
            parts.ForEach(c => c.destroyed = true);
            all.ForEach(go => go.destroyed = true);
            all.ForEach(Coroutine.StopOn);
            if (obj is GameObject root)
                root.transform.Unlink();
            else
                (obj as Component)?.m_GameObject?.components.Remove((Component)obj);
        }
    }

    public static class Time
    {
        private static double s_Time;

        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time = (float)(s_Time += deltaTime);
            frameCount++;
        }

        internal static void Reset()
        {
            time = frameCount = 0;
            s_Time = 0;
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
