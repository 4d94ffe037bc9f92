/*
 * Popup that shows a header and message by activating its GameObject. OK plays the Hide animation
 * and deactivates the popup after HideAnimationTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class NotificationPopup : MonoBehaviour
    {
        public Text Header;
        public Text Message;
        public Animator Animator;

        public float HideAnimationTime;

        public void Show(string header, string message)
        {
            Header.text = header;
            Message.text = message;
            gameObject.SetActive(true);
        }

        public void OnOK()
        {
            StartCoroutine(Hide());
        }
        
        private IEnumerator Hide()
        {
            Animator.SetTrigger("Hide");
            // If this value is shorter than the Hide clip, the object turns off before the clip
            // ends.
            yield return new WaitForSeconds(HideAnimationTime);
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            // Still true while the hide delay runs.
            return gameObject.activeSelf;
        }
    }
}
