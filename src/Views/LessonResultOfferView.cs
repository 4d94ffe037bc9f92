/*
 * Offers the subscription after a completed lesson once free lessons are used up, with texts
 * showing the player's name and the store price. The texts are rebuilt on each show and on every
 * localization change event. A purchase made while this view's content is active continues to
 * StartGameView, as "play anyway" does.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class LessonResultOfferView : ViewBase
    {
        public StartGameView StartGameView;
        public LessonResultView LessonResultView;
        public InAppPurchasesManager InAppPurchasesManager;
        public MainMenuView MainMenuView;

        public Text Text2;
        public Text Text3;

        protected override void OnAwake()
        {
            Subscribe(MetagameEvents.SubscriptionPurchased, _ => OnSubscriptionPurchased());
            // Removed in OnDestroy so the handler does not stay on LocalizationManager after the
            // view is gone.
            LocalizationManager.OnLocalizeEvent += LocalizeStrings;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            LocalizationManager.OnLocalizeEvent -= LocalizeStrings;
        }

        protected override void OnShow()
        {
            LocalizeStrings();
        }

        private void LocalizeStrings()
        {
            // Text3 takes the text_02 term filled with the name, and Text2 takes the text_03 term
            // filled with the localized price.
            Text3.text = string.Format(LocalizationManager.GetTermTranslation("lesson_result_offer_slideshow_text_02"),
                UserProfiles.Current.UserProfile.Name);

            Text2.text = string.Format(LocalizationManager.GetTermTranslation("lesson_result_offer_slideshow_text_03"),
                InAppPurchasesManager.LocalizedPriceString);
        }

        public void OnTryNewMonth()
        {
            MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
        }

        private void OnSubscriptionPurchased()
        {
            // Purchases raised while this view is hidden do not navigate.
            if (Content.activeSelf)
            {
                OnPlayAnyway();
            }
        }

        public void OnPlayAnyway()
        {
            SwitchAfterOut(StartGameView);
        }

        protected override void OnBackKey()
        {
            SwitchAfterOut(LessonResultView);
        }

        public void GoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }
    }
}
