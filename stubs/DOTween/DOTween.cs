// Stand-in for DOTween (DG.Tweening): tweens move values over the simulated frames' scaled time,
// with delay, ease, loops, From, pause, play, kill and OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InBack,
        OutBack,
        InOutBack,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd,
    }

    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D,
    }

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly,
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Component;

        /// <summary>
        /// The arguments are ignored in this stub, which only creates the updater object, unlike
        /// DOTween, which applies them as its recycling, safe-mode and logging settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            EnsureComponent();
        }

        internal static void EnsureComponent()
        {
            if (s_Component == null)
            {
                s_Component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
        }

        internal static void Add(Tween t)
        {
            EnsureComponent();
            s_Tweens.Add(t);
        }

        /// <summary>
        /// Kills every tween; with complete, each jumps to its end and calls OnComplete first.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            Tween[] all = s_Tweens.ToArray();
            foreach (Tween t in all)
            {
                t.DoKill(complete);
            }
            return all.Length;
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null)
                {
                    s_Tweens.Remove(t);
                    continue;
                }
                if (t.m_Active && !t.m_Paused)
                {
                    t.Advance(dt);
                }
            }
        }
    }

    /// <summary>
    /// Advances the tweens in its Update, as DOTween's own component does.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public abstract class Tween
    {
        public object target;

        internal bool m_Active = true;
        internal bool m_Paused;
        internal float m_Duration;
        internal float m_Delay;
        internal float m_Elapsed;
        internal int m_Loops = 1;
        internal int m_CompletedLoops;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = DOTween.defaultEaseType;
        internal bool m_Started;
        internal TweenCallback m_OnComplete;

        protected Tween(object target, float duration)
        {
            this.target = target;
            m_Duration = duration;
            DOTween.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply(float t, int loop);
        internal abstract void MakeFrom();

        internal void Advance(float dt)
        {
            if (m_Delay > 0)
            {
                m_Delay -= dt;
                if (m_Delay > 0)
                {
                    return;
                }
                dt = -m_Delay;
                m_Delay = 0;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            m_Elapsed += dt;
            while (m_Active)
            {
                bool loopDone = m_Duration <= 0 || m_Elapsed >= m_Duration;
                float t = loopDone ? 1f : m_Elapsed / m_Duration;
                bool backwards = m_LoopType == LoopType.Yoyo && m_CompletedLoops % 2 == 1;
                Apply(Evaluate(backwards ? 1f - t : t), m_CompletedLoops);
                if (!loopDone)
                {
                    return;
                }
                m_CompletedLoops++;
                m_Elapsed = m_Duration <= 0 ? 0 : m_Elapsed - m_Duration;
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    Complete();
                    return;
                }
                if (m_Duration <= 0)
                {
                    return;
                }
            }
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (m_Ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack: return t < 0.5f ? 2 * t * t * ((s * 1.525f + 1) * 2 * t - s * 1.525f) : 1 + 2 * (t - 1) * (t - 1) * ((s * 1.525f + 1) * 2 * (t - 1) + s * 1.525f);
                default: return t;
            }
        }

        void Complete()
        {
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
            m_OnComplete?.Invoke();
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active)
            {
                return;
            }
            if (complete)
            {
                if (!m_Started)
                {
                    m_Started = true;
                    Startup();
                }
                Apply(1f, Math.Max(m_Loops, 1) - 1);
                Complete();
                return;
            }
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(object target, float duration) : base(target, duration)
        {
        }
    }

    /// <summary>
    /// A tween of one value from its start (read at startup, after the delay) to an end.
    /// Incremental loops shift the start and end by their difference each loop.
    /// </summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> m_Getter;
        readonly Action<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        T m_Start;
        T m_End;
        bool m_From;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp) : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Lerp = lerp;
        }

        internal override void Startup()
        {
            if (!m_From)
            {
                m_Start = m_Getter();
            }
        }

        internal override void MakeFrom()
        {
            m_From = true;
            m_Start = m_End;
            m_End = m_Getter();
            m_Setter(m_Start);
        }

        internal override void Apply(float t, int loop)
        {
            if (m_LoopType == LoopType.Incremental && loop > 0)
            {
                T a = m_Lerp(m_Start, m_End, loop);
                T b = m_Lerp(m_Start, m_End, loop + 1);
                m_Setter(m_Lerp(a, b, t));
                return;
            }
            m_Setter(m_Lerp(m_Start, m_End, t));
        }
    }

    /// <summary>
    /// Adds an offset over time to the value's current state, so other tweens may move it too.
    /// </summary>
    internal sealed class BlendableTweener : Tweener
    {
        readonly Func<Vector3> m_Getter;
        readonly Action<Vector3> m_Setter;
        readonly Vector3 m_By;
        Vector3 m_Applied;

        public BlendableTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 by, float duration) : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_By = by;
        }

        internal override void Startup()
        {
        }

        internal override void MakeFrom()
        {
        }

        internal override void Apply(float t, int loop)
        {
            Vector3 offset = m_By * t + (m_LoopType == LoopType.Incremental ? m_By * loop : Vector3.zero);
            m_Setter(m_Getter() + offset - m_Applied);
            m_Applied = offset;
        }
    }

    /// <summary>
    /// Moves through the waypoints at even steps, from the position at startup.
    /// </summary>
    internal sealed class PathTweener : Tweener
    {
        readonly Func<Vector3> m_Getter;
        readonly Action<Vector3> m_Setter;
        readonly List<Vector3> m_Points;

        internal bool m_Closed;

        public PathTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] path, float duration) : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_Points = new List<Vector3>(path);
        }

        internal override void Startup()
        {
            m_Points.Insert(0, m_Getter());
            if (m_Closed)
            {
                m_Points.Add(m_Points[0]);
            }
        }

        internal override void MakeFrom()
        {
        }

        /// <summary>
        /// Each leg between waypoints gets an equal share of the time whatever its length, so speed
        /// changes from leg to leg, unlike DOTween's linear paths, which keep a constant speed.
        /// </summary>
        internal override void Apply(float t, int loop)
        {
            float f = t * (m_Points.Count - 1);
            int i = Math.Min((int)f, m_Points.Count - 2);
            m_Setter(Vector3.Lerp(m_Points[i], m_Points[i + 1], f - i));
        }
    }

    /// <summary>
    /// Shakes around the value at startup with a fading random offset, ending where it began.
    /// </summary>
    internal sealed class ShakeTweener : Tweener
    {
        readonly Func<Vector3> m_Getter;
        readonly Action<Vector3> m_Setter;
        readonly float m_Strength;
        Vector3 m_Origin;

        public ShakeTweener(object target, Func<Vector3> getter, Action<Vector3> setter, float strength, float duration) : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_Strength = strength;
        }

        internal override void Startup()
        {
            m_Origin = m_Getter();
        }

        internal override void MakeFrom()
        {
        }

        /// <summary>
        /// One random amount goes to all three axes alike and is drawn anew every frame, unlike
        /// DOTween, which shakes each axis on its own.
        /// </summary>
        internal override void Apply(float t, int loop)
        {
            float amount = t >= 1f ? 0 : m_Strength * (1 - t) * UnityEngine.Random.Range(-1f, 1f);
            m_Setter(m_Origin + Vector3.one * amount);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        /// <summary>
        /// The target jumps to the given value now and tweens back to where it was.
        /// </summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        /// <summary>
        /// A closed path returns to its start.
        /// </summary>
        public static Tweener SetOptions(this Tweener t, bool closePath)
        {
            if (t is PathTweener p)
            {
                p.m_Closed = closePath;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.DoKill(complete);
        }

        public static void Pause(this Tween t)
        {
            if (t != null)
            {
                t.m_Paused = true;
            }
        }

        public static void Play(this Tween t)
        {
            if (t != null)
            {
                t.m_Paused = false;
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.m_Active;
        }
    }
}
