/*
 * Counts down a question's time from Lifetime using Time.time and draws the remaining fraction as
 * an image fill. StartTimer arms the timer. Each Update then recomputes the remaining seconds,
 * publishes TenseModeStarted once the limit is crossed, and at zero stops and publishes TimeUp.
 * Stop freezes RemainingSeconds, which IsQuickAnswer then reads. OnApplicationPause shifts the
 * start time by the wall-clock length of the pause.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class QuestionTimer : MonoBehaviour
    {
        /// <summary>
        /// Time left in seconds.
        /// </summary>
        public float Lifetime;

        /// <summary>
        /// Refence to image which will scale.
        /// </summary>
        public Image FillStrip;

        public float LastTenseSeconds;

        public float QuickAnswerSeconds;

        private bool _isRunning;
        private float _startTime;
        private bool _isTenseMode;
        private System.DateTime _pauseTime;

        public float RemainingSeconds { get; set; }

        public void StartTimer()
        {
            _isRunning = true;
            _isTenseMode = false;
            _startTime = Time.time;
        }

        public void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            UpdateRemainingSeconds();

            // The fill is clamped at zero. For example, with Lifetime 10 and 4 seconds elapsed,
            // the fill is 0.6.
            FillStrip.fillAmount = Mathf.Max(0, RemainingSeconds) / Lifetime;

            // StartTimer resets _isTenseMode, so this event fires at most once per run.
            if (RemainingSeconds <= LastTenseSeconds && !_isTenseMode)
            {
                _isTenseMode = true;
                MetagameEvents.TenseModeStarted.Publish(Utils.GameEvents.GameEventArgs.Empty);
            }

            if (RemainingSeconds <= 0)
            {
                OnTimeUp();
            }
        }

        private void UpdateRemainingSeconds()
        {
            var elapsed = Time.time - _startTime;
            RemainingSeconds = Lifetime - elapsed;
        }

        public void Stop()
        {
            // Updated before clearing _isRunning, so RemainingSeconds holds the value at the
            // moment of stopping.
            UpdateRemainingSeconds();
            _isRunning = false;
        }

        private void OnTimeUp()
        {
            Stop();
            MetagameEvents.TimeUp.Publish(Utils.GameEvents.GameEventArgs.Empty);
        }

        /// <summary>
        /// Called when player minimizes or returns the application.
        /// </summary>
        /// <param name="pauseStatus">
        /// On pause status is true, on resume status is false.</param>
        public void OnApplicationPause(bool pauseStatus)
        {
            if (!_isRunning)
            {
                return;
            }

            if (pauseStatus)
            {
                _pauseTime = System.DateTime.Now;
            }
            else
            {
                // Moving the start time earlier adds the paused time to the elapsed time, so time
                // in the background counts against the player. For example, a start of 5 with a
                // 3-second pause becomes 2. The clamp at 0 counts only part of a long pause: with
                // a start of 5 and an 8-second pause, only 5 seconds are added.
                var pauseDuration = (float)(System.DateTime.Now - _pauseTime).TotalSeconds;

                // Protect to set negative start time.
                _startTime = Mathf.Max(0, _startTime - pauseDuration);
            }            
        }

        /// <summary>
        /// Uses RemainingSeconds from the last Update or Stop. For example, with Lifetime 10, 8.5
        /// remaining and QuickAnswerSeconds 2, elapsed is 1.5, so the result is true.
        /// </summary>
        public bool IsQuickAnswer()
        {
            var elapsed = Lifetime - RemainingSeconds;
            return elapsed <= QuickAnswerSeconds;
        }

    }
}
