using Assets.Scripts.Managers;
using Assets.Scripts.Utils.PlayerPrefs;
using UnityEngine;

namespace Assets.Scripts.DataMigration
{
    public class SQLiteMigration
    {
        /// <summary>
        /// Entry point for migration; it only delegates to Migrate, which currently has no steps.
        /// </summary>
        public static void Run()
        {
            Migrate();
        }

        public static void Migrate()
        {
            //nothing to migrate, User Profiles are implemented from the scratch
        }
    }
}
