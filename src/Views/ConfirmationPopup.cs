/*
 * A popup that is activated with a callback. When the user confirms or cancels, it plays its
 * "Hide" animation, waits HideAnimationTime seconds, deactivates itself and passes true or false
 * to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Views
{
    public class ConfirmationPopup : MonoBehaviour
    {
        public Animator Animator;
        public float HideAnimationTime;
        
        private Action<bool> _finishAction;
        
        public void Show(Action<bool> finishAction)
        {
            _finishAction = finishAction;
            gameObject.SetActive(true);
        }

        public void OnConfirm()
        {
            StartCoroutine(Hide(true));
        }

        public void OnCancel()
        {
            StartCoroutine(Hide(false));
        }

        private IEnumerator Hide(bool result)
        {
            Animator.SetTrigger("Hide");
            yield return new WaitForSeconds(HideAnimationTime);
            
            gameObject.SetActive(false);
            // The popup is already inactive here, so IsActive reports false inside the callback;
            // Show must have set _finishAction beforehand.
            _finishAction.Invoke(result);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }
    }
}
