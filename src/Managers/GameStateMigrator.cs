/*
 * Upgrades saved PlayerPrefs state once, at Awake. A fresh install is detected by the missing
 * subscription key and is only stamped with the current version. An existing install without a
 * version key counts as version 1. In that case the single global language setting is moved onto
 * each of up to three stored profiles, and the global key is deleted.
 */
using UnityEngine;
using Assets.Scripts.Utils.PlayerPrefs;

namespace Assets.Scripts.Managers
{
    public class GameStateMigrator : MonoBehaviour
    {
        private const string GameStateVersionKey = "GameStateVersion";
        private const int GameStateVersion = 2;

        public void Awake()
        {
            Migrate();
        }

        private void Migrate()
        {
            if (!IsFirstPlay())
            {
                // Installs created before the version key existed have no such key, so the default
                // of 1 marks them for migration.
                var version = PlayerPrefs.GetInt(GameStateVersionKey, 1);

                if (version == 1)
                {
                    MigrateToVersion2();
                }
            }
            
            // Always written, so a later launch reads 2 and skips the migration.
            PlayerPrefs.SetInt(GameStateVersionKey, GameStateVersion);
            PlayerPrefs.Save();
        }

        private bool IsFirstPlay()
        {
            // This key is treated as proof of an earlier session. Without it there is no old state
            // to convert.
            return !PlayerPrefs.HasKey("__entity.GameState.__single.HasSubscription");
        }

        private void MigrateToVersion2()
        {
            Debug.Log("GameState Migrator start migration to version 2.");
            
            var languageString = PlayerPrefs.GetString("__entity.GameState.__single.CurrentLanguage");
            PlayerPrefs.DeleteKey("__entity.GameState.__single.CurrentLanguage");
            var language = (LanguageEnum)System.Enum.Parse(typeof(LanguageEnum), languageString);
            
            ChangeLanguage("__entity.GameState.__single.Profile1Id", language);
            ChangeLanguage("__entity.GameState.__single.Profile2Id", language);
            ChangeLanguage("__entity.GameState.__single.Profile3Id", language);
            
            Debug.Log("GameState is version 2 now.");
        }

        private void ChangeLanguage(string profileIdKey, LanguageEnum language)
        {
            var id = PlayerPrefs.GetString(profileIdKey);
            // An empty slot has no id and is skipped, so fewer than three profiles is fine.
            if (!string.IsNullOrEmpty(id))
            {
                var userProfile = PlayerPrefsMapper.Load<UserProfile>(id);
                userProfile.ChangeLanguage(language);
            }
        }
    }
}
