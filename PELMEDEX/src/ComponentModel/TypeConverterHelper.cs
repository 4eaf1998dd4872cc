namespace PELMEDEX.ComponentModel
{
    /// <summary>
    /// <see cref="System.ComponentModel.TypeConverter"/> helper class.
    /// </summary>
    public static class TypeConverterHelper
    {
        /// <summary>
        /// Convert a value to a specified type.
        /// </summary>
        /// <typeparam name="T">The type to convert the value too.</typeparam>
        /// <param name="value">The source value to convert.</param>
        /// <returns>An instance of type T on success; otherwise null.</returns>
        public static T Convert<T>(string value)
        {
            // Null input yields default(T): null for reference types, and 0 or false for value
            // types, not only null as the summary says.
            if (value == null)
            {
                return default(T);
            }
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            // If T's converter cannot read strings, this returns default(T) without throwing.
            // Malformed text that the converter does accept still throws from the converter.
            if (converter != null && converter.CanConvertFrom(typeof(string)))
            {
                // Parsed with the invariant culture, so "1.5" means one and a half whatever the
                // user's culture.
                return (T)converter.ConvertFromInvariantString(value);
            }
            return default(T);
        }

        /// <summary>
        /// Convert a value to a specified type.
        /// </summary>
        /// <typeparam name="T">The type to convert the value too.</typeparam>
        /// <param name="value">The source value to convert.</param>
        /// <returns>An instance of type T on success; otherwise null.</returns>
        public static T ConvertWithUICulture<T>(string value)
        {
            if (value == null)
            {
                return default(T);
            }
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            if (converter != null && converter.CanConvertFrom(typeof(string)))
            {
                // No culture is passed, so standard converters fall back to
                // CultureInfo.CurrentCulture. Under a German culture, "1,5" reads as one and a
                // half.
                return (T)converter.ConvertFromString(value);
            }
            return default(T);
        }

        /// <summary>
        /// Convert a value to a specified type.
        /// </summary>
        /// <typeparam name="T">The type to convert the value too.</typeparam>
        /// <param name="value">The source value to convert.</param>
        /// <returns>An instance of type T on success; otherwise null.</returns>
        public static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            // The check uses the value's runtime type. For example, an int converter accepts a
            // string, but a value of an unsupported type returns default(T).
            if (converter != null && converter.CanConvertFrom(value.GetType()))
            {
                // CCSDK-4681 - Needed ConvertFrom instead of ConvertFromInvariantString because of
                // InvariantCulture doesn't handle all cases for localization of numeric types.
                return (T)converter.ConvertFrom(value);
            }
            return default(T);
        }

        /// <summary>
        /// Convert a value to a specified type.  If the instance is an object <see cref="System.ComponentModel.TypeConverter"/> is
        /// obtained from <see cref="System.ComponentModel.TypeDescriptor.GetConverter(Type)"/> otherwise it is obtained using
        /// <see cref="System.ComponentModel.TypeDescriptor.GetConverter(Object)"/>
        /// </summary>
        /// <typeparam name="T">The type to convert the value too.</typeparam>
        /// <param name="instance">The instance to use as the base instance for obtaining the proper <typeparamref name="T"/></param>
        /// <param name="value">The source value to convert.</param>
        /// <returns>An instance of type T on success; otherwise null.</returns>
        public static T Convert<T>(T instance, string value)
        {
            if (value == null)
            {
                return default(T);
            }
            System.ComponentModel.TypeConverter converter = null;
            // For a value type T, instance is never null, so the instance-based lookup below is
            // always used. For a reference type, GetConverter(instance) can pick a converter from
            // the runtime type or from the instance's own type descriptor.
            if (instance == null)
            {
                converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            }
            else
            {
                converter = System.ComponentModel.TypeDescriptor.GetConverter(instance);
            }
            // value is a string here, so this only asks whether the converter reads strings.
            if (converter != null && converter.CanConvertFrom(value.GetType()))
            {
                // Parsed with the invariant culture, unlike the object overload below.
                return (T)converter.ConvertFromInvariantString(value);
            }
            return default(T);
        }

        /// <summary>
        /// Convert a value to a specified type.  If the instance is an object <see cref="System.ComponentModel.TypeConverter"/> is
        /// obtained from <see cref="System.ComponentModel.TypeDescriptor.GetConverter(Type)"/> otherwise it is obtained using
        /// <see cref="System.ComponentModel.TypeDescriptor.GetConverter(Object)"/>
        /// </summary>
        /// <typeparam name="T">The type to convert the value too.</typeparam>
        /// <param name="instance">The instance to use as the base instance for obtaining the proper <typeparamref name="T"/></param>
        /// <param name="value">The source value to convert.</param>
        /// <returns>An instance of type T on success; otherwise null.</returns>
        public static T Convert<T>(T instance, object value)
        {
            if (value == null)
            {
                return default(T);
            }
            System.ComponentModel.TypeConverter converter = null;
            if (instance == null)
            {
                converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            }
            else
            {
                converter = System.ComponentModel.TypeDescriptor.GetConverter(instance);
            }
            if (converter != null && converter.CanConvertFrom(value.GetType()))
            {
                // CCSDK-4681 - Needed ConvertFrom instead of ConvertFromInvariantString because of
                // InvariantCulture doesn't handle all cases for localization of numeric types.
                return (T)converter.ConvertFrom(value);
            }
            return default(T);
        }
    }
}
