// Stand-in for Unity's UnityEngine.Animator: named clips of a length whose end event calls a function on the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        private class Clip
        {
            public string state;
            public float length;
            public string endEvent;
        }

        [SerializeField] private List<Clip> m_Clips = new List<Clip>();

        private Clip current;
        private float clipTime;

        public void AddClip(string state, float length, string endEvent)
        {
            m_Clips.RemoveAll(c => c.state == state);
            m_Clips.Add(new Clip { state = state, length = length, endEvent = endEvent });
        }

        public void Play(string stateName)
        {
            Clip clip = m_Clips.Find(c => c.state == stateName);
            if (clip == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            current = clip;
            clipTime = 0f;
        }

        internal static void TickAll(float dt)
        {
            foreach (Animator a in FindObjectsByType<Animator>(FindObjectsSortMode.None))
            {
                if (a == null || !a.enabled || !a.gameObject.activeInHierarchy || a.current == null)
                {
                    continue;
                }
                a.clipTime += dt;
                // Clips here stop after one pass; Unity repeats clips set to loop.
                if (a.clipTime >= a.current.length - 1e-5f)
                {
                    string endEvent = a.current.endEvent;
                    a.current = null;
                    if (endEvent != null)
                    {
                        a.gameObject.SendMessage(endEvent, null, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.Animations
{
    [Flags]
    public enum Axis
    {
        X = 1,
        Y = 2,
        Z = 4
    }
}
