// Stand-in for the engine's Animator: triggers (bools change nothing here); a triggered
// animation enters the StateMachineBehaviours that the scene put on it for that trigger on the
// next frame and plays to its end on the frame after.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, List<StateMachineBehaviour>> _states = new Dictionary<string, List<StateMachineBehaviour>>();
        private readonly List<string> _triggers = new List<string>();
        private readonly List<StateMachineBehaviour> _playing = new List<StateMachineBehaviour>();

        public Animator()
        {
            PlayerLoop.LateFrame += Animate;
        }

        /// <summary>
        /// What the scene's animator controller holds: the behaviours of the state that a trigger
        /// leads to.
        /// </summary>
        public void AddState(string trigger, StateMachineBehaviour behaviour)
        {
            if (!_states.ContainsKey(trigger))
            {
                _states[trigger] = new List<StateMachineBehaviour>();
            }

            _states[trigger].Add(behaviour);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return _states.Values.SelectMany(a => a).OfType<T>().Distinct().ToArray();
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        internal override void DestroyObject()
        {
            PlayerLoop.LateFrame -= Animate;
            base.DestroyObject();
        }

        private void Animate()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Each playing state gets one OnStateUpdate at normalizedTime 1 and then exits, while
            // Unity calls OnStateUpdate every frame as the time rises.
            var end = new AnimatorStateInfo { normalizedTime = 1 };
            foreach (var behaviour in _playing.ToArray())
            {
                behaviour.OnStateUpdate(this, end, 0);
                behaviour.OnStateExit(this, end, 0);
            }

            _playing.Clear();

            foreach (var trigger in _triggers.ToArray())
            {
                if (_states.TryGetValue(trigger, out var behaviours))
                {
                    foreach (var behaviour in behaviours)
                    {
                        behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                        _playing.Add(behaviour);
                    }
                }
            }

            _triggers.Clear();
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }
}
