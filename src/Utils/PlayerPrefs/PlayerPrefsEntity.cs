/*
 * Declares two empty marker attributes, allowed only on fields and properties, that carry no data
 * beyond their presence.
 */
using System;

namespace Assets.Scripts.Utils.PlayerPrefs
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PlayerPrefsEntityIdAttribute : Attribute
    {
    }
    
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PlayerPrefsFieldAttribute : Attribute
    {
    }
}
