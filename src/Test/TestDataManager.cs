using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Test
{
	public class TestDataManager : MonoBehaviour
	{
		#region Fields
		private Dictionary<UserQuestion, AnswerState> _storedState;
		
		#endregion
		
		public void MakeAllQuestionsAnswered()
		{
			StoreState();
			SetAllQuestionsState(AnswerState.Wrong);
			
			Debug.Log("All questions got answered state.");
		}

		public void MakeAllQuestionsAnseredCorrectly()
		{
			StoreState();
			SetAllQuestionsState(AnswerState.Correct);
			
			Debug.Log("All questions got answered correctly state.");
		}

		/// <summary>
		/// Marks every question of the current profile and saves its progress.
		/// </summary>
		private void SetAllQuestionsState(AnswerState answerState)
		{
			foreach (var question in UserProfiles.Current.UserQuestionsPool.Questions.Values)
			{
				question.AnswerState = answerState;
			}
			
			UserProfiles.Current.SaveQuestionsProgress();
		}

		/// <summary>
		/// Stores the current profile's answer states only once, so repeated calls keep whatever was
		/// stored first until RestoreQuestionsState forgets it.
		/// </summary>
		private void StoreState()
		{
			if (_storedState == null)
			{
				_storedState = UserProfiles.Current.UserQuestionsPool.Questions.Values.ToDictionary(a => a, a => a.AnswerState);
				
				Debug.Log("Questions state was stored.");
			}	
		}
		
		public void RestoreQuestionsState()
		{
			if (_storedState != null)
			{
				foreach (var storedState in _storedState)
				{
					storedState.Key.AnswerState = storedState.Value;
				}
				
				UserProfiles.Current.SaveQuestionsProgress();
				_storedState = null;
			}
		}
	}
}
