// Stand-in replacement of the DOTween library (DG.Tweening) written for this project; not DOTween's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using F = System.MathF;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum Ease { Linear, OutSine, InOutSine, OutQuad, InExpo, InBack, OutBack, OutBounce, InOutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float delay, pos;
        internal int loops = 1, done;
        internal bool started, killed, paused, unscaled;
        internal Ease ease = Ease.OutQuad;
        internal LoopType loopType;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween() { DOTween.all.Add(this); }
        internal virtual void Begin() { }
        internal abstract float Loop(float dt);
        internal virtual void Rewind() { pos = 0; }

        // Advances by dt; returns the time left over once every loop is done, else -1.
        internal float Run(float dt)
        {
            if (!started)
            {
                if ((delay -= dt) > 0) return -1;
                dt = -delay;
                started = true;
                Begin();
                onStart?.Invoke();
            }
            for (;;)
            {
                float before = dt;
                dt = Loop(dt);
                if (dt < 0) break;
                if (++done == loops)
                {
                    onUpdate?.Invoke();
                    onComplete?.Invoke();
                    return dt;
                }
                Rewind();
                if (loops < 0 && dt >= before) break;
            }
            onUpdate?.Invoke();
            return -1;
        }

        internal static float Eval(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return F.Sin(t * F.PI / 2);
                case Ease.InOutSine: return (1 - F.Cos(t * F.PI)) / 2;
                case Ease.InExpo: return t == 0 ? 0 : F.Pow(2, 10 * (t - 1));
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t--; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + .75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + .9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + .984375f;
                case Ease.InOutBounce:
                    return t < .5f ? (1 - Eval(Ease.OutBounce, 1 - 2 * t)) / 2 : (1 + Eval(Ease.OutBounce, 2 * t - 1)) / 2;
                default: return t * (2 - t);
            }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class ValueTweener<T> : Tweener
    {
        DOGetter<T> getter; DOSetter<T> setter; T start, end; float duration; System.Func<T, T, float, T> lerp;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, System.Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
        }
        internal override void Begin() { start = getter(); }
        internal override float Loop(float dt)
        {
            float r = (pos += dt) - duration, t = r >= 0 ? 1 : pos / duration;
            if (loopType == LoopType.Yoyo && done % 2 == 1) t = 1 - t;
            setter(lerp(start, end, Eval(ease, t)));
            return r >= 0 ? r : -1;
        }
    }

    public sealed class Sequence : Tween
    {
        List<Tween> items = new List<Tween>();
        int i;

        public Sequence Append(Tween t)
        {
            DOTween.all.Remove(t);
            items.Add(t);
            return this;
        }
        public Sequence AppendCallback(TweenCallback c) => Append(DOTween.To(() => 0f, x => { }, 0, 0).OnComplete(c));
        internal override float Loop(float dt)
        {
            for (; i < items.Count; i++)
                if ((dt = items[i].Run(dt)) < 0) return -1;
            return dt;
        }
        internal override void Rewind()
        {
            i = 0;
            foreach (var t in items) { t.done = 0; t.Rewind(); }
        }
    }

    public static class DOTween
    {
        internal static List<Tween> all = new List<Tween>();

        static DOTween()
        {
            EngineLoop.TweenUpdate += Update;
            EngineLoop.TweenReset += () => KillAll();
        }

        static void Update(float scaled, float unscaled)
        {
            foreach (var t in all.ToArray())
                if (!t.killed && !t.paused)
                    try
                    {
                        if (t.target is Object o && o == null || t.Run(t.unscaled ? unscaled : scaled) >= 0) t.Kill();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning("DOTween: a tween or its callback threw and was killed: " + e);
                        t.Kill();
                    }
        }

        static Tweener Make<T>(DOGetter<T> g, DOSetter<T> s, T e, float d, System.Func<T, T, float, T> l) => new ValueTweener<T>(g, s, e, d, l);
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        internal static Tweener Rot(Transform tr, DOGetter<Quaternion> g, DOSetter<Quaternion> s, Vector3 e, float d) => Make(g, s, Quaternion.Euler(e), d, Quaternion.Slerp).On(tr);
        public static Sequence Sequence() => new Sequence();

        public static void KillAll(bool complete = false)
        {
            foreach (var t in all.ToArray()) t.Kill(complete);
        }

        internal static void Each(object target, System.Action<Tween> a)
        {
            foreach (var t in all.ToArray())
                if (t.target == target) a(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        static T Configure<T>(T t, System.Action<Tween> a) where T : Tween { a(t); return t; }
        internal static Tweener On(this Tweener t, object target) => Configure(t, x => x.target = target);
        public static T SetTarget<T>(this T t, object target) where T : Tween => Configure(t, x => x.target = target);
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Configure(t, x => x.ease = ease);
        public static T SetDelay<T>(this T t, float delay) where T : Tween => Configure(t, x => x.delay = delay);
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => Configure(t, x => x.unscaled = isIndependentUpdate);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween => Configure(t, x => { x.loops = loops; x.loopType = loopType; });
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween => Configure(t, x => x.onStart = action);
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => Configure(t, x => x.onUpdate = action);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Configure(t, x => x.onComplete = action);
        public static T Play<T>(this T t) where T : Tween => Configure(t, x => x.paused = false);

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            t.killed = true;
            DOTween.all.Remove(t);
            if (complete && t.loops >= 0) t.Run(float.PositiveInfinity);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => DOTween.To(() => t.position, x => t.position = x, endValue, duration).On(t);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => DOTween.To(() => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration).On(t);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => DOTween.To(() => t.localPosition, x => t.localPosition = x, endValue, duration).On(t);
        /// <summary>
        /// The mode argument is ignored in this stub, unlike DOTween, where the RotateMode it is
        /// given changes how the rotation is carried out; here every rotation slerps straight to
        /// the end rotation made from the Euler angles.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => DOTween.Rot(t, () => t.rotation, x => t.rotation = x, endValue, duration);
        /// <summary>
        /// As with DORotate, the mode argument is ignored here, while DOTween acts on it.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => DOTween.Rot(t, () => t.localRotation, x => t.localRotation = x, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => DOTween.To(() => t.localScale, x => t.localScale = x, endValue, duration).On(t);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => DOTween.To(() => r.color, x => r.color = x, endValue, duration).On(r);
        public static Tweener DOColor(this Text r, Color endValue, float duration) => DOTween.To(() => r.color, x => r.color = x, endValue, duration).On(r);
        public static Tweener DOColor(this Material m, Color endValue, float duration) => DOTween.To(() => m.color, x => m.color = x, endValue, duration).On(m);
        public static Tweener DOFade(this Material m, float endValue, float duration) => DOTween.To(() => m.color.a, a => { var c = m.color; c.a = a; m.color = c; }, endValue, duration).On(m);
        /// <summary>
        /// This stub returns nothing, unlike DOTween, whose DOKill returns the number of tweens it
        /// killed; the same holds for DOPause and DOPlay below, which return counts in DOTween.
        /// </summary>
        public static void DOKill(this Component t, bool complete = false) => DOTween.Each(t, x => x.Kill(complete));
        public static void DOPause(this Component t) => DOTween.Each(t, x => x.paused = true);
        public static void DOPlay(this Component t) => DOTween.Each(t, x => x.paused = false);
    }
}
