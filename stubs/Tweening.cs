// Stand-in for DOTween (not its code): tweens from the current value with OutQuad easing over
// Time.deltaTime, written from the calls the game makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal readonly TaskCompletionSource<bool> finished = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }
    public class Tweener : Tween { }

    static class Tweens
    {
        static readonly List<Tween> active = new List<Tween>();
        internal static void Clear() { foreach (var t in active.ToList()) Kill(t); }

        internal static Tweener Start(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            active.Add(t);
            return t;
        }

        internal static Tweener To(UnityEngine.Object target, Vector3 from, Vector3 to, float duration, bool snapping, Action<Vector3> set) =>
            Start(target, duration, k =>
            {
                var v = from + (to - from) * k;
                set(snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
            });

        internal static void Step(float dt)
        {
            foreach (var t in active.ToList())
            {
                if (!active.Contains(t)) continue;
                if (t.target == null) { Kill(t); continue; }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.apply(1 - (1 - k) * (1 - k));
                if (k < 1) continue;
                active.Remove(t);
                try { t.onComplete?.Invoke(); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
                t.finished.TrySetResult(true);
            }
        }

        internal static int KillTarget(UnityEngine.Object target)
        {
            var list = active.Where(t => ReferenceEquals(t.target, target)).ToList();
            list.ForEach(Kill);
            return list.Count;
        }
        static void Kill(Tween t) { active.Remove(t); t.finished.TrySetResult(false); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            Tweens.To(target, target.localScale, Vector3.one * endValue, duration, false, v => target.localScale = v);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweens.To(target, target.position, endValue, duration, snapping, v => target.position = v);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var p = target.position;
            return Tweens.To(target, p, new Vector3(p.x, endValue, p.z), duration, snapping, v => target.position = new Vector3(target.position.x, v.y, target.position.z));
        }
        /// <summary>
        /// This stub ignores the complete flag: killed tweens stop where they are and their
        /// OnComplete callbacks never run. In DOTween, complete set to true first sends each tween
        /// to its end value and fires its callbacks.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => Tweens.KillTarget(target);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Tweens.To(target, target.anchoredPosition, endValue, duration, snapping, v => target.anchoredPosition = v);
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) =>
            Tweens.To(target, new Vector3(target.value, 0), new Vector3(endValue, 0), duration, snapping, v => target.value = v.x);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static Task AsyncWaitForCompletion(this Tween t) => t.finished.Task;
    }
}
