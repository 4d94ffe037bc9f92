/*
 * One entry in the other-games list. It sets its name and description terms and reads its product
 * id from localization keyed by Id and device type. On the iPhone player it downloads its icon and
 * caches it under persistentDataPath. UpdateIconTexture later reloads that cached file, so once
 * DownloadAndSaveIcon has succeeded the icon is available without a new download.
 */
using System.Collections;
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class OtherGameItem : MonoBehaviour
    {
        public string Id;
        public Localize NameLocalize;
        public Localize DescriptionLocalize;
        public RawImage Icon;

        /// <summary>
        /// Filled by UpdateStrings from a localized term and stays null until that runs.
        /// </summary>
        public string ProductId { get; private set; }

        private string GetDestinationPath()
        {
            return Path.Combine(Application.persistentDataPath, Id + ".png");
        }

        public void UpdateStrings()
        {
            var device = GetDevice();

            // For example, Id "7" on an iPad gives "other_games_text_app_7_ipad_name".
            var termName = string.Format("other_games_text_app_{0}_{1}_name", Id, device);
            NameLocalize.SetTerm(termName);

            var termDescription = string.Format("other_games_text_app_{0}_{1}_desc", Id, device);
            DescriptionLocalize.SetTerm(termDescription);

            var productIdTerm = string.Format("other_games_text_app_{0}_{1}_key_string", Id, device);
            ProductId = LocalizationManager.GetTermTranslation(productIdTerm);
        }

        private string GetDevice()
        {
            // Any model name without "iPad" counts as iphone.
            return !SystemInfo.deviceModel.Contains("iPad") ? "iphone" : "ipad";
        }

        public IEnumerator DownloadAndSaveIcon()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var iconUrlTerm = string.Format("other_games_text_app_{0}_{1}_icon_url", Id, GetDevice());
                var iconUrl = LocalizationManager.GetTermTranslation(iconUrlTerm);
                WWW www = new WWW(iconUrl);

                yield return www;

                // A null error marks success; only then are the bytes written to the cache file
                // and the texture shown, while a failure only logs.
                if (www.error == null)
                {
                    File.WriteAllBytes(GetDestinationPath(), www.bytes);
                    Icon.texture = www.texture;
                    Debug.Log(string.Format("Other game item icon is downloaded: {0}", iconUrl));
                }
                else
                {
                    Debug.Log(string.Format("Other game item icon download error: {0}. Url: {1} ", www.error, iconUrl));
                }
            }
        }

        public void UpdateIconTexture()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (File.Exists(GetDestinationPath()))
                {
                    // Needs Icon.texture to be set, since the new texture takes its size;
                    // LoadImage then replaces it with the file's image.
                    var texture = new Texture2D(Icon.texture.width, Icon.texture.height);
                    texture.LoadImage(File.ReadAllBytes(GetDestinationPath()));
                    Icon.texture = texture;
                }
            }
        }
    }
}
