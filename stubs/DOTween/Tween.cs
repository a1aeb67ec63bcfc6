// Stand-in for DOTween's tweens (outside code, not rebuilt): only the calls the game makes. A tween moves its value
// from where the target is on its first frame to the end value over simulated time (Time.deltaTime of each frame of
// the host loop), then calls OnComplete. Tweens start on the frame after they are made and stop when their target
// is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Linear, or the default: fast at first, slowing to the end.</summary>
    public enum Ease { Unset = 0, Linear = 1, OutQuad = 2 }

    /// <summary>Restart: each loop starts again; Yoyo: every other loop goes back; Incremental: each loop goes on by the same change.</summary>
    public enum LoopType { Restart = 0, Yoyo = 1, Incremental = 2 }

    /// <summary>Fast: the short way round; FastBeyond360: straight from the start angles to the end angles, full turns included.</summary>
    public enum RotateMode { Fast = 0, FastBeyond360 = 1 }

    public abstract partial class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, completed;
        internal int createdFrame;

        internal void Stop(bool complete)
        {
            if (killed || completed) return;
            if (complete) Finish(); else killed = true;
        }

        internal virtual bool Playing { get { return !killed && !completed; } }

        /// <summary>A point of a path tween (0 = start, 1 = end); other tweens have no path.</summary>
        public virtual Vector3 PathGetPoint(float pathPercentage) { return Vector3.zero; }

        internal abstract void Advance(float dt);
        internal abstract void Finish();

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object && (UnityEngine.Object)target == null; }
        }
    }

    public partial class Tweener : Tween
    {
        readonly Func<float[]> get;
        readonly Action<float[]> set;
        readonly float[] endValue;
        readonly Func<float[], float[], float[]> changeOf;
        float[] start, change;
        bool started;
        float elapsed;
        int loop;

        /// <param name="changeOf">The change from a start value to the end value (null: end minus start).</param>
        internal Tweener(object target, Func<float[]> get, Action<float[]> set, float[] endValue, float duration,
            Func<float[], float[], float[]> changeOf = null)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.endValue = endValue;
            this.duration = duration;
            this.changeOf = changeOf;
            DOTweenRunner.Add(this);
        }

        void Begin()
        {
            started = true;
            start = get();
            if (changeOf != null) change = changeOf(start, endValue);
            else
            {
                change = new float[start.Length];
                for (int i = 0; i < start.Length; i++) change[i] = endValue[i] - start[i];
            }
        }

        void Apply(float position)
        {
            float p = Mathf.Clamp01(position);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            float e = ease == Ease.Linear ? p : p * (2f - p);
            var v = new float[start.Length];
            for (int i = 0; i < v.Length; i++) v[i] = start[i] + change[i] * e;
            set(v);
        }

        internal override void Advance(float dt)
        {
            if (!started) Begin();
            if (duration <= 0f) { Finish(); return; }
            elapsed += dt;
            while (elapsed >= duration)
            {
                if (loops >= 0 && loop + 1 >= Math.Max(loops, 1)) { Finish(); return; }
                elapsed -= duration;
                if (loopType == LoopType.Incremental)
                    for (int i = 0; i < start.Length; i++) start[i] += change[i];
                loop++;
            }
            Apply(elapsed / duration);
        }

        internal override void Finish()
        {
            if (!started) Begin();
            Apply(1f);
            completed = true;
            if (onComplete != null) onComplete();
        }
    }

    public static partial class TweenExtensions
    {
        /// <summary>Stops the tween where it is (complete: jumps to the end and calls OnComplete); nothing for no tween.</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Stop(complete); }

        /// <summary>True until the tween is killed or complete.</summary>
        public static bool IsPlaying(this Tween t) { return t != null && t.Playing; }
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>loops: how many times to play (-1: forever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>Advances the tweens once per frame of the host loop (a hidden object kept across scenes).</summary>
    internal partial class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenRunner>();
            }
            t.createdFrame = Time.frameCount;
            instance.tweens.Add(t);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && !t.completed && t.TargetGone) t.killed = true;
                if (t.killed || t.completed) { tweens.Remove(t); continue; }
                if (t.createdFrame == Time.frameCount) continue;
                t.Advance(Time.deltaTime);
                if (t.killed || t.completed) tweens.Remove(t);
            }
        }
    }
}
