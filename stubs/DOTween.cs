// Stand-in for DOTween (DG.Tweening): a small tween engine ticked by the engine stand-in's frames.
// Every ease is linear; Kill and DOKill are quiet on a null or dead tween.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Linear }
    public enum RotateMode { FastBeyond360 }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal bool started, killed;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal Func<Action<float>> setup;
        internal Action<float> apply;

        internal bool dead => killed || target is UnityEngine.Object o && !o;

        internal void Begin()
        {
            started = true;
            onStart?.Invoke();
            apply = setup();
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.dead)
                return;
            t.killed = true;
            Core.TweenManager.tweens.Remove(t);
            if (complete)
            {
                if (!t.started)
                    t.Begin();
                t.apply(1f);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener make(object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            Core.TweenManager.tweens.Add(t);
            return t;
        }

        static Tweener axis(Transform t, int i, float end, float duration) => make(t, duration, () =>
        {
            float from = i == 0 ? t.localPosition.x : i == 1 ? t.localPosition.y : t.localPosition.z;
            return p =>
            {
                var v = t.localPosition;
                float now = Mathf.Lerp(from, end, p);
                if (i == 0) v.x = now; else if (i == 1) v.y = now; else v.z = now;
                t.localPosition = v;
            };
        });

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => axis(t, 0, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => axis(t, 1, end, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float end, float duration) => axis(t, 2, end, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            make(t, duration, () => { var from = t.localPosition; return p => t.localPosition = Vector3.Lerp(from, end, p); });

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            make(t, duration, () => { var from = t.localScale; return p => t.localScale = Vector3.Lerp(from, end, p); });

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode) =>
            make(t, duration, () => { var from = t.localEulerAngles; return p => t.localEulerAngles = Vector3.Lerp(from, end, p); });

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            make(g, duration, () => { var from = g.alpha; return p => g.alpha = Mathf.Lerp(from, end, p); });

        public static Tweener DOFade(this AudioSource a, float end, float duration) =>
            make(a, duration, () => { var from = a.volume; return p => a.volume = Mathf.Lerp(from, end, p); });

        public static Tweener DOFillAmount(this Image i, float end, float duration) =>
            make(i, duration, () => { var from = i.fillAmount; return p => i.fillAmount = Mathf.Lerp(from, end, p); });

        public static int DOKill(this Component target, bool complete = false)
        {
            var mine = Core.TweenManager.tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            mine.ForEach(t => t.Kill(complete));
            return mine.Count;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            ShortcutExtensions.make(null, duration, () => p => onVirtualUpdate(Mathf.Lerp(from, to, p)));
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Runs the tweens; the engine stand-in ticks it once a frame.</summary>
    public static class TweenManager
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static void KillAll() => tweens.Clear();

        public static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToList())
                Host.guard(() =>
                {
                    if (t.dead)
                    {
                        tweens.Remove(t);
                        return;
                    }
                    t.elapsed += deltaTime;
                    if (t.elapsed < t.delay)
                        return;
                    if (!t.started)
                        t.Begin();
                    float p = t.duration <= 0 ? 1f : Math.Min(1f, (t.elapsed - t.delay + 1e-4f) / t.duration);
                    t.apply(p);
                    t.onUpdate?.Invoke();
                    if (p < 1f)
                        return;
                    if (t.loops == -1 || --t.loops > 0)
                        t.elapsed = t.delay;
                    else
                    {
                        t.killed = true;
                        tweens.Remove(t);
                        t.onComplete?.Invoke();
                    }
                });
        }
    }
}
