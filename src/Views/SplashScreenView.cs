/*
 * After user profiles finish loading, waits LifeTime seconds and then chooses the first real view
 * from the saved state.
 */
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Views
{
    public class SplashScreenView : ViewBase
    {
        public float LifeTime;
        public MainMenuView MainMenuView;
        public GetPlayerNameView GetPlayerNameView;
        public GameState GameState;
        public ResultView ResultView;

        protected override void OnAwake()
        {
            Subscribe<GameEventArgs>(MetagameEvents.UserProfilesLoaded, (_) =>
            {
                OnUserProfilesLoaded();
            });
        }

        private void OnUserProfilesLoaded()
        {
            this.Invoke(() => ShowNextView(), LifeTime);
        }

        private void ShowNextView()
        {
            // With no saved current profile id, the player is sent to name entry, and the
            // profile-selected event is not published.
            if (string.IsNullOrEmpty(GameState.CurrentUserProfileId))
            {
                SwitchTo(GetPlayerNameView);
            }
            else
            {
                // A question that was still in progress is scored as a time-out, and its result is
                // shown first.
                if (UserProfiles.Current.IsAnswering)
                {
                    UserProfiles.Current.Lesson.TakeQuestionTimeOut();
                    SwitchTo(ResultView);
                }
                else
                {
                    SwitchTo(MainMenuView);
                }
                
                MetagameEvents.ProfileOnStartSelected.Publish(GameEventArgs.Empty);
            }
        }

        protected override void OnBackKey()
        {
            // Back on the splash moves the app to the background instead of navigating.
            AndroidMoveGameToBack();
        }
    }
}
