/*
 * Tracks the arena's centre and radius and a static registry of interactables on the scene. It
 * samples random points either on the arena's edge or inside it, in the XZ plane at the centre's
 * height. Death strategies count registered interactables per exact type to enforce their spawn
 * limits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Map
{
    public class ArenaManager : MonoBehaviour
    {
        private static ArenaManager _instance;
        public static ArenaManager Instance => _instance;

        /// <summary>
        /// GetRandomPointOnArena uses 4 as the lowest radius it samples.
        /// </summary>
        [SerializeField, Tooltip("Must be higher than 4")] private float arenaRadius;
        /// <summary>
        /// Static, so the list is shared by and outlives any ArenaManager instance.
        /// </summary>
        private static List<IInteractable> interactablesOnScene = new();

        /// <summary>
        /// Each Awake overwrites the instance, so the last one awakened is used.
        /// </summary>
        private void Awake() => _instance = this;
        public static IReadOnlyList<IInteractable> InteractablesOnScene => interactablesOnScene;

        public static void RegisterIInteractable(IInteractable interactable) => interactablesOnScene.Add(interactable);
        public static void UnRegisterIInteractable(IInteractable interactable) => interactablesOnScene.Remove(interactable);
        /// <summary>
        /// Compares exact runtime types. For example, two boosters and one resource give 2 for the
        /// booster type.
        /// </summary>
        public static int InteractablesCountPerType(Type type)
        {
            var count = 0;
            foreach (var interactable in interactablesOnScene)
                if (interactable.GetType() == type)
                    count++;
            return count;
        }

        public Vector3 GetRandomPointOnArenaEdge()
        {
            var randomAngle = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
            // With radius 10 and angle π/2 this gives centre + (0, 0, 10).
            return transform.position + new Vector3(arenaRadius * Mathf.Cos(randomAngle), 0, arenaRadius * Mathf.Sin(randomAngle));
        }

        public Vector3 GetRandomPointOnArena()
        {
            var randomAngle = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
            // Picking the radius uniformly makes points denser per unit area near the inner 4-unit
            // ring than near the edge.
            var randomRadius = UnityEngine.Random.Range(4f, arenaRadius);
            return transform.position + new Vector3(randomRadius * Mathf.Cos(randomAngle), 0, randomRadius * Mathf.Sin(randomAngle));
        }

        private void OnDrawGizmos()
        {
            GizmosExtensions.DrawCircle(transform.position, arenaRadius, Color.red);
        }
    }
}
