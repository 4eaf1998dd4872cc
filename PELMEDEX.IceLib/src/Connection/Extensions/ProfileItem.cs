namespace PELMEDEX.IceLib.Connection.Extensions
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Serialization.Formatters.Binary;
    using PELMEDEX.Runtime.Serialization;

    /// <summary>
    ///     Contains information about the user profile key.
    /// </summary>
    public class ProfileItem
    {
        private const string _Separator = "/";

        bool _IsPlainTextValue;

        /// <summary>
        /// Gets a value indicating if value is plain text.
        /// </summary>
        public bool IsPlainTextValue
        {
            get { return _IsPlainTextValue; }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProfileItem" /> class.
        /// </summary>
        /// <param name="namespacePath">The namespace path.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isPlainTextValue">
        /// Indicates if value should be serialized. If value is serialized
        /// value is expected be a simple type e.g. int, string.
        ///</param>
        internal ProfileItem(string namespacePath, string key, object value, bool isPlainTextValue)
        {
            Guard.ArgumentNotNull(namespacePath, "namespacePath");
            Guard.ArgumentNotNull(key, "key");
            Guard.ArgumentNotNull(value, "value");

            NamespacePath = namespacePath;
            Key = key;
            Value = value;
            _IsPlainTextValue = isPlainTextValue;
            if (!isPlainTextValue)
            {
                SerialValue = Serialize(Value);
                DeserializationMethod = DeserializationMethod.Unknown;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProfileItem" /> class.
        /// </summary>
        /// <param name="namespacePath">The namespace path.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException">Value cannot be null.</exception>
        public ProfileItem(string namespacePath, string key, object value) : this(namespacePath, key, value, false)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProfileItem" /> class.
        /// </summary>
        /// <param name="namespacePath">The namespace path.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException">Value cannot be null.</exception>
        public ProfileItem(string namespacePath, string key, string value)
        {
            Guard.ArgumentNotNull(namespacePath, "namespacePath");
            Guard.ArgumentNotNull(key, "key");
            Guard.ArgumentNotNull(value, "value");

            NamespacePath = namespacePath;
            Key = key;
            Value = value;
            _IsPlainTextValue = true;
        }

        /// <summary>
        /// Converts an array of serialized values into an IceLib readable form.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="namespacePath"></param>
        /// <param name="key"></param>
        /// <param name="serializedValues"></param>
        /// <returns></returns>
        internal static ProfileItem DeserializeProfileItem(
            Session session, string namespacePath, string key, string[] serializedValues)
        {
            if (serializedValues == null)
                throw new IceLibException(Localization.LoadString(session, "UNEXPECTED_FORMAT"));

            ProfileItem profileItem;

            if (1 == serializedValues.Length)
            {
                object pi;
                DeserializationMethod dm;
                try
                {
                    pi = Deserialize(serializedValues[0]);
                    dm = DeserializationMethod.XmlDeserialization;
                }
                catch
                {
                    pi = serializedValues[0];
                    dm = DeserializationMethod.SingleStringValue;
                }

                profileItem = new ProfileItem(namespacePath, key, pi);
                profileItem.DeserializationMethod = dm;
            }
            else
            {
                profileItem = new ProfileItem(namespacePath, key, serializedValues);
                profileItem.DeserializationMethod = DeserializationMethod.MultiStringValue;
            }

            return profileItem;
        }

        /// <summary>
        ///     Gets the namespace path.
        /// </summary>
        /// <value>The namespace path.</value>
        public string NamespacePath { get; private set; }

        /// <summary>
        ///     Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { get; private set; }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; private set; }

        internal string SerialValue { get; private set; }
        internal DeserializationMethod DeserializationMethod { get; set; }

        internal ProfileItemParts ExtractProfileItemParts()
        {
            string fullyQualifiedKey = NamespacePath + _Separator + Key;

            int indexOf = fullyQualifiedKey.LastIndexOf(_Separator);
            if (-1 == indexOf)
                return null;

            string fullyQualifiedNamespacePath = fullyQualifiedKey.Substring(0, indexOf);
            string valueName = fullyQualifiedKey.Substring(indexOf + 1);

            return new ProfileItemParts(fullyQualifiedNamespacePath, valueName);
        }

        internal void SetValue(ProfileItem source)
        {
            Value = source.Value;
            _IsPlainTextValue = source.IsPlainTextValue;

            if (_IsPlainTextValue)
            {
                SerialValue = null;
                DeserializationMethod = DeserializationMethod.Unknown;
            }
            else
            {
                SerialValue = Serialize(source.Value);
                DeserializationMethod = source.DeserializationMethod;
            }
        }

        private static string Serialize(object obj)
        {
            return Base64StringSerializer.Serialize(obj);
        }
        private static object Deserialize(string s)
        {
            // The binder admits only the simple values a profile item holds, so stored data of any
            // other type throws here and the caller keeps it as its stored string.
            var formatter = new BinaryFormatter { AssemblyFormat = FormatterAssemblyStyle.Simple, Binder = new SimpleValueBinder() };
            using (var ms = new MemoryStream(Convert.FromBase64String(s)))
            {
                return formatter.Deserialize(ms);
            }
        }

        private sealed class SimpleValueBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Primitives, string, decimal, DateTime, TimeSpan, Guid and arrays of them, from mscorlib only.
                Type type = new AssemblyName(assemblyName).Name == "mscorlib" ? typeof(object).Assembly.GetType(typeName) : null;
                Type valueType = (type != null && type.IsArray) ? type.GetElementType() : type;
                if (valueType != null && (valueType.IsPrimitive || valueType == typeof(string) || valueType == typeof(decimal) ||
                    valueType == typeof(DateTime) || valueType == typeof(TimeSpan) || valueType == typeof(Guid)))
                {
                    return type;
                }

                throw new SerializationException("Unexpected type in profile value: " + typeName);
            }
        }

        internal class ProfileItemParts
        {
            public string FullyQualifiedNamespacePath { get; private set; }
            public string ValueName { get; private set; }

            public ProfileItemParts(string fullyQualifiedNamespacePath, string valueName)
            {
                FullyQualifiedNamespacePath = fullyQualifiedNamespacePath;
                ValueName = valueName;
            }
        }

        private static string MakeNamespacePath(ProfileItem pi)
        {
            string namespacePath = CustomProfileCache.NormalizeNamespacePath(pi.NamespacePath);
            string key = CustomProfileCache.CleanDelimiters(pi.Key);
            return CustomProfileCache.MakeProfilePath(namespacePath, key);
        }

        private static bool ObjectEquals(ProfileItem a, ProfileItem b)
        {
            if (a.IsPlainTextValue != b.IsPlainTextValue)
            {
                return false;
            }

            int ns = string.Compare(MakeNamespacePath(a), MakeNamespacePath(b), System.StringComparison.OrdinalIgnoreCase);

            int val = 0;
            if (a.IsPlainTextValue)
            {
                val = string.Compare((string)a.Value, (string)b.Value);
            }
            else
            {
                val = string.Compare(a.SerialValue, b.SerialValue); 
            }

            return (ns == 0) && (val == 0);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="T:System.Object" /> is equal to the current
        ///     <see cref="T:System.Object" />.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with the current <see cref="T:System.Object" />.</param>
        /// <returns>
        ///     true if the specified <see cref="T:System.Object" /> is equal to the current
        ///     <see cref="T:System.Object" />; otherwise, false.
        /// </returns>
        /// <seealso cref="Equals(ProfileItem)" />
        public override bool Equals(object obj)
        {
            var other = obj as ProfileItem;
            if (other == null)
            {
                return false;
            }
            ProfileItem them = (ProfileItem)obj;
            return ObjectEquals(this, them);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="ProfileItem" /> is equal to the current
        ///     <see cref="ProfileItem" />.
        /// </summary>
        /// <param name="other">The <see cref="ProfileItem" /> to compare with the current <see cref="ProfileItem" />.</param>
        /// <returns>
        ///     true if the specified <see cref="ProfileItem" /> is equal to the current <see cref="ProfileItem" />; otherwise, false.
        /// </returns>
        /// <seealso cref="Equals(object)" />
        public bool Equals(ProfileItem other)
        {
            return (other != null) && ObjectEquals(this, other);
        }

        /// <summary>
        ///     Equality operator.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///     True if both <see cref="ProfileItem" />s are equal.
        /// </returns>
        /// <seealso cref="Equals(ProfileItem)" />
        /// <seealso cref="Equals(Object)" />
        public static bool operator ==(ProfileItem a, ProfileItem b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return ObjectEquals(a, b);
        }

        /// <summary>
        ///     Inequality operator.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///     True if both <see cref="ProfileItem" />s are not equal.
        /// </returns>
        /// <seealso cref="Equals(ProfileItem)" />
        /// <seealso cref="Equals(Object)" />
        public static bool operator !=(ProfileItem a, ProfileItem b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="ProfileItem"/> instance.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(MakeNamespacePath(this));
        }

        /// <summary>
        /// Shows key path and serialized value.
        /// </summary>
        /// <returns>Namespace path and serialized value.</returns>
        public override string ToString()
        {
            string fmt = "{0}/{1}\r\n{2}";
            string namespacePath = NamespacePath;
            string key = Key;
            object value = IsPlainTextValue
                ? (Value ?? string.Empty)
                : (SerialValue ?? string.Empty);

            return string.Format(fmt, namespacePath, key, value);
        }

    }
}
