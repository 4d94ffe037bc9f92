/*
 * Global settings and profile slots live on one MonoBehaviour whose tagged members
 * PlayerPrefsMapper loads and saves. Awake registers the instance, sets the defaults and then
 * loads the stored values. Save first records the current user profile's id and then writes
 * everything. Three zero-based slots hold the profile ids.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.PlayerPrefs;
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class GameState : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; IsFreeMode dereferences it, so reading IsFreeMode before any GameState has
        /// woken throws a NullReferenceException.
        /// </summary>
        private static GameState _instance;
        
        [PlayerPrefsField] public string Profile1Id { get; set; }
        [PlayerPrefsField] public string Profile2Id { get; set; }
        [PlayerPrefsField] public string Profile3Id { get; set; }
        [PlayerPrefsField] public string CurrentUserProfileId { get; set; }
        [PlayerPrefsField] public float MusicVolume { get; set; }
        [PlayerPrefsField] public float SoundsVolume { get; set; }
        [PlayerPrefsField] public int StarsRaiting { get; set; }
        [PlayerPrefsField] public DateTime SubscriptionEndDate { get; set; }
        [PlayerPrefsField] public DateTime FirstAdLastShowDate { get; set; }
        [PlayerPrefsField] public bool IsDoNotAskRateGameAgain { get; set; }
        [PlayerPrefsField] public bool LanguageWasChanged { get; set; }

        [PlayerPrefsField] public bool HasSubscription;

        [PlayerPrefsField] public LanguageEnum CurrentLanguage;

        public static bool IsFreeMode
        {
            get { return !_instance.HasSubscription; }
        }

        public void Awake()
        {
            _instance = this;

            // Defaults are assigned before Load, so any value that Load restores replaces them;
            // reversing the order would discard saved settings.
            MusicVolume = 0.75f;
            SoundsVolume = 0.75f;
            CurrentLanguage = LanguageHelper.GetDeviceLanguage();
            PlayerPrefsMapper.Load(this);
            Debug.Log("Game state is loaded.");
        }

        public void Save()
        {
            // With no current user profile, an empty string is saved as the id rather than null.
            CurrentUserProfileId = UserProfiles.Current != null 
                ? UserProfiles.Current.UserProfile.Id 
                : string.Empty;
            PlayerPrefsMapper.Save(this);
        }

        public void SetProfileId(int index, string profileId)
        {
            // Index 0 maps to Profile1Id, 1 to Profile2Id and 2 to Profile3Id; any other index
            // throws.
            if (index == 0)
            {
                Profile1Id = profileId;
            }
            else if (index == 1)
            {
                Profile2Id = profileId;
            }
            else if (index == 2)
            {
                Profile3Id = profileId;
            }
            else
            {
                throw new Exception("Not supported profile index: " + index);
            }
        }

        public void ResetProfileId(int index)
        {
            // A cleared slot holds an empty string, not null, matching what Save writes when there
            // is no profile.
            if (index == 0)
            {
                Profile1Id = string.Empty;
            }
            else if (index == 1)
            {
                Profile2Id = string.Empty;
            }
            else if (index == 2)
            {
                Profile3Id = string.Empty;
            }
            else
            {
                throw new Exception("Not supported profile index: " + index);
            }
        }
    }
}
