// Stand-in for Unity UI: graphics with colour, raycast flag and an alpha that CrossFadeAlpha moves over time.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public float GetAlpha() => alpha;

        public void SetAlpha(float alpha) => this.alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static readonly List<Graphic> fading = new List<Graphic>();

        public Color color = Color.white;
        public bool raycastTarget = true;
        private CanvasRenderer m_CanvasRenderer;
        private float fadeFrom, fadeTo, fadeTime, fadeDuration;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        /// <summary>
        /// ignoreTimeScale is not used: fades advance by whatever deltaTime TickFades receives,
        /// where Unity uses unscaled time when it is true.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fading.Remove(this);
            if (duration <= 0f || !enabled || !gameObject.activeInHierarchy)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            fadeFrom = canvasRenderer.GetAlpha();
            fadeTo = alpha;
            fadeTime = 0f;
            fadeDuration = duration;
            fading.Add(this);
        }

        internal static void TickFades(float deltaTime)
        {
            foreach (Graphic g in fading.ToArray())
            {
                if (g == null || !g.enabled || !g.gameObject.activeInHierarchy)
                {
                    fading.Remove(g);
                    continue;
                }
                g.fadeTime += deltaTime;
                float t = Mathf.Clamp01(g.fadeTime / g.fadeDuration);
                g.canvasRenderer.SetAlpha(Mathf.Lerp(g.fadeFrom, g.fadeTo, t));
                if (t >= 1f)
                    fading.Remove(g);
            }
        }

        internal static void ResetFades() => fading.Clear();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
