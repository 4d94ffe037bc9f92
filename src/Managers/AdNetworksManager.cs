/*
 * Runs banner and interstitial ads from two networks, AATKit and Tapdaq. Ads start only after both
 * Activate has been called and a profile has been selected at startup. Whichever of the two comes
 * second initializes both networks. Deactivate hides the banner and blocks interstitials until
 * Activate is called again. The network for the lesson-end interstitial comes from localized
 * settings terms: one network serves the first ad of the UTC day and another serves later ads,
 * with the day tracked in GameState.
 */
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using System;
using UnityEngine;


namespace Assets.Scripts.Managers
{
    public class AdNetworksManager : CommandMonoBehaviour
    {
        /* Settings */

        public GameState GameState;

        public Transform CanvasParent;

        /// <summary>
        /// Compared with QuestionNumber - 1 because the lesson has already moved to the next
        /// question when answering finishes.
        /// </summary>
        public int InterstitialQuestionNumber;
        // Put 0 to show an interstitial at the start of the lesson
        // Put 1 to show an interstitial after the first answer

        private const string FirstAdTerm = "fullscreen_ad_after_1st_lesson_of_day";
        private const string OtherAdTerm = "fullscreen_ad_after_every_following_lesson";

        private const string AATKit = "AddApptr";
        private const string TapDaq = "TapDaq";

        /* End */

        private string _firstAd = TapDaq;

        /// <summary>
        /// Both defaults are replaced in Awake by term translations. Those must equal "AddApptr" or
        /// "TapDaq" for an interstitial to show.
        /// </summary>
        private string _otherAd = AATKit;
        
        /// <summary>
        /// Network for the next lesson-end interstitial. After any shown ad it becomes _otherAd.
        /// </summary>
        private string _nextAd;

        private bool _isAATKitInitialized;

        /// <summary>
        /// Set by HideBanner so that a later InitAATKit re-adds the banner instead of doing
        /// nothing.
        /// </summary>
        private bool _isBannerHidden;

        /// <summary>
        /// Picked once at random on first initialization and reused whenever the banner is shown
        /// again.
        /// </summary>
        private AATKitBinding.BannerAlignment _bannerAlignment;

        #region AATKit

        private const string BannerId = "BannerPlacement";
        private const string InterstitialId = "FullscreenPlacement";

        /// <summary>
        /// First follows Activate/Deactivate, and Second becomes true once a profile is selected at
        /// startup. Ads run only when both are true.
        /// </summary>
        private readonly SyncBool _isActive = new SyncBool();

        #endregion

        #region TapDaq

        private bool _isTapdaqInitialized;

        #endregion

        public Tapdaq TapdaqV1;

        public void Awake()
        {
            // Settings are read again whenever SettingsLoaded fires, for example after new strings
            // are downloaded, and this also re-evaluates _nextAd from the stored date.
            Subscribe(MetagameEvents.SettingsLoaded, _ => FetchSettings());
            Subscribe(MetagameEvents.ProfileOnStartSelected, _ => OnProfileOnStartSelected());

            FetchSettings();
        }

        /// <summary>
        /// The Init methods guard against repeat initialization, so calling Activate again only
        /// re-shows a hidden banner.
        /// </summary>
        public void Activate()
        {
            _isActive.First = true;
            if (_isActive.Pass())
            {
                Debug.Log("Activate Ads.");

                InitAATKit();
                InitTapdaq();
            }
        }

        /// <summary>
        /// Only the banner is removed. Interstitials are blocked because First is false, not
        /// because their placement changes.
        /// </summary>
        public void Deactivate()
        {
            Debug.Log("Deactivate Ads.");

            _isActive.First = false;

            HideBanner();
        }

        /// <summary>
        /// Second is never reset, so a profile selection counts for the rest of the session.
        /// </summary>
        private void OnProfileOnStartSelected()
        {
            _isActive.Second = true;
            if (_isActive.Pass())
            {
                Debug.Log("Activate Ads.");

                InitAATKit();
                InitTapdaq();
            }
        }

        private void FetchSettings()
        {
            _firstAd = LocalizationManager.GetTermTranslation(FirstAdTerm);
            _otherAd = LocalizationManager.GetTermTranslation(OtherAdTerm);
            Debug.Log(string.Format("AdNetworksManager settings are loaded. First ad: {0}, other ad: {1}.", _firstAd, _otherAd));

            var date = GameState.FirstAdLastShowDate;
            // Compares calendar dates in UTC. A date from any earlier UTC day selects _firstAd.
            var hasFirstAdBeenShownToday = date.Date == DateTime.UtcNow.Date;
            if (hasFirstAdBeenShownToday)
            {
                _nextAd = _otherAd;
                Debug.Log("AdNetworksManager. First Ad was showed today.");
            }
            else
            {
                Debug.Log("AdNetworksManager. First Ad was not showed today.");
                _nextAd = _firstAd;
            }
        }

        /// <summary>
        /// The first call creates the banner and fullscreen placements. Later calls only restore
        /// the banner, and only after HideBanner.
        /// </summary>
        private void InitAATKit()
        {
            // Only once
            if (!_isAATKitInitialized)
            {
                _isAATKitInitialized = true;

                Debug.Log("AdNetworksManager. InitAATKit");

                AATKitBinding.Init(gameObject.name);

                AATKitBinding.CreatePlacement(BannerId, AATKitBinding.PlacementSize.BannerAuto);

                // The integer overload of Random.Range excludes the upper bound, so this picks 0
                // or 1 with equal chance.
                _bannerAlignment = UnityEngine.Random.Range(0, 2) == 0 ? AATKitBinding.BannerAlignment.BottomCenter : AATKitBinding.BannerAlignment.TopCenter;
                Debug.Log("Banner alignment selected: " + _bannerAlignment);
                AATKitBinding.SetPlacementAlignment(BannerId, _bannerAlignment);

                AATKitBinding.ShowPlacement(BannerId);

                AATKitBinding.StartPlacementAutoReload(BannerId);

                // A top banner would cover the UI, so the whole canvas is shifted down.
                if (_bannerAlignment == AATKitBinding.BannerAlignment.TopCenter)
                {
                    DoYOffsetForAllScreens();
                }


                AATKitBinding.CreatePlacement(InterstitialId, AATKitBinding.PlacementSize.Fullscreen);

                AATKitBinding.StartPlacementAutoReload(InterstitialId);
            }
            else if (_isBannerHidden)
            {
                AATKitBinding.AddPlacementToView(BannerId);
                AATKitBinding.SetPlacementAlignment(BannerId, _bannerAlignment);

                AATKitBinding.ShowPlacement(BannerId);

                AATKitBinding.StartPlacementAutoReload(BannerId);

                if (_bannerAlignment == AATKitBinding.BannerAlignment.TopCenter)
                {
                    DoYOffsetForAllScreens();
                }

                _isBannerHidden = false;
            }
        }

        private void DoYOffsetForAllScreens()
        {
            Debug.Log("Do Y Offset for All Screens.");
            // Shifts the canvas down by Screen.height / 11.3777. For example, on a 1920-pixel-tall
            // screen that is about 168.75 pixels.
            CanvasParent.position = new Vector3(0, - Screen.height/11.3777f, 0);
        }

        private void ResetYOffsetForAllScreens()
        {
            Debug.Log("Reset Y Offset for All Screens.");
            CanvasParent.position = Vector3.zero;
        }

        public void ShowAATKitInterstitial()
        {
            AATKitBinding.ShowPlacement(InterstitialId);
        }

        /// <summary>
        /// Stops reloading and removes the banner but leaves the fullscreen placement. It also
        /// clears the canvas offset that a top banner added.
        /// </summary>
        private void HideBanner()
        {
            Debug.Log("AdNetworksManager. Hide banner.");

            AATKitBinding.StopPlacementAutoReload(BannerId);
            AATKitBinding.RemovePlacementFromView(BannerId);

            _isBannerHidden = true;

            ResetYOffsetForAllScreens();
        }

        #region TapDaq

        /// <summary>
        /// Handlers are added only once. OnDestroy removes them unconditionally, and removing a
        /// handler that was never added has no effect.
        /// </summary>
        public void InitTapdaq()
        {
            if (!_isTapdaqInitialized)
            {
                _isTapdaqInitialized = true;

                TapdaqV1.Init();

                Tapdaq.didDisplayInterstitial += TapdaqDidDisplayInterstitial;
                Tapdaq.didFailToConnectToServer += TapdaqDidFailToConnectToServer;
                Tapdaq.didFailToLoadInterstitial += TapdaqDidFailToLoadInterstitial;
                Tapdaq.hasInterstitialsAvailableForOrientation += TapdaqHasInterstitialsAvailableForOrientation;
                Tapdaq.hasNoInterstitialsAvailable += TapdaqHasNoInterstitialsAvailable;
                Tapdaq.willDisplayInterstitial += TapdaqWillDisplayInterstitial;
            }
        }

        /// <summary>
        /// The Tapdaq events are static, so handlers must be removed here or they would keep
        /// pointing at this destroyed object.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Tapdaq.didDisplayInterstitial -= TapdaqDidDisplayInterstitial;
            Tapdaq.didFailToConnectToServer -= TapdaqDidFailToConnectToServer;
            Tapdaq.didFailToLoadInterstitial -= TapdaqDidFailToLoadInterstitial;
            Tapdaq.hasInterstitialsAvailableForOrientation -= TapdaqHasInterstitialsAvailableForOrientation;
            Tapdaq.hasNoInterstitialsAvailable -= TapdaqHasNoInterstitialsAvailable;
            Tapdaq.willDisplayInterstitial -= TapdaqWillDisplayInterstitial;
        }

        private void TapdaqWillDisplayInterstitial()
        {
            Debug.Log("AdNetworksManager.TapdaqWillDisplayInterstitial");
        }

        private void TapdaqHasNoInterstitialsAvailable()
        {
            Debug.Log("AdNetworksManager.TapdaqHasNoInterstitialsAvailable");
        }

        private void TapdaqHasInterstitialsAvailableForOrientation(string orientation)
        {
            Debug.Log("AdNetworksManager.TapdaqHasInterstitialsAvailableForOrientation: " + orientation);
        }

        private void TapdaqDidFailToLoadInterstitial()
        {
            Debug.Log("AdNetworksManager.TapdaqDidFailToLoadInterstitial");
        }

        private void TapdaqDidFailToConnectToServer(string message)
        {
            Debug.Log("AdNetworksManager.TapdaqDidFailToConnectToServer: " + message);
        }

        private void TapdaqDidDisplayInterstitial()
        {
            Debug.Log("AdNetworksManager.TapdaqDidDisplayInterstitial");
        }

        public void ShowTapdaqInterstitial()
        {
            Tapdaq.ShowInterstitial();
        }

        #endregion

        /// <summary>
        /// After a lesson's last answer InitializeNewLesson resets QuestionNumber to 1, so
        /// InterstitialQuestionNumber 0 matches then. With 1, it matches after the first answer,
        /// when QuestionNumber is 2. ImproveKnowledge lessons never show this ad.
        /// </summary>
        public void OnQuestionAnsweringFinished()
        {
            if (UserProfiles.Current.Lesson.Type == LessonType.ImproveKnowledge)
            {
                return;
            }
            else if (UserProfiles.Current.Lesson.QuestionNumber - 1 == InterstitialQuestionNumber)
            {
                ShowPlacement1Interstitial();
            }
        }

        /// <summary>
        /// Always uses AATKit, whatever the settings say.
        /// </summary>
        private void ShowPlacement1Interstitial()
        {
            if (_isActive.Pass())
            {
                Debug.Log("AdNetworksManager. Show interstitial 1.");
                ShowAATKitInterstitial();
            }
            else
            {
                Debug.Log("AdNetworksManager. Ads are deactivated. Don't show interstitial.");
            }
        }

        /// <summary>
        /// The date is saved after any attempt, even when _nextAd names no supported network, so
        /// the first-of-day slot is then spent.
        /// </summary>
        public void ShowPlacement2Interstitial()
        {
            if (_isActive.Pass())
            {
                Debug.Log("AdNetworksManager. Show interstitial 2. Network id: " + _nextAd);

                if (_nextAd == AATKit)
                {
                    ShowAATKitInterstitial();
                }
                else if (_nextAd == TapDaq)
                {
                    ShowTapdaqInterstitial();
                }
                else
                {
                    Debug.Log("AdNetworksManager. Not supported next ad: " + _nextAd);
                }

                _nextAd = _otherAd;

                // save that first ad has been showed today
                GameState.FirstAdLastShowDate = DateTime.UtcNow.Date;
                // Persisted so a restart on the same UTC day starts with _otherAd.
                GameState.Save();
            }
            else
            {
                Debug.Log("AdNetworksManager. Ads are diabled. Don't show interstitial.");
            }
        }

        /// <summary>
        /// When initializing networks ad manager we have to know if a profile has been selected on start,
        /// and if ads remove purchase state is finished.
        /// </summary>
        private class SyncBool
        {
            public bool First { get; set; }

            public bool Second { get; set; }

            /// <summary>
            /// True only when both conditions hold.
            /// </summary>
            public bool Pass()
            {
                return First && Second;
            }
        }
    }
}
