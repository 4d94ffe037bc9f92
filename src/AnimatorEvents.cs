/*
 * Caches an Animator's StateEvents behaviours at construction and returns coroutines that wait for
 * a named state's entry or exit.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts {
    public class AnimatorEvents {
        private readonly StateEvents[] _behaviors;

        public AnimatorEvents(Animator animator) {
            _behaviors = animator.GetBehaviours<StateEvents>();
        }

        /// <summary>
        /// Single throws unless exactly one cached behaviour carries this name.
        /// </summary>
        public IEnumerator WaitExit(string name) {
            return _behaviors.Single(a => a.Name == name).WaitExit();
        }

        public IEnumerator WaitEnter(string name) {
            return _behaviors.Single(a => a.Name == name).WaitEnter();
        }
    }
}
