/*
 * Dims and locks the profile screen's controls while its name input field has focus, and restores
 * them when focus leaves. Update polls the field every frame, but only while ProfilesView reports
 * IsActive, and _isEditMode records which state was last applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views.IOS
{
    public class ProfilesViewEditMode : MonoBehaviour
    {
        public ProfilesView ProfilesView;
        public Button BackButton;
        public Button DeleteButton;
        public List<CanvasGroup> ButtonCanvasGroups;
        public InputField InputField;
        public Animator ViewAnimator;

        /// <summary>
        /// True once the locked state has been applied, so each transition runs a single time
        /// instead of being repeated every frame.
        /// </summary>
        private bool _isEditMode;

        public void Update()
        {
            if (ProfilesView.IsActive)
            {
                UpdateEditMode();
            }            
        }

        private void UpdateEditMode()
        {
            // Both checks compare focus with _isEditMode, so at most one branch runs per frame.
            if (!InputField.isFocused && _isEditMode)
            {
                _isEditMode = false;
                BackButton.interactable = true;
                DeleteButton.interactable = true;
                ButtonCanvasGroups.ForEach(a => a.blocksRaycasts = true);
                ViewAnimator.enabled = true;
                ButtonCanvasGroups.ForEach(a => a.alpha = 1);
            }

            if (InputField.isFocused && !_isEditMode)
            {
                _isEditMode = true;
                BackButton.interactable = false;
                DeleteButton.interactable = false;
                ButtonCanvasGroups.ForEach(a => a.blocksRaycasts = false);
                ViewAnimator.enabled = false;
                ButtonCanvasGroups.ForEach(a => a.alpha = 0.5f);
            }
        }
    }
}
