/*
 * Invites the player to rate the game after configured lessons and remembers a refusal. The popup
 * starts hidden. ShowIfTheTime reveals it when the last finished lesson's number matches either
 * configured number, unless the player has already rated or declined. The message is localized on
 * start and again on every language change. Rating and "do not ask again" both set and save the
 * flag before hiding.
 */
using Assets.Scripts.Managers;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class RateGamePopup : MonoBehaviour
    {
        public GameObject Content;
        public Animator Animator;
        public ProductLinksManager ProductLinksManager;
        public float HideAnimationTime;
        public GameState GameState;

        public int FirstShowLessonNumber;
        public int SecondShowLessonNumber;

        public Text MainMessage;

        public void Awake()
        {
            Content.SetActive(false);
            // The handler is removed again in OnDestroy, so a destroyed popup is not called on
            // later language changes.
            LocalizationManager.OnLocalizeEvent += LocalizeMainMessage;
            LocalizeMainMessage();
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizeMainMessage;
        }

        public void ShowIfTheTime()
        {
            if (GameState.IsDoNotAskRateGameAgain)
            {
                return;
            }

            if (UserProfiles.Current.Lesson.LastLessonResult.Number == FirstShowLessonNumber || UserProfiles.Current.Lesson.LastLessonResult.Number == SecondShowLessonNumber)
            {
                Content.SetActive(true);
                LocalizeMainMessage();
            }
        }

        private void LocalizeMainMessage()
        {
            string message = LocalizationManager.GetTermTranslation("rating_text_main");
            string gameName = LocalizationManager.GetTermTranslation("app_title_knowledge_trainer");
            // The localized message is used as a format string with the game's title inserted as
            // argument {0}.
            MainMessage.text = string.Format(message, gameName);
        }

        public void Hide()
        {
            StartCoroutine(HideAnimated());
        }

        private IEnumerator HideAnimated()
        {
            Animator.SetTrigger("Hide");
            // The content is deactivated only after HideAnimationTime, so the Hide animation can
            // play on visible content.
            yield return new WaitForSeconds(HideAnimationTime);
            Content.SetActive(false);
        }

        public void OnRate()
        {
            // Rating also sets the do-not-ask flag, so the popup is not shown again after the
            // store page is opened.
            OnDoNotAskAgain();
            
            Debug.Log("RateGamePopup. Rate game.");
            Application.OpenURL(ProductLinksManager.GetApplicationUrl());
        }

        public void OnNotNow()
        {
            Hide();
        }

        public void OnDoNotAskAgain()
        {
            GameState.IsDoNotAskRateGameAgain = true;
            GameState.Save();
            Hide();
        }
    }
}
