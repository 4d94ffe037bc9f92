// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// Transform and RectTransform, with activation that runs the lifecycle of the components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which overloads == so that a destroyed object equals null, this class keeps
    /// plain reference comparison, and destruction shows only in IsDestroyed.
    /// </summary>
    public class Object
    {
        private static int _lastInstanceId;
        private readonly int _instanceId = ++_lastInstanceId;

        public string name { get; set; }

        internal bool IsDestroyed { get; set; }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        /// <summary>
        /// Unity's Destroy waits until the end of the frame; here destruction happens at once,
        /// during the call.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !obj.IsDestroyed)
            {
                obj.DestroyObject();
            }
        }

        internal virtual void DestroyObject()
        {
            IsDestroyed = true;
        }

        /// <summary>
        /// Unity's ToString also adds the type name in brackets; here it is the name alone.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.GameObjects.Add(this);
            // Unity gives a new GameObject a plain Transform; this stub gives each one a
            // RectTransform, which is component 0 and what transform returns.
            AddComponent<RectTransform>();
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !IsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                PropagateActivation(activeInHierarchy);
            }
        }

        internal void PropagateActivation(bool active)
        {
            foreach (var component in _components.ToArray())
            {
                // A component that switches its object off while it is switched on stops the rest.
                if (activeInHierarchy != active)
                {
                    return;
                }

                if (active)
                {
                    component.OnActivated();
                }
                else
                {
                    component.OnDeactivated();
                }
            }

            foreach (var child in transform.Children.ToArray())
            {
                if (child.gameObject._activeSelf && activeInHierarchy == active)
                {
                    child.gameObject.PropagateActivation(active);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            _components.Add(component);
            if (activeInHierarchy)
            {
                component.OnActivated();
            }

            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectComponents(found, includeInactive);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }

            found.AddRange(_components.OfType<T>());
            foreach (var child in transform.Children)
            {
                child.gameObject.CollectComponents(found, includeInactive);
            }
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
        }

        internal override void DestroyObject()
        {
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyObject();
            }

            foreach (var component in _components.Skip(1).ToArray())
            {
                component.DestroyObject();
            }

            transform.Detach();
            base.DestroyObject();
            PlayerLoop.GameObjects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual void OnActivated()
        {
        }

        internal virtual void OnDeactivated()
        {
        }

        internal override void DestroyObject()
        {
            if (gameObject.activeInHierarchy)
            {
                OnDeactivated();
            }

            base.DestroyObject();
            gameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class Transform : Component
    {
        private Transform _parent;

        internal List<Transform> Children { get; } = new List<Transform>();

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Unlike Unity, position and localPosition are separate stored values: setting one leaves
        /// the other as it was, and moving a parent does not move its children.
        /// </summary>
        public Vector3 position { get; set; }

        public Vector3 localPosition { get; set; }

        internal void Detach()
        {
            _parent?.Children.Remove(this);
            _parent = null;
        }

        public void SetParent(Transform newParent)
        {
            var wasActive = gameObject.activeInHierarchy;
            _parent?.Children.Remove(this);
            _parent = newParent;
            newParent?.Children.Add(this);
            if (wasActive != gameObject.activeInHierarchy)
            {
                // Moving under an inactive parent deactivates the object, and the other way round.
                gameObject.PropagateActivation(gameObject.activeInHierarchy);
            }
        }
    }

    public class RectTransform : Transform
    {
    }
}
