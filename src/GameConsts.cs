/*
 * Holds fixed game-wide counts and limits as compile-time constants.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class GameConsts
    {
        /// <summary>
        /// Const values are copied into calling code when it compiles, so changing one needs that
        /// code rebuilt.
        /// </summary>
        public const int QuestionsInLesson = 10;
        public const int AnswersInQuestion = 4;

        public const int ProfilesCount = 3;
        public const int ProfileNameMaxLength = 12;

        public const int MinDifficultyLevel = 1;
        public const int MaxDifficultyLevel = 5;

        public const int FreeLessonsCount = 20;
    }

}
