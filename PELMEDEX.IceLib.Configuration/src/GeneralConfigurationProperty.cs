/*
 * Holds one typed configuration value together with a state that records whether it is
 * uninitialized, explicitly undefined or defined. A property converter, taken from the registry or
 * passed in, supplies the default value. The same converter reads the value from server XML in
 * GetValueFromWire, writes it back in AddValueToWire, and renders it as strings for the metadata
 * validators in IsValidImpl. Public writes go through SetValue, which rejects collection types,
 * read-only and create-only cases and calls made before edit preparation, and then stores the
 * value through SetProperty. Values that are themselves providers or listeners are wired back to
 * this property, so that changes they report mark it defined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// General configuration property.
    /// </summary>
    /// <typeparam name="TPropertyEnum">Property enumeration type.</typeparam>
    /// <typeparam name="TValue">Value type.</typeparam>
    /// <threadsafety static="true" instance="false" />
    public class GeneralConfigurationProperty<TPropertyEnum, TValue> :
        ConfigurationProperty<TPropertyEnum>, IValueDefinedListener
        where TPropertyEnum : struct
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralConfigurationProperty{TConfigurationObject, TValue}"/> class.
        /// </summary>
        internal GeneralConfigurationProperty(TPropertyEnum propertyEnum, string propertyId)
            : base(propertyEnum, propertyId)
        {
            // The converter is looked up by TValue alone and must exist before anything else
            // happens, because the default value and every later wire conversion come from it.
            _PropertyConverter = PropertyConverterRegistry.GetConverter<TValue>();
            _Value = _PropertyConverter.GetDefaultValue();
            // If the default value is an IValueDefinedProvider, this property registers with it,
            // so the value can report changes through IValueDefinedListener.ValueChanged.
            RegisterValueDefinedProvider(_Value);
            RegisterConfigurationPropertyProvider();

        }

        /// <summary>
        /// Registers the IConfigurationPropertyListener with the current instance of _Value if it is of type IConfigurationPropertyListener
        /// </summary>
        private void RegisterConfigurationPropertyProvider()
        {
            // Only values that implement IConfigurationPropertyListener are told about this
            // property; other types are left untouched.
            IConfigurationPropertyListener listener = _Value as IConfigurationPropertyListener;

            if (listener != null)
            {
                listener.RegisterProvider(this);
            }

        }

        internal GeneralConfigurationProperty(TPropertyEnum propertyEnum, string propertyId,
            IPropertyConverter<TValue> propertyConverter)
            : base(propertyEnum, propertyId)
        {
            // Same start-up sequence as the registry-based constructor, but the converter comes
            // from the caller instead of the registry.
            _PropertyConverter = propertyConverter;
            _Value = _PropertyConverter.GetDefaultValue();
            RegisterValueDefinedProvider(_Value);
            RegisterConfigurationPropertyProvider();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralConfigurationProperty{TConfigurationObject, TValue}"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        protected GeneralConfigurationProperty(GeneralConfigurationProperty<TPropertyEnum, TValue> copy)
            : base(copy)
        {
            // Values that implement IDeepCloneable are cloned, so the copy can be edited apart
            // from the source; other values are assigned directly, which for reference types means
            // both properties hold the same object.
            IDeepCloneable deepCopyableValue = copy._Value as IDeepCloneable;

            if (deepCopyableValue != null)
            {
                _Value = (TValue)deepCopyableValue.Clone();
            }
            else
            {
                _Value = copy._Value;
            }

            // The defined state, the converter and the modify restriction are carried over, so a
            // clone serializes and validates the same way as its source.
            _ValueIsDefined = copy._ValueIsDefined;
            _PropertyConverter = copy._PropertyConverter;
            ModifyRestrictionType = copy.ModifyRestrictionType;

            // Registration is made on the copy's own _Value so that the value reports to this new
            // property.
            RegisterValueDefinedProvider(_Value);
            RegisterConfigurationPropertyProvider();
        }

        /// <summary>
        /// Sets the value defined.
        /// </summary>
        internal void SetValueDefined()
        {
            // Marks the value as defined without changing it, so AddValueToWire serializes it and
            // IsValidImpl runs the validators on it instead of the not-defined rule.
            _ValueIsDefined = ConfigurationPropertyDefinedType.Defined;
        }

        private void RegisterValueDefinedProvider(TValue value)
        {
            IValueDefinedProvider asValueDefinedProvider = value as IValueDefinedProvider;

            if (asValueDefinedProvider != null)
            {
                asValueDefinedProvider.Register(this);
            }
        }

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        internal override object CloneImpl()
        {
            GeneralConfigurationProperty<TPropertyEnum, TValue> clone = new
                GeneralConfigurationProperty<TPropertyEnum, TValue>(this);

            return clone;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        internal override object GetValue()
        {
            return _Value;
        }

        internal override void AddValueToWire(XmlWriter xmlWriter)
        {
            // Defined values are written through the converter, and undefined values get
            // hasValue="false" so the absence is explicit on the wire; any other state, such as
            // NotIntitialized, writes nothing.
            switch (_ValueIsDefined)
            {
                case ConfigurationPropertyDefinedType.Defined:
                    if (_PropertyConverter != null)
                    {
                        _PropertyConverter.ConvertValueToWire(xmlWriter, _Value);
                    }
                    break;

                case ConfigurationPropertyDefinedType.NotDefined:
                    xmlWriter.WriteAttributeString("hasValue", "false");

                    break;

                default:
                    return;
            }
        }

        internal override void GetValueFromWire(XPathNavigator propertyNode)
        {
            //we make sure that we always get value even if we get an invalid object
            try
            {
                //checking if actual_value is present
                XPathNavigator actualValueNode = propertyNode.SelectSingleNode("./actual_value");

                // Without a converter hasValue stays false, so the property ends up NotDefined and
                // the stored value is left as it was.
                TValue returnValue = default(TValue);
                bool hasValue = false;

                if (_PropertyConverter != null)
                {
                    // Prefers an actual_value child when the server sent one, and otherwise
                    // converts the property node itself.
                    returnValue = _PropertyConverter.ConvertValueFromWire(actualValueNode ?? propertyNode, out hasValue);
                }

                _ValueIsDefined = hasValue ? ConfigurationPropertyDefinedType.Defined : ConfigurationPropertyDefinedType.NotDefined;

                // Only a present value is stored; an absent one leaves the earlier _Value in place
                // while the state becomes NotDefined.
                if (hasValue)
                {
                    SetProperty(returnValue);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "An error occurred converting a property sent by the server.");
                // The failure is traced and then rethrown, so callers still see the conversion
                // exception.
                throw;
            }
        }

        #region Value

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public TValue Value
        {
            get
            {
                // Reading an uninitialized or undefined value only traces a verbose message; the
                // getter still returns whatever _Value holds, which may be the converter default
                // or an earlier value.
                switch (_ValueIsDefined)
                {
                    case ConfigurationPropertyDefinedType.NotIntitialized:
                        TraceTopics.Configuration.verbose("Getting uninitialized value on property: {}", PropertyEnum);
                        break;
                    case ConfigurationPropertyDefinedType.NotDefined:
                        TraceTopics.Configuration.verbose("Getting undefined value on property: {}", PropertyEnum);
                        break;
                }

                return _Value;
            }
            set
            {
                // Public sets never force, so the read-only and create-only checks in SetValue
                // always apply to them.
                SetValue(value, false);
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        internal void SetValue(TValue value, bool force)
        {
            //do not allow setting a complex type that's a collection
            Type type = typeof(TValue);

            bool complexDataTypeIsCollection = false;

            // When the base type of TValue is assignable from ComplexConfigurationDataType, the
            // actual value is inspected, because such a value can report at run time that it holds
            // a collection.
            if (type.BaseType != null && type.BaseType.IsAssignableFrom(typeof(ComplexConfigurationDataType)))
            {
                ComplexConfigurationDataType complexDataType = value as ComplexConfigurationDataType;

                complexDataTypeIsCollection = (complexDataType != null && complexDataType.ValueIsCollectionType);
            }

            //also just outright don't allow setting a type that implements ICollection or IDictionary
            if (complexDataTypeIsCollection || typeof(ICollection).IsAssignableFrom(type) || (type.IsGenericType && typeof(IDictionary<,>).IsAssignableFrom(type.GetGenericTypeDefinition())))
            {
                // A complex value flagged as a collection, any ICollection type, or a generic type
                // whose definition passes the IDictionary<,> check is refused; for example a
                // TValue of List<string> implements ICollection and always throws here, even when
                // forced.
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_COLLECTION"));
            }

            // force bypasses this read-only check and the create-only check below, but not the
            // collection check above or the prepare-for-edit check.
            if (!force && IsReadOnly)
            {
                throw new NotSupportedException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_READONLY"));
            }

            //verify the property is not readonly if the object is not a new object being created
            if (ConfigurationObjectProvider != null && !force && !ConfigurationObjectProvider.IsNewObject &&
                IsCreateOnly)
            {
                // Create-only properties may be set only while the owning object is new; without
                // an object provider this check is skipped.
                throw new NotSupportedException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED_READONLY"));
            }

            // A prepare-for-edit call must come before any set; without it the set throws even
            // when forced.
            if (!WasPrepareForEditInvoked())
            {
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED"));
            }

            // Copies the editable proxy state onto the incoming value before it is stored;
            // SetProperty repeats this only when the value actually changes.
            EditableViaProxy.CopyEditableProxyToObject(this, value);
            SetProperty(value);
            // The state follows the stored _Value rather than the argument, so a null _Value gives
            // NotDefined and anything else gives Defined.
            _ValueIsDefined = _Value != null ? ConfigurationPropertyDefinedType.Defined : ConfigurationPropertyDefinedType.NotDefined;
        }

        #region Validation

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        internal override bool IsValidImpl(out Validator failedValidator)
        {
            // The property is valid when the registry has no validators for it; otherwise
            // validators run in order and the first failure is returned in failedValidator.
            bool isValid = true;

            failedValidator = null;

            ReadOnlyCollection<Validator> validators;

            //Validate using the validation rules created from the configuration metadata .xml file
            if (ValidatorMetadataRegistry.TryGetValidatorsForProperty(PropertyEnum, out validators))
            {
                // Collection values are validated as a list of strings, and all other values as a
                // single string.
                bool isCollection = typeof(ICollection).IsAssignableFrom(typeof(TValue));

                foreach (Validator validator in validators)
                {
                    bool validationPassed = false;

                    if (_ValueIsDefined != ConfigurationPropertyDefinedType.Defined)
                    {
                        // An undefined or uninitialized value is checked only against the
                        // validator's rule for a missing value.
                        validationPassed = validator.ValidateNotDefined();
                    }
                    else
                    {
                        // Without a converter a defined value cannot be rendered, so
                        // validationPassed stays false and the first validator fails.
                        if (_PropertyConverter != null)
                        {
                            if (!isCollection)
                            {
                                string convertedValue = _PropertyConverter.ConvertValueToValidatableWireProtocolValue(_Value);

                                // A null conversion also leaves validationPassed false, so a value
                                // the converter cannot render fails the current validator.
                                if (convertedValue != null)
                                {
                                    validationPassed = validator.ValidateWireProtocolValue(convertedValue);
                                }
                            }
                            else
                            {
                                ReadOnlyCollection<string> convertedValues = _PropertyConverter.ConvertValueToValidatableWireProtocolValues(_Value);

                                if (convertedValues != null)
                                {
                                    validationPassed = validator.ValidateWireProtocolValueCollection(convertedValues);
                                }
                            }
                        }
                    }

                    if (!validationPassed)
                    {
                        failedValidator = validator;
                        isValid = false;
                        // Stops at the first failing validator, so later validators are not run.
                        break;
                    }
                }
            }
            return isValid;
        }

        #endregion

        /// <summary>
        /// Determines whether this instance is defined.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is defined; otherwise, <c>false</c>.
        /// </returns>
        internal override bool IsValueDefinedInternal()
        {
            return _ValueIsDefined == ConfigurationPropertyDefinedType.Defined;
        }

        /// <summary>
        /// Determines whether this instance is not initialized.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is not initialized; otherwise, <c>false</c>.
        /// </returns>
        internal override bool IsValueNotInitializedInternal()
        {
            return _ValueIsDefined == ConfigurationPropertyDefinedType.NotIntitialized;
        }

        internal void ClearPropertyValueImpl()
        {
            // Clearing resets the value to the converter default and marks it NotDefined, so the
            // next AddValueToWire sends hasValue="false" rather than the default value.
            _Value = _PropertyConverter.GetDefaultValue();
            _ValueIsDefined = ConfigurationPropertyDefinedType.NotDefined;
        }

        #endregion

        #region PropertyConverter

        internal IPropertyConverter<TValue> PropertyConverter
        {
            get
            {
                return _PropertyConverter;
            }
        }

        #endregion

        #region Data members

        /// <summary>
        /// The value.
        /// </summary>
        private TValue _Value;

        /// <summary>
        /// Indicates whether the value is initialized and defined.
        /// </summary>
        private ConfigurationPropertyDefinedType _ValueIsDefined;
        private readonly IPropertyConverter<TValue> _PropertyConverter;

        #endregion

        /// <summary>
        /// Returns PropertyEnum when the stored value changed and default(TPropertyEnum) otherwise;
        /// unlike GetValueFromWire, exceptions here are traced and not rethrown.
        /// </summary>
        internal virtual TPropertyEnum SetProperty(TValue value)
        {
            TPropertyEnum setPropertyEnum = default(TPropertyEnum);
            TPropertyEnum passedInPropertyEnum = PropertyEnum;

            try
            {
                // A change is detected when exactly one side is null or the new value is not Equal
                // to the old one; for an int property, setting 5 over 5 is skipped and 5 over null
                // is stored, while reference types depend on their own Equals.
                if ((value == null && _Value != null) || (value != null && _Value == null) || (value != null && !value.Equals(_Value)))
                {
                    _Value = value;
                    setPropertyEnum = passedInPropertyEnum;

                    // This is here to make sure that for complex data types that had SetProxyReadOnlyOnSub called, that you get your writable object back.
                    EditableViaProxy.CopyEditableProxyToObject(this, _Value);
                }
                else
                {
                    // An equal value is not stored again, so the proxy copy step is skipped as
                    // well.
                    TraceTopics.Configuration.verbose( "Skipped setting '{}' = '{}' because it's the same value.", passedInPropertyEnum, TraceablePropertyValue(value));
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "While setting '{}' = '{}'", passedInPropertyEnum, TraceablePropertyValue(value));
            }

            return setPropertyEnum;
        }

        private static object TraceablePropertyValue(object value)
        {
            // Trace messages and ToString pass the value through here, so a change here affects
            // every logged value.
            return value;
        }

        public override string ToString()
        {
            string stringVersion;

            // Produces text such as {RoutingTable, <not defined>} for the two non-defined states
            // and {RoutingTable, value} for any other state.
            switch (_ValueIsDefined)
            {
                case ConfigurationPropertyDefinedType.NotIntitialized:
                    stringVersion = "{" + PropertyEnum + ", <not initialized>}";
                    break;
                case ConfigurationPropertyDefinedType.NotDefined:
                    stringVersion = "{" + PropertyEnum + ", <not defined>}";
                    break;
                default:
                    stringVersion = String.Format("{{{0}, {1}}}", PropertyEnum, TraceablePropertyValue(_Value));
                    break;
            }

            return stringVersion;
        }

        void IValueDefinedListener.ValueChanged()
        {
            // Called back by a value registered in RegisterValueDefinedProvider; a change it
            // reports marks the property Defined, so AddValueToWire will send it.
            this._ValueIsDefined = ConfigurationPropertyDefinedType.Defined;
        }

        /// <summary>
        /// Used by the SpecialProperty to have a default value 
        /// </summary>
        internal void ForceDefaultInitialValue(TValue value)
        {
            // Replaces the value without touching the defined state, the change check or provider
            // registration, so AddValueToWire sends it only if the state is already Defined.
            _Value = value;
        }
    }
}
