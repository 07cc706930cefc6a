// Stand-in for DOTween: tweens really move their values over the frame loop's scaled time, with eases,
// OnUpdate/OnComplete callbacks, Kill, Pause and Play.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool paused, killed;
        internal object target;
        public bool IsActive() => !killed;
        public bool IsPlaying() => !killed && !paused;
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { elapsed = duration; Apply(1f); onComplete?.Invoke(); }
            killed = true;
        }
        public void Pause() => paused = true;
        public void Play() => paused = false;
        internal abstract void Apply(float t);

        internal void Step(float dt)
        {
            if (killed || paused) return;
            elapsed = Math.Min(duration, elapsed + dt);
            if (elapsed < 0) return;
            float t = duration <= 0 ? 1f : elapsed / duration;
            Apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (t >= 1f && !killed) { killed = true; onComplete?.Invoke(); }
        }

        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: return 1 + (s + 1) * Mathf.Pow(t - 1, 3) + s * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack: return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((s * 1.525f + 1) * 2 * t - s * 1.525f) / 2
                                                     : (Mathf.Pow(2 * t - 2, 2) * ((s * 1.525f + 1) * (t * 2 - 2) + s * 1.525f) + 2) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action<float> apply;
        internal override void Apply(float t) => apply(t);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            bool started = false; T from = default;
            var tw = new Tweener { duration = duration, target = target };
            tw.apply = t =>
            {
                if (!started) { from = getter(); started = true; }
                setter(lerp(from, end, t));
            };
            tweens.Add(tw);
            return tw;
        }

        public static Tweener To(DOGetter<float> g, DOSetter<float> s, float end, float d) => Add(null, g, s, end, d, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<int> g, DOSetter<int> s, int end, float d) => Add(null, g, s, end, d, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        public static Tweener To(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) => Add(null, g, s, end, d, Vector3.LerpUnclamped);
        public static Tweener To(DOGetter<Color> g, DOSetter<Color> s, Color end, float d) =>
            Add(null, g, s, end, d, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));

        public static int Kill(object target, bool complete = false)
        {
            var list = tweens.Where(t => !t.killed && Equals(t.target, target)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
        public static void KillAll() { foreach (var t in tweens.ToList()) t.Kill(); }

        /// <summary>Called by the frame loop once a frame.</summary>
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) t.killed = true;
                t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
        static DOTween() => Stubs.Player.resets.Add(() => tweens.Clear());
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback cb) where T : Tween { t.onUpdate = cb; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.elapsed = -delay; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.position, v => t.position = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.localScale, v => t.localScale = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d) =>
            DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float d) =>
            DOTween.Add(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, d, (a, b, t) => a + (b - a) * t);
        public static Tweener DOColor(this UnityEngine.UI.Graphic g, Color end, float d) =>
            DOTween.Add(g, () => g.color, c => g.color = c, end, d, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
    }
}

namespace DG.Tweening.Core.Easing { public static class EaseManager { public static float Evaluate(Ease e, float t) => Tween.Evaluate(e, t); } }
namespace DG.Tweening.Plugins.Options { public struct VectorOptions { } }
