/*
 * Switches LocalizationManager to the language named in _Language, but only when HasLanguage
 * accepts that name; OnClick forwards to ApplyLanguage.
 */
using UnityEngine;

namespace I2.Loc {
    [AddComponentMenu("I2/Localization/SetLanguage")]
    public class SetLanguage : MonoBehaviour {
        public string _Language;
        public void ApplyLanguage() {
            if (LocalizationManager.HasLanguage(_Language, true, true))
                LocalizationManager.CurrentLanguage = _Language;
        }

        void OnClick() {
            ApplyLanguage();
        }
    }
}
