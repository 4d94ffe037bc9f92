// Stand-in for the engine's MonoBehaviour: lifecycle methods found by name as the engine does
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...), coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        private bool _isAwake;
        private bool _isEnabledCalled;

        internal bool IsStarted { get; set; }

        public MonoBehaviour()
        {
            PlayerLoop.Behaviours.Add(this);
        }

        internal override void OnActivated()
        {
            if (!_isAwake)
            {
                _isAwake = true;
                SendMessage("Awake");
            }

            if (enabled && !_isEnabledCalled && gameObject.activeInHierarchy)
            {
                _isEnabledCalled = true;
                SendMessage("OnEnable");
            }
        }

        internal override void OnDeactivated()
        {
            if (_isEnabledCalled)
            {
                _isEnabledCalled = false;
                SendMessage("OnDisable");
            }

            // Deactivating the object stops its coroutines, as in the engine.
            PlayerLoop.Coroutines.RemoveAll(a => a.Owner == this);
        }

        internal override void OnEnabledChanged()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (enabled)
            {
                OnActivated();
            }
            else if (_isEnabledCalled)
            {
                _isEnabledCalled = false;
                SendMessage("OnDisable");
            }
        }

        internal override void DestroyObject()
        {
            base.DestroyObject();
            if (_isAwake)
            {
                SendMessage("OnDestroy");
            }

            PlayerLoop.Behaviours.Remove(this);
            PlayerLoop.Invokes.RemoveAll(a => a.Owner == this);
            PlayerLoop.Coroutines.RemoveAll(a => a.Owner == this);
        }

        /// <summary>
        /// Calls the most derived method of that name, public or private, as the engine does; an
        /// exception is logged and the frame goes on.
        /// </summary>
        internal bool SendMessage(string methodName, params object[] args)
        {
            // Only this behaviour is searched, whereas Unity's SendMessage reaches every script on
            // the GameObject and logs an error when none has the method; here a missing method
            // just gives false.
            var method = FindMethod(GetType(), methodName, args.Length);
            if (method == null)
            {
                return false;
            }

            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }

            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            var key = (type, methodName + "/" + parameterCount);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(a => a.Name == methodName && a.GetParameters().Length == parameterCount);
                }

                Methods[key] = method;
            }

            return method;
        }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.Coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.Invokes.Add(new PlayerLoop.PendingInvoke(this, methodName, Time.time + time, -1));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.Invokes.Add(new PlayerLoop.PendingInvoke(this, methodName, Time.time + time, repeatRate));
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.Invokes.Any(a => a.Owner == this && a.MethodName == methodName);
        }

        public void CancelInvoke()
        {
            PlayerLoop.Invokes.RemoveAll(a => a.Owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.Invokes.RemoveAll(a => a.Owner == this && a.MethodName == methodName);
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators, a nested IEnumerator running on top of the one
    /// that yielded it.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Func<bool> _isReady = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal bool IsDone
        {
            get { return _stack.Count == 0; }
        }

        internal bool IsReady
        {
            get { return _isReady(); }
        }

        internal void MoveNext()
        {
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool hasNext;
                try
                {
                    hasNext = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _stack.Clear();
                    break;
                }

                if (!hasNext)
                {
                    _stack.Pop();
                    continue;
                }

                switch (top.Current)
                {
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    case Coroutine other:
                        _isReady = () => other.IsDone || !PlayerLoop.Coroutines.Contains(other);
                        return;
                    case WaitForSeconds wait:
                        var until = Time.time + wait.Seconds;
                        _isReady = () => Time.time >= until;
                        return;
                    case WWW www:
                        _isReady = () => www.isDone;
                        return;
                    // Any other yielded value waits one frame, so a yielded AsyncOperation resumes
                    // on the next frame rather than when the load finishes, as it would in Unity.
                    default:
                        var frame = Time.frameCount;
                        _isReady = () => Time.frameCount > frame;
                        return;
                }
            }

            PlayerLoop.Coroutines.Remove(this);
        }
    }
}
