using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exception thrown for Configuration validation errors that occur during requests.
    /// </summary>
    [Serializable]
    public class ConfigurationValidationException : IceLibException
    {
        /// <summary>
        /// Typed as object because the exception is not generic; it holds a List of
        /// ConfigurationValidationIssue for whichever TPropertyEnum was passed to
        /// SetValidationIssues, and stays null until that is called.
        /// </summary>
        private object _ValidationIssues;

        /// <summary>
        /// Constructs a ConfigurationValidationException with a default message.
        /// </summary>
        public ConfigurationValidationException()
            : base(Localization.LoadStringWithThreadCulture("CONFIGURATION_VALIDATION_DEFAULT_ERROR"))
        {
        }

        /// <summary>
        /// Constructs a ConfigurationValidationException with a default message and given culture info.
        /// </summary>
        /// <param name="cultureInfo">CultureInfo to be used to retrieve default message.</param>
        public ConfigurationValidationException(CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "CONFIGURATION_VALIDATION_DEFAULT_ERROR"))
        {
        }

        /// <summary>
        /// Constructor used to deserialize.
        /// </summary>
        /// <param name="info">The serialized message/data needed to deserialize the object.</param>
        /// <param name="context">The context information about the source or destination.</param>
        protected ConfigurationValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            PELMEDEX.Guard.ArgumentNotNull(info, "info");
            // Reads back the value stored under the same key that GetObjectData writes, so the two
            // keys must stay identical.
            _ValidationIssues = info.GetValue("validationIssues", typeof(object));
        }

        /// <summary>
        /// Called when serializing to provide additional context.
        /// </summary>
        /// <param name="info">The serialized message/data needed to deserialize the object.</param>
        /// <param name="context">The context information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            PELMEDEX.Guard.ArgumentNotNull(info, "info");
            info.AddValue("validationIssues", _ValidationIssues);
            // The issues are added before the base data, and both are needed for the serialization
            // constructor to restore the exception.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets a read-only collection of <see cref="ConfigurationValidationIssue{TPropertyEnum}"/> for each property that
        /// caused or had an issue.
        /// </summary>
        public ReadOnlyCollection<ConfigurationValidationIssue<TPropertyEnum>> GetValidationIssues<TPropertyEnum>()
            where TPropertyEnum : struct
        {
            List<ConfigurationValidationIssue<TPropertyEnum>> result;
            try
            {
                // Convert.ChangeType does no conversion between different generic list types, so
                // asking for a different enum type fails the cast and lands in the catch below.
                result = (List<ConfigurationValidationIssue<TPropertyEnum>>)Convert.ChangeType(_ValidationIssues, typeof(List<ConfigurationValidationIssue<TPropertyEnum>>));
            }
            catch (InvalidCastException ex)
            {
                TraceTopics.Configuration.exception(ex, "Unable to convert validations issues for requested property enumeration type. " +
                    "Type={}, ValidationIssuesType={}", typeof(TPropertyEnum), _ValidationIssues.GetType().Name);
                // The original cast exception is traced but not attached; callers only see
                // InvalidOperationException.
                throw new InvalidOperationException();
            }

            if (result == null)
            {
                result = new List<ConfigurationValidationIssue<TPropertyEnum>>();
            }

            return result.AsReadOnly();
        }

        internal void SetValidationIssues<TPropertyEnum>(IEnumerable<ConfigurationValidationIssue<TPropertyEnum>> validationIssues)
            where TPropertyEnum : struct
        {
            PELMEDEX.Guard.ArgumentNotNull(validationIssues, "validationIssues");
            // The sequence is copied, so later changes to the caller's collection are not
            // reflected in this exception.
            _ValidationIssues = new List<ConfigurationValidationIssue<TPropertyEnum>>(validationIssues);
        }
    }

    /// <summary>
    /// This class represents a single validation issue with a given configuration object.
    /// </summary>
    /// <typeparam name="TPropertyEnum">The configuration object property that this issue is associated with.</typeparam>
    /// <seealso cref="ConfigurationValidationException"/>
    /// <seealso cref="ConfigurationValidationIssueType"/>
    [Serializable]
    public class ConfigurationValidationIssue<TPropertyEnum> where TPropertyEnum : struct
    {
        private readonly TPropertyEnum _PropertyEnum;
        private readonly string _PropertyValue;
        /// <summary>
        /// This initializer is always overwritten by the constructor, so DisplayMessage can still
        /// be null if null is passed in.
        /// </summary>
        private readonly string _DisplayMessage = string.Empty;
        [NonSerialized]
        private readonly Validators.Validator _Validator;   //NOTE: Null is OK.
        private readonly string _IssueKey;                  //NOTE: Null is OK.

        #region Internal constructor

        internal ConfigurationValidationIssue(TPropertyEnum propertyEnum, string propertyValue, string displayMessage, Validators.Validator validator, string issueKey)
        {
            _PropertyEnum = propertyEnum;
            _PropertyValue = propertyValue;
            _DisplayMessage = displayMessage;
            _Validator = validator;
            _IssueKey = issueKey;
        }

        #endregion Internal constructor

        /// <summary>
        /// This property gets the specific property of the Configuration object that had an error.
        /// </summary>
        public TPropertyEnum PropertyEnum
        {
            get { return _PropertyEnum; }
        }

        /// <summary>
        /// This property gets the value that caused the validation issue.
        /// </summary>
        public string PropertyValue
        {
            get { return _PropertyValue; }
        }

        /// <summary>
        /// This property gets the display message associated with the validation issue.
        /// </summary>
        public string DisplayMessage
        {
            get { return _DisplayMessage; }
        }

        /// <summary>
        /// This property gets the validator that generated the issue.
        /// </summary>
        public Validators.Validator Validator
        {
            get { return _Validator; }
        }

        /// <summary>
        /// This property gets a unique key representing the specific validator that generated the issue.
        /// </summary>
        public string IssueKey
        {
            get { return _IssueKey; }
        }

        /// <summary>
        /// This method generates a simple string for this issue for display purposes.
        /// </summary>
        /// <returns>A <see cref="System.String"/> object.</returns>
        public override string ToString()
        {
            // The display message, validator and issue key are left out of this text; only the
            // property and value appear.
            return "["
                + "ValidationIssue: "
                + "Property='" + _PropertyEnum + "', "
                + "Value='" + _PropertyValue + "'"
                + "]";
        }
    }
}
