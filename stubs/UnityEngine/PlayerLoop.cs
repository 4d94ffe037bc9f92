// Stand-in for the engine's player loop: each frame runs Start, Update, due Invokes, coroutines
// and the per-frame work of other stand-ins (animators, tweens), then moves the clock on by a
// fixed step, so runs and tests repeat exactly. The start and the tests call Reset, then Step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Game time that passes in one frame, in seconds.</summary>
        public const float FrameStep = 0.05f;

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>Per-frame work of other stand-ins, run after the coroutines.</summary>
        internal static event Action LateFrame;

        /// <summary>
        /// Destroys every object and starts a new session on that data folder and platform, as a
        /// new start of the app: loaded assets and the plug-ins' state are gone too (the store's
        /// purchases are not the app's: they stay).
        /// </summary>
        public static void Reset(string persistentDataPath, RuntimePlatform platform)
        {
            foreach (var gameObject in GameObjects.ToArray())
            {
                Object.Destroy(gameObject);
            }

            Invokes.Clear();
            Coroutines.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Application.platform = platform;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Resources.Unload();
            I2.Loc.LocalizationManager.Reset();
            DG.Tweening.DOTween.Reset();
        }

        /// <summary>
        /// Runs one frame.
        /// </summary>
        public static void Step()
        {
            SceneManagement.SceneManager.LoadPendingScene();

            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour.IsStarted && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.IsStarted = true;
                    behaviour.SendMessage("Start");
                }
            }

            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.IsStarted && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessage("Update");
                }
            }

            foreach (var invoke in Invokes.Where(a => a.Time <= Time.time).ToArray())
            {
                if (invoke.RepeatRate > 0)
                {
                    invoke.Time += invoke.RepeatRate;
                }
                else
                {
                    Invokes.Remove(invoke);
                }

                invoke.Owner.SendMessage(invoke.MethodName);
            }

            foreach (var coroutine in Coroutines.ToArray())
            {
                if (Coroutines.Contains(coroutine) && coroutine.IsReady)
                {
                    coroutine.MoveNext();
                }
            }

            LateFrame?.Invoke();
            Input.EndFrame();

            Time.time += FrameStep;
            Time.frameCount++;
        }

        /// <summary>
        /// The app goes to the background (true) or comes back (false).
        /// </summary>
        public static void Pause(bool pauseStatus)
        {
            Behaviours.ToList().ForEach(a => a.SendMessage("OnApplicationPause", pauseStatus));
        }

        /// <summary>
        /// The app quits: OnApplicationQuit, and the preferences are written.
        /// </summary>
        public static void Quit()
        {
            Behaviours.ToList().ForEach(a => a.SendMessage("OnApplicationQuit"));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Runs frames until that much game time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            while (Time.time < end)
            {
                Step();
            }
        }

        /// <summary>
        /// Every live component of that type, in creation order.
        /// </summary>
        public static IEnumerable<T> FindObjectsOfType<T>()
        {
            return GameObjects.ToArray().SelectMany(a => a.GetComponents<T>());
        }

        internal class PendingInvoke
        {
            public PendingInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
            {
                Owner = owner;
                MethodName = methodName;
                Time = time;
                RepeatRate = repeatRate;
            }

            public MonoBehaviour Owner { get; }
            public string MethodName { get; }
            public float Time { get; set; }
            public float RepeatRate { get; }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
