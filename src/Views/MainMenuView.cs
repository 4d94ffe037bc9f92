/*
 * Main menu that fills in the player's name, rank, lesson number and start-button label from the
 * current profile, and routes its buttons to the other views. Showing it ends any
 * improve-knowledge session by switching the profile back to the standard lesson before the labels
 * are filled.
 */
using Assets.Scripts.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class MainMenuView : ViewBase
    {
        public StartGameView StartGameView;
        public KnowledgeTrainerView KnowledgeTrainerView;
        public OptionsView OptionsView;
        public StatisticsView StatisticsView;
        public OtherGamesView OtherGamesView;
        public GameState GameState;

        public Text Name;
        public Localize StartGameLocalize;
        public Localize RankLocalize;
        public Text LessonNumber;
        public GameObject DailyLessonNotification;

        protected override void OnShow()
        {
            // Если мы были в процессе режима улучшения знаний, то нужно переключится в стандартный режим игры.
            if (Lesson.Type == LessonType.ImproveKnowledge)
            {
                UserProfiles.Current.SwitchToStandartLesson();
            }
            
            Name.text = UserProfiles.Current.UserProfile.Name;
            // Reads the Lesson state after any switch made above.
            StartGameLocalize.SetTerm(GetStartGameTerm());
            RankLocalize.SetTerm(UserProfiles.Current.Rank.LocalizeTerm);
            LessonNumber.text = UserProfiles.Current.Lesson.Number.ToString();
            DailyLessonNotification.SetActive(IsShowDailyLessonNotification());
        }

        /// <summary>
        /// Checks run in order: a repeated lesson wins over free-lessons-passed mode, which wins
        /// over the default label.
        /// </summary>
        private string GetStartGameTerm()
        {
            if (Lesson.Type == LessonType.Repeated)
            {
                return "main_menu_button_start_game_repeat";
            }

            if (Lesson.IsFreeLessonsPassedMode())
            {
                return "main_menu_button_start_game_free_lesson";
            }

            return "main_menu_button_start_game";
        }

        /// <summary>
        /// The notification appears only in free-lessons-passed mode, and then only with a pending
        /// daily lesson or at question 1 of a standard lesson. For example, a repeated lesson at
        /// question 1 with no pending daily lesson shows none.
        /// </summary>
        private bool IsShowDailyLessonNotification()
        {
            // Если бесплатные уроки уже пройдены.
            if (Lesson.IsFreeLessonsPassedMode())
            {
                // Если есть ежедневный урок к выполнению, то показать уведомление.
                if (UserProfiles.Current.HasPendingDailyLesson)
                {
                    return true;
                }

                // Если это первый вопрос стандартного урока, то тоже показать уведомление.
                if (Lesson.Type == LessonType.Standart && Lesson.QuestionNumber == 1)
                {
                    return true;
                }
            }

            return false;
        }

        public void OnStartGame()
        {
            SwitchAfterOut(StartGameView);
        }

        public void OnGoToKnowledgeTrainer()
        {
            SwitchAfterOut(KnowledgeTrainerView);
        }

        public void OnGoToOptionsView()
        {
            SwitchAfterOut(OptionsView);
        }

        public void OnGoToStatisticsView()
        {
            SwitchAfterOut(StatisticsView);
        }

        public void OnGoToOtherGamesView()
        {
            SwitchAfterOut(OtherGamesView);
        }

        protected override void OnBackKey()
        {
            // Back on the main menu sends the game to the background rather than navigating.
            AndroidMoveGameToBack();
        }
    }
}
