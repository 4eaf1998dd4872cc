using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace PELMEDEX.Reflection
{
    /// <summary>
    /// Reads properties and item types by reflection.
    /// </summary>
    public static class ReflectionUtilities
    {
        /// <summary>
        /// Returns the value of the named property of the item, or null when the item is null or
        /// has no such property.
        /// </summary>
        public static object GetPropertyValue(object item, string propertyName)
        {
            if (item == null)
                return null;

            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(propertyName, false);
            return property == null ? null : property.GetValue(item);
        }

        /// <summary>
        /// Tells whether the named property of the item equals the given value (two nulls are
        /// equal).
        /// </summary>
        public static bool IsPropertyValueEqual(object item, string propertyName, object propertyValue)
        {
            return Equals(GetPropertyValue(item, propertyName), propertyValue);
        }

        /// <summary>
        /// Returns the type of the items that a collection type holds: the element type of an
        /// array, the T of IEnumerable&lt;T&gt;, the type of a typed indexer, or object.
        /// </summary>
        public static Type GetChildItemType(this Type listType)
        {
            if (listType.IsArray)
                return listType.GetElementType();

            if (listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return listType.GetGenericArguments()[0];

            foreach (Type interfaceType in listType.GetInterfaces())
            {
                if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return interfaceType.GetGenericArguments()[0];
            }

            if (typeof(IList).IsAssignableFrom(listType))
            {
                PropertyInfo indexer = listType.GetProperty("Item", new[] { typeof(int) });
                if (indexer != null && indexer.PropertyType != typeof(object))
                    return indexer.PropertyType;
            }

            return typeof(object);
        }
    }
}
