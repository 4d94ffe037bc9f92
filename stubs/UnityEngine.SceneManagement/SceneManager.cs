// Stand-in for the engine's scene loading: LoadSceneAsync(index) destroys the objects of the scene
// before and, at the start of the next frame, builds the scene that the start registered for that
// index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        private static int? _pendingScene;

        public static void RegisterScene(int index, Action build)
        {
            Scenes[index] = build;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            _pendingScene = sceneBuildIndex;
            return new AsyncOperation();
        }

        internal static void LoadPendingScene()
        {
            if (_pendingScene == null)
            {
                return;
            }

            var index = _pendingScene.Value;
            _pendingScene = null;
            foreach (var gameObject in PlayerLoop.GameObjects.ToArray())
            {
                Object.Destroy(gameObject);
            }

            Scenes[index]();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
    }
}
