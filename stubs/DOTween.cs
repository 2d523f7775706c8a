// Stand-in for DOTween (DG.Tweening): the DO… tweens the game calls, advanced by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween joins one static list that Engine.Tick steps with scaled or unscaled time, and
    /// an engine reset empties it. Once the delay has passed, begin reads the start value and
    /// returns the setter that each later step feeds with the eased fraction. Reaching the
    /// duration, or Kill(true), sets the end value and then runs OnComplete. A throwing callback is
    /// logged, added to Engine.Exceptions and kills only that tween, and tweens whose Unity target
    /// was destroyed are dropped.
    /// </summary>
    public delegate void TweenCallback();

    /// <summary>
    /// Only three curves exist here, with OutQuad as the default as in DOTween, whose Ease enum
    /// offers many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutCubic }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    public class Tween
    {
        private static readonly List<Tween> sActive = new List<Tween>();

        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool relative;
        internal bool independentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Tween, Action<float>> begin;   // captures the start value, returns the setter of the eased position
        private Action<float> apply;
        private bool killed;

        static Tween()
        {
            Engine.Tick += Update;
            Engine.Resetting += () => sActive.Clear();
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            sActive.Add(tween);
            return tween;
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Finish();
            }
            killed = true;
            sActive.Remove(this);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in sActive.ToArray())
            {
                if (tween.target == target && !tween.killed)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in sActive.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                // A tween on a destroyed object dies silently.
                UnityEngine.Object unityTarget = tween.target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    tween.killed = true;
                    sActive.Remove(tween);
                    continue;
                }
                tween.Step(tween.independentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        private void Step(float dt)
        {
            elapsed += dt;
            if (apply == null)
            {
                if (elapsed < delay)
                {
                    return;
                }
                elapsed -= delay;
                if (!Guard(() => apply = begin(this)))
                {
                    return;
                }
            }
            if (duration <= 0f || elapsed >= duration)
            {
                Kill(true);
                return;
            }
            float t = elapsed / duration;
            Guard(() => apply(Evaluate(ease, t)));
        }

        // Sets the end value exactly, then runs OnComplete.
        private void Finish()
        {
            if (apply == null && !Guard(() => apply = begin(this)))
            {
                return;
            }
            if (Guard(() => apply(1f)) && onComplete != null)
            {
                Guard(() => onComplete());
            }
        }

        private bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Tween callback exception: " + e);
                Engine.Exceptions.Add(e);
                killed = true;
                sActive.Remove(this);
                return false;
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(object target, float duration, Func<Tween, Action<float>> begin)
        {
            return Tween.Add(new Tweener { target = target, duration = duration, begin = begin });
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return Tween.KillTarget(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                Vector3 s = target.position;
                Vector3 e = tw.relative ? s + endValue : endValue;
                return t => target.position = Lerp(s, e, t);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                float s = target.position.x;
                float e = tw.relative ? s + endValue : endValue;
                return t => { Vector3 p = target.position; p.x = Lerp(s, e, t); target.position = p; };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                float s = target.position.y;
                float e = tw.relative ? s + endValue : endValue;
                return t => { Vector3 p = target.position; p.y = Lerp(s, e, t); target.position = p; };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                Vector3 s = target.localScale;
                Vector3 e = new Vector3(endValue, endValue, endValue);
                if (tw.relative)
                {
                    e = s + e;
                }
                return t => target.localScale = Lerp(s, e, t);
            });
        }

        // Swings around the start scale (the punch direction, then back by elasticity), fading out to the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return To(target, duration, tw =>
            {
                Vector3 s = target.localScale;
                return t =>
                {
                    float wave = (float)Math.Sin(t * Math.PI * 2.0 * Math.Max(1, vibrato)) * (1f - t);
                    if (wave < 0f)
                    {
                        wave *= elasticity;
                    }
                    target.localScale = t >= 1f ? s : s + punch * wave;
                };
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                Quaternion s = target.localRotation;
                Quaternion e = endValue;
                // Take the short way round.
                float sign = s.x * e.x + s.y * e.y + s.z * e.z + s.w * e.w < 0f ? -1f : 1f;
                return t =>
                {
                    if (t >= 1f)
                    {
                        target.localRotation = e;
                        return;
                    }
                    float x = Lerp(s.x, sign * e.x, t), y = Lerp(s.y, sign * e.y, t);
                    float z = Lerp(s.z, sign * e.z, t), w = Lerp(s.w, sign * e.w, t);
                    float len = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
                    target.localRotation = new Quaternion(x / len, y / len, z / len, w / len);
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                float s = target.alpha;
                float e = tw.relative ? s + endValue : endValue;
                return t => target.alpha = Lerp(s, e, t);
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                Color s = target.color;
                Color e = tw.relative ? new Color(s.r + endValue.r, s.g + endValue.g, s.b + endValue.b, s.a + endValue.a) : endValue;
                return t => target.color = new Color(Lerp(s.r, e.r, t), Lerp(s.g, e.g, t), Lerp(s.b, e.b, t), Lerp(s.a, e.a, t));
            });
        }

        // Reveals endValue character by character, replacing the text.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // This stub ignores richTextEnabled, scrambleMode and scrambleChars, so no scrambled
            // characters ever appear. DOTween fills the part not yet revealed with scrambled
            // characters when a mode other than None is given.
            return To(target, duration, tw =>
            {
                string e = endValue ?? string.Empty;
                return t => target.text = e.Substring(0, Math.Min(e.Length, (int)Math.Round(t * e.Length)));
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                float s = target.orthographicSize;
                float e = tw.relative ? s + endValue : endValue;
                return t => target.orthographicSize = Lerp(s, e, t);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, tw =>
            {
                float s = target.anchoredPosition3D.y;
                float e = tw.relative ? s + endValue : endValue;
                return t => { Vector3 p = target.anchoredPosition3D; p.y = Lerp(s, e, t); target.anchoredPosition3D = p; };
            });
        }
    }
}
