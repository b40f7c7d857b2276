// Stand-in for DOTween (DG.Tweening): DOScale, DOMove and DOShakePosition move a transform over
// their duration, frame by frame, advanced by a hidden MonoBehaviour of this stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
    }

    public class Tween
    {
        internal Transform target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal Ease ease = Ease.OutQuad;
        internal System.Action begin;
        internal System.Action<float> apply;
        internal System.Action end;

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenRunner.Add(target, duration, () => from = target.localScale,
                t => target.localScale = Vector3.LerpUnclamped(from, endValue, t), null);
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, which rounds the moved position to
        /// whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return TweenRunner.Add(target, duration, () => from = target.position,
                t => target.position = Vector3.LerpUnclamped(from, endValue, t), null);
        }

        /// <summary>
        /// Moves the transform to random points within strength of where it was, fading out over
        /// the duration, and puts it back at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1,
            int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored here, and a new random point within the fading
            // strength is drawn every frame, whereas DOTween uses vibrato for how often it shakes
            // and randomness for how far each shake's direction may vary; snapping is ignored too.
            Vector3 from = Vector3.zero;
            Tweener tween = TweenRunner.Add(target, duration, () => from = target.position, t =>
            {
                float s = fadeOut ? strength * (1 - t) : strength;
                var offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
                target.position = from + offset.normalized * Random.Range(0f, s);
            }, () => target.position = from);
            tween.ease = Ease.Linear;
            return tween;
        }
    }

    /// <summary>
    /// The stand-in's hidden MonoBehaviour that advances every tween in the frame loop.
    /// </summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner _instance;
        readonly List<Tween> _tweens = new List<Tween>();

        internal static Tweener Add(Transform target, float duration, System.Action begin, System.Action<float> apply,
            System.Action end)
        {
            if (_instance == null)
            {
                _instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply, end = end };
            _instance._tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.target == null)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.begin();
                }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0 ? 1 : Mathf.Clamp01(tween.elapsed / tween.duration);
                tween.apply(tween.Eased(t));
                if (t >= 1)
                {
                    tween.end?.Invoke();
                    _tweens.Remove(tween);
                }
            }
        }
    }
}
