/*
 * Asset that holds the main question list, a separate list for Apple, and a list for questions
 * with parse errors. It can be created from the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    [CreateAssetMenu(fileName = "QuestionsPool", menuName = "Knowledge Trainer/Create new Questions Pool")]
    public class QuestionsPool : ScriptableObject
    {
        public List<Question> Questions;
        public List<Question> AppleQuestions;

        public List<Question> ParseErrorQuestions;
    }
}
