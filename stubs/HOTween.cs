// Stand-in for the HOTween animation plug-in (namespace Holoville.HOTween): tweens of named fields
// or properties (int, float, Vector2, Vector3, Color) that run on the engine's game loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// HOTween's EaseType has many more members; only these six exist here.
    /// </summary>
    public enum EaseType { Linear, EaseOutQuad, EaseOutExpo, EaseInOutExpo, EaseOutBack, EaseOutBounce }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback onUpdate, onComplete;

        /// <summary>
        /// Only the absolute form of Prop exists here; HOTween also has an overload with an
        /// isRelative flag, which this stub lacks.
        /// </summary>
        public TweenParms Prop(string propName, object endVal) { props.Add(new KeyValuePair<string, object>(propName, endVal)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
    }

    public class Tweener
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal object target;
        internal float duration, elapsed;
        internal TweenParms parms;
        internal bool killed;
        object[] starts;
        Func<object>[] getters;
        Action<object>[] setters;
        Type[] types;

        public void Kill() { killed = true; HOTween.running.Remove(this); }

        /// <summary>Finds each named field or property on the target and reads its start value.</summary>
        void Begin()
        {
            int n = parms.props.Count;
            starts = new object[n]; getters = new Func<object>[n]; setters = new Action<object>[n]; types = new Type[n];
            for (int i = 0; i < n; i++)
            {
                string name = parms.props[i].Key;
                var type = target.GetType();
                var p = type.GetProperty(name, Members);
                var f = p == null ? type.GetField(name, Members) : null;
                if (p == null && f == null) throw new MissingMemberException(type.Name, name);
                if (p != null) { getters[i] = () => p.GetValue(target); setters[i] = v => p.SetValue(target, v); types[i] = p.PropertyType; }
                else { getters[i] = () => f.GetValue(target); setters[i] = v => f.SetValue(target, v); types[i] = f.FieldType; }
                starts[i] = getters[i]();
            }
        }

        internal void Update()
        {
            if (target is UnityEngine.Object o && o == null) { Kill(); return; }
            if (starts == null) Begin();
            elapsed += Time.deltaTime;
            bool done = elapsed >= duration;
            float k = done ? 1f : Evaluate(parms.ease, elapsed / duration);
            for (int i = 0; i < starts.Length; i++) setters[i](Lerp(types[i], starts[i], parms.props[i].Value, k));
            if (done) Kill();
            if (parms.onUpdate != null) parms.onUpdate();
            if (done && parms.onComplete != null) parms.onComplete();
        }

        static object Lerp(Type type, object from, object to, float k)
        {
            if (type == typeof(int))
            {
                int a = (int)from, b = Convert.ToInt32(to);
                return (int)Math.Round(a + (b - a) * (double)k);
            }
            if (type == typeof(float))
            {
                float a = (float)from, b = Convert.ToSingle(to);
                return a + (b - a) * k;
            }
            if (type == typeof(Vector2))
            {
                Vector2 a = (Vector2)from, b = to is Vector3 v3 ? (Vector2)v3 : (Vector2)to;
                return new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k);
            }
            if (type == typeof(Vector3))
            {
                Vector3 a = (Vector3)from, b = to is Vector2 v2 ? (Vector3)v2 : (Vector3)to;
                return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
            }
            if (type == typeof(Color))
            {
                Color a = (Color)from, b = (Color)to;
                return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
            }
            // Members of other types, such as Quaternion or Rect, which HOTween can tween, throw
            // here; the game-loop step then kills the tween and logs the exception.
            throw new NotSupportedException("Tweening " + type.Name + " is not supported");
        }

        static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseOutQuad: return -t * (t - 2f);
                case EaseType.EaseOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInOutExpo:
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case EaseType.EaseOutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default: // EaseOutBounce
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
            }
        }
    }

    public static class HOTween
    {
        internal static readonly List<Tweener> running = new List<Tweener>();

        static HOTween()
        {
            Engine.OnFrame += () =>
            {
                foreach (var t in running.ToArray())
                {
                    if (t.killed) continue;
                    try { t.Update(); } catch (Exception e) { t.Kill(); Debug.LogException(e); }
                }
            };
            Engine.OnReset += () => running.Clear();
        }

        /// <summary>Starts a tween of the target's named members; it begins on the next game-loop step.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener { target = target, duration = duration, parms = parms };
            running.Add(t);
            return t;
        }
    }
}
