/*
 * Shows the category icon and description of the last answered question, then lets the user go
 * home, back or next along the lesson's navigation path. Going home or next tells the ad manager
 * that answering finished, except in ImproveKnowledge lessons; going back, including through the
 * back key, does not.
 */
using Assets.Scripts.Managers;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class AnswerDescriptionView : ViewBase
    {
        public MainMenuView MainMenuView;
        public AdNetworksManager AdNetworksManager;
        public SpriteResources SpriteResources;
        
        public Image CategoryIcon;
        public Text Description;
        
        protected override void OnShow()
        {
            // Relies on Lesson.LastQuestionResult being set before this view is shown.
            CategoryIcon.sprite = SpriteResources.GetCategory(Lesson.LastQuestionResult.Category);
            Description.text = Lesson.LastQuestionResult.Description;
        }

        public void GoHome()
        {
            if (Lesson.Type != LessonType.ImproveKnowledge)
            {
                AdNetworksManager.OnQuestionAnsweringFinished();
            }
            SwitchAfterOut(MainMenuView);
        }

        public void GoBack()
        {
            SwitchAfterOut(Lesson.NavigationPath.GetBack(this));
        }

        public void GoNext()
        {
            if (Lesson.Type != LessonType.ImproveKnowledge)
            {
                AdNetworksManager.OnQuestionAnsweringFinished();
            }
            SwitchAfterOut(Lesson.NavigationPath.GetNext(this));
        }

        protected override void OnBackKey()
        {
            GoBack();
        }
    }
}
