/*
 * Drives a button's Animator through two bool parameters: "Pressed" follows pointer down and up,
 * and "Active" is set by Select and cleared by UnSelect. The Language field lets an owner match
 * the button against a language.
 */
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.Views.Android
{
    public class LanguageButton : MonoBehaviour
    {
        public Animator Animator;
        public LanguageEnum Language;

        public void OnPointerDown()
        {
            Animator.SetBool("Pressed", true);
        }

        public void OnPointerUp()
        {
            Animator.SetBool("Pressed", false);
        }

        public void Select()
        {
            Animator.SetBool("Active", true);
        }

        public void UnSelect()
        {
            Animator.SetBool("Active", false);
        }
    }
}
