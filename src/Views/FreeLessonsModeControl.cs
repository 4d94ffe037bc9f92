/*
 * Each time the linked view is shown, toggles two groups of objects by the type of the lesson
 * behind its last question result. A Repeated lesson activates the first group and hides the
 * second, and any other type does the reverse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Views
{
    public class FreeLessonsModeControl : MonoBehaviour
    {
        public ViewBase LinkedView;
        public List<GameObject> ForFreeLessonsPassedMode;
        public List<GameObject> ForStandardMode;

        public void Awake()
        {
            LinkedView.OnShowEvent += OnViewShow;
        }

        private void OnViewShow(object sender, EventArgs eventArgs)
        {
            ForFreeLessonsPassedMode.ForEach(a => a.SetActive(IsFreeLessonsPassedMode()));
            ForStandardMode.ForEach(a => a.SetActive(!IsFreeLessonsPassedMode()));
        }

        private bool IsFreeLessonsPassedMode()
        {
            return LinkedView.Lesson.LastQuestionResult.LessonType == LessonType.Repeated;
        }
    }
}
