using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Data type that handles sip addresses.
    /// </summary>
    public class SipAddress : IDeepCloneable
    {
        #region Constants

        /// <summary>
        /// The user part runs up to the first '@' and the host up to the first ':'; the port digits
        /// are optional, so "sip:alice@host" matches with an empty port group.
        /// </summary>
        const string _SipAddressRegex = "^sip:(?<User>[^@]+)@(?<Host>[^:]+):?(?<Port>[0-9]*)$";
        const string _UserGroup = "User";
        const string _HostGroup = "Host";
        const string _PortGroup = "Port";
        /// <summary>
        /// The third slot takes the already formatted port part, which is empty when there is no
        /// port.
        /// </summary>
        const string _SipAddressFormat = "sip:{0}@{1}{2}";
        const string _PortFormat = ":{0}";

        #endregion

        #region Public fields

        /// <summary>
        /// Empty sip address.
        /// </summary>
        public static readonly SipAddress Empty = new SipAddress(string.Empty);

        #endregion

        /// <summary>
        /// Gets the sip address.
        /// </summary>
        public string Address
        {
            // Recomputed on every call from the fields, never cached.
            get { return ToString(); }
        }

        #region Private members

        readonly string _User;
        readonly string _Host;
        readonly int _Port;
        /// <summary>
        /// When non-empty this takes precedence over user, host and port in Equals, GetHashCode and
        /// ToString.
        /// </summary>
        readonly string _AlternateFormat;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Creates a new instance of this type using the alternate format.
        /// </summary>
        /// <param name="alternateFormat">Alternate sip address format to preserve.</param>
        public SipAddress(string alternateFormat)
        {
            // User and host stay null here, so equality rests only on this string.
            _AlternateFormat = alternateFormat;
        }

        /// <summary>
        /// Creates a new instance of this type using the supplied user, host, and port.
        /// </summary>
        /// <param name="user">User to use.</param>
        /// <param name="host">Host to use.</param>
        /// <param name="port">Port to use.</param>
        public SipAddress(string user, string host, int port)
        {
            // Only the alternate-format constructor can build an instance without a user or host.
            Guard.ArgumentNotNullOrEmptyString(user, "user");
            Guard.ArgumentNotNullOrEmptyString(host, "host");

            _User = user;
            _Host = host;
            _Port = port;
        }

        SipAddress(SipAddress copyFrom)
        {
            _User = copyFrom._User;
            _Host = copyFrom._Host;
            _Port = copyFrom._Port;
            _AlternateFormat = copyFrom._AlternateFormat;
        }

        #endregion

        #region IDeepCloneable implementation

        /// <summary>
        /// Makes a deep clone of this object.
        /// </summary>
        /// <returns>A new deep cloned object of this type.</returns>
        public object Clone()
        {
            return new SipAddress(this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether this instance and another specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to. </param>
        /// <returns>if obj and this instance are the same type and represent the same value; otherwise, false. </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var otherAddress = obj as SipAddress;

            if (otherAddress == null)
            {
                return false;
            }

            // Ordinal comparison of the preserved text: an instance with an alternate format never
            // equals one built from parts, even if both print the same.
            if (!string.IsNullOrEmpty(_AlternateFormat))
            {
                return _AlternateFormat.Equals(otherAddress._AlternateFormat, StringComparison.Ordinal);
            }

            // Make sure there is data in the host and user.
            if (string.IsNullOrEmpty(_Host) || string.IsNullOrEmpty(_User))
            {
                return false;
            }

            if (_User.Equals(otherAddress._User, StringComparison.Ordinal) == false ||
                _Host.Equals(otherAddress._Host, StringComparison.Ordinal) == false)
            {
                return false;
            }

            // Port 0 is a real value here, so "sip:a@b" and "sip:a@b:0" parse to equal instances.
            return _Port.Equals(otherAddress._Port);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Zero for addresses with neither an alternate format nor both user and host, which
            // keeps it consistent with Equals treating them as unequal.
            var hashCode = 0;
            if (!string.IsNullOrEmpty(_AlternateFormat))
            {
                hashCode = _AlternateFormat.GetHashCode();
            }
            else if (!string.IsNullOrEmpty(_Host) && !string.IsNullOrEmpty(_User))
            {
                hashCode = _Host.GetHashCode() ^ _User.GetHashCode() ^ _Port.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Returns the sip address string as returned by the service.
        /// </summary>
        /// <returns>A string containing sip address data as formatted by the service.</returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_AlternateFormat))
            {
                if (string.IsNullOrEmpty(_User) || string.IsNullOrEmpty(_Host))
                {
                    return string.Empty;
                }

                // A port of zero or less is left out, so port 5060 prints as "sip:a@b:5060" while
                // port 0 prints as "sip:a@b".
                var portPart = (_Port > 0) ? string.Format(CultureInfo.InvariantCulture, _PortFormat, _Port) : string.Empty;
                return string.Format(CultureInfo.InvariantCulture, _SipAddressFormat, _User, _Host, portPart);
            }
            return _AlternateFormat;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the supplied string and returns a new instance of this type that contains the data.
        /// </summary>
        /// <param name="sipAddressString">String that is supposed to contain sip address data from the service.</param>
        /// <returns>A new instance of this type that contains the data from the supplied string.</returns>
        internal static SipAddress ParseSipAddress(string sipAddressString)
        {
            SipAddress parsedSipAddress;
            // A new Regex is built on each call.
            var regex = new Regex(_SipAddressRegex);
            var matches = regex.Match(sipAddressString);

            if (matches.Success)
            {
                var user = matches.Groups[_UserGroup].Value;
                var host = matches.Groups[_HostGroup].Value;
                var portString = matches.Groups[_PortGroup].Value;
                int port;
                // An empty or overflowing port string leaves port as 0, which ToString then omits.
                int.TryParse(portString, out port);
                parsedSipAddress = new SipAddress(user, host, port);
            }
            else
            {
                // Text that does not fit the pattern is kept verbatim and printed back unchanged
                // by ToString.
                parsedSipAddress = new SipAddress(sipAddressString);
            }

            return parsedSipAddress;
        }

        #endregion
    }
}
