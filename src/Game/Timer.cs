/*
 * Runs a coroutine on the given host that calls OnCycle every cycle seconds until Stop; Start
 * while it runs and Stop while it is stopped do nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game
{
    public class Timer
    {
        private readonly MonoBehaviour host;
        private float cycle;
        private Coroutine routine;

        public Action OnCycle;

        public Timer(MonoBehaviour host)
        {
            this.host = host;
        }

        public void SetCycle(float seconds)
        {
            cycle = seconds;
        }

        public void Start()
        {
            if (routine != null)
                return;

            routine = host.StartCoroutine(Run());
        }

        public void Stop()
        {
            if (routine == null)
                return;

            host.StopCoroutine(routine);
            routine = null;
        }

        private IEnumerator Run()
        {
            while (true)
            {
                // The wait is built on each pass, so a SetCycle call applies from the next cycle,
                // and the first call comes a full cycle after Start.
                yield return new WaitForSeconds(cycle);
                OnCycle?.Invoke();
            }
        }
    }
}
