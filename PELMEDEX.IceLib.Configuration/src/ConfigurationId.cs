using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Identifies a configuration object by its id, with the display name the server gave it.
    /// Two ids are equal when their <see cref="Id"/> values match, ignoring case, the way the
    /// configuration caches look objects up; the display name takes no part in equality.
    /// </summary>
    public class ConfigurationId : IEquatable<ConfigurationId>, IComparable<ConfigurationId>
    {
        #region Private fields
        private static readonly ConfigurationId _None = new ConfigurationId(string.Empty);

        private readonly string _Id;
        private readonly string _DisplayName;
        private readonly bool _IsDisplayNameDefined;
        #endregion

        #region Constructors

        /// <summary>
        /// An id without a display name; <see cref="DisplayName"/> then returns the id.
        /// </summary>
        public ConfigurationId(string id)
        {
            _Id = id ?? string.Empty;
            _DisplayName = _Id;
            _IsDisplayNameDefined = false;
        }

        /// <summary>
        /// An id with its display name.
        /// </summary>
        public ConfigurationId(string id, string displayName)
        {
            _Id = id ?? string.Empty;
            _DisplayName = displayName ?? string.Empty;
            _IsDisplayNameDefined = true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The empty id, used where no object is referred to.
        /// </summary>
        public static ConfigurationId None { get { return _None; } }

        public string Id { get { return _Id; } }

        public string DisplayName { get { return _DisplayName; } }

        /// <summary>
        /// True when the id was made with a display name of its own.
        /// </summary>
        public bool IsDisplayNameDefined { get { return _IsDisplayNameDefined; } }

        #endregion

        #region Equality and ordering

        public bool Equals(ConfigurationId other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return string.Equals(_Id, other._Id, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ConfigurationId);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_Id);
        }

        public static bool operator ==(ConfigurationId left, ConfigurationId right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator !=(ConfigurationId left, ConfigurationId right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Orders by id, ignoring case; a null id sorts first.
        /// </summary>
        public int CompareTo(ConfigurationId other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            return string.Compare(_Id, other._Id, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        /// <summary>
        /// The display name when one is defined, otherwise the id.
        /// </summary>
        public override string ToString()
        {
            return _IsDisplayNameDefined && !string.IsNullOrEmpty(_DisplayName) ? _DisplayName : _Id;
        }
    }
}
