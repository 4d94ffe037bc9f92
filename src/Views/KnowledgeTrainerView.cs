using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class KnowledgeTrainerView : ViewBase
    {
        public MainMenuView MainMenuView;
        public StartGameView StartGameView;

        public GameObject[] CheckMarks;
        public Text[] Headlines;
        public Text[] Messages;
        public CanvasGroup[] Icons;
        public float IconAlpha;

        public Color TextActiveColor;
        public Color TextInactiveColor;

        /// <summary>
        /// Arrays are indexed by the category's int value, so CheckMarks, Headlines, Messages and
        /// Icons must each hold one entry per category in enum order.
        /// </summary>
        protected override void OnShow()
        {
            // Если мы были в процессе режима улучшения знаний, то нужно переключится в стандартный режим игры.
            if (Lesson.Type == LessonType.ImproveKnowledge)
            {
                UserProfiles.Current.SwitchToStandartLesson();
            }

            // Для каждой категории соответствующее сообщение.
            foreach (var category in CategoryUtils.GetAll())
            {
                // Получить неотвеченные вопросы в данной категории.
                var notAnsweredCount = GetNotAnsweredCount(category);
                
                // Если категория отвечена, то показать галочку.
                CheckMarks[(int)category].SetActive(notAnsweredCount == 0);

                // Сообщение.
                var message = string.Empty;
                
                // - если все вопросы отвечены, то вывести соответствующее сообщение, 
                if (notAnsweredCount == 0)
                {
                    message = LocTerms.AllAnswersCorrect;
                }
                else if(notAnsweredCount == 1) // - если была ошибка в одном вопросе, вывести соответствующее сообщение, 
                {
                    message = LocTerms.OneWrongAnswer;                    
                }
                else // - иначе сформулировать сообщение динамическим текстом.
                {
                    message = string.Format("{0} {1}", notAnsweredCount, LocTerms.WrongAnswers);
                }

                Messages[(int)category].text = message;
                // A finished category is dimmed to IconAlpha and cannot be clicked, so only
                // categories with wrong answers can start a trainer lesson.
                Icons[(int)category].alpha = notAnsweredCount == 0 ? IconAlpha : 1;
                Icons[(int)category].GetComponent<Button>().interactable = notAnsweredCount > 0;

                Messages[(int) category].color = notAnsweredCount != 0 ? TextActiveColor : TextInactiveColor;
                Headlines[(int)category].color = notAnsweredCount != 0 ? TextActiveColor : TextInactiveColor;
            }
        }

        private int GetNotAnsweredCount(Category category)
        {
            return UserProfiles.Current.GetWrongAnsweredCount(category);
        }

        public void OnGoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }

        /// <summary>
        /// The int comes from the button setup and is cast straight to Category, so it must match
        /// the enum value of that icon.
        /// </summary>
        public void OnCategorySelected(int category)
        {
            UserProfiles.Current.SwitchToImproveKnowledgeLesson((Category) category);
            SwitchAfterOut(StartGameView);
        }

        protected override void OnBackKey()
        {
            OnGoToMainMenu();
        }
    }
}
