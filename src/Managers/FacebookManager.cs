/*
 * Initializes the Facebook SDK once when the object starts, with no callbacks.
 */
using UnityEngine;


namespace Assets.Scripts.Managers
{
    public class FacebookManager : MonoBehaviour
    {
        public void Start()
        {
            Facebook.Unity.FB.Init(null, null);
        }
    }
}
