/*
 * Lets the player pick one of a fixed number of profile slots, then rename it, create a profile in
 * an empty slot, or delete a created one, and move on to the options view only once a created
 * profile is selected. SelectedUserProfile starts as the current profile on show, and every action
 * ends in UpdateUIElements, which redraws the slot labels, animator flags, slot number, input text
 * and delete button from it. UICache snapshots the colors of every Image and Text under the view's
 * content on show and writes them back on hide.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class ProfilesView : ViewBase
    {
        public OptionsView OptionsView;
        public UserProfiles UserProfiles;
        public GameState GameState;
        public ConfirmationPopup ConfirmationPopup;
        public InputField InputField;
        public Animator[] ProfileAnimators;
        public Text[] ButtonsTexts;
        public Text ProfileNumber;
        public Button DeleteButton;

        /// <summary>
        /// The slot being viewed or edited; it becomes the current profile only through
        /// OnGoToOptions or the delete path.
        /// </summary>
        public UserProfile SelectedUserProfile { get; private set; }

        protected override void OnShow()
        {
            SelectedUserProfile = UserProfiles.Current.UserProfile;
            // Snapshot taken before anything changes so that OnHide can put back any colors
            // altered while the view is shown.
            UICache.Save(Content);
            UpdateUIElements();
        }

        private void UpdateUIElements()
        {
            // Assumes ButtonsTexts, ProfileAnimators and UserProfiles.All each hold at least
            // GameConsts.ProfilesCount entries.
            for (var i = 0; i < GameConsts.ProfilesCount; i++)
            {
                // An empty slot shows a generic label with its 1-based number, so slot index 0
                // reads as the Profile term followed by " 1".
                ButtonsTexts[i].text = UserProfiles.All[i].Type != UserProfileType.Empty? UserProfiles.All[i].Name : LocTerms.Profile + " " + (i + 1);
                ProfileAnimators[i].SetBool("Active", UserProfiles.All[i] == SelectedUserProfile);
                // The Pressed flag set by ProfileButtonPressed is cleared only while the view is
                // transitioning in, so redraws during other states leave it as it is.
                if (Target == TransitionTargetType.In)
                {
                    ProfileAnimators[i].SetBool("Pressed", false);
                }
                
                if (UserProfiles.All[i] == SelectedUserProfile)
                {
                    ProfileNumber.text = (i+ 1).ToString();
                }
            }

            InputField.text = SelectedUserProfile.Name;
            // Only created profiles can be deleted, so the button is disabled for empty slots.
            DeleteButton.interactable = SelectedUserProfile.Type == UserProfileType.Created;
        }

        public void SelectProfile(int profileIndex)
        {
            SelectedUserProfile = UserProfiles.All[profileIndex];
            UpdateUIElements();
        }

        public void ProfileButtonPressed(int profileIndex)
        {
            ProfileAnimators[profileIndex].SetBool("Pressed", true);
        }

        /// <summary>
        /// Commits the input field: a created profile is renamed, and an empty slot gets a new
        /// profile. An invalid name is reverted to the old name or cleared.
        /// </summary>
        public void OnInputTextEnter()
        {
            if (SelectedUserProfile.Type == UserProfileType.Created)
            {
                if (UserProfiles.IsNameCorrect(InputField.text))
                {
                    SelectedUserProfile.Name = InputField.text;
                    SelectedUserProfile.Save();
                }
                else
                {
                    InputField.text = SelectedUserProfile.Name;
                }
            }
            else // Empty
            {
                // The placeholder prompt that OnGoToOptions writes into the field is rejected as a
                // name, so pressing enter on that hint does not create a profile called by it.
                if (UserProfiles.IsNameCorrect(InputField.text) && InputField.text != LocalizationManager.GetTermTranslation("profile_text_name"))
                {
                    UserProfiles.CreateNew(InputField.text, SelectedUserProfile);
                }
                else
                {
                    InputField.text = string.Empty;
                }
            }

            UpdateUIElements();
        }

        /// <summary>
        /// Each edit is rewritten through UppercaseFirst, so the field keeps an upper-case first
        /// letter as the user types.
        /// </summary>
        public void OnInputTextValueChanged(string currentString)
        {
            InputField.text = UserProfiles.UppercaseFirst(currentString);
        }

        public void OnDeleteProfile()
        {
            if (SelectedUserProfile.Type == UserProfileType.Created)
            {
                // Deletion runs only after the popup reports OK; cancelling leaves the profile and
                // the view unchanged.
                ConfirmationPopup.Show(isOk =>
                {
                    if (isOk)
                    {
                        UserProfiles.DeleteProfile(SelectedUserProfile);
                        // If the deleted profile was the current one, another created profile is
                        // made current. SelectedUserProfile itself still refers to the deleted
                        // object when the view redraws.
                        if (UserProfiles.Current.UserProfile == SelectedUserProfile)
                        {
                            SelectNotEmptyProfile();
                        }                       
                        UpdateUIElements();
                    }
                });
            }
        }

        /// <summary>
        /// Leaving is allowed only with a created profile, which then becomes current and is saved.
        /// For an empty slot the field is filled with the name prompt instead, and the view stays.
        /// </summary>
        public void OnGoToOptions()
        {
            if (SelectedUserProfile.Type == UserProfileType.Created)
            {
                UserProfiles.SelectUserProfile(SelectedUserProfile);
                GameState.Save();
                SwitchAfterOut(OptionsView);
            }
            else
            {
                InputField.text = LocalizationManager.GetTermTranslation("profile_text_name");
            }
        }

        protected override void OnHide()
        {
            UICache.Restore(Content);
        }

        /// <summary>
        /// Picks the first created profile in slot order. If there is none, the current profile is
        /// left as it was, but GameState is saved in either case.
        /// </summary>
        private void SelectNotEmptyProfile()
        {
            var userProfile = UserProfiles.All.FirstOrDefault(a => a.Type == UserProfileType.Created);
            if (userProfile != null)
            {
                UserProfiles.SelectUserProfile(userProfile);
            }
            
            GameState.Save();
        }

        /// <summary>
        /// The back key first closes an open confirmation popup. Otherwise it acts like the
        /// go-to-options button, so it cannot leave while an empty slot is selected.
        /// </summary>
        protected override void OnBackKey()
        {
            if (ConfirmationPopup.IsActive())
            {
                ConfirmationPopup.OnCancel();
            }
            else
            {
                OnGoToOptions();
            }
        }
    }

    /// <summary>
    /// Static color store shared by every caller, keyed by the Unity instance ID of each Image or
    /// Text. Entries are overwritten on each Save and never removed.
    /// </summary>
    public class UICache
    {
        private static readonly Dictionary<int, Color> _imageColors = new Dictionary<int, Color>();
        private static readonly Dictionary<int, Color> _textColors = new Dictionary<int, Color>();
        
        public static void Save(GameObject go)
        {
            // The true argument includes inactive children, so elements hidden at save time are
            // restored as well.
            var images = go.GetComponentsInChildren<Image>(true);
            foreach (var image in images)
            {
                _imageColors[image.GetInstanceID()] = image.color;
            }

            var texts = go.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
            {
                _textColors[text.GetInstanceID()] = text.color;
            }
        }

        public static void Restore(GameObject go)
        {
            var images = go.GetComponentsInChildren<Image>(true);
            foreach (var image in images)
            {
                // Components added after Save have no entry and keep their current color.
                if (_imageColors.ContainsKey(image.GetInstanceID()))
                {
                    image.color = _imageColors[image.GetInstanceID()];
                }
            }

            var texts = go.GetComponentsInChildren<Text>(true);
            foreach (var text in texts)
            {
                if (_textColors.ContainsKey(text.GetInstanceID()))
                {
                    text.color = _textColors[text.GetInstanceID()];
                }
            }
        }
    }
}
