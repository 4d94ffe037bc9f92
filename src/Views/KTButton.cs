/*
 * Gives a UI button one of two click feedbacks, chosen by its Type. Standart plays an animator
 * trigger. ImproveKnowledge tints the image to the button's pressed color and keeps it, until the
 * object is enabled again and the tint resets to white.
 */
using UnityEngine;

namespace Assets.Scripts.Views
{
    public enum KTButtonType
    {
        Standart,
        ImproveKnowledge
    }

    public class KTButton : MonoBehaviour
    {
        private UnityEngine.UI.Image _image;
        private Animator _animator;
        private UnityEngine.UI.Button _button;

        public KTButtonType Type;

        public void Awake()
        {
            // Image, Animator and Button must all be on this GameObject; a missing one leaves its
            // field null.
            _image = GetComponent<UnityEngine.UI.Image>();
            _animator = GetComponent<Animator>();
            _button = GetComponent<UnityEngine.UI.Button>();
            _button.onClick.AddListener(OnClick);
        }

        public void OnEnable()
        {
            if (Type == KTButtonType.ImproveKnowledge)
            {
                _image.color = Color.white;
            }
        }

        private void OnClick()
        {
            if (Type == KTButtonType.Standart)
            {
                _animator.SetTrigger("Clicked");
            }
            else if (Type == KTButtonType.ImproveKnowledge)
            {
                _image.color = _button.colors.pressedColor;
            }
        }
    }
}
