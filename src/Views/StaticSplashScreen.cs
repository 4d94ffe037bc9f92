/*
 * Sets the localization language before the main scene loads, reading the saved choice straight
 * from PlayerPrefs. The device language is used when no change was saved, and scene 1 is then
 * loaded asynchronously.
 */
using System;
using Assets.Scripts.Managers;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Views
{
    public class StaticSplashScreen : MonoBehaviour
    {
        private const string LanguageWasChangedKey = "__entity.GameState.__single.LanguageWasChanged";
        private const string CurrentLanguageKey = "__entity.GameState.__single.CurrentLanguage";

        public void Start()
        {
            LanguageEnum language;

            // The flag is stored as text, so only the exact string "True" counts.
            var languageWasChanged = PlayerPrefs.GetString(LanguageWasChangedKey) == "True";
            if (languageWasChanged)
            {
                var languageString = PlayerPrefs.GetString(CurrentLanguageKey);
                // Enum.Parse throws if the stored string names no LanguageEnum member.
                language = (LanguageEnum)Enum.Parse(typeof(LanguageEnum), languageString);
            }
            else
            {
                language = LanguageHelper.GetDeviceLanguage();
            }

            Debug.Log("Static splash screen language: " + language);
            LocalizationManager.CurrentLanguage = language.ToString();

            SceneManager.LoadSceneAsync(1);
        }
    }
}
