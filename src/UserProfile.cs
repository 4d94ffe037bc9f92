/*
 * Holds one player's name and id plus a map of per-language profiles, and saves or deletes itself
 * through PlayerPrefsMapper. A profile starts as Created from the constructor or as Empty from
 * CreateEmpty. Id must be set before AddLanguageProfile, because each language's question pool is
 * built with it.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.PlayerPrefs;
using UnityEngine;

namespace Assets.Scripts
{
    public class UserProfile
    {
        #region Contructor
        
        public UserProfile()
        {
            Type = UserProfileType.Created;
            LanguageProfiles = new Dictionary<LanguageEnum, LanguageProfile>();
        }
        
        #endregion
        
        #region Public properties
        [PlayerPrefsEntityId]
        public string Id { get; set; }
        
        [PlayerPrefsField]
        public string Name { get; set; }
        
        public UserProfileType Type { get; set; }
        
        public Dictionary<LanguageEnum, LanguageProfile> LanguageProfiles { get; set; }
        
        #endregion
        
        #region Public methods
        public void GenerateId()
        {
            // Unity's integer Random.Range excludes its upper bound, so a name Player gets ids
            // from Player-10000 to Player-99998.
            Id = Name + "-" + Random.Range(10000, 99999);
        }
        
        public void AddLanguageProfile(LanguageEnum language, QuestionsPool questionsPool)
        {
            var userQuestionsPool = new UserQuestionsPool(Id, language, questionsPool);
            
            // Dictionary.Add throws if this language already has a profile.
            LanguageProfiles.Add(language, new LanguageProfile(this, language, userQuestionsPool));
        }

        public void Save()
        {
            PlayerPrefsMapper.Save(this);
        }

        public static UserProfile CreateEmpty()
        {
            var up = new UserProfile();
            up.Name = string.Empty;
            up.Type = UserProfileType.Empty;
            
            return up;
        }
        
        public void Delete()
        {
            foreach (var languageProfile in LanguageProfiles.Values)
            {
                languageProfile.Delete();
            }
            
            LanguageProfiles.Clear();
            
            // The mapper receives the profile while Id is still set. The fields are cleared only
            // afterwards, which leaves an Empty object that CreateNew can reuse.
            PlayerPrefsMapper.Delete(this);
            
            Id = string.Empty;
            Name = string.Empty;
            Type = UserProfileType.Empty;
        }
        #endregion
    }
}
