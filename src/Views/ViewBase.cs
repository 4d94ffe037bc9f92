using System;
using System.Collections;
using Assets.Scripts.Utils.GameEvents;
using UnityEngine;

namespace Assets.Scripts.Views
{
    /// <summary>
    /// Where a view's transition is heading: In while it comes on screen, Out while it leaves.
    /// </summary>
    public enum TransitionTargetType
    {
        None,
        In,
        Out
    }

    /// <summary>
    /// Base of the screens. A view is shown while its Content is active; switching hides this view
    /// and shows the next one, after this view's "Out" animation when asked to.
    /// </summary>
    public class ViewBase : CommandMonoBehaviour
    {
        public GameObject Content;
        public Animator Animator;
        public AudioClip BackgroundMusic;

        public event EventHandler OnShowEvent;

        public TransitionTargetType Target { get; private set; }

        public Lesson Lesson
        {
            get { return UserProfiles.Current.Lesson; }
        }

        public bool IsActive
        {
            get { return Content.activeSelf; }
        }

        public void Awake()
        {
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnBackKey()
        {
        }

        public override void Update()
        {
            base.Update();

            if (IsActive && Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackKey();
            }
        }

        public void SwitchTo(ViewBase view)
        {
            Content.SetActive(false);
            OnHide();

            view.Show();
        }

        public void SwitchAfterOut(ViewBase view)
        {
            StartCoroutine(SwitchAfterOutAnimation(view));
        }

        private IEnumerator SwitchAfterOutAnimation(ViewBase view)
        {
            Target = TransitionTargetType.Out;
            Animator.SetTrigger("Out");
            yield return new AnimatorEvents(Animator).WaitExit("Out");

            SwitchTo(view);
        }

        private void Show()
        {
            Target = TransitionTargetType.In;
            Content.SetActive(true);
            MetagameEvents.ViewTransitionStarted.Publish(new GameEventArgs<ViewBase>(this));
            Animator.SetTrigger("In");

            OnShow();
            OnShowEvent?.Invoke(this, EventArgs.Empty);

            StartCoroutine(WaitShown());
        }

        private IEnumerator WaitShown()
        {
            yield return new AnimatorEvents(Animator).WaitExit("In");

            if (Target == TransitionTargetType.In)
            {
                Target = TransitionTargetType.None;
            }
        }

        /// <summary>
        /// Asks the Android activity to move the game to the background.
        /// </summary>
        protected void AndroidMoveGameToBack()
        {
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }
}
