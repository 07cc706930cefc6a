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
    public enum Ease { Unset, Linear, OutQuad }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool paused, killed;
        internal object target;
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
            float t = duration <= 0 ? 1f : elapsed / duration;
            // Every ease but Linear, Unset included, is computed as OutQuad in this stub, whereas
            // DOTween applies each named ease's own curve.
            Apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (t >= 1f && !killed) { killed = true; onComplete?.Invoke(); }
        }

        /// <summary>OutQuad is DOTween's default ease.</summary>
        internal static float Evaluate(Ease e, float t) => e == Ease.Linear ? t : 1 - (1 - t) * (1 - t);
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

        public static Tweener To(DOGetter<Color> g, DOSetter<Color> s, Color end, float d) =>
            Add(null, g, s, end, d, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));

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
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.position, v => t.position = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => DOTween.Add(t, () => t.localScale, v => t.localScale = v, end, d, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float d) =>
            DOTween.Add(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, d, (a, b, t) => a + (b - a) * t);
    }
}

namespace DG.Tweening.Core.Easing { internal static class Namespace { } }
namespace DG.Tweening.Plugins.Options { internal static class Namespace { } }
