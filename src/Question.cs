/*
 * Serializable question record kept in a QuestionsPool. It holds the question text, a correct
 * answer and three other answers, a difficulty, a category, a region, a free-version flag and an
 * answer description.
 */
using System;
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts
{
    [Serializable]
    public class Question
    {
        public int Id;
        public string Text;
        public string CorrectAnswer;
        public string Answer2;
        public string Answer3;
        public string Answer4;
        public int DifficultyLevel;
        public Category Category;
        public Region Region;
        public bool IsForFreeVersion;
        public string AnswerDescription;

        /// <summary>
        /// Not serialized, so the flag is never saved with the asset.
        /// </summary>
        [NonSerialized]
        public bool HasParseError;
    }
}
