/*
 * Grants free-mode players one new lesson per local calendar day after their free lessons are
 * done. When profiles load, each created user's language profiles get a pending daily lesson if
 * their last free-lesson date is before today. A Repeated lesson still on its first question is
 * switched to Standart right away. Finishing lesson 20 stamps today's date, so the first daily
 * lesson comes on the following day.
 */
using Assets.Scripts.Utils.GameEvents;
using System;

namespace Assets.Scripts.Managers
{
    public class FreeDailyLessonManager : CommandMonoBehaviour
    {
        public void Awake()
        {
            Subscribe<GameEventArgs<int>>(
                MetagameEvents.LessonFinished,
                a => OnLessonFinished(a.Value));

            Subscribe(
                MetagameEvents.UserProfilesLoaded,
                _ => OnUserProfilesLoaded());
        }

        private void OnUserProfilesLoaded()
        {
            foreach (var user in UserProfiles.All)
            {
                if (user.Type == UserProfileType.Created)
                {
                    foreach (var languageProfile in user.LanguageProfiles.Values)
                    {
                        EnsureDailyLesson(languageProfile);
                        UpdateLessonType(languageProfile);
                    }
                }
            }
        }

        /// <summary>
        /// Applies only in free-passed mode and uses the local date. The date is refreshed and
        /// saved even when a lesson was already pending, so a missed day does not stack a second
        /// lesson.
        /// </summary>
        private void EnsureDailyLesson(LanguageProfile languageProfile)
        {
            if (languageProfile.Lesson.IsFreeLessonsPassedMode())
            {
                var lastFreeLessonDate = languageProfile.LastFreeLessonDate;
                if (lastFreeLessonDate.Date < DateTime.Now.Date)
                {
                    if (!languageProfile.HasPendingDailyLesson)
                    {
                        UnityEngine.Debug.Log("Assigning new free daily lesson for: " + languageProfile.Id);
                        languageProfile.HasPendingDailyLesson = true;
                    }

                    languageProfile.LastFreeLessonDate = DateTime.Now.Date;
                    languageProfile.Save();
                }
            }
        }

        /// <summary>
        /// Converts only a Repeated lesson still on question 1, so a half-played repeated lesson
        /// keeps its type. It consumes the flag, advances Number the same way UpdateLevelNumber
        /// would, and swaps in a fresh question.
        /// </summary>
        private void UpdateLessonType(LanguageProfile languageProfile)
        {
            if (languageProfile.HasPendingDailyLesson &&
                languageProfile.Lesson.Type == LessonType.Repeated &&
                languageProfile.Lesson.QuestionNumber == 1)
            {
                languageProfile.HasPendingDailyLesson = false;
                languageProfile.Lesson.Type = LessonType.Standart;
                languageProfile.Lesson.Number++;
                languageProfile.Lesson.CurrentQuestion = languageProfile.GetNextQuestion();
                languageProfile.Save();
            }
        }

        /// <summary>
        /// Lesson 20 is the same free-lesson limit Lesson uses. The date goes on the current
        /// profile, which is the one whose lesson just published the event.
        /// </summary>
        private void OnLessonFinished(int lessonNumber)
        {
            if (lessonNumber == 20)
            {
                UnityEngine.Debug.Log("Last free lesson has just finished.");
                UserProfiles.Current.LastFreeLessonDate = DateTime.Now.Date;
                UserProfiles.Current.Save();
            }
        }
    }
}
