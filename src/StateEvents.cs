/*
 * Records whether the Animator state, or sub-state machine, it is attached to was last entered or
 * exited. Coroutines can then poll these flags instead of subscribing in time. Enter callbacks set
 * the entered flag and clear the exited flag; exit callbacks do the reverse. OnStateUpdate also
 * counts the state as exited once its normalized time reaches 1. Because the flags persist, a
 * waiter started after the event still sees it.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Allows invoke Waiter to wait state enter/exit immediately.
    /// It fixes issue when Animator cahnges state immediately and don't allow Waiter to subscribe for enter/exit events.
    /// http://answers.unity3d.com/questions/31032/when-playback-changes-state-isnt-run-waituntilexi.html
    /// </summary>
    public class StateEvents : StateMachineBehaviour
    {
        private bool _wasEnter;

        private bool _wasExit;

        public string Name;

        /// <summary>
        /// Entered and exited are kept mutually exclusive, so each call leaves exactly one of them
        /// set.
        /// </summary>
        private void OnEnter()
        {
            _wasEnter = true;
            _wasExit = false;
        }

        public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            OnEnter();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnEnter();
        }

        private void OnExit()
        {
            _wasEnter = false;
            _wasExit = true;
        }

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            OnExit();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnExit();
        }

        /// <summary>
        /// http://answers.unity3d.com/questions/31032/when-playback-changes-state-isnt-run-waituntilexi.html#answer-56544
        /// </summary>
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // normalizedTime reaches 1 after one full play of the state. A looping state stays at
            // or above 1 after its first loop, so OnExit repeats on every later update.
            if (stateInfo.normalizedTime >= 1.0f)
            {
                OnExit();
            }
        }

        /// <summary>
        /// Waiting for an enter first means an exit left over from an earlier run is not taken as
        /// the exit. OnEnter clears _wasExit, so only the next exit ends the wait.
        /// </summary>
        public IEnumerator WaitExit()
        {
            // Wait init
            while (!_wasEnter)
                yield return null;

            while (!_wasExit)
                yield return null;
        }

        /// <summary>
        /// Finishes on the first check if the state was entered and has not exited since.
        /// </summary>
        public IEnumerator WaitEnter()
        {
            while (!_wasEnter)
                yield return null;
        }
    }
}
