using System;
using System.Collections.Generic;
using System.Text;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Class for storing a queue id.
    /// </summary>
    [Serializable]    
    public class QueueId : IComparable, IComparable<QueueId>
    {
        #region Constructors

        /// <summary>
        /// Constructor for a QueueId.
        /// </summary>
        /// <param name="queueType">the queue type</param>
        /// <param name="queueName">the queue name</param>
        public QueueId(QueueType queueType, string queueName)
        {
            // The scoped name always has the form prefix, colon, queue name, for example "User
            // Queue:jsmith". The name is not checked, so an empty name is accepted here but would
            // be rejected by the scoped-name constructor.
            PELMEDEX.Guard.ArgumentNotNull(queueName, "queueName");

            _QueueType = queueType;
            // Interning makes equal names share one string instance; the comparisons elsewhere
            // still compare string values.
            _QueueName = string.Intern(queueName);

            // A type with no prefix of its own, including None, produces the "Invalid" prefix.
            // Such a scoped name cannot be parsed back into a QueueId.
            string prefixType = _InvalidPrefix;
            switch (_QueueType)
            {
                case QueueType.MyInteractions:
                    prefixType = _MyInteractionsPrefix;
                    break;
                case QueueType.User:
                    prefixType = _UserPrefix;
                    break;
                case QueueType.Station:
                    prefixType = _StationPrefix;
                    break;
                case QueueType.Workgroup:
                    prefixType = _WorkgroupPrefix;
                    break;
                case QueueType.Orbit:
                    prefixType = _OrbitPrefix;
                    break;
                case QueueType.Line:
                    prefixType = _LinePrefix;
                    break;
            }

            StringBuilder scopedNameBuilder = new StringBuilder(prefixType);
            scopedNameBuilder.Append(_PrefixSeparator);
            scopedNameBuilder.Append(_QueueName);
            _ScopedName = string.Intern(scopedNameBuilder.ToString());
        }

        /// <summary>
        /// Constructor for a QueueId.
        /// </summary>
        /// <param name="scopedName">Name for the queue.</param>
        public QueueId(string scopedName)
        {
            PELMEDEX.Guard.ArgumentNotNull(scopedName, "scopedName");

            _ScopedName = string.Intern(scopedName);

            // Splits at the first colon only, so the name may itself contain colons. For example
            // "Workgroup Queue:a:b" gives the name "a:b".
            int prefixSeparatorIndex = _ScopedName.IndexOf(_PrefixSeparator);
            if (prefixSeparatorIndex != -1)
            {
                string prefix = _ScopedName.Substring(0, prefixSeparatorIndex);
                _QueueType = ToQueueType(prefix);
                // A scoped name that ends at the colon leaves the name empty, and the check below
                // then rejects it.
                if (_ScopedName.Length > (prefixSeparatorIndex + 1))
                {
                    _QueueName = string.Intern(_ScopedName.Substring(prefixSeparatorIndex + 1));
                }
            }

            // Rejects a string with no colon, a prefix that is not recognised, the "Invalid"
            // prefix, or an empty name.
            if (_QueueType == QueueType.None || _QueueName.Length == 0)
            {
                throw new ArgumentException("Invalid format.", "scopedName");
            }
        }

        /// <summary>
        /// Converts a internal representation of the queue type to a QueueType.
        /// </summary>
        /// <param name="internalQueueType">the string representing the queue</param>
        /// <returns>the queue type</returns>
        internal static QueueType ToQueueType(string internalQueueType)
        {
            // The match is exact and case-sensitive. Null, unknown text and "Invalid" all give
            // None.
            QueueType ret = QueueType.None;
            if (internalQueueType == _InvalidPrefix)
            {
                ret = QueueType.None;
            }
            else if (internalQueueType == _MyInteractionsPrefix)
            {
                ret = QueueType.MyInteractions;
            }
            else if (internalQueueType == _UserPrefix)
            {
                ret = QueueType.User;
            }
            else if (internalQueueType == _StationPrefix)
            {
                ret = QueueType.Station;
            }
            else if (internalQueueType == _WorkgroupPrefix)
            {
                ret = QueueType.Workgroup;
            }
            else if (internalQueueType == _OrbitPrefix)
            {
                ret = QueueType.Orbit;
            }
            else if (internalQueueType == _LinePrefix)
            {
                ret = QueueType.Line;
            }

            return ret;
        }

        /// <summary>
        /// The scoped-name constructor throws ArgumentException if the wire string is malformed.
        /// </summary>
        internal static QueueId Read(PELMEDEX.ThinBridge.NotifierReader notifierReader)
        {
            string scopedName = string.Intern(notifierReader.ReadString());
            return new QueueId(scopedName);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the queue type.
        /// </summary>
        public QueueType QueueType
        {
            get { return _QueueType; }
        }

        /// <summary>
        /// Gets the queue name.
        /// </summary>
        public string QueueName
        {
            get { return _QueueName; }
        }

        /// <summary>
        /// Gets the scoped name.
        /// </summary>
        public string ScopedName
        {
            get { return _ScopedName; }
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, the type and the name but not the scoped name, so
            // equal ids give equal hash codes.
            return _QueueType.GetHashCode() ^ _QueueName.GetHashCode();
        }

        /// <summary>
        /// Returns the string associated with QueueId.
        /// </summary>
        public override string ToString()
        {
            return _ScopedName;            
        }

        /// <summary>
        /// Determines whether an object is equal to this QueueId instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            QueueId id = obj as QueueId;
            if (ReferenceEquals(id, null))
            {
                return false;
            }

            return Equals(id);
        }

        /// <summary>
        /// Determines whether a QueueId instance is equal to another QueueId instance.
        /// </summary>
        /// <param name="other">The additional queue to check.</param>
        /// <returns>true if the instances are equal; otherwise, false.</returns>
        public bool Equals(QueueId other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Names are compared by ordinal value, so case matters.
            return other.QueueType == this.QueueType && other.QueueName == this.QueueName;
        }

        /// <summary>
        /// operator == for QueueId. 
        /// </summary>
        static public bool operator ==(QueueId a, QueueId b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            else if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            // Uses the same rule as Equals: two null references count as equal, and one null
            // counts as unequal.
            return a.QueueType == b.QueueType && a.QueueName == b.QueueName;
        }

        /// <summary>
        /// operator != for QueueId.
        /// </summary>
        static public bool operator !=(QueueId a, QueueId b)
        {
            return !(a == b);
        }

        /// <summary>
        /// A method that allows to compare objects.
        /// </summary>
        /// <param name="obj">The additional queue to check.</param>
        /// <returns>1 for greaterThan and -1 for lessThan.</returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // Null sorts before every QueueId. Any other type of object causes an
                // ArgumentException.
                return 1;
            }

            QueueId otherQueueId = obj as QueueId;
            if (ReferenceEquals(otherQueueId, null))
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }

            // Ordering is by the enum value of the queue type first, then by name. Name comparison
            // uses string.CompareTo, which is culture-sensitive, unlike the ordinal test used for
            // equality.
            int result = _QueueType.CompareTo(otherQueueId._QueueType);
            if (0 == result)
            {
                result = _QueueName.CompareTo(otherQueueId._QueueName);
            }
            return result;
        }

        /// <summary>
        /// A method that allows to compare 2 queue types.
        /// </summary>
        /// <param name="other">The additional queue to check.</param>
        /// <returns>1 for greaterThan and -1 for lessThan. For a tie it returns a difference of queue names.</returns>
        public int CompareTo(QueueId other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }

            int result = _QueueType.CompareTo(other._QueueType);
            if (0 == result)
            {
                result = this._QueueName.CompareTo(other._QueueName);
            }
            return result;
        }
        #endregion

        #region Private Data

        private readonly QueueType _QueueType;
        private readonly string _QueueName = string.Empty;
        private readonly string _ScopedName = string.Empty;

        private static readonly string _PrefixSeparator = ":";
        private static readonly string _InvalidPrefix = "Invalid";
        private static readonly string _MyInteractionsPrefix = "System Queue";
        private static readonly string _UserPrefix = "User Queue";
        private static readonly string _StationPrefix = "Station Queue";
        private static readonly string _WorkgroupPrefix = "Workgroup Queue";
        private static readonly string _OrbitPrefix = "Orbit Queue";
        private static readonly string _LinePrefix = "Line Queue";

        #endregion
    }
}
