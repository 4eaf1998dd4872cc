/*
 * Holds the literal XML names, attribute values and XPath expressions that the configuration code
 * reads and writes, plus one string-splitting helper. Every member is static and nothing here
 * keeps state, so no setup or call order is needed. Many constants share the same text under
 * different names, such as "id", "type", "value", "name", "Max" and "Min", so editing one constant
 * changes only the code that uses that name, not its twins. XML names are case-sensitive, so the
 * mixed casing across these values is part of each value and must be kept exactly.
 */
using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Shared helper constants.
    /// </summary>
    internal static class WireProtocolHelpers
    {
        #region Request node names

        public const string UpdateNodeName = "update";
        public const string ModifyNodeName = "modify";
        public const string AddNodeName = "add";
        public const string GetDefaultsNodeName = "get_defaults";
        public const string GetValidatorsNodeName = "get_validators";
        #endregion

        #region Request attribute names

        public const string TypeAttributeName = "type";
        public const string TransactionIdAttributeName = "transaction_id";
        public const string VersionAttributeName = "version";
        public const string LanguageAttributeName = "language";
        public const string IdAttributeName = "id";
        public const string CorrelationIdAttributeName = "correlation_id";
        public const string DisplayNameAttributeName = "display_name";
        /// <summary>
        /// Sort direction is written as the full lowercase words held in the next two constants.
        /// </summary>
        public const string SortAttributeName = "sortable";
        public const string SortAscendingValue = "ascending";
        public const string SortDescendingValue = "descending";
        public const string FilterMatchAttributeName = "filter_type";
        /// <summary>
        /// "hasValue" is camelCase while the names around it are lowercase with underscores; it
        /// must stay exactly as written. Its paired value is the lowercase text "false".
        /// </summary>
        public const string ValueHasValueAttributeName = "hasValue";
        public const string ValueHasValueFalseAttributeValue = "false";
        /// <summary>
        /// The value that goes with this name is MoreResultsAttributeValue, defined just after
        /// TotalCountAttributeName, and its text is the lowercase word "true".
        /// </summary>
        public const string MoreResultsAttributeName = "more_results";
        public const string TotalCountAttributeName = "total_count";
        public const string MoreResultsAttributeValue = "true";
        public const string QueryRightsName = "rights";
        public const string IsDeletedAttributeName = "is_deleted";
        public const string MultiValueAttributeName = "multi_value";
        /// <summary>
        /// ErrCode is the only name in this group that starts with a capital letter.
        /// </summary>
        public const string ErrCode = "ErrCode";
        #endregion

        #region Value node names

        public const string ValueNodeName = "value";
        #endregion

        #region Value node attribute names

        /// <summary>
        /// Same text as DisplayNameAttributeName ("display_name"); the two are separate constants,
        /// so changing one leaves the other unchanged.
        /// </summary>
        public const string ValueNodeDisplayNameAttributeName = "display_name";
        #endregion

        #region XPaths for XML responses

        /// <summary>
        /// Each of these three values is a bare element name, which as an XPath is a relative path
        /// selecting child elements of that name under the current context node.
        /// XPathForCustomEntries has the same text as CustomAttributesNodeName further down.
        /// </summary>
        public const string XPathForSystemEntries = "system";
        public const string XPathForUnknownEntries = "unknown";
        public const string XPathForCustomEntries = "custom";

        /// <summary>
        /// The "./" prefix anchors each path at the context node, so these select only children, or
        /// for the two-step paths grandchildren, of the node being read, never matches elsewhere in
        /// the document.
        /// </summary>
        public const string XPathForActualValues = "./actual_value";
        public const string XPathForEffectiveValues = "./effective_value";
        public const string XPathForInheritedValues = "./inherited_values/effective_inheritance";
        public const string XPathForDetailedInheritedValues = "./inherited_values/values";
        #endregion

        #region Values specific to some list item lookups

        #region Detailed inherited values for list items

        public const string DetailedInheritedIdAttributeName = "from";
        public const string DetailedInheritedTypeAttributeName = "class";
        #endregion

        #region Assignment

        public const string AcgAssignmentAttributeName = "acg_assignment";
        #endregion

        #region Inherited details

        public const string GetInheritedDetailsAttributeName = "get_inherited_details";
        #endregion
        #endregion

        #region Values specific to search requests

        public const string SearchNodeName = "search";
        public const string WhereNodeName = "where";
        public const string SelectNodeName = "select";
        public const string ResultCountLimitAttributeName = "result_limit";
        public const string ResultNumberToStartAtAttributeName = "result_number_to_start_at";

        #endregion

        #region License specific

        public const string LicenseAppliesToAttributeName = "license_applies_to";
        /// <summary>
        /// Same text ("custom") as XPathForCustomEntries; CustomAttributesUpdateNodeName below uses
        /// the different text "custom_attr".
        /// </summary>
        public const string CustomAttributesNodeName = "custom";
        #endregion

        #region Custom attribute specific

        public const string CustomAttributesUpdateNodeName = "custom_attr";
        public const string CustomAttributesGetAllAtrributeName = "get_all";
        /// <summary>
        /// Same text ("id") as IdAttributeName and ValidatorIdAttributeName.
        /// </summary>
        public const string CustomAttributesIdAttributeName = "id";
        #endregion

        #region Execute function specific

        public const string ExecuteFunctionNodeName = "execute_function";
        /// <summary>
        /// Three constants in this group share the text "name", and ExecuteFunctionValueNodeName
        /// shares "value" with ValueNodeName, so each can be changed without touching the others.
        /// </summary>
        public const string ExecuteFunctionFunctionNameAttributeName = "name";
        public const string ExecuteFunctionParametersNodeName = "parameters";
        public const string ExecuteFunctionParameterNodeName = "parameter";
        public const string ExecuteFunctionParameterNameAttributeName = "name";
        /// <summary>
        /// The leading "//" matches result elements under any results element anywhere in the
        /// document, whatever node the query is run from.
        /// </summary>
        public const string ExecuteFunctionResultXPath = "//results/result";
        public const string ExecuteFunctionResultNameAttributeName = "name";
        public const string ExecuteFunctionValueNodeName = "value";
        #endregion

        #region Response detail specific

        /// <summary>
        /// As with ExecuteFunctionResultXPath, the leading "//" searches the whole document for
        /// response elements whose parent is a responses element, ignoring the context node.
        /// </summary>
        public const string XPathForResponses = "//responses/response";
        public const string ResponseDetailNodeName = "detail";
        public const string ResponseObjectTypeAttributeName = "object_type";
        public const string ResponseObjectIdAttributeName = "object_id";
        public const string ResponseSuccessAttributeName = "success";
        /// <summary>
        /// This name and the one after it differ only by a suffix: "type" versus "type_id".
        /// </summary>
        public const string ResponseDetailTypeAttributeName = "type";
        public const string ResponseDetailUnknownTypeIdAttributeName = "type_id";
        public const string ResponseDetailErrorIdAttributeName = "error_id";
        public const string ResponseDetailInfoValueAttributeName = "info_value";
        public const string ResponseDetailLicenseIdAttributeName = "license_id";
        public const string ResponseDetailLicenseDisplayNameAttributeName = "license_display_name";
        public const string ResponseDetailAttributeKeyAttributeName = "attribute_key";
        public const string ResponseDetailAttributeValueAttributeName = "attribute_value";
        public const string ResponseDetailValidatorXmlAttributeName = "validator_xml";
        public const string ResponseDetailIssueKeyAttributeName = "issue_key";
        #endregion

        #region Validators specific

        /// <summary>
        /// Validator strings mix two casings: the type values and several child node names (Max,
        /// Min, Regex, MultipleOf, Key, Name, Condition) are Pascal case, while others (type, id,
        /// value, name) are lowercase, and each must be used exactly as written.
        /// </summary>
        public const string ValidatorNodeName = "validator";
        public const string ValidatorsNodeName = "validators";
        public const string ValidatorTypeAttributeName = "type";
        public const string ValidatorIdAttributeName = "id";
        public const string AttendantProfileValidatorTypeAttributeValue = "ExistingAttendantProfile";
        public const string CollectionCountValidatorTypeAttributeValue = "CollectionCount";
        public const string CollectionCountValidatorMaxNodeName = "Max";
        public const string CollectionCountValidatorMinNodeName = "Min";
        public const string CollectionItemValidatorTypeAttributeValue = "CollectionItemValidator";
        public const string ExistingAttributeValueValidatorTypeAttributeValue = "ExistingAttributeValue";
        public const string ExistingAttributeValueValidatorTypeNameNodeName = "type";
        public const string ExistingAttributeValueValidatorAttributeNameNodeName = "Name";
        public const string ExistingInstanceIdValidatorTypeAttributeValue = "ExistingInstanceId";
        public const string ExistingInstanceIdValidatorObjectTypesNodeName = "Key";
        public const string ExistingLanguageValuesValidatorTypeAttributeValue = "ExistingLanguageValues";
        public const string ExistingInstanceIdWithAttributeValueValidatorTypeAttributeValue = "ExistingInstanceIdWithAttributeValue";
        public const string ExtensionValidatorTypeAttributeValue = "Extension";
        public const string ExistingExtensionValidatorTypeAttributeValue = "ExistingExtension";
        public const string InvalidCharacterValidatorTypeAttributeValue = "InvalidCharacters";
        public const string InvalidCharacterValidatorCharacterListNodeName = "value";
        public const string MultipleOfValidatorTypeAttributeValue = "MultipleOf";
        /// <summary>
        /// The type value and the child node name share the text "MultipleOf", as do the two Regex
        /// constants below.
        /// </summary>
        public const string MultipleOfValidatorMultipleOfNodeName = "MultipleOf";
        public const string RangeValidatorTypeAttributeValue = "Range";
        public const string RangeFloatValidatorTypeAttributeValue = "RangeFloat";
        public const string RangeValidatorMaxNodeName = "Max";
        public const string RangeValidatorMinNodeName = "Min";
        public const string RegularExpressionValidatorTypeAttributeValue = "Regex";
        public const string RegularExpressionValidatorRegexNodeName = "Regex";
        public const string RequiredValueValidatorTypeAttributeValue = "RequiredValue";
        public const string RequiredAttributeValidatorTypeAttributeValue = "RequiredAttribute";
        public const string StringLengthValidatorTypeAttributeValue = "StringLength";
        public const string StringLengthValidatorMaxNodeName = "Max";
        public const string StringLengthValidatorMinNodeName = "Min";
        public const string UniqueInstanceIdValidatorTypeAttributeValue = "UniqueInstanceId";
        public const string ValidValuesValidatorTypeAttributeValue = "ValidValues";
        public const string ValidValuesValidatorValueNodeName = "value";
        public const string UniqueAttributeValueValidator = "UniqueAttributeValue";
        /// <summary>
        /// This value is "Type" with a capital T, unlike
        /// ExistingAttributeValueValidatorTypeNameNodeName, which is lowercase "type".
        /// </summary>
        public const string UniqueAttributeValueValidatorType = "Type";
        public const string AnalyzerPronunciationValueValidator = "PronunciationValueValidator";
        public const string AnalyzerWordValueValidator = "WordValueValidator";
        public const string ValidationGroupValidatorTypeAttributeValue = "ValidatorGroup";
        public const string ValidationGroupValidatorConditionNodeName = "Condition";
        /// <summary>
        /// The two combiner values are the lowercase words "or" and "and".
        /// </summary>
        public const string ValidationGroupValidatorLogicalOrValue = "or";
        public const string ValidationGroupValidatorLogicalAndValue = "and";
        public const string FormatValidatorTypeAttributeValue = "ValidFormat";
        public const string AcgTreeValidatorTypeAttributeValue = "AcgTreeValidator";
        public const string AcgTreeValidatorDepthNodeName = "DepthLimit";
        public const string CharacterDelimitedValueValidatorTypeAttributeValue = "CharacterDelimitedValue";
        public const string EndDateTimeValidatorTypeAttributeValue = "EndDateTimeValidator";
        public const string PropertyNotApplicableValidatorTypeAttributeValue = "PropertyNotApplicable";
        public const string InvalidMailboxFolderValidatorTypeAttributeValue = "InvalidMailboxFolder";
        public const string UnsupportedManufacturerValidatorAttributeValue = "UnsupportedManufacturer";
        public const string UnsupportedModelValidatorAttributeValue = "UnsupportedModel";
        public const string AudioProtocolValidatorAttributeValidator = "AudioProtocol";
        public const string AnalyzerKeywordCountValueValidatorTypeAttributeValue = "AnalyzerKeywordCount";
        public const string WorkgroupAnalyzerKeywordCountValueValidatorTypeAttributeValue = "WorkgroupAnalyzerKeywordCountValue";
        public const string RecorderPolicyAnalyzerKeywordCountValueValidatorTypeAttributeValue = "RecorderPolicyAnalyzerKeywordCountValue";
        public const string ReferenceCountValidatorTypeAttributeValue = "ReferenceCount";
        public const string ReferenceCountMaxNodeName = "Max";
        public const string WrapUpStatusTimeoutValidatorTypeAttributeValue = "WraupUpStatusTimeout";
        public const string MutuallyExclusiveValueValidatorTypeAttributeValue = "MutuallyExclusiveValidator";
        public const string MutuallyExclusiveValueValidatorAttributeNodeName = "Attribute";
        public const string MutuallyExclusiveValueValidatorNameAttributeName = "name";
        public const string MutuallyExclusiveValueValidatorValueNodeName = "value";
        #endregion

        #region Various functions used throughout the implementation

        /// <summary>
        /// Splits a delimited string into its parts. Only the ends of the whole string are trimmed,
        /// not each part, and StringSplitOptions.None keeps empty parts: with delimiter "," the
        /// input " a,,b " gives ["a", "", "b"], and " a , b" gives ["a ", " b"].
        /// </summary>
        internal static string[] SplitDelimitedString(string delimitedVal, string delimiter)
        {
            // Returned as is for null or empty input, so callers get an empty array rather than
            // null.
            var resultVals = new string[0];
            if (!string.IsNullOrEmpty(delimitedVal))
            {
                // Trimming runs before the split, so whitespace-only input such as "   " becomes
                // "" and the split returns one empty string, not an empty array.
                var trimmed = delimitedVal.Trim();
                // The delimiter is matched as a whole string, so a multi-character delimiter such
                // as "||" splits "x||y" into ["x", "y"].
                resultVals = trimmed.Split(new[]
                {
                    delimiter
                }, StringSplitOptions.None);
            }
            return resultVals;
        }
        #endregion
    }
}
