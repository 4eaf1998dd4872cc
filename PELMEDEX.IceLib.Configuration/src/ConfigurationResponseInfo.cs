/*
 * Turns one configuration response XML element into an object holding the target object's type,
 * ID, success flag and three lists of issues. GetValueFromWire reads the element's attributes and
 * builds the instance through the private constructor. It then walks each "detail" child and, by
 * its type attribute, hands it to a helper that appends to the matching list. The helpers
 * translate numeric error_id text through the static lookup tables, falling back to a default
 * issue type for unparseable or unmapped numbers. Validation details also try to build a validator
 * from embedded XML so they can carry a localized message. The lists are written only by these
 * static parse methods; callers see them afterwards through read-only views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Generic class defining properties and values for the Get-Update-Delete (GUD) Configuration responses.
    /// </summary>
    /// <typeparam name="TPropertyEnum">The configuration object property enum type.</typeparam>
    internal class ConfigurationResponseInfo<TPropertyEnum> where TPropertyEnum : struct
    {
        /// <summary>
        /// Handle to ICS response value to type conversion.
        /// </summary>
        private static readonly Dictionary<uint, ConfigurationValidationIssueType> _ConfigurationValidationIssueTypeMap =
            new Dictionary<uint, ConfigurationValidationIssueType>
            {
                { 0, ConfigurationValidationIssueType.Unknown },
                { 1, ConfigurationValidationIssueType.UniqueInstanceId },
                { 2, ConfigurationValidationIssueType.ExistingInstanceId },
                { 3, ConfigurationValidationIssueType.ExistingAttributeValue },
                { 4, ConfigurationValidationIssueType.RequiredValue },
                { 5, ConfigurationValidationIssueType.Range },
                { 6, ConfigurationValidationIssueType.StringLength },
                { 7, ConfigurationValidationIssueType.RegularExpression },
                { 9, ConfigurationValidationIssueType.ValidValues },
                { 10, ConfigurationValidationIssueType.CollectionCount },
                { 11, ConfigurationValidationIssueType.CollectionItemValidator },
                { 12, ConfigurationValidationIssueType.ValidatorGroup },
                { 13, ConfigurationValidationIssueType.ValidFormat },
                { 14, ConfigurationValidationIssueType.UniqueAttribute },
                { 15, ConfigurationValidationIssueType.RequiredAttribute },
                { 16, ConfigurationValidationIssueType.AccessControlGroupTree },
                { 17, ConfigurationValidationIssueType.AnalyzerPronunciationValue },
                { 18, ConfigurationValidationIssueType.AnalyzerWordValue },
                { 19, ConfigurationValidationIssueType.RangeFloat },
                { 20, ConfigurationValidationIssueType.AttendantProfile },
                { 21, ConfigurationValidationIssueType.Extension },
                { 22, ConfigurationValidationIssueType.WorkstationSharedAppearanceId },
                { 23, ConfigurationValidationIssueType.MultipleOf },
                { 24, ConfigurationValidationIssueType.InvalidCharacter },
                { 25, ConfigurationValidationIssueType.ExistingExtension },
                { 26, ConfigurationValidationIssueType.ExistingInstanceIdWithAttributeValue },
                { 27, ConfigurationValidationIssueType.CharacterDelimitedValue },
                { 28, ConfigurationValidationIssueType.AnalyzerKeywordCount },
                { 29, ConfigurationValidationIssueType.WorkgroupAnalyzerKeywordCount },
                { 30, ConfigurationValidationIssueType.EndDateTime },
                { 31, ConfigurationValidationIssueType.PropertyNotApplicable },
                { 32, ConfigurationValidationIssueType.InvalidMailboxFolder },
                { 33, ConfigurationValidationIssueType.UnsupportedManufacturer },
                { 34, ConfigurationValidationIssueType.UnsupportedModel },
                { 35, ConfigurationValidationIssueType.AudioProtocol },
                { 36, ConfigurationValidationIssueType.RecorderPolicyAnalyzerKeywordCount },
                { 37, ConfigurationValidationIssueType.ReferenceCount },
                { 38, ConfigurationValidationIssueType.WrapUpStatusTimeout },
                { 39, ConfigurationValidationIssueType.AttributeExistence },
                { 40, ConfigurationValidationIssueType.OtherAttributeValue },
                { 41, ConfigurationValidationIssueType.NetworkAdapter },
                { 42, ConfigurationValidationIssueType.IntegerComparison },
                { 43, ConfigurationValidationIssueType.TimeZone },
                { 44, ConfigurationValidationIssueType.ExistingLanguageValues },
                { 45, ConfigurationValidationIssueType.CharacterDelimitedPairs }
            };

        /// <summary>
        /// Handle to ICS response value to type conversion.
        /// </summary>
        private static readonly Dictionary<uint, ConfigurationGeneralIssueType> _ConfigurationGeneralIssueTypeMap =
            new Dictionary<uint, ConfigurationGeneralIssueType>
            {
                { 0, ConfigurationGeneralIssueType.Failure },
                { 1, ConfigurationGeneralIssueType.None },
                { 2, ConfigurationGeneralIssueType.InsufficientRights },
                { 3, ConfigurationGeneralIssueType.UnknownError },
                { 7, ConfigurationGeneralIssueType.UnsupportedObject }
            };

        /// <summary>
        /// Handle to ICS response value to type conversion.
        /// </summary>
        private static readonly Dictionary<uint, ConfigurationLicenseIssueType> _ConfigurationLicenseIssueTypeMap =
            new Dictionary<uint, ConfigurationLicenseIssueType>
            {
                { 2, ConfigurationLicenseIssueType.ErrorExceedsThreshold }
            };

        /// <summary>
        /// Raw text of the object_type and object_id attributes. XPathNavigator.GetAttribute
        /// returns an empty string for a missing attribute, so these are empty rather than null
        /// when the server omits them.
        /// </summary>
        private readonly string _ObjectType;
        private readonly string _ObjectId;
        /// <summary>
        /// True only when the success attribute is exactly "true" under ordinal comparison.
        /// </summary>
        private readonly bool _Success;
        /// <summary>
        /// Each list stays null until the first detail of its kind is parsed. The public properties
        /// therefore return null when the response had no such detail. Once one was seen they
        /// return a collection, which may be empty if every detail of that kind was skipped.
        /// </summary>
        private List<ConfigurationGeneralIssue> _GeneralIssues;
        private List<ConfigurationLicenseIssue> _LicenseIssues;
        private List<ConfigurationValidationIssue<TPropertyEnum>> _ValidationIssues;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objectType">The Configuration object type for this object.</param>
        /// <param name="objectId">The Configuration ID of this object.</param>
        /// <param name="success">The current success state of the GUD request for this object.</param>
        private ConfigurationResponseInfo(string objectType, string objectId, bool success)
        {
            _ObjectType = objectType;
            _ObjectId = objectId;
            _Success = success;
        }

        /// <summary>
        /// Gets the Configuration object type that this response is associated with.
        /// </summary>
        public string ObjectType
        {
            get { return _ObjectType; }
        }

        /// <summary>
        /// Gets the unique Configuration object ID that this response is associated with.
        /// </summary>
        public string ObjectId
        {
            get { return _ObjectId; }
        }

        /// <summary>
        /// Gets a value indicating the success state associated with the Configuration object
        /// at the time of the application of a GUD request.
        /// </summary>
        public bool Success
        {
            get { return _Success; }
        }

        /// <summary>
        /// Gets a list of <see cref="ConfigurationGeneralIssue"/> instances associated with this response.
        /// </summary>
        public ReadOnlyCollection<ConfigurationGeneralIssue> GeneralIssues
        {
            // AsReadOnly wraps the live list rather than copying it, so the view reflects anything
            // added to the list afterwards.
            get { return _GeneralIssues == null ? null : _GeneralIssues.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a list of <see cref="ConfigurationValidationIssue{TPropertyEnum}"/> instances associated with this response.
        /// </summary>
        public ReadOnlyCollection<ConfigurationValidationIssue<TPropertyEnum>> ValidationIssues
        {
            // Can be non-null yet empty: the list is created before the property key is checked,
            // so a response whose validation details all name unrecognized properties still yields
            // an empty collection.
            get { return _ValidationIssues == null ? null : _ValidationIssues.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a list of <see cref="ConfigurationLicenseIssue"/> instances associated with this response.
        /// </summary>
        public ReadOnlyCollection<ConfigurationLicenseIssue> LicenseIssues
        {
            // Can be non-null yet empty: the list is created before the issue type is checked, and
            // license details whose error_id maps to None are skipped.
            get { return _LicenseIssues == null ? null : _LicenseIssues.AsReadOnly(); }
        }

        #region Internal Methods

        /// <summary>
        /// Parses one response element and does not let exceptions escape, since everything is
        /// caught and traced. If the failure comes before the instance is constructed, for example
        /// while reading attributes from the node, null is returned. If it comes later, the partly
        /// filled instance is returned with the details parsed before the failure.
        /// </summary>
        internal static ConfigurationResponseInfo<TPropertyEnum> GetValueFromWire(CultureInfo cultureInfo, XPathNavigator responseNode)
        {
            ConfigurationResponseInfo<TPropertyEnum> result = null;
            try
            {
                var objectType = responseNode.GetAttribute("object_type", string.Empty);
                var objectId = responseNode.GetAttribute("object_id", string.Empty);
                var id = responseNode.GetAttribute("success", string.Empty);
                // Ordinal and case-sensitive: "true" gives success, while "True", "1" or a missing
                // attribute all give false.
                var success = string.CompareOrdinal(id, "true") == 0;
                result = new ConfigurationResponseInfo<TPropertyEnum>(objectType, objectId, success);
                using (TraceTopics.Configuration.scope(I3Trace.TraceLevel_Status, "Populating Configuration response from XML type='{}' for ID='{}' success={}", objectType, objectId, success))
                {
                    // The relative XPath "detail" selects only direct child elements with that
                    // name. Details are handled one at a time, so issues are appended in document
                    // order.
                    var detailNodes = responseNode.Select("detail");
                    foreach (XPathNavigator detailNode in detailNodes)
                    {
                        var detailType = detailNode.GetAttribute("type", string.Empty);
                        // Case-insensitive, so "General" or "VALIDATION" also match the lowercase
                        // wire constants defined at the bottom of the class.
                        if (string.Compare(detailType, _GeneralResponseDetailTypeWireValue, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            GetGeneralIssueFromWire(result, detailNode);
                        }
                        else if (string.Compare(detailType, _LicenseResponseDetailTypeWireValue, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            GetLicenseIssueFromWire(result, detailNode);
                        }
                        else if (string.Compare(detailType, _ValidationResponseDetailTypeWireValue, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Only validation details need the culture, because only they build
                            // localized display messages.
                            GetValidationIssueFromWire(cultureInfo, result, detailNode);
                        }
                        else if (string.Compare(detailType, _UnknownResponseDetailTypeWireValue, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Get unknown issue ID - not currently used.
                            var unknownTypeId = detailNode.GetAttribute("type_id", string.Empty);
                            // Unknown details are traced and dropped and add nothing to any list.
                            TraceTopics.Configuration.warning("Consuming Unknown detail type ID '{}' while parsing Configuration responses from wire.", unknownTypeId);
                        }
                        else
                        {
                            // Any other type value, including an empty string from a missing type
                            // attribute, is also dropped with only a warning.
                            TraceTopics.Configuration.warning("Consuming Unexpected detail type '{}' while parsing Configuration responses from wire.", detailType);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception thrown by any helper stops processing of the remaining detail nodes
                // for this response.
                TraceTopics.Configuration.exception(e, "Consuming exception while parsing Configuration responses from wire.");
            }
            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Appends exactly one general issue for every general detail, with no skipping. error_id
        /// goes through the general table. For example, "2" becomes InsufficientRights and "5",
        /// which is not in the table, becomes UnknownError. A missing or non-numeric value parses
        /// to 0, which maps to Failure.
        /// </summary>
        private static void GetGeneralIssueFromWire(ConfigurationResponseInfo<TPropertyEnum> responseInfo, XPathNavigator detailNode)
        {
            const uint defaultResponseError = default(uint);
            var errorAttribute = detailNode.GetAttribute("error_id", string.Empty);

            if (responseInfo._GeneralIssues == null)
            {
                responseInfo._GeneralIssues = new List<ConfigurationGeneralIssue>();
            }

            uint errorNumber;
            // TryParse fails on empty text, negatives, non-digits and values above uint.MaxValue;
            // all of these fall back to 0.
            if (!uint.TryParse(errorAttribute, out errorNumber))
            {
                errorNumber = defaultResponseError;
            }

            var generalIssueType = FromInternalConfigurationGeneralIssue(errorNumber);
            var generalIssue = new ConfigurationGeneralIssue(generalIssueType);
            responseInfo._GeneralIssues.Add(generalIssue);

            TraceTopics.Configuration.verbose("General issue. {}", generalIssue);
        }

        /// <summary>
        /// Builds a ConfigurationId from license_id and the display name, then appends an issue
        /// only when error_id maps to something other than None. The table holds only 2, which maps
        /// to ErrorExceedsThreshold. So "2" is recorded, while "0", "7", a missing value or text
        /// are skipped with a warning.
        /// </summary>
        private static void GetLicenseIssueFromWire(ConfigurationResponseInfo<TPropertyEnum> responseInfo, XPathNavigator detailNode)
        {
            const uint defaultResponseError = default(uint);
            var errorAttribute = detailNode.GetAttribute("error_id", string.Empty);
            var licenseId = detailNode.GetAttribute("license_id", string.Empty);
            var licenseDisplayName = detailNode.GetAttribute("license_display_name", string.Empty);
            // Empty and missing names are treated alike. If license_id is also missing, both parts
            // of the ConfigurationId are empty strings.
            if (string.IsNullOrEmpty(licenseDisplayName))
            {
                // the server didn't tell us an attractive name for the license, so we'll just use
                // the license ID as an alternative.
                licenseDisplayName = licenseId;
            }

            var licenseConfigurationId = new ConfigurationId(licenseId, licenseDisplayName);

            if (responseInfo._LicenseIssues == null)
            {
                responseInfo._LicenseIssues = new List<ConfigurationLicenseIssue>();
            }
            uint errorNumber;
            if (!uint.TryParse(errorAttribute, out errorNumber))
            {
                errorNumber = defaultResponseError;
            }

            // The None returned for unmapped numbers is what drives the skip branch below.
            var issueType = FromInternalConfigurationLicenseIssue(errorNumber);
            if (issueType != ConfigurationLicenseIssueType.None)
            {
                var licenseIssue = new ConfigurationLicenseIssue(issueType, licenseConfigurationId);
                responseInfo._LicenseIssues.Add(licenseIssue);

                TraceTopics.Configuration.verbose("License issue. {}", licenseIssue);
            }
            else
            {
                TraceTopics.Configuration.warning("Skipping license issue. type='{}', name='{}'", errorNumber, licenseConfigurationId);
            }
        }

        /// <summary>
        /// Drops the detail when attribute_key cannot be mapped to a TPropertyEnum value by the
        /// metadata registry. Otherwise it records exactly one issue, whose message is chosen in
        /// this order: the validator-generated message from validator_xml, then a localized message
        /// chosen by error_id, then the general validation message.
        /// </summary>
        private static void GetValidationIssueFromWire(CultureInfo cultureInfo, ConfigurationResponseInfo<TPropertyEnum> responseInfo, XPathNavigator detailNode)
        {
            const uint defaultResponseError = default(uint);
            var errorAttribute = detailNode.GetAttribute("error_id", string.Empty);
            var attributeKey = detailNode.GetAttribute("attribute_key", string.Empty);
            var attributeValue = detailNode.GetAttribute("attribute_value", string.Empty);
            var validatorXmlString = detailNode.GetAttribute("validator_xml", string.Empty);
            var issueKey = detailNode.GetAttribute("issue_key", string.Empty);
            // Stays null unless at least one validator is parsed. Both branches attach it to the
            // issue, so an issue can carry a validator even when building its message failed or
            // returned empty.
            Validator validator = null;

            if (responseInfo._ValidationIssues == null)
            {
                responseInfo._ValidationIssues = new List<ConfigurationValidationIssue<TPropertyEnum>>();
            }

            TPropertyEnum propertyEnum;
            if (ConfigurationMetadataRegistry.TryGetPropertyEnum(attributeKey, out propertyEnum))
            {
                string validatorMessage = null;
                //Attempt to create validator from details
                try
                {
                    // Any exception while parsing validator_xml or building the message is caught
                    // below. Missing or malformed XML therefore still records an issue, through
                    // the error_id path.
                    using (var validatorReader = new StringReader(validatorXmlString))
                    {
                        var validatorDoc = new XPathDocument(validatorReader);
                        var navigator = validatorDoc.CreateNavigator();
                        ReadOnlyCollection<Validator> validatorCollection = ValidatorMetadataRegistry.GetValidatorsFromWire(navigator);
                        if (validatorCollection != null)
                        {
                            // The warning fires for zero as well as for several validators. When
                            // there are several, only the first is used.
                            if (validatorCollection.Count != 1)
                            {
                                TraceTopics.Configuration.warning("Only expected one validator, but got '{}' instead.", validatorCollection.Count);
                            }

                            if (validatorCollection.Count > 0)
                            {
                                // Assigned before the message is built, so if message generation
                                // throws, the validator is still attached to the fallback issue.
                                validator = validatorCollection[0];

                                //Generate issue to display
                                var configObjType = ConfigurationMetadataRegistry.GetConfigurationObjectType<TPropertyEnum>();
                                // Name passed into the validator's message. It falls back to the
                                // localized UNKNOWN_OBJECT text when the registry has no object
                                // type for TPropertyEnum.
                                var configObjectType = configObjType == null ? Localization.LoadString(cultureInfo, "UNKNOWN_OBJECT") : configObjType.Name;
                                validatorMessage = validatorCollection[0].GetValidationIssueDisplayMessage(cultureInfo, configObjectType);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.status("Unable to construct validator for issue XML. Ignoring. Error='{}', XML='{}'", ex.Message, validatorXmlString);
                }

                ConfigurationValidationIssue<TPropertyEnum> validationIssue;
                // A null or empty validator message, whether from no validator, an exception or an
                // empty result, falls back to the error_id message.
                if (string.IsNullOrEmpty(validatorMessage))
                {
                    //Get it from errorid
                    uint errorNumber;
                    if (!uint.TryParse(errorAttribute, out errorNumber))
                    {
                        errorNumber = defaultResponseError;
                    }

                    // Numbers missing from the validation table, such as 8 or 46, map to None.
                    // Unparseable text parses to 0, which maps to Unknown. Neither has its own
                    // case below, so both get the general message.
                    var issueType = FromInternalConfigurationValidationIssue(errorNumber);
                    string defaultMessage;
                    switch (issueType)
                    {
                        case ConfigurationValidationIssueType.AnalyzerPronunciationValue:
                            defaultMessage = Localization.LoadString(cultureInfo, "PRONUNCIATION_VALUE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.AnalyzerWordValue:
                            defaultMessage = Localization.LoadString(cultureInfo, "WORD_VALUE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.AttendantProfile:
                            defaultMessage = Localization.LoadString(cultureInfo, "ATTENDANT_PROFILE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.CollectionCount:
                            defaultMessage = Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.CollectionItemValidator:
                            defaultMessage = Localization.LoadString(cultureInfo, "COLLECTION_ITEM_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.ExistingAttributeValue:
                            defaultMessage = Localization.LoadString(cultureInfo, "EXISTING_ATTRIBUTEVALUE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.ExistingInstanceId:
                            defaultMessage = Localization.LoadString(cultureInfo, "EXISTING_INSTANCEID_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.ExistingLanguageValues:
                            defaultMessage = Localization.LoadString(cultureInfo, "EXISTING_LANGUAGEVALUES_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.Extension:
                            defaultMessage = Localization.LoadString(cultureInfo, "EXTENSION_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.InvalidCharacter:
                            defaultMessage = Localization.LoadString(cultureInfo, "INVALID_CHARACTER_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.MultipleOf:
                            defaultMessage = Localization.LoadString(cultureInfo, "MULTIPLE_OF_VALIDATOR_ERROR");
                            break;
                        // Integer and float range failures share one localized message.
                        case ConfigurationValidationIssueType.Range:
                        case ConfigurationValidationIssueType.RangeFloat:
                            defaultMessage = Localization.LoadString(cultureInfo, "RANGE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.RegularExpression:
                            defaultMessage = Localization.LoadString(cultureInfo, "REGULAR_EXPRESSION_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.RequiredValue:
                            defaultMessage = Localization.LoadString(cultureInfo, "REQUIRED_VALUE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.StringLength:
                            defaultMessage = Localization.LoadString(cultureInfo, "STRING_LENGTH_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.UniqueAttribute:
                            defaultMessage = Localization.LoadString(cultureInfo, "UNIQUE_ATTRIBUTE_VALUE_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.UniqueInstanceId:
                            defaultMessage = Localization.LoadString(cultureInfo, "UNIQUE_INSTANCEID_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.ValidFormat:
                            defaultMessage = Localization.LoadString(cultureInfo, "VALID_FORMAT_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.ValidValues:
                            defaultMessage = Localization.LoadString(cultureInfo, "VALIDVALUES_VALIDATOR_ERROR");
                            break;
                        case ConfigurationValidationIssueType.WrapUpStatusTimeout:
                            defaultMessage = Localization.LoadString(cultureInfo, "WRAP_UP_STATUS_TIMEOUT_VALIDATOR_ERROR");
                            break;
                        // Issue types without a dedicated message here, such as None, Unknown,
                        // ExistingExtension or TimeZone, use the general validation text.
                        default:
                            defaultMessage = Localization.LoadString(cultureInfo, "GENERAL_VALIDATION_ERROR");
                            break;
                    }

                    // If the specific localized string is empty or absent, the code retries with
                    // the general key so the issue still has display text.
                    if (string.IsNullOrEmpty(defaultMessage))
                    {
                        defaultMessage = Localization.LoadString(cultureInfo, "GENERAL_VALIDATION_ERROR");
                    }

                    var displayMessage = defaultMessage;
                    // issueKey and attributeValue are passed through as read, so they are empty
                    // strings when the attributes were missing.
                    validationIssue = new ConfigurationValidationIssue<TPropertyEnum>(propertyEnum, attributeValue, displayMessage, validator, issueKey);
                    responseInfo._ValidationIssues.Add(validationIssue);
                    TraceTopics.Configuration.verbose("Validation issue. {}", validationIssue);
                }
                else
                {
                    //Create issue from metadata
                    validationIssue = new ConfigurationValidationIssue<TPropertyEnum>(propertyEnum, attributeValue, validatorMessage, validator, issueKey);
                    responseInfo._ValidationIssues.Add(validationIssue);
                    TraceTopics.Configuration.verbose("Validation issue. {}", validationIssue);
                }
            }
            else
            {
                // Nothing is recorded for this detail, though the validation list created above
                // now exists.
                TraceTopics.Configuration.verbose("Skipping validator issues for unknown property '{}'.", attributeKey);
            }
        }

        /// <summary>
        /// Maps an error number through the general table. Numbers not in the table (4, 5, 6 and
        /// anything from 8 up) become UnknownError.
        /// </summary>
        private static ConfigurationGeneralIssueType FromInternalConfigurationGeneralIssue(uint type)
        {
            ConfigurationGeneralIssueType result;
            if (!_ConfigurationGeneralIssueTypeMap.TryGetValue(type, out result))
            {
                // Default to unknown type.
                TraceTopics.Configuration.verbose("Unknown general issue. value='{}'", type);
                result = ConfigurationGeneralIssueType.UnknownError;
            }
            return result;
        }

        /// <summary>
        /// Maps an error number through the license table. Any number other than 2 becomes None,
        /// which the caller treats as "skip".
        /// </summary>
        private static ConfigurationLicenseIssueType FromInternalConfigurationLicenseIssue(uint type)
        {
            ConfigurationLicenseIssueType result;
            if (!_ConfigurationLicenseIssueTypeMap.TryGetValue(type, out result))
            {
                // Default to no issue.
                TraceTopics.Configuration.verbose("Unknown license issue. value='{}'", type);
                result = ConfigurationLicenseIssueType.None;
            }
            return result;
        }

        /// <summary>
        /// Maps an error number through the validation table. The result is None for unmapped
        /// numbers and is distinct from Unknown, which only the value 0 produces.
        /// </summary>
        private static ConfigurationValidationIssueType FromInternalConfigurationValidationIssue(uint type)
        {
            ConfigurationValidationIssueType result;
            if (!_ConfigurationValidationIssueTypeMap.TryGetValue(type, out result))
            {
                // Default to no issue type.
                TraceTopics.Configuration.verbose("Unknown validation issue. value='{}'", type);
                result = ConfigurationValidationIssueType.None;
            }
            return result;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Wire values of the detail type attribute, compared case-insensitively in
        /// GetValueFromWire.
        /// </summary>
        private const string _GeneralResponseDetailTypeWireValue = "general";
        private const string _LicenseResponseDetailTypeWireValue = "license";
        private const string _ValidationResponseDetailTypeWireValue = "validation";
        private const string _UnknownResponseDetailTypeWireValue = "unknown";

        #endregion
    }
}
