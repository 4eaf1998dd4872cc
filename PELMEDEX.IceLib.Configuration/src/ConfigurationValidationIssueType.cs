using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Defines the different types of validation issues.
    /// </summary>
    internal enum ConfigurationValidationIssueType : int
    {
        /// <summary>
        /// Indicates the validation was successful.
        /// </summary>
        None = 0,
        /// <summary>
        /// Unknown validation issue has occurred.
        /// </summary>
        Unknown = 1,  
        /// <summary>
        /// A pronunciation refers to an analyzer which has a definition value.
        /// </summary>
        AnalyzerPronunciationValue = 2,
        /// <summary>
        /// Analyzer contains the specified keyword or phrase.
        /// </summary>
        AnalyzerWordValue = 3,  
        /// <summary>
        /// Attendant profile validation error.
        /// </summary>
        AttendantProfile = 4,  
        /// <summary>
        /// The number of items in the collection does not match the required count.
        /// </summary>
        CollectionCount = 5,  
        /// <summary>
        /// An item in the collection has a validation error.
        /// </summary>
        CollectionItemValidator = 6,  
        /// <summary>
        /// An attribute value fails to match an existing value.
        /// </summary>
        ExistingAttributeValue = 7,  
        /// <summary>
        /// An instance ID fails to match an existing value.
        /// </summary>
        ExistingInstanceId = 8,  
        /// <summary>
        /// Indicates there is an validation issue with a extension's profile.
        /// </summary>
        Extension = 9,  
        /// <summary>
        /// The value contains an invalid character.
        /// </summary>
        InvalidCharacter = 10,  
        /// <summary>
        /// The value is not a multiple of the required value.
        /// </summary>
        MultipleOf = 11,  
        /// <summary>
        /// The numeric value is outside the acceptable range.
        /// </summary>
        Range = 12,  
        /// <summary>
        /// The numeric value is outside the acceptable range (float).
        /// </summary>
        RangeFloat = 13,  
        /// <summary>
        /// The string value did not match the regular expression.
        /// </summary>
        RegularExpression = 14,  
        /// <summary>
        /// A required value was not provided.
        /// </summary>
        RequiredValue = 15,  
        /// <summary>
        /// The length of the string is not within the acceptable range.
        /// </summary>
        StringLength = 16,  
        /// <summary>
        /// The value provided is not unique. It is referenced by another object.
        /// </summary>
        UniqueAttribute = 17,  
        /// <summary>
        /// The instance id provided is not unique. It is referenced by another object.
        /// </summary>
        UniqueInstanceId = 18,  
        /// <summary>
        /// Validation error occurred within a validation group.
        /// </summary>
        ValidatorGroup = 19,  
        /// <summary>
        /// The value provided is not in a valid format.
        /// </summary>
        ValidFormat = 20,  
        /// <summary>
        /// The value provided is not one of the valid values.
        /// </summary>
        ValidValues = 21,  
        /// <summary>
        /// The value does not match one of the existing languages.
        /// </summary>
        ExistingLanguageValues = 22,  
        /// <summary>
        /// The wrap-up code timeout was not valid.
        /// </summary>
        WrapUpStatusTimeout = 23,
        /// <summary>
        /// The user has required attribute values that were not provided.
        /// </summary>
        RequiredAttribute = 24,
        /// <summary>
        /// Access control group was not in the parent tree beneath the associated user's group.
        /// </summary>
        AccessControlGroupTree = 25,
        /// <summary>
        /// A shared appearance ID is in use.
        /// </summary>
        WorkstationSharedAppearanceId = 26,
        /// <summary>
        /// Value does not exist in the appropriate list of extensions.
        /// </summary>
        ExistingExtension = 27,
        /// <summary>
        /// An instance ID fails to match an existing value with a specific value for a particular property.
        /// </summary>
        ExistingInstanceIdWithAttributeValue = 28,
        /// <summary>
        /// A character delimeted value was missing a value.
        /// </summary>
        CharacterDelimitedValue = 29,
        /// <summary>
        /// Analyzer contains is too many keywords on this analyzer type.
        /// </summary>
        AnalyzerKeywordCount = 30,
        /// <summary>
        /// Analyzer contains is too many keywords on this analyzer type for the given workgroup.
        /// </summary>
        WorkgroupAnalyzerKeywordCount = 31,
        /// <summary>
        /// The value is not valid when compared to the start date.
        /// </summary>
        EndDateTime = 32,
        /// <summary>
        /// The property is not applicable for the given context.
        /// </summary>
        PropertyNotApplicable = 33,
        /// <summary>
        /// The value is not a valid mail folder.
        /// </summary>
        InvalidMailboxFolder = 34,
        /// <summary>
        /// The value does not match an existing manufacturer.
        /// </summary>
        UnsupportedManufacturer = 35,
        /// <summary>
        /// The value does not match an existing model type.
        /// </summary>
        UnsupportedModel = 36,
        /// <summary>
        /// The value does not match an existing audio protocol.
        /// </summary>
        AudioProtocol = 37,
        /// <summary>
        /// Analyzer contains too many keywords for the recorder policy type.
        /// </summary>
        RecorderPolicyAnalyzerKeywordCount = 38,
        /// <summary>
        /// Reference count is invalid.
        /// </summary>
        ReferenceCount = 39,
        /// <summary>
        /// Attribute existence validation failed.
        /// </summary>
        AttributeExistence = 40,
        /// <summary>
        /// Certain attribute has to be set to a value but it isn't.
        /// </summary>
        OtherAttributeValue = 41,
        /// <summary>
        /// Network adapter does not include IP address for given WDE Amps.
        /// </summary>
        NetworkAdapter = 42,
        /// <summary>
        /// Validation failed if given attribute is less than another attribute.
        /// </summary>
        IntegerComparison = 43,
        /// <summary>
        /// Invalid time zone.
        /// </summary>
        TimeZone = 44,
        /// <summary>
        /// Character delimited pair validator validation failed.
        /// </summary>
        CharacterDelimitedPairs = 45,
    }
}
