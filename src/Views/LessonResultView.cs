/*
 * Shows the summary of a finished lesson: its number, correct answers out of
 * GameConsts.QuestionsInLesson, the KQ value and a highest-KQ effect, then offers the next step on
 * the lesson's navigation path. A coroutine sets the motivation line, and the rate popup is asked
 * whether it should appear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Views
{
    public class LessonResultView : ViewBase
    {
        public AdNetworksManager AdNetworksManager;
        public RateGamePopup RateGamePopup;
        public MainMenuView MainMenuView;

        public Text LessonResult;
        public Text CorrectQuestions;
        public List<Localize> MotivationLocalizeList;
        public Text KQValue;
        public GameObject NewHighestKQEffect;
        public Localize NextButtonText;

        protected override void OnShow()
        {
            var lessonResult = UserProfiles.Current.Lesson.LastLessonResult;

            LessonResult.text = string.Format(LocTerms.LessonNumberResult, lessonResult.Number);
            CorrectQuestions.text = string.Format("{0}/{1}", lessonResult.CorrectAnsweredCount, GameConsts.QuestionsInLesson);
            // Shown with one decimal place; for example, a KQ of 87.46 appears as "87.5".
            KQValue.text = lessonResult.KQ.ToString("F1");
            NewHighestKQEffect.SetActive(lessonResult.IsNewHighestKQ);
            // Repeated lessons label the button as continue rather than next lesson.
            NextButtonText.SetTerm(Lesson.Type == LessonType.Repeated ? "general_button_continue" : "lesson_result_button_next_lesson");
            StartCoroutine(SetMotivationMessage(lessonResult));

            RateGamePopup.ShowIfTheTime();
        }

        public void OnGoToNextLesson()
        {
            AdNetworksManager.ShowPlacement2Interstitial();
            SwitchAfterOut(Lesson.NavigationPath.GetNext(this));
        }

        /// <summary>
        /// A new personal best shows its own term for 3 seconds first; after that, every Localize
        /// in the list is set to the same motivation term.
        /// </summary>
        private IEnumerator SetMotivationMessage(LessonResult lessonResult)
        {
            if (lessonResult.IsNewHighestKQ)
            {
                MotivationLocalizeList.ForEach(a => a.SetTerm("high_score_text_personal_best"));

                yield return new WaitForSeconds(3);
            }

            var correctAnsweredCount = lessonResult.CorrectAnsweredCount;
            // For 7 correct answers the prefix is "lesson_result_motivation_text_7of10_correct",
            // and every term starting with it is a candidate for NextItem.
            var prefixMask = string.Format("lesson_result_motivation_text_{0}of10_correct", correctAnsweredCount);
            var terms = LocalizationManager.GetTermsList().Where(a => a.StartsWith(prefixMask)).ToList();
            var term = terms.NextItem();
            MotivationLocalizeList.ForEach(a => a.SetTerm(term));
        }

        protected override void OnBackKey()
        {
            // With the rate popup open, back only dismisses the popup and the view stays.
            if (RateGamePopup.Content.activeSelf)
            {
                RateGamePopup.OnNotNow();
            }
            else
            {
                SwitchAfterOut(Lesson.NavigationPath.GetBack(this));
            }
        }

        public void GoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }
    }
}
