/*
 * Keeps the version, region-link and localized-string files in persistent storage, seeding them
 * from bundled defaults on first run and loading them at once. It then fetches a remote version
 * number. When the server number is higher, it downloads the links, the strings and the other-game
 * icons one after another. The new version is written only if neither the links nor the strings
 * download failed, so a partial update is retried in full on the next start. A successful strings
 * download publishes SettingsLoaded so listeners can re-read their settings.
 */
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;
using System.Collections;
using System.IO;
using UnityEngine;


namespace Assets.Scripts.Managers
{
    public class DownloadManager : MonoBehaviour
    {
        #region Version

        private const string VersionFileName = "knowledgetrainer_unity_localisation_version.txt";

        private const string VersionUrl = "https://appfiles.example/p/apps/knowledgetrainerfree/knowledgetrainer_unity_localisation_version.txt";

        #endregion

        #region Region Links

        private const string RegionLinksFileName = "regionlinks.json";

        private const string RegionLinksUrl = "https://applinks.example/p/apps/regionlinks.json";

        #endregion

        #region Strings

        public const string StringsFileName = "Localizable_strings_DE_EN_FR_Unity.csv";

        private const string StringsUrl = "https://appfiles.example/p/apps/knowledgetrainerfree/Localizable_strings_DE_EN_FR_Unity.csv";

        #endregion

        public TextAsset DefaultVersion;

        public ProductLinksManager ProductLinksManager;

        public TextAsset DefaultRegionLinks;

        public TextAsset DefaultStrings;

        public OtherGameItem[] OtherGameItems;

        /// <summary>
        /// Set only by the region-links and strings downloads. Icon downloads do not affect it.
        /// </summary>
        private bool _isUpdateFailed;

        #region MonoBehaviour

        /// <summary>
        /// Loading from disk happens synchronously before the coroutine, so links and strings are
        /// available even when the network is not.
        /// </summary>
        public void Awake()
        {
            CopyIfMissing(VersionFileName, DefaultVersion.text);
            CopyIfMissing(RegionLinksFileName, DefaultRegionLinks.text);
            CopyIfMissing(StringsFileName, DefaultStrings.text);

            ProductLinksManager.LoadRegionLinks(GetText(RegionLinksFileName));

            LocalizationStringsUpdater.UpdateStrings(GetText(StringsFileName));
            UpdateOtherGameItemStrings();
            UpdateOtherGameItemTextures();

            StartCoroutine(LoadingCoroutine());
        }

        #endregion

        private string GetDestinationPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// Existing files are never replaced here, so downloaded versions survive restarts.
        /// </summary>
        private void CopyIfMissing(string fileName, string text)
        {
            var destinationPath = GetDestinationPath(fileName);
            if (!File.Exists(destinationPath))
            {
                Debug.Log("Copy default file: " + fileName);
                File.WriteAllText(destinationPath, text);
            }
        }

        private void Overwrite(string fileName, string text)
        {
            Debug.Log("Overwrite with new file version: " + fileName);

            var destinationPath = GetDestinationPath(fileName);
            File.WriteAllText(destinationPath, text);
        }

        private string GetText(string fileName)
        {
            return File.ReadAllText(GetDestinationPath(fileName));
        }

        private IEnumerator LoadingCoroutine()
        {
            var www = new WWW(VersionUrl);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("Server version loading error.");
                yield break;
            }

            string strLocalVersion = GetText(VersionFileName);
            int localVersion;
            // The local version file must hold a plain integer such as "7". Otherwise the update
            // check stops.
            if (!int.TryParse(strLocalVersion, out localVersion))
            {
                Debug.LogError("Can't parse 'VersionFileName': " + strLocalVersion);
                yield break;
            }

            int serverVersion;
            if (!int.TryParse(www.text, out serverVersion))
            {
                Debug.LogError("Can't parse 'serverVersion': " + www.text);
                yield break;
            }

            Debug.Log("Local version is " + localVersion + ", server version is " + serverVersion);

            // An equal or lower server number does nothing. For example, local 7 and server 8
            // trigger all three downloads.
            if (serverVersion > localVersion)
            {
                Debug.Log("New server version is detected.");

                // Each download is awaited before the next one starts.
                yield return StartCoroutine(LoadRegionLinks());
                yield return StartCoroutine(LoadStrings());
                yield return StartCoroutine(LoadOtherGamesIcons());

                // The version file is written last. If the strings download failed, the old number
                // stays and every file is fetched again next start, including ones that succeeded.
                if (!_isUpdateFailed)
                {
                    Overwrite(VersionFileName, www.text);
                }
            }
        }

        private IEnumerator LoadRegionLinks()
        {
            var www = new WWW(RegionLinksUrl);
            yield return www;
            if (www.error == null)
            {
                // The response is written to disk first and then reloaded from the file, so memory
                // and disk stay in step.
                Overwrite(RegionLinksFileName, www.text);

                ProductLinksManager.LoadRegionLinks(GetText(RegionLinksFileName));
            }
            else
            {
                _isUpdateFailed = true;
                Debug.Log("Region links loading error: " + www.error);
            }
        }

        private IEnumerator LoadStrings()
        {
            var www = new WWW(StringsUrl);
            yield return www;
            if (www.error == null)
            {
                Overwrite(StringsFileName, www.text);

                LocalizationStringsUpdater.UpdateStrings(GetText(StringsFileName));
                UpdateOtherGameItemStrings();

                // Listeners such as the ad manager re-read their terms from the new strings.
                MetagameEvents.SettingsLoaded.Publish(GameEventArgs.Empty);
            }
            else
            {
                _isUpdateFailed = true;
                Debug.Log("Strings loading error: " + www.error);
            }
        }

        /// <summary>
        /// Icons download one at a time, in array order.
        /// </summary>
        private IEnumerator LoadOtherGamesIcons()
        {
            foreach (var item in OtherGameItems)
            {
                yield return StartCoroutine(item.DownloadAndSaveIcon());
            }
        }

        private void UpdateOtherGameItemStrings()
        {
            foreach (var item in OtherGameItems)
            {
                item.UpdateStrings();
            }
        }

        private void UpdateOtherGameItemTextures()
        {
            foreach (var item in OtherGameItems)
            {
                item.UpdateIconTexture();
            }
        }
    }
}
