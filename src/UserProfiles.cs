/*
 * Loads three saved player slots into the static All array at Start and builds English, French and
 * German progress for each created profile. It then sets the static Current language profile from
 * the saved current id. Creating and deleting profiles update GameState slot ids, found from each
 * profile's position in All, and save GameState after each change. Awake fills each rank's
 * SuccessPercentToGet from a localized term, once right away and again whenever settings are
 * loaded. Other code reads Current and UserRanksPool statically, so both stay null until Start and
 * profile selection have run.
 */
using System;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Utils.PlayerPrefs;
using UnityEngine;

namespace Assets.Scripts
{
    public class UserProfiles : CommandMonoBehaviour
    {
        #region Public fields
        
        public UserRanksPool URP;
        public GameState GameState;
        public QuestionsPool QuestionsPool;
        public QuestionsPool QuestionsPoolFrench;
        public QuestionsPool QuestionsPoolGerman;
        #endregion
        
        #region Public properties
        public static LanguageProfile Current { get; private set; }
        public static UserProfile[] All { get; set; }
        
        public static UserRanksPool UserRanksPool { get; private set; }
        #endregion
        
        #region Unity api
        public void Awake()
        {
            Subscribe<GameEventArgs>(MetagameEvents.SettingsLoaded, _ =>
            {
                UpdatePercentage();
            });
            
            // Also runs once here, so the thresholds come from the current localization without
            // waiting for the event.
            UpdatePercentage();
        }
        
        public void Start()
        {
            Debug.Log("Questions Pool Size: " + QuestionsPool.Questions.Count);
           
            // Set before Load, so handlers of UserProfilesLoaded can already use the rank pool.
            UserRanksPool = URP;
            
            Load();
        }
        #endregion
    
        #region Public methods
        private void Load()
        {
            Debug.Log("Start loading profiles, id1: " + GameState.Profile1Id +
                ", id2: " + GameState.Profile2Id +
                ", id3: " + GameState.Profile3Id);

            // Slots keep their positions, so index i matches GameState's profile id i+1. An unused
            // slot holds a placeholder from CreateEmpty.
            All = new UserProfile[GameConsts.ProfilesCount];
            
            All[0] = Load(GameState.Profile1Id);
            All[1] = Load(GameState.Profile2Id);
            All[2] = Load(GameState.Profile3Id);

            if (!string.IsNullOrEmpty(GameState.CurrentUserProfileId))
            {
                // Single throws if no loaded profile, or more than one, has the saved current id.
                var current = All.Single(a => a.Id == GameState.CurrentUserProfileId);
                SelectUserProfile(current);
            }
            
            // Published only after Current is chosen, so handlers can read it.
            MetagameEvents.UserProfilesLoaded.Publish(GameEventArgs.Empty);
        }
        
        private UserProfile Load(string profileId)
        {
            // With no stored id the slot gets an empty placeholder; otherwise the record is read
            // by id. Only Created profiles get language data.
            var userProfile = !string.IsNullOrEmpty(profileId) ? PlayerPrefsMapper.Load<UserProfile>(profileId) : UserProfile.CreateEmpty();
            if (userProfile.Type == UserProfileType.Created)
            {
                InitializeLanguageProfiles(userProfile);
             
                Debug.Log("User Profile is loaded: " + profileId);
            }
            
            return userProfile;
        }
        
        private void InitializeLanguageProfiles(UserProfile userProfile)
        {
            userProfile.AddLanguageProfile(LanguageEnum.English, QuestionsPool);
            userProfile.AddLanguageProfile(LanguageEnum.French, QuestionsPoolFrench);
            userProfile.AddLanguageProfile(LanguageEnum.German, QuestionsPoolGerman);
        }
        
        public void SelectUserProfile(UserProfile userProfile)
        {
            // The profile must be initialized. An empty one has no language entries, so this
            // indexer throws KeyNotFoundException.
            Current = userProfile.LanguageProfiles[GameState.CurrentLanguage];
            
            LanguageHelper.ChangeLocalization(Current.Language);
        }
        
        public void CreateNew(string userName, UserProfile emptyUserProfile)
        {
            emptyUserProfile.Type = UserProfileType.Created;
            emptyUserProfile.Name = userName;
            // The id is generated before Save and before InitializeLanguageProfiles, because each
            // question pool reads its progress by this id.
            emptyUserProfile.GenerateId();
            emptyUserProfile.Save();
            
            InitializeLanguageProfiles(emptyUserProfile);
            
            // IndexOf compares references, so the argument must be the very object stored in All;
            // any other object yields -1.
            GameState.SetProfileId(Array.IndexOf(All, emptyUserProfile), emptyUserProfile.Id);
            
            SelectUserProfile(emptyUserProfile);
            
            GameState.Save();
        }
        
        public static bool IsNameCorrect(string playerName)
        {
            if (string.IsNullOrEmpty(playerName))
            {
                return false;
            }

            if (playerName.Length > GameConsts.ProfileNameMaxLength)
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Uses the current culture. For example, hELLO becomes Hello, a single character is only
        /// uppercased, an empty string stays empty and null throws.
        /// </summary>
        public static string UppercaseFirst(string s)
        {
            var result = string.Empty;
            if (s.Length > 0)
            {
                result += char.ToUpper(s[0]);
            }
            
            if (s.Length > 1)
            {
                result += s.Substring(1).ToLower();
            }
            
            return result;
        }
            
        public void DeleteProfile(UserProfile userProfile)
        {
            // The slot id is cleared and saved first, and then the profile data is removed;
            // Current is not changed here.
            GameState.ResetProfileId(Array.IndexOf(All, userProfile));
            GameState.Save();
            
            userProfile.Delete();
        }
        
        private void UpdatePercentage()
        {
            foreach (var rank in URP.UserRanks)
            {
                if (!string.IsNullOrEmpty(rank.PercentTerm))
                {
                    var percentString = I2.Loc.LocalizationManager.GetTermTranslation(rank.PercentTerm);
                    // Translations may use a decimal comma, so 62,5 becomes 62.5 before the
                    // invariant-culture parse.
                    percentString = percentString.Replace(',', '.');
                    
                    if (float.TryParse(percentString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float percent))
                    {
                        rank.SuccessPercentToGet = percent;
                    }
                    else
                    {
                        // When parsing fails, the rank keeps the threshold it already had.
                        Debug.Log("UserRanks. Can't parse percent string value: " + percentString);
                    }
                }
            }
            
            Debug.Log("UserRanks. Percentage is updated.");
        }
        #endregion
    }
}
