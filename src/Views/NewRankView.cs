/*
 * Announces a newly reached rank with its icon and localized name, then continues or goes back
 * along the lesson's navigation path; it can also jump to the main menu.
 */
using I2.Loc;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class NewRankView : ViewBase
    {
        public Image RankImage;
        public Localize RankLocalize;

        public MainMenuView MainMenuView;

        protected override void OnShow()
        {
            RankImage.sprite = UserProfiles.Current.Rank.Icon;
            RankLocalize.SetTerm(UserProfiles.Current.Rank.LocalizeTerm);
        }

        public void Continue()
        {
            CancelInvoke();
            SwitchAfterOut(Lesson.NavigationPath.GetNext(this));
        }

        protected override void OnBackKey()
        {
            // Back returns to the view before this one on the path.
            SwitchAfterOut(Lesson.NavigationPath.GetBack(this));
        }

        public void GoToMainMenu()
        {
            SwitchAfterOut(MainMenuView);
        }
    }
}
