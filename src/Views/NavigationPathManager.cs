/*
 * Builds the navigation path for the current question result from views wired in the scene,
 * reached through a static instance. Awake must have run before Build is called, because Build
 * goes through _instance.
 */
using UnityEngine;

namespace Assets.Scripts.Views
{
    public class NavigationPathManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake, so a second manager in the scene would replace the first.
        /// </summary>
        static NavigationPathManager _instance;

        public ResultView QuestionResultView;
        public LessonResultView LessonResultView;
        public LessonResultOfferView LessonResultOfferView;
        public ImproveLessonResultView ImproveLessonResultView;
        public AnswerDescriptionView AnswerDescriptionView;
        public NewRankView NewRankView;
        public StartGameView StartGameView;
        public KnowledgeTrainerView KnowledgeTrainerView;        

        public void Awake()
        {
            _instance = this;
        }

        public static NavigationPath Build(Lesson lesson)
        {
            return _instance.BuildInternal(lesson);
        }

        public NavigationPath BuildInternal(Lesson lesson)
        {
            var path = new NavigationPath();

            // Improve-knowledge path: the result, an optional answer description and new rank,
            // then the trainer if the lesson is completed or the next question otherwise.
            if (lesson.Type == LessonType.ImproveKnowledge)
            {
                path.Views.Add(ImproveLessonResultView);

                // Answer descriptions are added only when GameMode.Current is AnswerInfo.
                if (GameMode.Current == GameModeType.AnswerInfo)
                {
                    path.Views.Add(AnswerDescriptionView);
                }

                if (lesson.LastQuestionResult.IsNewRank)
                {
                    path.Views.Add(NewRankView);
                }

                if (lesson.LastQuestionResult.IsLessonCompleted)
                {
                    path.Views.Add(KnowledgeTrainerView);
                }
                else
                {
                    path.Views.Add(StartGameView);
                }
            }
            else
            {
                // Показать результат вопроса
                path.Views.Add(QuestionResultView);

                // Показать описание ответа (по необходимости)
                if (GameMode.Current == GameModeType.AnswerInfo)
                {
                    path.Views.Add(AnswerDescriptionView);
                }

                if (lesson.LastQuestionResult.IsNewRank)
                {
                    path.Views.Add(NewRankView);
                }

                if (lesson.LastQuestionResult.IsLessonCompleted)
                {
                    path.Views.Add(LessonResultView);
                }

                // The standard path always ends with StartGameView. For example, a completed
                // lesson in free-lessons-passed mode, with no new rank and outside AnswerInfo
                // mode, gives QuestionResultView, LessonResultView, LessonResultOfferView,
                // StartGameView.
                if (lesson.LastQuestionResult.IsLessonCompleted && lesson.IsFreeLessonsPassedMode())
                {
                    path.Views.Add(LessonResultOfferView);
                }

                path.Views.Add(StartGameView);                
            }

            return path;
        }
    }
}
