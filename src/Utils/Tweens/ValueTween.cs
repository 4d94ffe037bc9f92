using System;
using UnityEngine;

namespace Assets.Scripts.Utils.Tweens
{
    /// <summary>
    /// A component that hands its callback a value moving from one number to another over some
    /// seconds, ending on the target value, and then removes itself.
    /// </summary>
    public class ValueTween : MonoBehaviour
    {
        private float _from;
        private float _to;
        private float _duration;
        private float _startTime;
        private Action<float> _onValue;

        public static ValueTween Run(GameObject gameObject, float from, float to, float duration, Action<float> onValue)
        {
            var tween = gameObject.AddComponent<ValueTween>();
            tween._from = from;
            tween._to = to;
            tween._duration = duration;
            tween._startTime = Time.time;
            tween._onValue = onValue;
            onValue(from);
            return tween;
        }

        public void Update()
        {
            var progress = _duration > 0 ? (Time.time - _startTime) / _duration : 1;
            if (progress >= 1)
            {
                _onValue(_to);
                Destroy(this);
            }
            else
            {
                _onValue(Mathf.Lerp(_from, _to, progress));
            }
        }
    }
}
