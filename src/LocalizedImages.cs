/*
 * Swaps the sprite on every listed image to match the current language, now and on every later
 * language change. The sprite is picked by the current language's position in the manager's
 * language list.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts
{
    public class LocalizedImages : MonoBehaviour
    {
        public string Title;

        public Image[] ImagesToLocalize;

        public Sprite[] LocalizationSprites;

        public void Start()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        /// <summary>
        /// LocalizationSprites must hold one sprite per language, in GetAllLanguages order. For
        /// example, the third language listed uses LocalizationSprites[2].
        /// </summary>
        private void OnLocalize()
        {
            var index = LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage);

            foreach (var image in ImagesToLocalize)
            {
                image.sprite = LocalizationSprites[index];
            }
        }
    }
}
