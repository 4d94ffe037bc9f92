/*
 * Times one synchronous action with Stopwatch and logs the title, the current wall-clock second
 * and the elapsed time; nothing is logged if the action throws.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Test
{
    public class UnityStopWatch
    {
        public static void Run(string title, Action action)
        {
            var watch = Stopwatch.StartNew();
            action.Invoke();
            watch.Stop();

            Debug.Log("SW. " + DateTime.Now.Second + ", " + title + ": " + watch.Elapsed);
        }
    }
}
