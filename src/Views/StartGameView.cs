/*
 * Introduces the next question before it starts: the lesson and question counters, the category
 * icon and name, and the difficulty. In default mode the player presses start. In AnswerInfo mode
 * the start button is hidden and the question starts by itself after AnswerInfoModeLifetime. Going
 * back cancels that pending start and returns to the knowledge trainer or the main menu, depending
 * on the lesson type.
 */
using Assets.Scripts.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class StartGameView : ViewBase
    {
        public MainMenuView MainMenuView;
        public KnowledgeTrainerView KnowledgeTrainerView;
        public QuestionView QuestionView;
        public SpriteResources SpriteResources;
        public Text LessonTextComponent;
        public Text QuestionTextComponent;
        public Image CategoryIcon;
        public Localize CategoryLocalize;
        public Text Difficulty;
        public GameObject StartButton;
        public float AnswerInfoModeLifetime;

        protected override void OnShow()
        {
            // ImproveKnowledge lessons show no lesson or question counter, so both texts are
            // hidden and left unfilled.
            LessonTextComponent.gameObject.SetActive(Lesson.Type != LessonType.ImproveKnowledge);
            QuestionTextComponent.gameObject.SetActive(Lesson.Type != LessonType.ImproveKnowledge);

            if (Lesson.Type != LessonType.ImproveKnowledge)
            {
                LessonTextComponent.text = $"{LocTerms.Lesson} {UserProfiles.Current.Lesson.Number}";
                QuestionTextComponent.text = $"{LocTerms.Question} {UserProfiles.Current.Lesson.QuestionNumber}";
            }

            var question = Lesson.CurrentQuestion;

            CategoryIcon.sprite = SpriteResources.GetCategory(question.Category);
            CategoryLocalize.SetTerm(LocTerms.GetTerm(question.Category));

            Difficulty.text = question.DifficultyLevel.ToString();

            StartButton.SetActive(GameMode.Current == GameModeType.Default);
            if (GameMode.Current == GameModeType.AnswerInfo)
            {
                this.Invoke(() => OnStartGame(), AnswerInfoModeLifetime);
            }
        }

        public void OnStartGame()
        {
            // The question must be started before switching so QuestionView has its texts filled
            // and the lesson has begun the question before OnShow starts the timer.
            QuestionView.StartQuestion();
            SwitchAfterOut(QuestionView);
        }

        public void OnGoToMainMenu()
        {
            if (GameMode.Current == GameModeType.AnswerInfo)
            {
                // Removes the automatic start scheduled in OnShow so that it cannot fire after the
                // player has left.
                this.CancelInvoke(() => OnStartGame());
            }

            if (Lesson.Type == LessonType.ImproveKnowledge)
            {
                SwitchAfterOut(KnowledgeTrainerView);
            }
            else
            {
                SwitchAfterOut(MainMenuView);
            }
        }

        protected override void OnBackKey()
        {
            OnGoToMainMenu();
        }
    }
}
