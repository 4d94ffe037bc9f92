/*
 * Gives debug UI buttons direct control over subscription, ads, lesson progress, quality level,
 * crash testing and the free-lesson date. Each public method logs its name and then acts on one
 * manager or on the current profile. Start fills the build-time and locale labels once, and Update
 * refreshes the quality label every frame while the object is active. Several actions use static
 * state such as UserProfiles.Current, so a profile must have been selected first.
 */
using System;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Test
{
	public class DebugManager : MonoBehaviour
	{
		public GameState GameState;
		public AdNetworksManager AdNetworksManager;
		public InAppPurchasesManager InAppPurchasesManager;
		public ResultView ResultView;

		public SubscriptionManager SubscriptionManager;
		
		public Build.BuildTimeStamp BuildTimeStamp;
		public Text BuildTimeStampText;
		public Text QualitySettingsText;
		public Text Locale;
	
		public void Start()
		{
			BuildTimeStampText.text = BuildTimeStamp.BuildDateTime;
			Locale.text = PreciseLocale.GetLanguageID();
		}

		#region SubscriptionManager

		public void BuyMonth()
		{
			Debug.Log("DebugManager. BuyMonth."); 
			// Only publishes the purchase request event and leaves the purchase flow to whatever
			// subscribes to it.
			MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
		}
	
		public void RestorePurchases()
		{
			Debug.Log("DebugManager. RestorePurchases.");
			InAppPurchasesManager.RestorePurchases();
		}
	
		public void DoPurchase()
		{
			Debug.Log("DebugManager. DoPurchase."); 
			// Publishes SubscriptionPurchased directly, so subscribers react as if a purchase had
			// succeeded without any store call.
			MetagameEvents.SubscriptionPurchased.Publish(GameEventArgs.Empty);
		}

		public void ResetPurchase()
		{
			Debug.Log("DebugManager. ResetPurchase.");
			// The cleared flag is saved before ads are turned back on.
			GameState.HasSubscription = false;
			GameState.Save();
			AdNetworksManager.Activate();
		}

		#endregion
	
		#region AdsManager
		
		public void ActivateAds()
		{
			Debug.Log("DebugManager. ActivateAds");
			AdNetworksManager.Activate();
		}

		public void DeactivateAds()
		{
			Debug.Log("DebugManager. DeactivateAds");
			AdNetworksManager.Deactivate();
		}

		public void ShowTapdaqInterstitial()
		{
			Debug.Log("DebugManager. ShowTapdaqInterstitial");
			AdNetworksManager.ShowTapdaqInterstitial();
		}
	
		public void ShowAATKitInterstitial()
		{
			Debug.Log("DebugManager. ShowAATKitInterstitial");
			AdNetworksManager.ShowAATKitInterstitial();
		}
		
		#endregion
		
		#region GameLogic
		
		public void SetLesson(int lessonNumber)
		{
			Debug.Log("DebugManager. SetLesson: " + lessonNumber);
			// The number is written without any range check against the lessons that exist.
			UserProfiles.Current.Lesson.Number = lessonNumber;
		}

		public void Set10Question()
		{
			Debug.Log("DebugManager. Set10Questions");
			// Sets the current lesson's question counter to the per-lesson question count.
			UserProfiles.Current.Lesson.QuestionNumber = GameConsts.QuestionsInLesson;
		}

		public void ShowNewRank()
		{
			Debug.Log("DebugManager. ShowNewRank");
			// UserProfiles.Start stores this rank pool, so that Start must have run first. The
			// last result is then flagged as a new rank, and the result view's navigation path is
			// rebuilt so that it sees the flag.
			UserProfiles.Current.Rank = Utils.GameRandom.NextItem(UserProfiles.UserRanksPool.UserRanks);
			ResultView.Lesson.LastQuestionResult.IsNewRank = true;
			ResultView.Lesson.BuildNavigationPath();
		}
		#endregion
		
		#region Quality settings
		public void SetFastestQuality()
		{
			Debug.Log("DebugManager. SetFastestQuality.");
			StartupManager.SetQualityLevel("Fastest");
		}

		public void SetSimpleQuality()
		{
			Debug.Log("DebugManager. SetSimpleQuality.");
			StartupManager.SetQualityLevel("Simple");
		}
	
		public void Update()
		{
			if (gameObject.activeSelf)
			{
				QualitySettingsText.text = "Quality settings: " + StartupManager.GetQualityLevel();
			}
		}
		#endregion
		
		#region Crashlitics
		
		public void RaiseException()
		{
			// Thrown on purpose and not caught, to exercise unhandled-exception reporting.
			throw new Exception("Manual exception for exceptions handling test.");
		}
		
		#endregion
		
		#region Push notifications
		
		public void MoveLastFreeLessonDateToYesterday()
		{
			// Sets the date to midnight of the previous local day and saves the profile at once.
			UserProfiles.Current.LastFreeLessonDate = DateTime.Now.Date.AddDays(-1);
			UserProfiles.Current.Save();
		}
		#endregion
	}
}
