/*
 * Shows one lesson question with its answers, runs its timer, and hands the player's choice or a
 * time-out to the lesson before moving to the first view on the lesson's navigation path.
 * StartQuestion must run before the view is shown to fill in the texts and start the question in
 * the lesson. OnShow then resets the buttons and starts the timer. A selection disables every
 * button, stops the timer, records the answer, and after DelayAfterSelection publishes the result
 * event and plays the exit animation. The TimeUp event skips the animation and switches at once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.GameEvents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class QuestionView : ViewBase
    {
        public ResultView ResultView;
        public ImproveLessonResultView ImproveLessonResultView;

        public Text QuestionTextComponent;
        public Text[] AnswersTextComponents;
        public Text UserName;
        public Image CategoryIcon;
        public SpriteResources SpriteResources;
        public QuestionTimer QuestionTimer;
        public List<Button> Buttons;
        public List<GameObject> ButtonsBackgrounds;
        public float DelayAfterSelection;

        public void Start()
        {
            Subscribe<GameEventArgs>(MetagameEvents.TimeUp, (_) =>
            {
                OnTimeUp();
            });
        }

        public void StartQuestion()
        {
            var question = Lesson.CurrentQuestion;

            QuestionTextComponent.text = question.Text;
            var answers = question.GetAnswers();
            // Assumes GetAnswers returns at least GameConsts.AnswersInQuestion entries and that
            // there are as many answer text components.
            for (var i = 0; i < GameConsts.AnswersInQuestion; i++)
            {
                AnswersTextComponents[i].text = answers[i];
            }

            UserName.text = UserProfiles.Current.UserProfile.Name;
            CategoryIcon.sprite = SpriteResources.GetCategory(question.Category);

            Lesson.StartQuestion();
            Debug.Log("Tip: correct answer index is: " + question.GetCorrectAnswerIndex());
        }

        protected override void OnShow()
        {
            ButtonsBackgrounds.ForEach(a => a.SetActive(false));
            Buttons.ForEach(a => a.interactable = true);

            QuestionTimer.StartTimer();
        }

        public void SelectAnswer(int answerIndex)
        {
            // All buttons are disabled first so that a second tap cannot submit another answer for
            // the same question.
            Buttons.ForEach(a => a.interactable = false);
            ButtonsBackgrounds[answerIndex].SetActive(true);
             
            // The timer is stopped before its remaining seconds and quick-answer flag are read, so
            // the values passed to the lesson are frozen at the moment of the tap.
            QuestionTimer.Stop();

            MetagameEvents.AnswerSelected.Publish(GameEventArgs.Empty);

            Lesson.TakeQuestionAnswer(answerIndex, QuestionTimer.RemainingSeconds, QuestionTimer.IsQuickAnswer());
            this.Invoke(() => StartAnimations(), DelayAfterSelection);
        }

        private void StartAnimations()
        {
            // A time-out result publishes neither the correct nor the wrong event.
            if (Lesson.LastQuestionResult.AnswerResult == AnswerResult.Correct)
            {
                MetagameEvents.CorrectAnswerSelected.Publish(GameEventArgs.Empty);
            }
            else if (Lesson.LastQuestionResult.AnswerResult == AnswerResult.Wrong)
            {
                MetagameEvents.WrongAnswerSelected.Publish(GameEventArgs.Empty);
            }

            // The exit animation is chosen by the correct answer's index, not the selected one.
            Animator.SetTrigger(GetSelectAnswerAnimatorTrigger(Lesson.LastQuestionResult.CorrectAnswerIndex));
            SwitchAfterOut(Lesson.NavigationPath.GetFirst());
        }

        /// <summary>
        /// Maps answer indexes 0 to 3 onto the animator triggers in order, so index 2 gives "COut".
        /// Any other index throws.
        /// </summary>
        private string GetSelectAnswerAnimatorTrigger(int answerIndex)
        {
            switch (answerIndex)
            {
                case 0:
                    return "AOut";
                case 1:
                    return "BOut";
                case 2:
                    return "COut";
                case 3:
                    return "DOut";
                default:
                    throw new Exception("Answer index is not supported: " + answerIndex);
            }
        }

        private void OnTimeUp()
        {
            Lesson.TakeQuestionTimeOut();
            // Unlike the answer path, a time-out switches immediately, without the out-transition.
            SwitchTo(Lesson.NavigationPath.GetFirst());
        }

        /// <summary>
        /// The back key is ignored while a question is on screen.
        /// </summary>
        protected override void OnBackKey()
        {
        }
    }
}
