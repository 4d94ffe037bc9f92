/*
 * Shows the outcome of one question in improve-knowledge mode and then moves on along the lesson's
 * navigation path. OnShow fills in the player name, the category icon, one of three result icons,
 * a motivation line and the count of questions still wrong in the trained category. It also
 * schedules ShowStartGameView after LifeTime seconds. The back key instead jumps to the last view
 * of the path.
 */
using System.Collections.Generic;
using Assets.Scripts.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class ImproveLessonResultView : ViewBase
    {
        public SpriteResources SpriteResources;
        public Text UserName;
        public Image CategoryIcon;
        
        public GameObject CorrectIcon;
        public GameObject WrongIcon;
        public GameObject TimesUpIcon;

        /// <summary>
        /// Delay in seconds before OnShow's scheduled call to ShowStartGameView.
        /// </summary>
        public float LifeTime;        

        public Localize MotivationTextLocalize;
        
        public Text RemainedQuestionsText;

        protected override void OnShow()
        {
            UserName.text = UserProfiles.Current.UserProfile.Name;

            var questionResult = Lesson.LastQuestionResult;
            
            CategoryIcon.sprite = SpriteResources.GetCategory(questionResult.Category);

            // Exactly one icon is shown when AnswerResult is one of these three values; any other
            // value hides all three.
            CorrectIcon.SetActive(questionResult.AnswerResult == AnswerResult.Correct);
            WrongIcon.SetActive(questionResult.AnswerResult == AnswerResult.Wrong);
            TimesUpIcon.SetActive(questionResult.AnswerResult == AnswerResult.TimeOut);

            this.Invoke(() => ShowStartGameView(), LifeTime);
            
            MotivationTextLocalize.SetTerm(GetMotivationTerm(questionResult.AnswerResult));

            RemainedQuestionsText.text = GetRemainedQuestionsString();
        }

        /// <summary>
        /// Builds the candidate localization terms for the result and lets NextItem pick one: three
        /// terms for a correct answer, two for a wrong one and one for a timeout.
        /// </summary>
        private string GetMotivationTerm(AnswerResult answerResult)
        {
            var terms = new List<string>();

            switch (answerResult)
            {
                case AnswerResult.Correct:
                    terms.Add("standard_commentary_text_correct_01");
                    terms.Add("standard_commentary_text_correct_02");
                    terms.Add("standard_commentary_text_correct_03");
                    break;
                case AnswerResult.Wrong:
                    terms.Add("standard_commentary_text_wrong_01");
                    terms.Add("standard_commentary_text_wrong_02");
                    break;
                case AnswerResult.TimeOut:
                    terms.Add("standard_commentary_text_time_up");
                    break;
            }

            return terms.NextItem();
        }

        private string GetRemainedQuestionsString()
        {
            // Counts wrong-answered questions in Lesson.ImproveKnowledgeCategory, which are the
            // ones still left to retrain.
            var remainedQuestions = UserProfiles.Current.GetWrongAnsweredCount(Lesson.ImproveKnowledgeCategory);

            if (remainedQuestions == 0)
            {
                return LocalizationManager.GetTermTranslation("improve_knowledge_question_result_all_questions_correct");
            }
            else if (remainedQuestions == 1)
            {
                return LocalizationManager.GetTermTranslation("improve_knowledge_question_result_1_remaining_question");
            }
            else
            {
                // Counts above 1 fill the template's {0}; for example, 3 remaining questions are
                // inserted as 3.
                return string.Format(LocalizationManager.GetTermTranslation("improve_knowledge_question_result_remaining_questions"), remainedQuestions);
            }
        }

        public void ShowStartGameView()
        {
            // Clears pending Invoke calls on this behaviour before leaving, whether this is
            // reached by the timer or by a tap.
            CancelInvoke();
            SwitchAfterOut(Lesson.NavigationPath.GetNext(this));
        }

        protected override void OnBackKey()
        {
            CancelInvoke();
            // Back skips the intermediate views and goes straight to the path's final entry.
            SwitchAfterOut(Lesson.NavigationPath.GetLast());
        }
    }
}
