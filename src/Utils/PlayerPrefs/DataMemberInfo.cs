/*
 * Wraps either a reflected field or a reflected property behind one interface for reading,
 * writing, naming and typing a member of an object. Each instance holds only the one member its
 * constructor received, and every method checks the field first and falls back to the property.
 */
using System;
using System.Reflection;

namespace Assets.Scripts.Utils.PlayerPrefs
{
    public class DataMemberInfo
    {
        private readonly FieldInfo _fieldInfo;
        private readonly PropertyInfo _propertyInfo;

        public DataMemberInfo(FieldInfo fieldInfo)
        {
            _fieldInfo = fieldInfo;
        }

        public DataMemberInfo(PropertyInfo propertyInfo)
        {
            _propertyInfo = propertyInfo;
        }

        public T GetValue<T>(object entity)
        {
            var value = (_fieldInfo != null) ? 
                _fieldInfo.GetValue(entity) : 
                _propertyInfo.GetValue(entity, null);

            // A null value casts to null when T is a reference type but throws when T is a value
            // type; a value of another type throws InvalidCastException.
            return (T)value;
        }

        public void SetValue(object entity, object value)
        {
            if (_fieldInfo != null)
            {
                _fieldInfo.SetValue(entity, value);
            }
            else
            {
                _propertyInfo.SetValue(entity, value, null);
            }
        }

        public string GetName()
        {
            return _fieldInfo != null ? _fieldInfo.Name : _propertyInfo.Name;
        }

        public Type GetMemberInfoType()
        {
            return _fieldInfo != null ? _fieldInfo.FieldType : _propertyInfo.PropertyType;
        }
    }
}
