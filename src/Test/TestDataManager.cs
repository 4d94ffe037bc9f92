using System.Collections.Generic;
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
			
			Debug.Log("All questions got answered state.");
		}

		public void MakeAllQuestionsAnseredCorrectly()
		{
			StoreState();
			
			Debug.Log("All questions got answered correctly state.");
		}

		/// <summary>
		/// Creates the store only once, so repeated calls keep whatever was stored first.
		/// </summary>
		private void StoreState()
		{
			if (_storedState == null)
			{
				_storedState = new Dictionary<UserQuestion, AnswerState>();
				
				Debug.Log("Questions state was stored.");
			}	
		}
		
		public void RestoreQuestionsState()
		{
			if (_storedState != null)
			{
			}
		}
	}
}
