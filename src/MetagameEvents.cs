/*
 * Holds the game's shared events as static fields, so components can publish and subscribe without
 * referencing each other. In the code here, IAP initialization waits on UserProfilesLoaded and
 * buying waits on TryPurchaseSubscription, while SubscriptionManager reacts to
 * SubscriptionPurchased and QuestionTimer publishes TenseModeStarted and TimeUp.
 */
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;

namespace Assets.Scripts
{
    public static class MetagameEvents
    {
        public static GameEvent<GameEventArgs<ViewBase>> ViewTransitionStarted = new GameEvent<GameEventArgs<ViewBase>>();
        public static GameEvent<GameEventArgs> SettingsLoaded = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> TenseModeStarted = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> AnswerSelected = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> CorrectAnswerSelected = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> WrongAnswerSelected = new GameEvent<GameEventArgs>();
        /// <summary>
        /// Published by QuestionTimer once remaining time reaches zero, after the timer has
        /// stopped.
        /// </summary>
        public static GameEvent<GameEventArgs> TimeUp = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> KQUnchanged = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> KQUp = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs<AppearSFX>> OnAppearSFX = new GameEvent<GameEventArgs<AppearSFX>>();
        /// <summary>
        /// Its arrival starts store initialization in InAppPurchasesManager.
        /// </summary>
        public static GameEvent<GameEventArgs> UserProfilesLoaded = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs<int>> LessonFinished = new GameEvent<GameEventArgs<int>>();
        /// <summary>
        /// Starts a purchase. Off Android and iOS, this leads straight to SubscriptionPurchased.
        /// </summary>
        public static GameEvent<GameEventArgs> TryPurchaseSubscription = new GameEvent<GameEventArgs>();
        /// <summary>
        /// Published by InAppPurchasesManager.CompletePurchase and handled by SubscriptionManager.
        /// </summary>
        public static GameEvent<GameEventArgs> SubscriptionPurchased = new GameEvent<GameEventArgs>();
        public static GameEvent<GameEventArgs> ProfileOnStartSelected = new GameEvent<GameEventArgs>();
    }
}
