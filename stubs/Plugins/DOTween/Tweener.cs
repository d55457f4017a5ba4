// Stand-in for DOTween's Tweener (DG.Tweening): one value tweened from its start to an end value, run by DOTween's driver.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tweener
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal object target;
        internal TweenCallback onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetTarget(object target)
        {
            this.target = target;
            return this;
        }

        public bool IsPlaying()
        {
            return active;
        }

        public void Complete()
        {
            if (!active)
            {
                return;
            }
            elapsed = duration;
            Update(0f);
        }

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                Complete();
            }
            active = false;
        }

        internal void Update(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            // The ease is fixed to OutQuad, 1 - (1 - t)², which is also DOTween's default ease.
            // This stub has no SetEase to change it. For example, halfway through (t = 0.5) the
            // value has covered 0.75 of the way to endValue.
            Apply(1f - (1f - t) * (1f - t));
            if (t >= 1f)
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    internal class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        T startValue;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float t)
        {
            setter(t >= 1f ? endValue : lerp(startValue, endValue, t));
        }
    }
}
