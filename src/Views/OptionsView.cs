/*
 * Settings screen for music and sound volume, with a star rating and support contact. Slider
 * changes are written to GameState, saved and passed to AudioManager at once. On iOS, a star
 * rating opens a feedback panel that locks the other buttons until HideReview's animation
 * finishes. The panel offers either the store page or a prefilled support email carrying device
 * and subscription details.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Build;
using Assets.Scripts.Managers;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class OptionsView : ViewBase
    {
        public GameState GameState;
        public ProfilesView ProfilesView;
        public MainMenuView MainMenuView;
        public AudioManager AudioManager;
        public ProductLinksManager ProductLinksManager;
        public PushNotificator PushNotificator;

        public Slider MusicSlider;
        public Image MusicIcon;
        public Sprite[] MusicOnOffSprites;
        public Slider SoundsSlider;
        public Image SoundsIcon;
        public Sprite[] SoundsOnOffSprites;
        public string SupprotEmail;
        
        public GameObject[] Stars;
        public List<GameObject> RateMessages;
        public GameObject EmailButton;
        public GameObject RateButton;

        public Animator FeedbackAnimator;
        public List<Button> LockButtons;
        public List<Graphic> ButtonElements;

        /// <summary>
        /// The platform the game runs on, which decides whether the star rating is offered.
        /// </summary>
        private GameBuildTargetPlatform Platform
        {
            // Any runtime other than the iPhone player counts as Android, the editor included.
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? GameBuildTargetPlatform.iOS : GameBuildTargetPlatform.Android; }
        }

        protected override void OnShow()
        {
            MusicSlider.value = GameState.MusicVolume;
            SoundsSlider.value = GameState.SoundsVolume;
            UpdateIcons();

            // Only on iOS is the feedback panel hidden and the stars redrawn when the view opens.
            if (Platform == GameBuildTargetPlatform.iOS)
            {
                FeedbackAnimator.gameObject.SetActive(false);
                UpdateStars();
            }
        }

        public void OnGoToProfilesView()
        {
            SwitchAfterOut(ProfilesView);
        }

        public void OnMusicVolumeChanged(float musicVolume)
        {
            GameState.MusicVolume = musicVolume;
            // Every slider callback saves at once, so each value change is written out
            // immediately.
            GameState.Save();
            AudioManager.UpdateVolumeSettings();
            UpdateIcons();
        }

        public void OnSoundsVolumeChanged(float soundsVolume)
        {
            GameState.SoundsVolume = soundsVolume;
            GameState.Save();
            AudioManager.UpdateVolumeSettings();
            UpdateIcons();
        }

        private void UpdateIcons()
        {
            // Volumes at or below 0.01 pick the off sprite at index 0; for example, 0.005 shows
            // off and 0.5 shows on.
            MusicIcon.sprite = MusicOnOffSprites[GameState.MusicVolume <= 0.01f ? 0 : 1];
            SoundsIcon.sprite = SoundsOnOffSprites[GameState.SoundsVolume <= 0.01f ? 0 : 1];
        }

        public void OnGoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }

        public void UpdateStars()
        {
            // Stars needs at least five entries; a rating of 3 activates stars 0 to 2 and hides 3
            // and 4.
            for (var i = 0; i < 5; i++)
            {
                Stars[i].SetActive(i + 1 <= GameState.StarsRaiting);
            }
        }

        public void OnStarSelected(int number)
        {
            GameState.StarsRaiting = number;
            UpdateStars();

            FeedbackAnimator.gameObject.SetActive(true);
            // Ratings up to 4 offer email and exactly 5 offers the store; for example, 4 shows the
            // email button and the second message.
            EmailButton.SetActive(number <= 4);
            RateButton.SetActive(number == 5);

            RateMessages.ForEach(a => a.SetActive(false));

            // Ratings 1 to 3 share the first message, 4 uses the second, and anything above 4 uses
            // the third.
            if (number <= 3)
            {
                RateMessages[0].SetActive(true);
            }
            else if (number == 4)
            {
                RateMessages[1].SetActive(true);
            }
            else
            {
                RateMessages[2].SetActive(true);
            }

            // Locks and dims the other controls while the panel is open; HideReview undoes both.
            LockButtons.ForEach(a => a.interactable = false);
            ButtonElements.ForEach(a => a.color = SetAlpha(a.color, 0.5f));
        }

        public void OnNowThanksSelected()
        {
            StartCoroutine(HideReview());
        }

        private Color SetAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        private IEnumerator HideReview()
        {
            FeedbackAnimator.SetTrigger("Hide");
            // The panel is deactivated and the controls unlocked only after the animator wait on
            // the "Out" state completes.
            yield return new AnimatorEvents(FeedbackAnimator).WaitExit("Out");
            FeedbackAnimator.gameObject.SetActive(false);

            LockButtons.ForEach(a => a.interactable = true);
            ButtonElements.ForEach(a => a.color = SetAlpha(a.color, 1));
        }

        public void OnRateApplication()
        {
            Debug.Log("OptionsView. Rate game.");
            Application.OpenURL(ProductLinksManager.GetApplicationUrl());
        }

        public void OnEmailCustomerServiceSelected()
        {
            // Subject and body are URI-escaped separately before they go into the mailto link.
            var url = string.Format("mailto:{0}?subject={1}&body={2}", SupprotEmail, GetMailSubject(), GetMailBody());
            Application.OpenURL(url);
        }

        private string GetMailSubject()
        {
            return System.Uri.EscapeUriString(LocalizationManager.GetTermTranslation("customer_service_email_subject"));
        }

        private string GetMailBody()
        {
            var message = LocalizationManager.GetTermTranslation("customer_service_email_text");
            var operatingSystem = SystemInfo.operatingSystem;
            var deviceModel = SystemInfo.deviceModel;
            var version = Application.version;
            var udid = SystemInfo.deviceUniqueIdentifier;
            var osLanguage = Application.systemLanguage.ToString();
            var gameLanguage = LanguageHelper.LanguageId;
            var pushNotificationKey = PushNotificator.GetToken();
            var fullVersionActivationStatus = !GameState.HasSubscription ? "not active" : "full version active";
            var fullVersionActivationDate = !GameState.HasSubscription ? "no" : GameState.SubscriptionEndDate.ToString();
            // The translated template is filled by position: {0} OS, {1} device model, {2} app
            // version, {3} device identifier, {4} system language, {5} game language, {6} push
            // token, {7} subscription status, {8} subscription end date or "no".
            message = string.Format(message, operatingSystem, deviceModel, version, udid, osLanguage, gameLanguage, pushNotificationKey, fullVersionActivationStatus, fullVersionActivationDate);

            return System.Uri.EscapeUriString(message);
        }

        protected override void OnBackKey()
        {
            OnGoToMainMenu();
        }
    }
}
