/*
 * Accumulates a lesson's knowledge quotient, starting at zero and growing only through correct
 * answers.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace Assets.Scripts
{
    public class KnowledgeQuotient
    {
        private const float QuestionTimeout = 30f;

        private const float KnowledgeFactor = 2.65f;

        public KnowledgeQuotient()
        {
            Value = 0;
        }

        public float Value { get; set; }

        public void UpdateOnCorrectQuestion(float remainingSeconds, int questionLevel)
        {
            float rankDivFactor = UserProfiles.Current.Rank.KQDivFactor;
            Debug.Log(string.Format("KQ updating, remsec:{0}, qLev:{1}, rankDiv:{2}", remainingSeconds, questionLevel, rankDivFactor));
            // Example: 15 seconds left, question level 2 and rank divisor 1 give 15 × 0.6666667 ×
            // 2 / 1 × 2.65 ≈ 53 added to Value.
            Value += (remainingSeconds * 0.6666667f * questionLevel / rankDivFactor) * KnowledgeFactor;
        }
    }
}
