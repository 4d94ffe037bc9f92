/*
 * Holds the rank assets and maps a share of correct answers to a rank. GetRank picks the highest
 * reached threshold only if the ranks are listed by ascending SuccessPercentToGet.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    [CreateAssetMenu(fileName = "UserRanksPool", menuName = "Knowledge Trainer/Create User Ranks Pool")]
    public class UserRanksPool : ScriptableObject
    {
        public UserRank[] UserRanks;

        public UserRank GetFirst()
        {
            return UserRanks.First();
        }
        
        public UserRank GetRank(int correctlyAnsweredCount, int availableCount)
        {
            var successPercent = correctlyAnsweredCount * 100f / availableCount;
            // Last returns the final matching entry. For example, 30 of 40 gives 75, and with
            // thresholds 0, 50 and 80 the 50 rank is chosen; if no rank matches, Last throws.
            var rank = UserRanks.Last(a => successPercent >= a.SuccessPercentToGet);
            
            Debug.Log("GetRank. Success percent:" + successPercent + 
                ", rank:" + rank.Title);
            
            return rank;
        }

        public bool IsGreater(UserRank rank1, UserRank rank2)
        {
            return rank1.SuccessPercentToGet > rank2.SuccessPercentToGet;
        }   
    }
}
