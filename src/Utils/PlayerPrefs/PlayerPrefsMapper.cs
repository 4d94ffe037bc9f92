/*
 * Save, Load and Delete each build one key prefix for the entity, then walk its [PlayerPrefsField]
 * fields and properties, found by reflection on every call, adding each member's name to the
 * prefix. Save writes every member even when unchanged, and Save and Delete flush preferences to
 * disk while Load only reads. Load<T> builds a new entity, stores the id in it first and then
 * loads the rest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.Utils.PlayerPrefs
{
    /// <summary>
    /// Keeps the [PlayerPrefsField] members of an entity in preferences under
    /// "__entity.&lt;type name&gt;.&lt;id&gt;.&lt;member&gt;", the id being the [PlayerPrefsEntityId] member or
    /// "__single". Values are invariant text: a bool "True"/"False", an enum by name, a DateTime
    /// round-trip. A member with no stored key keeps its value on Load.
    /// </summary>
    public static class PlayerPrefsMapper
    {
        /// <summary>
        /// Instance members of any access are found; static members are never mapped.
        /// </summary>
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Save(object entity)
        {
            var keyPrefix = GetKeyPrefix(entity);
            foreach (var member in GetFields(entity.GetType()))
            {
                UnityEngine.PlayerPrefs.SetString(keyPrefix + member.GetName(), ToText(member.GetValue<object>(entity)));
            }

            UnityEngine.PlayerPrefs.Save();
        }

        public static void Load(object entity)
        {
            var keyPrefix = GetKeyPrefix(entity);
            foreach (var member in GetFields(entity.GetType()))
            {
                var key = keyPrefix + member.GetName();
                // Checking HasKey first keeps the initializer values of members that were never
                // saved, instead of overwriting them with GetString's empty default.
                if (UnityEngine.PlayerPrefs.HasKey(key))
                {
                    member.SetValue(entity, FromText(UnityEngine.PlayerPrefs.GetString(key), member.GetMemberInfoType()));
                }
            }
        }

        public static T Load<T>(string id) where T : new()
        {
            var entity = new T();
            // The id goes in before Load because GetKeyPrefix reads it back; a type without a
            // [PlayerPrefsEntityId] member makes GetIdMember return null, so this call throws.
            GetIdMember(typeof(T)).SetValue(entity, id);
            Load(entity);
            return entity;
        }

        public static void Delete(object entity)
        {
            var keyPrefix = GetKeyPrefix(entity);
            foreach (var member in GetFields(entity.GetType()))
            {
                UnityEngine.PlayerPrefs.DeleteKey(keyPrefix + member.GetName());
            }

            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// "__entity.&lt;type name&gt;.&lt;id&gt;.", the start of each member's key.
        /// </summary>
        private static string GetKeyPrefix(object entity)
        {
            var idMember = GetIdMember(entity.GetType());
            // For a Profile whose id is 42 and a member Name, the key is
            // "__entity.Profile.42.Name"; only the short type name is used, without its namespace.
            var id = idMember != null ? idMember.GetValue<object>(entity) : "__single";
            return string.Format("__entity.{0}.{1}.", entity.GetType().Name, id);
        }

        private static IEnumerable<DataMemberInfo> GetFields(Type type)
        {
            return GetMembers<PlayerPrefsFieldAttribute>(type);
        }

        private static DataMemberInfo GetIdMember(Type type)
        {
            // Fields are listed before properties, so a marked field wins over a marked property.
            return GetMembers<PlayerPrefsEntityIdAttribute>(type).FirstOrDefault();
        }

        private static IEnumerable<DataMemberInfo> GetMembers<TAttribute>(Type type) where TAttribute : Attribute
        {
            var fields = type.GetFields(MemberFlags)
                .Where(a => a.IsDefined(typeof(TAttribute)))
                .Select(a => new DataMemberInfo(a));
            var properties = type.GetProperties(MemberFlags)
                .Where(a => a.IsDefined(typeof(TAttribute)))
                .Select(a => new DataMemberInfo(a));
            return fields.Concat(properties);
        }

        private static string ToText(object value)
        {
            if (value is DateTime date)
            {
                // The round-trip "o" form keeps the ticks and the Kind, which FromText restores
                // through RoundtripKind.
                return date.ToString("o", CultureInfo.InvariantCulture);
            }

            // Invariant culture keeps 1.5 as "1.5" on a device whose culture writes "1,5"; a null
            // value is stored as an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }

            if (type.IsEnum)
            {
                // Enum.Parse matches the stored name case-sensitively and throws when that name is
                // not in the enum.
                return Enum.Parse(type, text);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
