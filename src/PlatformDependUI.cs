/*
 * Keeps its game object active only on the listed runtime platforms, unless IsForceVisible is set,
 * and checks this each time the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class PlatformDependUI : MonoBehaviour
    {
        public List<RuntimePlatform> Platforms;
        public bool IsForceVisible;

        public void OnEnable()
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // Deactivating from inside OnEnable leaves the object off, and the check runs again
            // only when something enables it again.
            gameObject.SetActive(IsForceVisible || Platforms.Contains(Application.platform));
        }
    }
}
