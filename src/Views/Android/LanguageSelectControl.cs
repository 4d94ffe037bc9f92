/*
 * Keeps a set of language buttons in step with the language held in GameState. Awake subscribes to
 * the profiles view's show event, so each showing highlights the stored language. SelectLanguage
 * highlights the tapped button, writes the choice and a changed flag to GameState, saves it, and
 * then switches localization.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.Views.Android
{
    public class LanguageSelectControl : MonoBehaviour
    {
        public ProfilesView ProfilesView;
        public GameState GameState;
        public List<LanguageButton> LanguageButtons;

        public void Awake()
        {
            ProfilesView.OnShowEvent += OnShow;
        }

        private void OnShow(object sender, System.EventArgs e)
        {
            UpdateButtonsState(GameState.CurrentLanguage);
        }

        private void UpdateButtonsState(LanguageEnum currentLanguage)
        {
            // If no button matches, every button is unselected; if several share the language, all
            // of them are selected.
            foreach (var languageButton in LanguageButtons)
            {
                if (languageButton.Language == currentLanguage)
                {
                    languageButton.Select();
                }
                else
                {
                    languageButton.UnSelect();
                }
            }
        }
        
        public void SelectLanguage(LanguageButton selectButton)
        {
            UpdateButtonsState(selectButton.Language);

            GameState.CurrentLanguage = selectButton.Language;
            GameState.LanguageWasChanged = true;
            GameState.Save();

            LanguageHelper.ChangeLocalization(selectButton.Language);
        }
    }
}
