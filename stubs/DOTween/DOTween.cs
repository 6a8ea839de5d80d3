// Stand-in for DOTween: the tween list, its frame tick, the shortcuts and the settings the game uses.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter,
            float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Mathf.Lerp));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                Vector3.Lerp));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter,
            Color endValue, float duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.Lerp));
        }

        /// <summary>
        /// Matches tweens by target only and has no complete option, while DOTween's Kill also
        /// matches a tween's id and can complete the tweens it kills.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (Tween tween in tweens)
            {
                if (ReferenceEquals(tween.target, target))
                    tween.Kill();
            }
        }

        internal static void Tick(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                try
                {
                    if (tween.active)
                        tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(tween => !tween.active);
        }

        internal static void ResetState()
        {
            foreach (Tween tween in tweens)
                tween.active = false;
            tweens.Clear();
        }

        private static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue,
            float duration)
        {
            return On(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue,
            float duration)
        {
            return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue,
            float duration)
        {
            return On(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue,
            float duration)
        {
            return On(DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration), target);
        }

        private static T On<T>(T tween, Object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease argument is dropped here, unlike DOTween, which stores it on the tween.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
