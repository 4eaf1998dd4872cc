using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Set of parameters corresponding to a RoutingTableEntry when changing things in the RoutingTableConfiguration.
    /// </summary>
    /// <seealso cref="RoutingTableConfiguration"/>
    /// <seealso cref="RoutingTableEntry"/>
    public class RoutingTableEntrySettings : ComplexConfigurationDataType, IEditable, IEditableViaProxy, IDeepCloneable
    {
        #region Private Fields
        /// <summary>
        /// Mutable fields are guarded by the edit proxy; Extension is set only in the constructor.
        /// </summary>
        private string _Dnis;
        private ConfigurationId _Destination;
        private string _Description;
        private RoutingTableDestinationType _DestinationType;
        private RoutingTableSubstitutionType _SubstitutionType;
        #endregion
        #region Public Properties

        /// <summary>
        /// The Dialed Number for which the routing table will trigger.
        /// </summary>
        public string Dnis
        {
            get
            {
                return _Dnis;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _Dnis = value;
            }
        }

        /// <summary>
        /// A user provided description for the RoutingTableEntry.
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _Description = value;
            }
        }

        /// <summary>
        /// The destination to route DNIS trigger to upon routing.
        /// </summary>
        public ConfigurationId Destination
        {
            get
            {
                return _Destination;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _Destination = value;
            }
        }

        /// <summary>
        /// Read-write property of what kind of destination the DNIS trigger should be routed to upon hitting this entry in the RoutingTableConfiguration.
        /// </summary>
        public RoutingTableDestinationType DestinationType
        {
            get
            {
                return _DestinationType;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _DestinationType = value;
            }
        }

        /// <summary>
        /// Read-only property of the extension with which the DNIS trigger should be dialed upon hitting this entry in the RoutingTableConfiguration.
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// Read-write property for what substitution behavior to use when the DNIS entry is hit in the RoutingTableConfiguration.
        /// </summary>
        public RoutingTableSubstitutionType SubstitutionType
        {
            get
            {
                return _SubstitutionType;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _SubstitutionType = value;
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Constructs a new RoutingTableEntrySettings using the given parameters.
        /// </summary>
        /// <param name="dnis">Which DNIS to trigger on.</param>
        /// <param name="destination">Who to route the DNIS to.</param>
        /// <param name="destinationType">What type of destination to route the DNIS towards.</param>
        /// <param name="extension">Which extension we should set for the destination.</param>
        /// <param name="description">Description for this routing table entry.</param>
        /// <param name="substitutionType">Do we dial the extension or dial the actual DNIS value.</param>
        public RoutingTableEntrySettings(string dnis, ConfigurationId destination,
            RoutingTableDestinationType destinationType, string extension, string description,
            RoutingTableSubstitutionType substitutionType)
        {
            Guard.ArgumentNotNullOrEmptyString (dnis, "dnis");
            // Reads destination.Id directly, so a null destination throws NullReferenceException
            // rather than an argument error.
            Guard.ArgumentNotNullOrEmptyString (destination.Id, "destination");
            Guard.ArgumentIsValidEnumValue<RoutingTableDestinationType> (destinationType, "destinationType");
            Guard.ArgumentIsValidEnumValue<RoutingTableSubstitutionType>(substitutionType, "substitutionType");
            _Dnis = dnis;
            _Destination = destination;
            _DestinationType = destinationType;
            Extension = extension;
            _Description = description;
            _SubstitutionType = substitutionType;
        }

        /// <summary>
        /// Copies all settings, including Extension, from the given instance.
        /// </summary>
        private RoutingTableEntrySettings(RoutingTableEntrySettings copy)
        {
            _Dnis = copy._Dnis;
            Extension = copy.Extension;
            // The destination ConfigurationId reference is shared with the source, not copied.
            _Destination = copy._Destination;
            _DestinationType = copy._DestinationType;
            _Description = copy._Description;
            _SubstitutionType = copy._SubstitutionType;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns a clone of this object.
        /// </summary>
        /// <returns>Deeply cloned object</returns>
        public object Clone()
        {
            return new RoutingTableEntrySettings(this);
        }

        #endregion
        #region Implementation of IEditable
        /// <summary>
        /// Declared here but used by every setter above; field initializers run before the
        /// constructor body.
        /// </summary>
        private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();
        #endregion

        #region Implementation of IEditableViaProxy

        /// <summary>
        /// See IEditableViaProxy.EditableProxy
        /// </summary>
        IEditable IEditableViaProxy.EditableProxy
        {
            get
            {
                return _EditableViaProxy.EditableProxy;
            }
            set
            {
                _EditableViaProxy.EditableProxy = value;
            }
        }

        /// <summary>
        /// Returns a boolean indicating whether or not this object is editable
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _EditableViaProxy.IsEditable;
            }
        }

        #endregion
        #region Base Class Overrides

        /// <summary>
        /// Stringify the routing table line item entry
        /// </summary>
        /// <returns>Routing table entry object in string form</returns>
        public override string ToString()
        {
            return "[Dnis='" + _Dnis + "', Destination='" + _Destination +
                "', DestinationType='" + _DestinationType + "', Description='" + _Description +
                "', SubstitutionType='" + _SubstitutionType + "']";
        }

        /// <summary>
        /// Calculate hash code for object
        /// </summary>
        /// <returns>Object's hash code</returns>
        public override int GetHashCode()
        {
            // Uses only the fields that Equals compares, so equal objects share a hash code.
            int hash = _Dnis.GetHashCode() ^
                _SubstitutionType.GetHashCode();
            if (_SubstitutionType != RoutingTableSubstitutionType.Wait)
            {
                hash ^= _Destination.GetHashCode() ^
                    _DestinationType.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Quickly equate two RoutingTableEntrySettings objects.
        /// </summary>
        /// <param name="obj">object to equate</param>
        /// <returns>True if equal, false if not</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var castObj = obj as RoutingTableEntrySettings;
            if (castObj == null)
            {
                return false;
            }

            // Description and Extension are not compared; only these fields decide equality.
            if (!Dnis.Equals(castObj.Dnis) ||
                !SubstitutionType.Equals(castObj.SubstitutionType))
            {
                return false;
            }

            // For Wait substitution, destination and destination type are ignored; same DNIS and
            // Wait is enough for equality.
            if (SubstitutionType == RoutingTableSubstitutionType.Wait)
            {
                return true;
            }

            return Destination.Equals(castObj.Destination) && DestinationType.Equals(castObj.DestinationType);
        }
        #endregion
    }
}
