/*
 * Shows the outcome of the last answered question and then moves on along the lesson's navigation
 * path. OnShow fills the name and category icon, shows the difficulty change, picks a localized
 * motivation line, and shows or animates the KQ value. It then schedules the ad call and the view
 * change. Motivation lines are chosen at random from localization terms that match the old
 * difficulty level and the answer result, plus fixed standard terms, filtered by whether the
 * answer was quick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Utils.Tweens;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class ResultView : ViewBase
    {
        public AdNetworksManager AdNetworksManager;
        public GameState GameState;
        public StartGameView StartGameView;
        public Text UserName;
        public Image CategoryIcon;
        public SpriteResources SpriteResources;
        public Localize MotivationTextLocalize;
        public GameObject KQAll;
        public Text KQTextComponent;
        public GameObject DifficultyUp;
        public GameObject DifficultyDown;
        public GameObject DifficultyStay;
        public List<Image> DifficultyIcons;
        public float KQRunDuration;
        public float LifeTime;

        protected override void OnShow()
        {
            UserName.text = UserProfiles.Current.UserProfile.Name;
            var questionResult = Lesson.LastQuestionResult;
            CategoryIcon.sprite = SpriteResources.GetCategory(questionResult.Category);

            UpdateDifficultyLevelDirection(questionResult);
            SetMotivationMessage(questionResult);
            ShowKQ(questionResult);

            // The view change is scheduled to run after the KQ tween plus LifeTime. With
            // KQRunDuration 1.5 and LifeTime 2, the interstitial call in default mode comes at 1.5
            // s and the switch at 3.5 s.
            this.Invoke(() => ShowStartGameView(), KQRunDuration + LifeTime);
            if (GameMode.Current == GameModeType.Default)
            {
                this.Invoke(() => ShowInterstitial(), KQRunDuration);
            }
        }

        private void ShowKQ(QuestionResult questionResult)
        {
            // The KQ block is hidden for ImproveKnowledge lessons but still filled below when KQ
            // is enabled. When KQ is disabled, the text keeps whatever it showed before.
            KQAll.SetActive(questionResult.LessonType != LessonType.ImproveKnowledge);
            if (Lesson.IsKQEnabled())
            {
                // Float values are compared with Mathf.Approximately so that tiny rounding
                // differences count as unchanged. Any other change, up or down, publishes KQUp and
                // tweens the text.
                if (Mathf.Approximately(questionResult.OldKQ, questionResult.NewKQ))
                {
                    MetagameEvents.KQUnchanged.Publish(GameEventArgs.Empty);
                    // F1 gives one decimal place, so 102.34 is shown as "102.3".
                    KQTextComponent.text = questionResult.OldKQ.ToString("F1");
                }
                else
                {
                    MetagameEvents.KQUp.Publish(GameEventArgs.Empty);
                    ValueTween.Run(KQTextComponent.gameObject, questionResult.OldKQ, questionResult.NewKQ, KQRunDuration, (a) => { KQTextComponent.text = a.ToString("F1"); });
                }
            }
        }

        private void ShowInterstitial()
        {
            AdNetworksManager.OnQuestionAnsweringFinished();
        }

        private void UpdateDifficultyLevelDirection(QuestionResult questionResult)
        {
            if (Lesson.IsDifficultyEnabled())
            {
                // All difficulty icons show the current level. Exactly one direction marker is
                // turned on: an old level of 2 with a current level of 3 shows DifficultyUp.
                DifficultyIcons.ForEach(a => a.sprite = SpriteResources.GetDifficulty(UserProfiles.Current.DifficultyLevel));
                DifficultyUp.SetActive(questionResult.OldDifficultyLevel < UserProfiles.Current.DifficultyLevel);
                DifficultyDown.SetActive(questionResult.OldDifficultyLevel > UserProfiles.Current.DifficultyLevel);
                DifficultyStay.SetActive(questionResult.OldDifficultyLevel == UserProfiles.Current.DifficultyLevel);
            }
            else
            {
                DifficultyUp.SetActive(false);
                DifficultyDown.SetActive(false);
                DifficultyStay.SetActive(false);
            }
        }

        /// <summary>
        /// Each answer result has its own term source. Any value other than Correct, Wrong or
        /// TimeOut throws.
        /// </summary>
        private void SetMotivationMessage(QuestionResult questionResult)
        {
            string term;
            switch (questionResult.AnswerResult)
            {
                case AnswerResult.Correct:
                    term = GetCorrectMotivationTerm(questionResult);
                    break;
                case AnswerResult.Wrong:
                    term = GetWrongMotivationTerm(questionResult);
                    break;
                case AnswerResult.TimeOut:
                    term = "standard_commentary_text_time_up";
                    break;
                default:
                    throw new Exception("Not supported answer result: " + questionResult.AnswerResult);
            }

            MotivationTextLocalize.SetTerm(term);
        }

        private string GetCorrectMotivationTerm(QuestionResult questionResult)
        {
            // Only streaks of exactly 3, 5 or 7 get a streak message; a streak of 4 or 8 falls
            // through to the level-based lines.
            if (questionResult.CorrectAnswersStreak == 3)
            {
                return "question_result_motivation_text_3inarow";
            }

            if (questionResult.CorrectAnswersStreak == 5)
            {
                return "question_result_motivation_text_5inarow";
            }

            if (questionResult.CorrectAnswersStreak == 7)
            {
                return "question_result_motivation_text_7inarow";
            }

            // Term names embed the old difficulty level, so level 2 matches terms starting with
            // "question_result_motivation_text_level2_correct".
            var prefixMask = $"question_result_motivation_text_level{questionResult.OldDifficultyLevel}_correct";
            var terms = LocalizationManager.GetTermsList().Where(a => a.StartsWith(prefixMask)).ToList();
            terms.Add("standard_commentary_text_correct_01");
            terms.Add("standard_commentary_text_correct_02");
            terms.Add("standard_commentary_text_correct_03");
            
            if (questionResult.IsQuickAnswer)
            {
                // If no term contains "quick", the full list is kept. The non-quick branch never
                // empties, because the three standard terms contain no "quick".
                var quickTerms = terms.Where(a => a.Contains("quick")).ToList();
                if (quickTerms.Any())
                {
                    terms = quickTerms;
                }
            }
            else
            {
                var simpleTerms = terms.Where(a => !a.Contains("quick")).ToList();
                if (simpleTerms.Any())
                {
                    terms = simpleTerms;
                }
            }
            
            return GameRandom.NextItem(terms);
        }

        /// <summary>
        /// Works like the correct-answer picker without the streak cases, with two standard
        /// fallback terms.
        /// </summary>
        private string GetWrongMotivationTerm(QuestionResult questionResult)
        {
            var prefixMask = $"question_result_motivation_text_level{questionResult.OldDifficultyLevel}_wrong";
            var terms = LocalizationManager.GetTermsList().Where(a => a.StartsWith(prefixMask)).ToList();
            terms.Add("standard_commentary_text_wrong_01");
            terms.Add("standard_commentary_text_wrong_02");
            if (questionResult.IsQuickAnswer)
            {
                var quickTerms = terms.Where(a => a.Contains("quick")).ToList();
                if (quickTerms.Any())
                {
                    terms = quickTerms;
                }
            }
            else
            {
                var simpleTerms = terms.Where(a => !a.Contains("quick")).ToList();
                if (simpleTerms.Any())
                {
                    terms = simpleTerms;
                }
            }
            
            return GameRandom.NextItem(terms);
        }

        /// <summary>
        /// Runs from the timer set in OnShow or from a direct call. CancelInvoke runs before the
        /// switch to whatever view follows this one on the navigation path.
        /// </summary>
        public void ShowStartGameView()
        {
            CancelInvoke();
            SwitchAfterOut(Lesson.NavigationPath.GetNext(this));
        }

        /// <summary>
        /// Back skips the navigation path and returns directly to the start-game view.
        /// </summary>
        protected override void OnBackKey()
        {
            CancelInvoke();
            SwitchAfterOut(StartGameView);
        }
    }
}
