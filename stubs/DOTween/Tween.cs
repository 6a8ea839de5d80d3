// Stand-in for DOTween: tweens that the engine loop advances each frame, linear for every ease.
using System;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InBack,
        OutBack,
        InExpo,
        OutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool active = true;
        private bool started;
        private float time;

        public void Kill(bool complete = false)
        {
            if (active && complete)
                Finish();
            active = false;
        }

        internal abstract void Capture();

        internal abstract void Apply(float t);

        internal void Step(float deltaTime)
        {
            if (!ReferenceEquals(target, null) && target == null)
            {
                active = false;
                return;
            }
            time += deltaTime;
            if (time < delay)
                return;
            Begin();
            float t = time - delay;
            int loop = duration > 0f ? (int)(t / duration) : 0;
            if (duration <= 0f || (loops >= 0 && loop >= loops))
            {
                Finish();
                return;
            }
            float p = (t - loop * duration) / duration;
            // Progress goes to Apply unchanged, so no easing curve ever shapes it here, unlike
            // DOTween.
            Apply(Forward(loop) ? p : 1f - p);
        }

        private bool Forward(int loop) => loopType != LoopType.Yoyo || loop % 2 == 0;

        private void Begin()
        {
            if (started)
                return;
            started = true;
            Capture();
        }

        private void Finish()
        {
            Begin();
            Apply(Forward(Math.Max(loops, 1) - 1) ? 1f : 0f);
            active = false;
            onComplete?.Invoke();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tween where TPlugOptions : struct
    {
        private readonly DOGetter<T1> getter;
        private readonly DOSetter<T1> setter;
        private readonly T2 endValue;
        private readonly Func<T1, T2, float, T1> lerp;
        private T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Capture() => startValue = getter();

        internal override void Apply(float t) => setter(lerp(startValue, endValue, t));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }
}
