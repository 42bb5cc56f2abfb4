// Stand-in for the DOTween animation plug-in (namespace DG.Tweening): transform tweens that run on
// the engine's game loop from the start value to the end value with the named ease.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's eases exist here, and Evaluate treats every value other than Linear
    /// and InBack as OutQuad.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tween()
        {
            Engine.OnFrame += Step;
            Engine.OnReset += () => running.Clear();
        }

        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 value, mask, start, end;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started;
        internal TweenCallback onComplete;
        bool killed;

        internal Tween() { running.Add(this); }

        /// <summary>
        /// Kill takes no argument here, while DOTween's Kill(bool complete) can first send the
        /// tween to its end value, which this stub never does.
        /// </summary>
        public void Kill() { killed = true; running.Remove(this); }

        static void Step()
        {
            foreach (var t in running.ToArray())
            {
                if (t.killed) continue;
                try { t.Update(); } catch (Exception e) { t.Kill(); Debug.LogException(e); }
            }
        }

        void Update()
        {
            if (target == null) { Kill(); return; }
            if (!started)
            {
                started = true;
                start = getter();
                end = relative ? start + value : value;
            }
            elapsed += Time.deltaTime;
            bool done = elapsed >= duration;
            float k = done ? 1f : Evaluate(ease, elapsed / duration);
            var c = getter();
            setter(new Vector3(mask.x != 0f ? start.x + (end.x - start.x) * k : c.x,
                mask.y != 0f ? start.y + (end.y - start.y) * k : c.y,
                mask.z != 0f ? start.z + (end.z - start.z) * k : c.z));
            if (!done) return;
            Kill();
            if (onComplete != null) onComplete();
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: const float s = 1.70158f; return t * t * ((s + 1f) * t - s);
                default: return -t * (t - 2f);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTweenExtensions
    {
        static Tweener To(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 value, Vector3 mask, float duration)
        {
            return new Tweener { target = target, getter = get, setter = set, value = value, mask = mask, duration = duration };
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, endValue, new Vector3(1f, 1f, 1f), duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0f, 0f), new Vector3(1f, 0f, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0f, endValue, 0f), new Vector3(0f, 1f, 0f), duration);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.position, v => t.position = v, new Vector3(endValue, 0f, 0f), new Vector3(1f, 0f, 0f), duration);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
