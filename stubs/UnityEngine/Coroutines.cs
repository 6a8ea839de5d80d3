// Stand-in for Unity's UnityEngine coroutines: Coroutine, yield instructions, nested routines and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation
    {
        internal int sceneIndex, steps;
        internal SceneManagement.LoadSceneMode mode;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private MonoBehaviour owner;
        private int resumeFrame;
        private float wakeTime;
        private object waitingFor;
        private bool done;

        private Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            co.Run();
            return co;
        }

        internal void Stop() => done = true;

        internal static void StopOn(GameObject go) => running.ForEach(co => co.done |= ReferenceEquals(co.owner.m_GameObject, go));

        internal static void Clear()
        {
            running.ForEach(co => co.done = true);
            running.Clear();
        }

        internal static void Tick()
        {
            foreach (Coroutine co in running.ToArray())
            {
                co.done |= co.owner == null || !co.owner.gameObject.activeInHierarchy || co.owner.gameObject.Inert;
                if (!co.done && Time.frameCount >= co.resumeFrame && Time.time + 1e-4f >= co.wakeTime &&
                    (co.waitingFor is Coroutine other ? other.done : !(co.waitingFor is AsyncOperation op) || op.isDone))
                    co.Run();
            }
            running.RemoveAll(co => co.done);
        }

        private void Run()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done |= stack.Count == 0;
                    continue;
                }
                if (done)
                    return;
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                wakeTime = current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                waitingFor = current;
                return;
            }
        }
    }
}
