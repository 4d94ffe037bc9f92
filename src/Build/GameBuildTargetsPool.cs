/*
 * Asset listing the build targets and the index of the selected one, loaded from Resources under
 * the name Targets.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Build
{
    [CreateAssetMenu]
    public class GameBuildTargetsPool : ScriptableObject
    {
        public int SelectedIndex;
        public GameBuildTarget[] Targets;

        public void SwitchTo(GameBuildTarget target)
        {
            // With no Equals override on GameBuildTarget, IndexOf matches by reference and gives
            // -1 for a target not in Targets.
            SelectedIndex = Array.IndexOf(Targets, target);
        }

        public GameBuildTarget GetSelectedTarget()
        {
            return Targets[SelectedIndex];
        }

        public static GameBuildTargetsPool Get()
        {
            return Resources.Load<GameBuildTargetsPool>("Targets");
        }
    }
}
