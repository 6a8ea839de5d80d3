/*
 * Provides two static helpers. FindAllInterfacesOfType lazily gathers every component of a given
 * type under the roots of all loaded scenes, inactive objects included. DrawCircle draws a flat
 * circle in the XZ plane for gizmos, as a 15-sided polygon around a centre.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utils
{
    public static class MonoExtensions
    {
        public static IEnumerable<T> FindAllInterfacesOfType<T>() where T : class
        {
            List<GameObject> rootGameObjects = new();

            for (int i = 0; i < SceneManager.sceneCount; i++)
                rootGameObjects.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());

            // Passing true includes components on inactive objects.
            return rootGameObjects.SelectMany(go => go.GetComponentsInChildren<T>(true));
        }
    }
    #region Editor
    public static class GizmosExtensions
    {
        public static void DrawCircle(Vector3 center, float radius, Color color)
        {
            Gizmos.color = color;

            int segments = 15;
            // The step is 360/15 = 24 degrees.
            float angleStep = 360f / segments;

            Vector3 getPosForIndex(int index)
            {
                float angle = angleStep * index;
                Vector3 point = new Vector3(radius * Mathf.Cos(angle * Mathf.Deg2Rad), 0, radius * Mathf.Sin(angle * Mathf.Deg2Rad));
                return center + point;
            }

            // Draws the segments from point 0 to 1 through 13 to 14. The line after the loop
            // closes the polygon from 14 back to 0.
            for (int i = 0; i < segments; i++)
            {
                Vector3 currPoint = getPosForIndex(i);
                if (i > 0)
                    Gizmos.DrawLine(getPosForIndex(i - 1), currPoint);
            }
            Gizmos.DrawLine(getPosForIndex(segments - 1), getPosForIndex(0));
        }

    }
    #endregion

}
