// Stand-in for Unity UI's event system: pointer enter, exit and clicks on the topmost UI graphic under the mouse.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public GameObject pointerEnter;

        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<GameObject> hovered = new List<GameObject>();
        private static readonly PointerEventData pointer = new PointerEventData(null);
        private static Selectable pressed;

        internal static void Tick()
        {
            Vector3 mouse = Input.mousePosition;
            pointer.position = new Vector2(mouse.x, mouse.y);
            Graphic top = null;
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (!scene.isLoaded)
                    continue;
                foreach (GameObject root in scene.GetRootGameObjects())
                    top = Raycast(root.transform, pointer.position, top);
            }

            var chain = new List<GameObject>();
            for (Transform t = top != null ? top.transform : null; t != null; t = t.parent)
                chain.Add(t.gameObject);
            pointer.pointerEnter = top != null ? top.gameObject : null;
            foreach (GameObject go in hovered)
            {
                if (go != null && !chain.Contains(go))
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(pointer));
            }
            foreach (GameObject go in chain)
            {
                if (!hovered.Contains(go))
                    Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(pointer));
            }
            hovered.Clear();
            hovered.AddRange(chain);

            if (Input.GetMouseButtonDown(0))
                pressed = Clickable(chain);
            if (Input.GetMouseButtonUp(0))
            {
                Selectable released = Clickable(chain);
                if (released != null && released == pressed && released.interactable)
                    released.Press();
                pressed = null;
            }
        }

        internal static void ResetState()
        {
            hovered.Clear();
            pressed = null;
        }

        /// <summary>
        /// Unlike Unity's graphic raycaster, there are no canvases or sorting orders. Every loaded
        /// scene's hierarchy is walked depth first and the last graphic hit wins, so later siblings
        /// and children count as lying on top.
        /// </summary>
        private static Graphic Raycast(Transform t, Vector2 point, Graphic top)
        {
            if (!t.gameObject.activeInHierarchy)
                return top;
            foreach (Graphic g in t.gameObject.GetComponents<Graphic>())
            {
                if (g.enabled && g.raycastTarget && t is RectTransform rect && Holds(rect, point))
                    top = g;
            }
            for (int i = 0; i < t.childCount; i++)
                top = Raycast(t.GetChild(i), point, top);
            return top;
        }

        /// <summary>
        /// The rect is taken as centred on its position, in screen pixels, ignoring pivot and
        /// rotation, which Unity's hit test honours.
        /// </summary>
        private static bool Holds(RectTransform rect, Vector2 point)
        {
            Vector3 centre = rect.position;
            Vector3 scale = rect.lossyScale;
            return Mathf.Abs(point.x - centre.x) * 2f <= rect.sizeDelta.x * Mathf.Abs(scale.x)
                && Mathf.Abs(point.y - centre.y) * 2f <= rect.sizeDelta.y * Mathf.Abs(scale.y);
        }

        private static Selectable Clickable(List<GameObject> chain)
        {
            foreach (GameObject go in chain)
            {
                foreach (Selectable s in go.GetComponents<Selectable>())
                {
                    if (s.enabled && (s is Button || s is Toggle))
                        return s;
                }
            }
            return null;
        }

        private static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (T handler in go.GetComponents<T>())
            {
                if (handler is Behaviour b && !(b.enabled && b.gameObject.activeInHierarchy))
                    continue;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
