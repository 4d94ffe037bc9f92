using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// SuccessPercentToGet can be overwritten at runtime from the translation of PercentTerm.
    /// </summary>
    [CreateAssetMenu(fileName = "UserRank-", menuName = "Knowledge Trainer/Create User Rank")]
    public class UserRank : ScriptableObject
    {
        public string Title;
        public float KQDivFactor;
        public float SuccessPercentToGet;
        public Sprite Icon;
        public string LocalizeTerm;
        
        /// <summary>
        /// Make localization for percent like
        /// Term: RanksPercent/Rank01 Text: 50 
        /// </summary>
        public string PercentTerm;
    }
}
