// Stand-in for the I2 Localization plug-in: the Localize component showing a term's translation in
// the Text of its game object and following every change of language or import.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private string _term;

        public void SetTerm(string primary)
        {
            _term = primary;
            OnLocalize();
        }

        private void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            LocalizationManager.TermsImported += OnLocalize;
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.TermsImported -= OnLocalize;
        }

        /// <summary>
        /// Without a Text on the object only the term is kept; an unknown term leaves the text as it is.
        /// </summary>
        private void OnLocalize()
        {
            var label = GetComponent<Text>();
            if (label == null || string.IsNullOrEmpty(_term))
            {
                return;
            }

            var translation = LocalizationManager.GetTermTranslation(_term);
            if (translation != null)
            {
                label.text = translation;
            }
        }
    }
}
