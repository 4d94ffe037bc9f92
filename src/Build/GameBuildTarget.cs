/*
 * Serializable settings for one build target: platform, title, app name, bundle id, and splash and
 * main scene asset references.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Build {
    [Serializable]
    public class GameBuildTarget {
        public GameBuildTargetPlatform Platform;
        public string Title;
        public string AppName;
        public string BundleId;
        public UnityEngine.Object SplashScreenScene;
        public UnityEngine.Object MainScene;
    }
}
