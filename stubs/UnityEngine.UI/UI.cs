// Stand-in for the engine's UI: graphics (Image, RawImage, Text), buttons, input fields, sliders,
// canvas groups, pointer events and UnityEvent, holding their state as the engine would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        public void AddListener(Action<T> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T value)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(value);
            }
        }
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;

        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Every object here spans the whole screen with its pivot in the middle.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The rectangle and camera are ignored and true is always returned, unlike Unity,
            // which maps the point through the given rectangle; for example the screen point (540,
            // 960) gives (0, 0).
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    /// <summary>
    /// Builds its mesh through OnPopulateMesh each time it is enabled.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        protected virtual void OnEnable()
        {
            // The mesh is built at once on each enable, whereas Unity marks the graphic dirty and
            // rebuilds it at the next canvas update.
            OnPopulateMesh(new VertexHelper());
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public struct ColorBlock
    {
        public Color pressedColor;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; } = new ColorBlock { pressedColor = new Color(0.78f, 0.78f, 0.78f) };
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = string.Empty;

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        public bool isFocused { get; private set; }

        /// <summary>
        /// A changed text raises onValueChanged, whoever sets it.
        /// </summary>
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text != value)
                {
                    _text = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        /// <summary>
        /// Focus leaves the field and the edit ends.
        /// </summary>
        public void DeactivateInputField()
        {
            isFocused = false;
            onEndEdit.Invoke(_text);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float value
        {
            get { return _value; }
            set
            {
                // Any value is stored without clamping to a minimum and maximum, unlike Unity's
                // Slider, which clamps it.
                if (_value != value)
                {
                    _value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
