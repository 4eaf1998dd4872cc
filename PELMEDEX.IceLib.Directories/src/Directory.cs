using System;
using System.Security;
using System.Collections.Generic;
using System.Xml.Serialization;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Directories.Properties;

#pragma warning disable 1570

namespace PELMEDEX.IceLib.Directories
{
    #region Enumerations

    #region Filter Enumerations
    /// <summary>
    /// The available contact properties to filter on.
    /// </summary>
    public enum ContactProperty
    {
        /// <summary>
        /// Contact property none.
        /// </summary>
        None = 0,

        /// <summary>
        /// Contact property ID.
        /// </summary>
        EntryId = 1,

        /// <summary>
        /// Contact property first name.
        /// </summary>
        FirstName = 2,

        /// <summary>
        /// Contact property last name.
        /// </summary>
        LastName = 3,

        /// <summary>
        /// Contact property extension.
        /// </summary>
        Extension = 4,

        /// <summary>
        /// Contact property Interaction Center user ID.
        /// As of version 4.0 SU 2, users are recommended to use
        /// Alias or OwnerId instead.
        /// </summary>
        UserId = 5,

        /// <summary>
        /// Contact property Department.
        /// </summary>
        Department = 6,

        /// <summary>
        /// Contact property Company.
        /// </summary>
        Company = 7,

        /// <summary>
        /// Contact property title.
        /// </summary>
        Title = 8,

        /// <summary>
        /// Contact property business address street.
        /// </summary>
        BusinessAddress = 9,

        /// <summary>
        /// Contact property business city.
        /// </summary>
        BusinessCity = 10,

        /// <summary>
        /// Contact property business state.
        /// </summary>
        BusinessState = 11,

        /// <summary>
        /// Contact property business zip code.
        /// </summary>
        BusinessZipCode = 12,

        /// <summary>
        /// Contact property business country.
        /// </summary>
        BusinessCountry = 13,

        /// <summary>
        /// Contact property business Email.
        /// </summary>
        BusinessEmail = 14,

        /// <summary>
        /// Contact property assistant name (if UserAssistant is None).
        /// Or, returns the assistant user name (if UserAssistant is an enum value).
        /// As of version 4.0 SU 2 users are recommended to use
        /// Assistants instead.
        /// </summary>
        Assistant = 15,

        /// <summary>
        /// Contact property home country.
        /// </summary>
        HomeCountry = 16,

        /// <summary>
        /// Contact property home Email.
        /// </summary>
        HomeEmail = 17,

        /// <summary>
        /// Contact property business phone number.
        /// </summary>
        BusinessPhone = 18,

        /// <summary>
        /// Contact property business 2 phone number.
        /// </summary>
        BusinessPhone2 = 19,

        /// <summary>
        /// Contact property home 2 phone number.
        /// </summary>
        HomePhone2 = 20,

        /// <summary>
        /// Contact property mobile phone number.
        /// </summary>
        MobilePhone = 21,

        /// <summary>
        /// Contact property fax phone number.
        /// </summary>
        Fax = 22,

        /// <summary>
        /// Contact property pager phone number.
        /// </summary>
        Pager = 23,

        /// <summary>
        /// Contact property assistant phone number.
        /// </summary>
        AssistantPhone = 24,

        /// <summary>
        /// Contact property webpage.
        /// </summary>
        Webpage = 25,

        /// <summary>
        /// Contact property primary number designation.
        /// </summary>
        PrimaryNumberDesignation = 26,

        /// <summary>
        /// Contact property notes.
        /// </summary>
        Notes = 27,

        /// <summary>
        /// Contact property display name.
        /// </summary>
        DisplayName = 28,

        /// <summary>
        /// Contact property home address street.
        /// </summary>
        HomeAddress = 29,

        /// <summary>
        /// Contact property home city.
        /// </summary>
        HomeCity = 30,

        /// <summary>
        /// Contact property home state.
        /// </summary>
        HomeState = 31,

        /// <summary>
        /// Contact property home zip code.
        /// </summary>
        HomeZipCode = 32,

        /// <summary>
        /// Contact property home phone number.
        /// </summary>
        HomePhone = 33,

        /// <summary>
        /// Contact property voice mail location address.
        /// </summary>
        VoicemailLocation = 34,

        /// <summary>
        /// Contact property work groups.
        /// </summary>
        Workgroups = 35,

        /// <summary>
        /// Contact property owner id (person record id).
        /// </summary>
        OwnerId = 36,

        /// <summary>
        /// Contact property account alias.
        /// </summary>
        Alias = 37,

        /// <summary>
        /// Contact property access rights.
        /// </summary>
        AccessRights = 38,

        /// <summary>
        /// Contact property tracker data.
        /// </summary>
        TrackerData = 39,

        /// <summary>
        /// Contact property status URI.
        /// </summary>
        StatusUri = 40,

        /// <summary>
        /// Contact property index (image URI).
        /// </summary>
        Index = 41,

        /// <summary>
        /// Contact property external presence provider info.
        /// </summary>
        ExternalPresenceProviders = 42,

        /// <summary>
        /// Contact property Lync SipAddress.
        /// No longer being used as external presence providers are being used.
        /// </summary>
        [Obsolete("LyncSipAddress is obsolete as of 4.0 SU 03.")]
        LyncSipAddress = 43,

        /// <summary>
        /// Contact property contact sources.
        /// </summary>
        ContactSources,

        /// <summary>
        /// External contact entries.
        /// </summary>
        ExternalContactEntries,

        /// <summary>
        /// Contact skills.
        /// </summary>
        Skills,
    }

    /// <summary>
    /// The type of filter on a contact property.
    /// </summary>
    public enum ContactFilterType
    {
        /// <summary>
        /// Exact.
        /// </summary>
        Exact = 0,

        /// <summary>
        /// Prefix.
        /// </summary>
        Prefix,

        /// <summary>
        /// Exists.
        /// </summary>
        Exists,

        /// <summary>
        /// Empty.
        /// </summary>
        Empty,

        /// <summary>
        /// Wildcards.
        /// </summary>
        Wildcards,
    }
    #endregion

    #region Directory (Metadata) Enumerations
    /// <summary>
    /// Directory metadata property.  Used to determine which metadata properties
    /// were changed or in the error collection.
    /// </summary>
    public enum DirectoryMetadataProperty
    {
        /// <summary>
        /// Directory property none.
        /// </summary>
        None = 0,

        /// <summary>
        /// Directory property ID.
        /// </summary>
        Id = 1,

        /// <summary>
        /// Directory property name.
        /// </summary>
        DisplayName = 2,

        /// <summary>
        /// Directory property display type.
        /// </summary>
        DisplayType = 3,

        /// <summary>
        /// Directory property approximate size.
        /// </summary>
        ApproximateSize = 4,

        /// <summary>
        /// Directory property has dynamic fields.
        /// </summary>
        HasDynamicFields = 5,

        /// <summary>
        /// Directory property can refresh.
        /// </summary>
        CanRefresh = 6,

        /// <summary>
        /// Directory property is private.
        /// </summary>
        IsPrivate = 7,

        /// <summary>
        /// Directory property category.
        /// </summary>
        Category = 8,

        /// <summary>
        /// Directory property owner ID.
        /// </summary>
        OwnerId = 9,

        /// <summary>
        /// Directory property access rights.
        /// </summary>
        AccessRights = 10,

        /// <summary>
        /// Directory property permissions.
        /// </summary>
        DirectoryAdmin = 13
    }

    /// <summary>
    /// Access rights on a given directory.
    /// </summary>
    [Flags]
    public enum DirectoryMetadataAccessRights : int
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Read.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Create.
        /// </summary>
        Create = 2,

        /// <summary>
        /// Update.
        /// </summary>
        Update = 4,

        /// <summary>
        /// Delete.
        /// </summary>
        Delete = 8,

        /// <summary>
        /// Rename.
        /// </summary>
        Rename = 16,

        /// <summary>
        /// PrimaryNumber.
        /// </summary>
        PrimaryNumber = 64
    }

    /// <summary>
    /// Access rights on a given contact.
    /// </summary>
    [Flags]
    public enum ContactAccessRights : int
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Read.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Create.
        /// </summary>
        Create = 2,

        /// <summary>
        /// Update.
        /// </summary>
        Update = 4,

        /// <summary>
        /// Delete.
        /// </summary>
        Delete = 8
    }

    /// <summary>
    /// The name and type of directory.
    /// </summary>
    public enum DirectoryMetadataCategory
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Company category.
        /// </summary>
        Company = 1,

        /// <summary>
        /// Workgroup category.
        /// </summary>
        Workgroup = 2,

        /// <summary>
        /// General category.
        /// </summary>
        General,

        /// <summary>
        /// Station group category.
        /// </summary>
        StationGroup,

        /// <summary>
        /// Speed dial category.
        /// </summary>
        SpeedDial,

        /// <summary>
        /// Group and profile category.
        /// </summary>
        GroupAndProfile,

        /// <summary>
        /// Tracker category.
        /// </summary>
        Tracker
    }

    /// <summary>
    /// Type of content to be displayed.
    /// </summary>
    public enum DirectoryMetadataDisplayType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// List display.
        /// </summary>
        List = 1,

        /// <summary>
        /// Filter display.
        /// </summary>
        Filter = 2,

        /// <summary>
        /// Speed dial display.
        /// </summary>
        Speed = 3,

        /// <summary>
        /// Tracker display.
        /// </summary>
        Tracker = 4
    }
    #endregion

    /// <summary>
    /// The source of contact information.
    /// Multiple sources contribute to a contact.
    /// </summary>
    [Flags]
    public enum ContactSource
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0x0000,

        /// <summary>
        /// Interaction Center.
        /// </summary>
        IC = 0x0001,

        /// <summary>
        /// Lync.
        /// </summary>
        Lync = 0x0002,

        /// <summary>
        /// Same Time.
        /// </summary>
        SameTime = 0x0004
    }

    /// <summary>
    /// Current status of a pending operation.
    /// </summary>
    public enum PendingStatus
    {
        /// <summary>
        /// No status exists for this operation.
        /// </summary>
        None = 0,

        /// <summary>
        /// The operation is still in progress.
        /// </summary>
        Pending = 1,

        /// <summary>
        /// The operation has completed.
        /// </summary>
        Completed = 2
    }
    #endregion

    #region Contact Primary Phone Value and Designation

    /// <summary>
    /// List of primary contact number designations and their values.
    /// </summary>
    internal static class ContactPrimaryNoValues
    {
        /// <summary>
        /// Business Phone.
        /// </summary>
        public const string BUSINESS_PHONE = "B";

        /// <summary>
        /// Business 2 Phone.
        /// </summary>
        public const string BUSINESS_PHONE2 = "B2";

        /// <summary>
        /// Home Phone.
        /// </summary>
        public const string HOME_PHONE = "H";

        /// <summary>
        /// Home 2 Phone.
        /// </summary>
        public const string HOME_PHONE2 = "H2";

        /// <summary>
        /// Mobile Phone.
        /// </summary>
        public const string MOBILE_PHONE = "M";

        /// <summary>
        /// Fax Phone.
        /// </summary>
        public const string FAX_PHONE = "F";

        /// <summary>
        /// Pager Phone.
        /// </summary>
        public const string PAGER_PHONE = "P";

        /// <summary>
        /// Assistant Phone.
        /// </summary>
        public const string ASSISTANT_PHONE = "A";

        /// <summary>
        /// Extension.
        /// </summary>
        public const string EXTENSION = "E";
    }

    /// <summary>
    /// The primary number designation of a contact.
    /// </summary>
    public enum ContactPrimaryNumberDesignation
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Business phone.
        /// </summary>
        BusinessPhone,

        /// <summary>
        /// Business phone 2.
        /// </summary>
        BusinessPhone2,

        /// <summary>
        /// Home Phone.
        /// </summary>
        HomePhone,

        /// <summary>
        /// Home Phone 2.
        /// </summary>
        HomePhone2,

        /// <summary>
        /// Mobile phone.
        /// </summary>
        MobilePhone,

        /// <summary>
        /// Fax.
        /// </summary>
        Fax,

        /// <summary>
        /// Pager.
        /// </summary>
        Pager,

        /// <summary>
        /// Assistant phone.
        /// </summary>
        AssistantPhone,

        /// <summary>
        /// Extension.
        /// </summary>
        Extension
    }
    #endregion
}
