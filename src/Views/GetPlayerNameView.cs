/*
 * Asks for a player name: the input field is focused when the view shows, and each edit is recased
 * through UserProfiles.UppercaseFirst. Enter creates a profile only if the name passes
 * IsNameCorrect, then moves to the main menu and publishes ProfileOnStartSelected. The back key
 * sends the app to the background instead of navigating. Each frame the field's graphics are made
 * transparent while it has focus and opaque again when it loses it.
 */
using Assets.Scripts.Utils.GameEvents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class GetPlayerNameView : ViewBase
    {
        public MainMenuView MainMenuView;
        public UserProfiles UserProfiles;
        
        public InputField InputField;
        public Graphic[] InputFieldGraphics;
        
        /// <summary>
        /// Records the alpha last applied, so the graphics are changed only when focus flips and
        /// not on every frame.
        /// </summary>
        private bool _isInputFieldHidden;
        
        protected override void OnShow()
        {
            InputField.ActivateInputField();
        }

        public void OnEnter()
        {
            var playerName = InputField.text;
            if (UserProfiles.IsNameCorrect(playerName))
            {
                // Passes the first existing profile as the second argument, so this assumes
                // UserProfiles.All holds at least one entry.
                UserProfiles.CreateNew(playerName, UserProfiles.All[0]);
                
                SwitchAfterOut(MainMenuView);
                MetagameEvents.ProfileOnStartSelected.Publish(GameEventArgs.Empty);
            }
        }

        public void OnInputTextValueChanged(string currentString)
        {
            InputField.text = UserProfiles.UppercaseFirst(currentString);
        }

        protected override void OnBackKey()
        {
            AndroidMoveGameToBack();
        }

        public override void Update()
        {
            base.Update();
            UpdateInputFieldVisibility();
        }

        private void UpdateInputFieldVisibility()
        {
            if (InputField.isFocused && !_isInputFieldHidden)
            {
                HideInputField();
            }
            
            if (!InputField.isFocused && _isInputFieldHidden)
            {
                ShowInputField();
            }
        }

        private void HideInputField()
        {
            SetGraphicsAlpha(0);
            
            _isInputFieldHidden = true;
        }

        private void ShowInputField()
        {
            SetGraphicsAlpha(1);
            
            _isInputFieldHidden = false;
        }
        
        private void SetGraphicsAlpha(float alpha)
        {
            foreach (var inputFieldGraphic in InputFieldGraphics)
            {
                var color = inputFieldGraphic.color;
                color.a = alpha;
                inputFieldGraphic.color = color;
            }
        }
    }
}
