// Stand-in for the DOTween plug-in: a volume fade on an AudioSource that the player loop runs over
// game time and that prints its target volume as it starts, OnComplete, and Kill by target.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        private readonly Action<float> _setter;
        private readonly float _from;
        private readonly float _to;
        private readonly float _start;
        private readonly float _duration;
        private Action _onComplete;

        internal Tweener(object target, float from, float to, float duration, Action<float> setter)
        {
            Target = target;
            _from = from;
            _to = to;
            _duration = duration;
            _setter = setter;
            _start = Time.time;
        }

        internal object Target { get; }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>
        /// Moves the value on; true once it has reached its end.
        /// </summary>
        internal bool Update()
        {
            var progress = _duration > 0 ? (Time.time - _start) / _duration : 1;
            _setter(Mathf.Lerp(_from, _to, progress));
            if (progress < 1)
            {
                return false;
            }

            _onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> Tweens = new List<Tweener>();

        static DOTween()
        {
            PlayerLoop.LateFrame += () => Tweens.RemoveAll(a => a.Update());
        }

        internal static Tweener Add(Tweener tweener)
        {
            Tweens.Add(tweener);
            return tweener;
        }

        internal static void Reset()
        {
            Tweens.Clear();
        }

        public static int Kill(object targetOrId)
        {
            return Tweens.RemoveAll(a => a.Target == targetOrId);
        }
    }

    public static class AudioSourceTweenExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            Console.WriteLine($"AudioSource {target.name}: fade to volume {endValue.ToString("F2", CultureInfo.InvariantCulture)}");
            return DOTween.Add(new Tweener(target, target.volume, endValue, duration, a => target.volume = a));
        }
    }
}
