using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This (abstract) base class is the basis for all configuration object properties that are not editable when by themselves; 
    /// their containing configuration object must be put into an editable state.
    /// </summary>
    /// <typeparam name="TPropertyEnum">The associated configuration object's property enumeration.</typeparam>
    /// <remarks>
    /// All properties need a constructor that at the minimum takes a string value, containing the raw value as provided by the server.
    /// </remarks>
    public abstract class ConfigurationProperty<TPropertyEnum> : IEditable, IEditableViaProxy, IDeepCloneable, IConfigurationObjectListener, IConfigurationPropertyProvider where TPropertyEnum: struct
    {
        /// <summary>
        /// The enum value is the key in the enum-keyed collection and the only input to the hash
        /// code, so it never changes after construction.
        /// </summary>
        private readonly TPropertyEnum _PropertyEnum;
        /// <summary>
        /// The raw id sent to and read from the server; it is the key in the id-keyed collection,
        /// and Equals compares it ordinally.
        /// </summary>
        private readonly string _PropertyId;

        /// <summary>
        /// Null until the owner assigns it; the display-message lookups below receive whatever
        /// value is set here.
        /// </summary>
        private CultureInfo _CultureInfo;

        /// <summary>
        /// On false, failedValidator must be non-null, because both IsValid overloads dereference
        /// it without a check.
        /// </summary>
        internal abstract bool IsValidImpl(out Validator failedValidator);

        /// <summary>
        /// Gets the property value; does not return actual IceLib types, just native c# types (string, long, bool).
        /// </summary>
        /// <returns></returns>
        internal abstract object GetValue();

        /// <summary>
        /// Determines whether the value is defined (true) or not initialized (false).
        /// </summary>
        /// <returns>Returns whether the value is defined (true) or not initialized (false).</returns>
        internal abstract bool IsValueDefinedInternal();

        /// <summary>
        /// Determines whether the value is not initialized (true) or defined (false).
        /// </summary>
        /// <returns>Returns whether the value is not initialized (true) or defined (false).</returns>
        internal abstract bool IsValueNotInitializedInternal();

        /// <summary>
        /// Gets the value from the passed <see cref="XPathNavigator"/> node.
        /// </summary>
        /// <param name="propertyNode">The node to read the value from.</param>
        internal abstract void GetValueFromWire(XPathNavigator propertyNode);

        /// <summary>
        /// Adds the value to the wire using the passed <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xmlWriter">he XmlWriter to add the value to.</param>
        internal abstract void AddValueToWire(XmlWriter xmlWriter);

        internal abstract object CloneImpl();

        /// <summary>
        /// Editability is delegated to a proxy, so a property on its own cannot be edited until the
        /// proxy says the containing object is editable.
        /// </summary>
        private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();

        internal ConfigurationProperty(TPropertyEnum propertyEnum, string propertyId)
        {
            _PropertyEnum = propertyEnum;
            _PropertyId = propertyId;
        }

        // Copy constructor
        protected ConfigurationProperty(ConfigurationProperty<TPropertyEnum> copy)
        {
            _PropertyEnum = copy._PropertyEnum;
            _PropertyId = copy._PropertyId;
        }

        /// <summary>
        /// Gets the property enum value.
        /// </summary>
        public TPropertyEnum PropertyEnum
        {
            get { return _PropertyEnum; }
        }

        internal string PropertyID
        {
            get { return _PropertyId; }
        }

        /// <summary>
        /// Returns a read-only collection of the configuration property validators that must pass in order for the configuration property to be valid.
        /// </summary>
        public ReadOnlyCollection<Validator> Validators
        {
            get
            {
                ReadOnlyCollection<Validator> propertyValidators;
                // A property enum with no registered validators yields an empty collection rather
                // than null, so callers can always enumerate it.
                if (!ValidatorMetadataRegistry.TryGetValidatorsForProperty(_PropertyEnum, out propertyValidators))
                {
                    propertyValidators = new List<Validator>().AsReadOnly();
                }

                return propertyValidators;
            }
        }

        /// <summary>
        /// Determines whether the property is valid.
        /// <param name="displayMessage">Returns an empty string if the property is valid; otherwise returns a display message explaining the reason the validation failed.</param>
        /// </summary>
        public bool IsValid(out string displayMessage)
        {
            Validator failedValidator;
            bool isValid = IsValidImpl(out failedValidator);

            // When the owning object type is not registered, the message falls back to a localized
            // "unknown object" label.
            if (!isValid)
            {
                Type configObjType = ConfigurationMetadataRegistry.GetConfigurationObjectType<TPropertyEnum>();
                string objTypeAsString = (configObjType == null)
                    ? Localization.LoadString(_CultureInfo, "UNKNOWN_OBJECT")
                    : configObjType.Name;

                displayMessage = failedValidator.GetValidationIssueDisplayMessage(_CultureInfo, objTypeAsString);
            }
            else
            {
                displayMessage = string.Empty;
            }

            return isValid;
        }

        internal bool IsValid(out ConfigurationValidationIssue<TPropertyEnum> validationIssue)
        {
            Validator failedValidator;
            bool isValid = IsValidImpl(out failedValidator);

            // Same failure path as the public overload, but it also records the value as a string,
            // with an empty string for a null value, so the issue can be reported without the
            // property.
            if (!isValid)
            {
                Type configObjType = ConfigurationMetadataRegistry.GetConfigurationObjectType<TPropertyEnum>();
                string objTypeAsString = (configObjType == null)
                    ? Localization.LoadString(_CultureInfo, "UNKNOWN_OBJECT")
                    : configObjType.Name;

                var issueDisplayMessage = failedValidator.GetValidationIssueDisplayMessage(_CultureInfo, objTypeAsString);
                
                var value = GetValue();
                var issuePropertyValue = value != null ? value.ToString() : string.Empty;
                // The last argument is passed as an empty string here.
                validationIssue = new ConfigurationValidationIssue<TPropertyEnum>(_PropertyEnum, issuePropertyValue, issueDisplayMessage, failedValidator, string.Empty);
            }
            else
            {
                validationIssue = null;
            }

            return isValid;
        }

        /// <summary>
        /// Gets or sets the System.Globalization.CultureInfo of the configuration property
        /// </summary>
        internal CultureInfo CultureInfo
        {
            get { return _CultureInfo; }
            set { _CultureInfo = value; }
        }

        /// <summary>
        /// Determines whether the passed object is equal to this one.
        /// </summary>
        /// <returns>Yes, if the object passed in is a type of <see cref="ConfigurationProperty{TPropertyEnum}"/> and contains the same data.  No, not otherwise.</returns>
        public override bool Equals(object obj)
        {
            var otherConfigProp = obj as ConfigurationProperty<TPropertyEnum>;
            if (otherConfigProp != null)
            {
                if (!_PropertyEnum.Equals(otherConfigProp._PropertyEnum) ||
                    String.CompareOrdinal(_PropertyId, otherConfigProp._PropertyId) != 0)
                {
                    return false;
                }

                // A defined value and an uninitialized value are never equal, even when GetValue
                // returns the same object for both.
                var areValuesDefinedDifferent = (IsValueDefinedInternal() != otherConfigProp.IsValueDefinedInternal());
                var isEqual = !areValuesDefinedDifferent;
                if (isEqual)
                {
                    var thisValue = GetValue();
                    var otherValue = otherConfigProp.GetValue();
                    // Two null values compare as equal. Otherwise equality is the value's own
                    // Equals, so the subclass value types decide what counts as the same.
                    isEqual = (thisValue == null) ? (otherValue == null) : thisValue.Equals(otherValue);
                }

                return isEqual;
            }

            return false;
        }

        /// <summary>
        /// Gets the hash code for the configuration property.
        /// </summary>
        /// <returns>Returns the hash code for the configuration property.</returns>
        public override int GetHashCode()
        {
            // Only the enum is hashed, so equal properties always share a hash code, and
            // properties that differ only by value collide, which is allowed.
            return _PropertyEnum.GetHashCode();
        }

        internal virtual bool HasChanged(object originalVersion)
        {
            // Change is judged against the original through Equals, so a property that was set
            // back to its original value reports as unchanged.
            return !Equals(originalVersion);
        }

        /// <summary>
        /// Gets whether object is editable (can be put into Edit mode).
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // A read-only restriction blocks editing even when the containing object is in
                // edit mode.
                return !IsReadOnly && _EditableViaProxy.IsEditable;
            }
        }

        IEditable IEditableViaProxy.EditableProxy
        {
            get
            {
                return _EditableViaProxy.EditableProxy;
            }

            set
            {
                _EditableViaProxy.EditableProxy = value;
                // The new proxy is pushed down to the current value, so nested editable values
                // follow the same edit state as the property.
                EditableViaProxy.CopyEditableProxyToObject(_EditableViaProxy, GetValue());
            }
        }

        internal bool WasPrepareForEditInvoked()
        {
            // True only while a proxy is attached and that proxy is currently editable.
            return (_EditableViaProxy.EditableProxy != null) && _EditableViaProxy.EditableProxy.IsEditable;
        }

        /// <summary>
        /// Gets whether the property is read-only (immutable).
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // ReadOnlyForceSend also counts as read-only here.
                return ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnly
                    || ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnlyForceSend;

            }
            internal set 
            {
                // Setting this to false clears any restriction to None, including CreateOnly, and
                // does not restore an earlier value.
                ModifyRestrictionType = (value)
                    ? PropertyModifyRestrictionType.ReadOnly
                    : PropertyModifyRestrictionType.None;
            }
        }

        /// <summary>
        /// Gets whether the property is create only.
        /// </summary>
        public bool IsCreateOnly
        {
            get
            {
                return ModifyRestrictionType == PropertyModifyRestrictionType.CreateOnly;
            }
            internal set 
            {
                // Setting this to false likewise resets to None, which also clears ReadOnly.
                ModifyRestrictionType = (value)
                    ? PropertyModifyRestrictionType.CreateOnly
                    : PropertyModifyRestrictionType.None;
            }
        }

        internal PropertyModifyRestrictionType ModifyRestrictionType { get; set; }

        internal static ConfigurationProperty<TPropertyEnum> MakeReadOnly(ConfigurationProperty<TPropertyEnum> property)
        {
            // This mutates and returns the same instance, so it can be used inline in
            // initializers.
            property.ModifyRestrictionType = PropertyModifyRestrictionType.ReadOnly;
            return property;
        }

        object IDeepCloneable.Clone()
        {
            return CloneImpl();
        }

        internal IConfigurationObjectProvider ConfigurationObjectProvider { get; private set; }

        void IConfigurationObjectListener.RegisterProvider(IConfigurationObjectProvider configurationObjectProvider)
        {
            ConfigurationObjectProvider = configurationObjectProvider;
        }

        PropertyModifyRestrictionType IConfigurationPropertyProvider.ModifyRestrictionType
        {
            get { return ModifyRestrictionType; }
        }

        bool IConfigurationPropertyProvider.IsNewObject
        {
            get
            {
                // When no provider is registered, the property reports itself as existing rather
                // than new.
                var isNewObject = false;

                if (ConfigurationObjectProvider != null)
                {
                    isNewObject = ConfigurationObjectProvider.IsNewObject;
                }

                return isNewObject;
            }
        }
    }
}
