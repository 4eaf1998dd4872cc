/*
 * Converts a reverse whitepages lookup result between the flat, all-string RWPResultXML record and
 * five grouped objects: the individual, organization, location, general and common details. The
 * internal constructor reads each RWPResultXML field into the matching sub-object. Most strings
 * pass through unchanged, while type identifiers, yes/no flags, the interaction type and the
 * interaction direction are parsed into nullable numbers, booleans and enums, with null or empty
 * text giving null. ToRWPResultXML runs the same mapping backwards and turns each nullable value
 * into its text form or null. The default constructor creates all five sub-objects, which both
 * directions read or write through the shared fields behind the public properties.
 */
using System;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// This class contains information about an individual.
    /// </summary>
    public class ReverseWhitepagesInfo
    {
        /// <summary>
        /// Holds the person-level fields. It is created by the default constructor and can be
        /// replaced through IndividualInfo. ToRWPResultXML reads it without a null check, so it
        /// must be non-null whenever that method runs.
        /// </summary>
        private ReverseWhitepagesIndividualInfo _IndividualInfo;
        /// <summary>
        /// Holds the organization fields; like the other four sub-object fields, it must be
        /// non-null when either conversion touches it.
        /// </summary>
        private ReverseWhitepagesOrganizationInfo _OrganizationInfo;
        /// <summary>
        /// Holds the location fields, all of them plain strings, so no parsing is involved in
        /// either direction.
        /// </summary>
        private ReverseWhitepagesLocationInfo _LocationInfo;
        /// <summary>
        /// Holds the interaction-level fields, the only part with nullable booleans and enums.
        /// </summary>
        private ReverseWhitepagesGeneralInfo _GeneralInfo;
        /// <summary>
        /// Holds the three common fields, which map to RWPResultXML properties with a mix of
        /// prefixed and unprefixed names.
        /// </summary>
        private ReverseWhitepagesCommonInfo _CommonInfo;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReverseWhitepagesInfo()
        {
            // Each sub-object is created here so that the parsing constructor, which chains to
            // this one, can assign into them. It also means ToRWPResultXML works on an instance
            // built with no arguments.
            _IndividualInfo = new ReverseWhitepagesIndividualInfo();
            _OrganizationInfo = new ReverseWhitepagesOrganizationInfo();
            _LocationInfo = new ReverseWhitepagesLocationInfo();
            _GeneralInfo = new ReverseWhitepagesGeneralInfo();
            _CommonInfo = new ReverseWhitepagesCommonInfo();
        }

        /// <summary>
        /// Chaining to this() creates the five sub-objects before any assignment below runs;
        /// without it, the first assignment into _IndividualInfo would dereference null. The
        /// argument is read on nearly every line, so it must not be null. A malformed number, flag
        /// or enum code never stops construction: each parse failure is traced and the field is set
        /// to null.
        /// </summary>
        internal ReverseWhitepagesInfo(RWPResultXML rwpResultXML)
            : this()
        {
            // In this constructor, most strings are copied from the RWPResultXML
            // object into their corresponding properties.  The people using this library
            // could possibly have the wrong expectations about the type of contents
            // of the properties.  
            // For example, RWPResultXML.IndivPermissions is suspposed to be an integer
            // but could possibly be "I find your lack of faith disturbing."
            // Because this constructor just copies the string into the
            // ReverseWhitepagesInfo.IndividualInfo.Permissions, a developer
            // would unknowingly try to use ReverseWhitepagesInfo.IndividualInfo.Permissions
            // as an integer value when it, in actuallity, could be something quite different.

            #region Individual Info

            _IndividualInfo.BusinessStreetAddress = rwpResultXML.IndivBusinessStreetAddress;
            // Plain string fields are copied as they are, with no trimming or checks. An empty
            // string therefore stays empty here, unlike the parsed fields further down, where
            // empty text becomes null.
            _IndividualInfo.BusinessCity = rwpResultXML.IndivBusinessCity;
            _IndividualInfo.BusinessState = rwpResultXML.IndivBusinessState;
            _IndividualInfo.BusinessZip = rwpResultXML.IndivBusinessZip;
            _IndividualInfo.BusinessCountry = rwpResultXML.IndivBusinessCountry;
            _IndividualInfo.HomeStreetAddress = rwpResultXML.IndivHomeStreetAddress;
            _IndividualInfo.HomeCity = rwpResultXML.IndivHomeCity;
            _IndividualInfo.HomeState = rwpResultXML.IndivHomeState;
            _IndividualInfo.HomeZip = rwpResultXML.IndivHomeZip;
            _IndividualInfo.HomeCountry = rwpResultXML.IndivHomeCountry;
            _IndividualInfo.BusinessEmail = rwpResultXML.IndivBusinessEmail;
            _IndividualInfo.BusinessPhone = rwpResultXML.IndivBusinessPhone;
            _IndividualInfo.BusinessPhone2 = rwpResultXML.IndivBusinessPhone2;
            _IndividualInfo.BusinessMobile = rwpResultXML.IndivBusinessMobile;
            _IndividualInfo.BusinessFax = rwpResultXML.IndivBusinessFax;
            _IndividualInfo.BusinessPager = rwpResultXML.IndivBusinessPager;
            _IndividualInfo.BusinessChat = rwpResultXML.IndivBusinessChat;
            _IndividualInfo.BusinessUrl = rwpResultXML.IndivBusinessUrl;
            _IndividualInfo.AssistantPhone = rwpResultXML.IndivAssistantPhone;
            _IndividualInfo.HomePhone = rwpResultXML.IndivHomePhone;
            _IndividualInfo.HomeEmail = rwpResultXML.IndivHomeEmail;
            _IndividualInfo.HomePhone2 = rwpResultXML.IndivHomePhone2;
            _IndividualInfo.HomeMobile = rwpResultXML.IndivHomeMobile;
            _IndividualInfo.HomeFax = rwpResultXML.IndivHomeFax;
            _IndividualInfo.HomePager = rwpResultXML.IndivHomePager;
            _IndividualInfo.HomeChat = rwpResultXML.IndivHomeChat;
            _IndividualInfo.HomeUrl = rwpResultXML.IndivHomeUrl;
            _IndividualInfo.IndividualId = rwpResultXML.IndivIndividualId;
            _IndividualInfo.ICUserId = rwpResultXML.IndivICUserId;
            _IndividualInfo.StationName = rwpResultXML.IndivStationName;
            _IndividualInfo.FirstName = rwpResultXML.IndivFirstName;
            _IndividualInfo.MiddleName = rwpResultXML.IndivMiddleName;
            _IndividualInfo.LastName = rwpResultXML.IndivLastName;
            _IndividualInfo.JobTitle = rwpResultXML.IndivJobTitle;
            _IndividualInfo.Company = rwpResultXML.IndivCompany;
            _IndividualInfo.Department = rwpResultXML.IndivDepartment;
            _IndividualInfo.AssistantName = rwpResultXML.IndivAssistantName;
            _IndividualInfo.ImageFile = rwpResultXML.IndivImageFile;
            _IndividualInfo.Url = rwpResultXML.IndivUrl;
            _IndividualInfo.WebLogin = rwpResultXML.IndivWebLogin;
            _IndividualInfo.WebPassword = rwpResultXML.IndivWebPassword;
            _IndividualInfo.ApplicationId = rwpResultXML.IndivApplicationId;
            _IndividualInfo.Gender = rwpResultXML.IndivGender;
            _IndividualInfo.ExternalId = rwpResultXML.IndivIndividualExternalId;
            _IndividualInfo.ExternalSource = rwpResultXML.IndivIndividualExternalSource;
            _IndividualInfo.Remarks = rwpResultXML.IndivIndividualRemarks;

            // Null and empty text both map to a null IndividualTypeId; anything else must parse as
            // a 32-bit integer. For example, "7" gives 7, while "abc" raises a FormatException, is
            // traced and also gives null.
            if ((rwpResultXML.IndivIndividualTypeId == null) || (rwpResultXML.IndivIndividualTypeId == ""))
            {
                _IndividualInfo.IndividualTypeId = null;
            }
            else
            {
                try
                {
                    // Parsing goes through Int32 and the result is then widened to long, so a
                    // stored value always lies within the int range even though the property holds
                    // a long.
                    _IndividualInfo.IndividualTypeId = (long)Int32.Parse(rwpResultXML.IndivIndividualTypeId);
                }
                catch (FormatException e)
                {
                    // The exception is traced and swallowed rather than rethrown, so construction
                    // carries on with the remaining fields.
                    TraceTopics.Tracker.exception(e, "Setting IndividualTypeId to null.");
                    _IndividualInfo.IndividualTypeId = null;
                }
            }

            // TitleId follows the same rule as IndividualTypeId: null or empty gives null, digits
            // such as "12" give 12, and other text is traced and gives null.
            if ((rwpResultXML.IndivTitleId == null) || (rwpResultXML.IndivTitleId == ""))
            {
                _IndividualInfo.TitleId = null;
            }
            else
            {
                try
                {
                    _IndividualInfo.TitleId = (long)Int32.Parse(rwpResultXML.IndivTitleId);
                }
                catch (FormatException e)
                {
                    TraceTopics.Tracker.exception(e, "Setting TitleId to null.");
                    _IndividualInfo.TitleId = null;
                }
            }

            #endregion

            #region Org Info

            // The organization's name, identifiers, external reference and remarks are copied as
            // raw strings; OrganizationId stays text and is not parsed.
            _OrganizationInfo.Name = rwpResultXML.OrgName;
            _OrganizationInfo.OrganizationId = rwpResultXML.OrgOrganizationId;
            _OrganizationInfo.ApplicationId = rwpResultXML.OrgApplicationId;
            _OrganizationInfo.ExternalId = rwpResultXML.OrgExternalId;
            _OrganizationInfo.ExternalSource = rwpResultXML.OrgExternalSource;
            _OrganizationInfo.Remarks = rwpResultXML.OrgRemarks;

            // OrganizationTypeId is the only parsed organization field and uses the same null,
            // empty, parse-or-trace rule as the individual type identifier.
            if ((rwpResultXML.OrgOrganizationTypeId == null) || (rwpResultXML.OrgOrganizationTypeId == ""))
            {
                _OrganizationInfo.OrganizationTypeId = null;
            }
            else
            {
                try
                {
                    _OrganizationInfo.OrganizationTypeId = (long)Int32.Parse(rwpResultXML.OrgOrganizationTypeId);
                }
                catch (FormatException e)
                {
                    TraceTopics.Tracker.exception(e, "Setting OrganizationTypeId to null.");
                    _OrganizationInfo.OrganizationTypeId = null;
                }
            }

            // The business contact fields are copied after the type identifier. The order does not
            // matter, since each assignment touches a separate property.
            _OrganizationInfo.BusinessStreetAddress = rwpResultXML.OrgBusinessStreetAddress;
            _OrganizationInfo.BusinessCity = rwpResultXML.OrgBusinessCity;
            _OrganizationInfo.BusinessState = rwpResultXML.OrgBusinessState;
            _OrganizationInfo.BusinessZip = rwpResultXML.OrgBusinessZip;
            _OrganizationInfo.BusinessCountry = rwpResultXML.OrgBusinessCountry;
            _OrganizationInfo.BusinessEmail = rwpResultXML.OrgBusinessEmail;
            _OrganizationInfo.BusinessPhone = rwpResultXML.OrgBusinessPhone;
            _OrganizationInfo.BusinessPhone2 = rwpResultXML.OrgBusinessPhone2;
            _OrganizationInfo.BusinessMobile = rwpResultXML.OrgBusinessMobile;
            _OrganizationInfo.BusinessFax = rwpResultXML.OrgBusinessFax;
            _OrganizationInfo.BusinessPager = rwpResultXML.OrgBusinessPager;
            _OrganizationInfo.BusinessChat = rwpResultXML.OrgBusinessChat;
            _OrganizationInfo.BusinessUrl = rwpResultXML.OrgBusinessUrl;

            #endregion

            #region Loc Info

            // Every location field is a string, so the whole block is a one-to-one copy and empty
            // text stays empty.
            _LocationInfo.Name = rwpResultXML.LocName;
            _LocationInfo.LocationId = rwpResultXML.LocLocationId;
            _LocationInfo.ApplicationId = rwpResultXML.LocApplicationId;
            _LocationInfo.ExternalId = rwpResultXML.LocExternalId;
            _LocationInfo.ExternalSource = rwpResultXML.LocExternalSource;
            _LocationInfo.Remarks = rwpResultXML.LocRemarks;
            _LocationInfo.BusinessStreetAddress = rwpResultXML.LocBusinessStreetAddress;
            _LocationInfo.BusinessCity = rwpResultXML.LocBusinessCity;
            _LocationInfo.BusinessState = rwpResultXML.LocBusinessState;
            _LocationInfo.BusinessZip = rwpResultXML.LocBusinessZip;
            _LocationInfo.BusinessCountry = rwpResultXML.LocBusinessCountry;
            _LocationInfo.BusinessEmail = rwpResultXML.LocBusinessEmail;
            _LocationInfo.BusinessPhone = rwpResultXML.LocBusinessPhone;
            _LocationInfo.BusinessPhone2 = rwpResultXML.LocBusinessPhone2;
            _LocationInfo.BusinessMobile = rwpResultXML.LocBusinessMobile;
            _LocationInfo.BusinessFax = rwpResultXML.LocBusinessFax;
            _LocationInfo.BusinessPager = rwpResultXML.LocBusinessPager;
            _LocationInfo.BusinessChat = rwpResultXML.LocBusinessChat;
            _LocationInfo.BusinessUrl = rwpResultXML.LocBusinessUrl;

            #endregion

            #region General Info

            // InteractionAddress and the other general text fields are copied unchanged; only the
            // type, the four flags and the direction are converted.
            _GeneralInfo.InteractionAddress = rwpResultXML.GeneralInteractionAddress;

            // Null or empty text is screened out here because ToInteractionType only handles a
            // FormatException. Any other text is handed on, and non-numeric text comes back as
            // null.
            if ((rwpResultXML.GeneralInteractionType == null) || (rwpResultXML.GeneralInteractionType == ""))
            {
                _GeneralInfo.InteractionType = null;
            }
            else
            {
                _GeneralInfo.InteractionType = ToInteractionType(rwpResultXML.GeneralInteractionType);
            }

            _GeneralInfo.Source = rwpResultXML.GeneralSource;

            // Each flag is decoded in four steps. Null or empty gives null, "0" or "false" gives
            // false, and "1" or "true" gives true. Anything else falls to Boolean.Parse, which
            // matches "True" or "FALSE" in any letter case.
            if ((rwpResultXML.GeneralIsPrivate == null) || (rwpResultXML.GeneralIsPrivate == ""))
            {
                _GeneralInfo.IsPrivate = null;
            }
            else if ((rwpResultXML.GeneralIsPrivate == "0") || (rwpResultXML.GeneralIsPrivate == "false"))
            {
                _GeneralInfo.IsPrivate = false;
            }
            else if ((rwpResultXML.GeneralIsPrivate == "1") || (rwpResultXML.GeneralIsPrivate == "true"))
            {
                _GeneralInfo.IsPrivate = true;
            }
            else
            {
                try
                {
                    // This branch handles the "True" and "False" text that ToRWPResultXML writes:
                    // the exact lowercase checks above miss it, and Boolean.Parse gives the same
                    // value back. Text such as "yes" or "2" throws a FormatException instead.
                    _GeneralInfo.IsPrivate = Boolean.Parse(rwpResultXML.GeneralIsPrivate);
                }
                catch (FormatException e)
                {
                    // On failure the flag becomes null, the same as for missing text, so a caller
                    // cannot tell absent input from unreadable input by the value alone.
                    TraceTopics.Tracker.error("Caught FormatException while parsing rwpResultXML.GeneralIsPrivate.  Setting _GeneralInfo.IsPrivate to null.  Message was: {}", e.Message);

                    _GeneralInfo.IsPrivate = null;
                }
            }

            // Replicate uses the same four-step decoding as IsPrivate, for example "1" gives true
            // and "False" reaches Boolean.Parse and gives false.
            if ((rwpResultXML.GeneralReplicate == null) || (rwpResultXML.GeneralReplicate == ""))
            {
                _GeneralInfo.Replicate = null;
            }
            else if ((rwpResultXML.GeneralReplicate == "0") || (rwpResultXML.GeneralReplicate == "false"))
            {
                _GeneralInfo.Replicate = false;
            }
            else if ((rwpResultXML.GeneralReplicate == "1") || (rwpResultXML.GeneralReplicate == "true"))
            {
                _GeneralInfo.Replicate = true;
            }
            else
            {
                try
                {
                    _GeneralInfo.Replicate = Boolean.Parse(rwpResultXML.GeneralReplicate);
                }
                catch (FormatException e)
                {
                    TraceTopics.Tracker.error("Caught FormatException while parsing rwpResultXML.GeneralReplicate.  Setting _GeneralInfo.Replicate to null.  Message was: {}", e.Message);

                    _GeneralInfo.Replicate = null;
                }
            }

            // IsDefinitiveResult uses the same four-step decoding; text that is neither a
            // recognised literal nor parseable by Boolean.Parse ends up null.
            if ((rwpResultXML.GeneralIsDefinitiveResult == null) || (rwpResultXML.GeneralIsDefinitiveResult == ""))
            {
                _GeneralInfo.IsDefinitiveResult = null;
            }
            else if ((rwpResultXML.GeneralIsDefinitiveResult == "0") || (rwpResultXML.GeneralIsDefinitiveResult == "false"))
            {
                _GeneralInfo.IsDefinitiveResult = false;
            }
            else if ((rwpResultXML.GeneralIsDefinitiveResult == "1") || (rwpResultXML.GeneralIsDefinitiveResult == "true"))
            {
                _GeneralInfo.IsDefinitiveResult = true;
            }
            else
            {
                try
                {
                    _GeneralInfo.IsDefinitiveResult = Boolean.Parse(rwpResultXML.GeneralIsDefinitiveResult);
                }
                catch (FormatException e)
                {
                    TraceTopics.Tracker.error("Caught FormatException while parsing rwpResultXML.GeneralIsDefinitiveResult.  Setting _GeneralInfo.IsDefinitiveResult to null.  Message was: {}", e.Message);
                       
                    _GeneralInfo.IsDefinitiveResult = null;
                }
            }

            // IsStopSource uses the same four-step decoding, completing the four nullable flags on
            // the general part.
            if ((rwpResultXML.GeneralIsStopSource == null) || (rwpResultXML.GeneralIsStopSource == ""))
            {
                _GeneralInfo.IsStopSource = null;
            }
            else if ((rwpResultXML.GeneralIsStopSource == "0") || (rwpResultXML.GeneralIsStopSource == "false"))
            {
                _GeneralInfo.IsStopSource = false;
            }
            else if ((rwpResultXML.GeneralIsStopSource == "1") || (rwpResultXML.GeneralIsStopSource == "true"))
            {
                _GeneralInfo.IsStopSource = true;
            }
            else
            {
                try
                {
                    _GeneralInfo.IsStopSource = Boolean.Parse(rwpResultXML.GeneralIsStopSource);
                }
                catch (FormatException e)
                {
                    TraceTopics.Tracker.error("Caught FormatException while parsing rwpResultXML.GeneralIsStopSource.  Setting _GeneralInfo.IsStopSource to null.  Message was: {}", e.Message);

                    _GeneralInfo.IsStopSource = null;
                }
            }

            // These general text fields are copied unchanged between the flag parsing and the
            // direction parsing.
            _GeneralInfo.ICInteractionAttribute = rwpResultXML.GeneralICInteractionAttribute;
            _GeneralInfo.DisplayName = rwpResultXML.GeneralDisplayName;
            _GeneralInfo.ContactSummary = rwpResultXML.GeneralContactSummary;
            _GeneralInfo.Origin = rwpResultXML.GeneralOrigin;

            // As with the interaction type, null or empty text is screened out before
            // ToInteractionDirection, which only catches a FormatException.
            if ((rwpResultXML.GeneralInteractionDirection == null) || (rwpResultXML.GeneralInteractionDirection == ""))
            {
                _GeneralInfo.InteractionDirection = null;
            }
            else
            {
                _GeneralInfo.InteractionDirection = ToInteractionDirection(rwpResultXML.GeneralInteractionDirection);
            }

            _GeneralInfo.Owner = rwpResultXML.GeneralOwner;

            #endregion

            #region Common Info

            // The source property for ExternalSource carries no Common prefix. ToRWPResultXML
            // writes back to the same property, so the value round-trips.
            _CommonInfo.ExternalId = rwpResultXML.CommonExternalId;
            _CommonInfo.ExternalSource = rwpResultXML.ExternalSource;
            _CommonInfo.Remarks = rwpResultXML.CommonRemarks;

            #endregion
        }

        /// <summary>
        /// Parses decimal text and casts the integer to InteractionDirection. The cast accepts any
        /// int, including codes for which no member is defined, so "99" yields
        /// (InteractionDirection)99. Non-numeric text is traced and yields null. Callers pass only
        /// non-empty text, since only a FormatException is handled here.
        /// </summary>
        internal InteractionDirection? ToInteractionDirection(string interactionDirection)
        {
            try
            {
                // Int32.Parse allows leading and trailing whitespace and a sign, so " 2 " and "-1"
                // both get through to the cast.
                return (InteractionDirection)Int32.Parse(interactionDirection);
            }
            catch (FormatException e)
            {
                TraceTopics.Tracker.exception(e, "Setting InteractionDirection to null.");
                return null;
            }
        }

        /// <summary>
        /// Works like ToInteractionDirection but for InteractionType: "3" becomes
        /// (InteractionType)3 whether or not a member has that value, and non-numeric text is
        /// traced and gives null. It is static, since it uses no instance state.
        /// </summary>
        internal static InteractionType? ToInteractionType(string interactionType)
        {
            try
            {
                return (InteractionType)Int32.Parse(interactionType);
            }
            catch (FormatException e)
            {
                TraceTopics.Tracker.exception(e, "Setting InteractionType to null.");
                return null;
            }
        }

        /// <summary>
        /// Builds a new RWPResultXML from the current sub-objects, the reverse of the parsing
        /// constructor. Strings are copied across, and each nullable value becomes text or null.
        /// Numbers and enum codes survive a round trip. Booleans come back as "True" or "False"
        /// rather than the original "1" or "true". Input that was unreadable on the way in, and so
        /// became null, comes back as null.
        /// </summary>
        internal RWPResultXML ToRWPResultXML()
        {
            // A new record is made on each call. Later property changes on this instance do not
            // alter a record already returned, because only immutable strings are shared.
            RWPResultXML rwpResultXML = new RWPResultXML();

            #region Individual Info

            // The individual string fields are copied back one to one, the mirror of the
            // assignments in the parsing constructor.
            rwpResultXML.IndivBusinessStreetAddress = _IndividualInfo.BusinessStreetAddress;
            rwpResultXML.IndivBusinessCity = _IndividualInfo.BusinessCity;
            rwpResultXML.IndivBusinessState = _IndividualInfo.BusinessState;
            rwpResultXML.IndivBusinessZip = _IndividualInfo.BusinessZip;
            rwpResultXML.IndivBusinessCountry = _IndividualInfo.BusinessCountry;
            rwpResultXML.IndivHomeStreetAddress = _IndividualInfo.HomeStreetAddress;
            rwpResultXML.IndivHomeCity = _IndividualInfo.HomeCity;
            rwpResultXML.IndivHomeState = _IndividualInfo.HomeState;
            rwpResultXML.IndivHomeZip = _IndividualInfo.HomeZip;
            rwpResultXML.IndivHomeCountry = _IndividualInfo.HomeCountry;
            rwpResultXML.IndivBusinessEmail = _IndividualInfo.BusinessEmail;
            rwpResultXML.IndivBusinessPhone = _IndividualInfo.BusinessPhone;
            rwpResultXML.IndivBusinessPhone2 = _IndividualInfo.BusinessPhone2;
            rwpResultXML.IndivBusinessMobile = _IndividualInfo.BusinessMobile;
            rwpResultXML.IndivBusinessFax = _IndividualInfo.BusinessFax;
            rwpResultXML.IndivBusinessPager = _IndividualInfo.BusinessPager;
            rwpResultXML.IndivBusinessChat = _IndividualInfo.BusinessChat;
            rwpResultXML.IndivBusinessUrl = _IndividualInfo.BusinessUrl;
            rwpResultXML.IndivAssistantPhone = _IndividualInfo.AssistantPhone;
            rwpResultXML.IndivHomePhone = _IndividualInfo.HomePhone;
            rwpResultXML.IndivHomeEmail = _IndividualInfo.HomeEmail;
            rwpResultXML.IndivHomePhone2 = _IndividualInfo.HomePhone2;
            rwpResultXML.IndivHomeMobile = _IndividualInfo.HomeMobile;
            rwpResultXML.IndivHomeFax = _IndividualInfo.HomeFax;
            rwpResultXML.IndivHomePager = _IndividualInfo.HomePager;
            rwpResultXML.IndivHomeChat = _IndividualInfo.HomeChat;
            rwpResultXML.IndivHomeUrl = _IndividualInfo.HomeUrl;
            rwpResultXML.IndivIndividualId = _IndividualInfo.IndividualId;
            rwpResultXML.IndivICUserId = _IndividualInfo.ICUserId;
            rwpResultXML.IndivStationName = _IndividualInfo.StationName;
            rwpResultXML.IndivFirstName = _IndividualInfo.FirstName;
            rwpResultXML.IndivMiddleName = _IndividualInfo.MiddleName;
            rwpResultXML.IndivLastName = _IndividualInfo.LastName;
            rwpResultXML.IndivJobTitle = _IndividualInfo.JobTitle;
            rwpResultXML.IndivCompany = _IndividualInfo.Company;
            rwpResultXML.IndivDepartment = _IndividualInfo.Department;
            rwpResultXML.IndivAssistantName = _IndividualInfo.AssistantName;
            rwpResultXML.IndivImageFile = _IndividualInfo.ImageFile;
            rwpResultXML.IndivUrl = _IndividualInfo.Url;
            rwpResultXML.IndivWebLogin = _IndividualInfo.WebLogin;
            rwpResultXML.IndivWebPassword = _IndividualInfo.WebPassword;
            rwpResultXML.IndivApplicationId = _IndividualInfo.ApplicationId;
            rwpResultXML.IndivGender = _IndividualInfo.Gender;
            rwpResultXML.IndivIndividualExternalId = _IndividualInfo.ExternalId;
            rwpResultXML.IndivIndividualExternalSource = _IndividualInfo.ExternalSource;
            rwpResultXML.IndivIndividualRemarks = _IndividualInfo.Remarks;

            // A null identifier is written as null rather than empty text, so reading the record
            // back yields null again. A value of 7 becomes "7".
            if (_IndividualInfo.IndividualTypeId == null)
            {
                rwpResultXML.IndivIndividualTypeId = null;
            }
            else
            {
                rwpResultXML.IndivIndividualTypeId = _IndividualInfo.IndividualTypeId.Value.ToString();
            }

            // TitleId is written the same way: null stays null, and a number becomes its decimal
            // text.
            if (_IndividualInfo.TitleId == null)
            {
                rwpResultXML.IndivTitleId = null;
            }
            else
            {
                rwpResultXML.IndivTitleId = _IndividualInfo.TitleId.Value.ToString();
            }

            #endregion

            #region Organization Info

            // The organization strings are copied back unchanged.
            rwpResultXML.OrgName = _OrganizationInfo.Name;
            rwpResultXML.OrgOrganizationId = _OrganizationInfo.OrganizationId;
            rwpResultXML.OrgApplicationId = _OrganizationInfo.ApplicationId;
            rwpResultXML.OrgExternalId = _OrganizationInfo.ExternalId;
            rwpResultXML.OrgExternalSource = _OrganizationInfo.ExternalSource;
            rwpResultXML.OrgRemarks = _OrganizationInfo.Remarks;

            // The organization type identifier is turned back into text, or left null when it is
            // absent.
            if (_OrganizationInfo.OrganizationTypeId == null)
            {
                rwpResultXML.OrgOrganizationTypeId = null;
            }
            else
            {
                rwpResultXML.OrgOrganizationTypeId = _OrganizationInfo.OrganizationTypeId.Value.ToString();
            }

            rwpResultXML.OrgBusinessStreetAddress = _OrganizationInfo.BusinessStreetAddress;
            rwpResultXML.OrgBusinessCity = _OrganizationInfo.BusinessCity;
            rwpResultXML.OrgBusinessState = _OrganizationInfo.BusinessState;
            rwpResultXML.OrgBusinessZip = _OrganizationInfo.BusinessZip;
            rwpResultXML.OrgBusinessCountry = _OrganizationInfo.BusinessCountry;
            rwpResultXML.OrgBusinessEmail = _OrganizationInfo.BusinessEmail;
            rwpResultXML.OrgBusinessPhone = _OrganizationInfo.BusinessPhone;
            rwpResultXML.OrgBusinessPhone2 = _OrganizationInfo.BusinessPhone2;
            rwpResultXML.OrgBusinessMobile = _OrganizationInfo.BusinessMobile;
            rwpResultXML.OrgBusinessFax = _OrganizationInfo.BusinessFax;
            rwpResultXML.OrgBusinessPager = _OrganizationInfo.BusinessPager;
            rwpResultXML.OrgBusinessChat = _OrganizationInfo.BusinessChat;
            rwpResultXML.OrgBusinessUrl = _OrganizationInfo.BusinessUrl;

            #endregion

            #region Location Info

            // Location fields need no conversion and are copied back as strings.
            rwpResultXML.LocName = _LocationInfo.Name;
            rwpResultXML.LocLocationId = _LocationInfo.LocationId;
            rwpResultXML.LocApplicationId = _LocationInfo.ApplicationId;
            rwpResultXML.LocExternalId = _LocationInfo.ExternalId;
            rwpResultXML.LocExternalSource = _LocationInfo.ExternalSource;
            rwpResultXML.LocRemarks = _LocationInfo.Remarks;
            rwpResultXML.LocBusinessStreetAddress = _LocationInfo.BusinessStreetAddress;
            rwpResultXML.LocBusinessCity = _LocationInfo.BusinessCity;
            rwpResultXML.LocBusinessState = _LocationInfo.BusinessState;
            rwpResultXML.LocBusinessZip = _LocationInfo.BusinessZip;
            rwpResultXML.LocBusinessCountry = _LocationInfo.BusinessCountry;
            rwpResultXML.LocBusinessEmail = _LocationInfo.BusinessEmail;
            rwpResultXML.LocBusinessPhone = _LocationInfo.BusinessPhone;
            rwpResultXML.LocBusinessPhone2 = _LocationInfo.BusinessPhone2;
            rwpResultXML.LocBusinessMobile = _LocationInfo.BusinessMobile;
            rwpResultXML.LocBusinessFax = _LocationInfo.BusinessFax;
            rwpResultXML.LocBusinessPager = _LocationInfo.BusinessPager;
            rwpResultXML.LocBusinessChat = _LocationInfo.BusinessChat;
            rwpResultXML.LocBusinessUrl = _LocationInfo.BusinessUrl;

            #endregion

            #region General Info

            rwpResultXML.GeneralInteractionAddress = _GeneralInfo.InteractionAddress;

            // The enum is cast to int before ToString, so the numeric code is written rather than
            // the member name. A value with code 2 becomes "2", which ToInteractionType parses
            // back to the same value.
            if (_GeneralInfo.InteractionType == null)
            {
                rwpResultXML.GeneralInteractionType = null;
            }
            else
            {
                rwpResultXML.GeneralInteractionType = ((int)_GeneralInfo.InteractionType.Value).ToString();
            }

            rwpResultXML.GeneralSource = _GeneralInfo.Source;

            // bool.ToString yields "True" or "False". When read back, these miss the lowercase
            // literal checks and are handled by Boolean.Parse, which still restores the same
            // value.
            if (_GeneralInfo.IsPrivate == null)
            {
                rwpResultXML.GeneralIsPrivate = null;
            }
            else
            {
                rwpResultXML.GeneralIsPrivate = _GeneralInfo.IsPrivate.Value.ToString();
            }

            // Replicate is written the same way as IsPrivate: null stays null, and a value becomes
            // "True" or "False".
            if (_GeneralInfo.Replicate == null)
            {
                rwpResultXML.GeneralReplicate = null;
            }
            else
            {
                rwpResultXML.GeneralReplicate = _GeneralInfo.Replicate.Value.ToString();
            }

            // IsDefinitiveResult is written with the same rule, so it round-trips through the
            // Boolean.Parse branch of the constructor.
            if (_GeneralInfo.IsDefinitiveResult == null)
            {
                rwpResultXML.GeneralIsDefinitiveResult = null;
            }
            else
            {
                rwpResultXML.GeneralIsDefinitiveResult = _GeneralInfo.IsDefinitiveResult.Value.ToString();
            }

            // IsStopSource is written with the same rule as the other three flags.
            if (_GeneralInfo.IsStopSource == null)
            {
                rwpResultXML.GeneralIsStopSource = null;
            }
            else
            {
                rwpResultXML.GeneralIsStopSource = _GeneralInfo.IsStopSource.Value.ToString();
            }

            // The general text fields are copied back unchanged, in the same order as the
            // constructor reads them.
            rwpResultXML.GeneralICInteractionAttribute = _GeneralInfo.ICInteractionAttribute;
            rwpResultXML.GeneralDisplayName = _GeneralInfo.DisplayName;
            rwpResultXML.GeneralContactSummary = _GeneralInfo.ContactSummary;
            rwpResultXML.GeneralOrigin = _GeneralInfo.Origin;

            // The direction is written as its integer code, like the interaction type; null stays
            // null.
            if (_GeneralInfo.InteractionDirection == null)
            {
                rwpResultXML.GeneralInteractionDirection = null;
            }
            else
            {
                rwpResultXML.GeneralInteractionDirection = ((int)_GeneralInfo.InteractionDirection.Value).ToString();
            }

            rwpResultXML.GeneralOwner = _GeneralInfo.Owner;

            #endregion

            #region Common Info

            // The common fields are written back to the same three properties the constructor
            // reads them from.
            rwpResultXML.CommonExternalId = _CommonInfo.ExternalId;
            rwpResultXML.ExternalSource = _CommonInfo.ExternalSource;
            rwpResultXML.CommonRemarks = _CommonInfo.Remarks;

            #endregion

            // The caller owns the returned record; this instance keeps no reference to it.
            return rwpResultXML;
        }

        /// <summary>
        /// Contains information about the individual that was
        /// reverse looked up.
        /// </summary>
        public ReverseWhitepagesIndividualInfo IndividualInfo
        {
            // Returns the live sub-object, not a copy, so edits made through it change what
            // ToRWPResultXML produces.
            get { return _IndividualInfo; }
            // Accepts any value, including null, but ToRWPResultXML then fails when it reads the
            // individual fields.
            set { _IndividualInfo = value; }
        }

        /// <summary>
        /// Contains information about the individual's organization.
        /// </summary>
        public ReverseWhitepagesOrganizationInfo OrganizationInfo
        {
            // Returns the live organization object; changes made through it show up in the next
            // ToRWPResultXML.
            get { return _OrganizationInfo; }
            // Replacing the organization object is allowed, but a null here breaks ToRWPResultXML.
            set { _OrganizationInfo = value; }
        }

        /// <summary>
        /// Contains information about the location.
        /// </summary>
        public ReverseWhitepagesLocationInfo LocationInfo
        {
            // Returns the live location object, whose fields are all plain strings.
            get { return _LocationInfo; }
            // The replacement must be non-null before ToRWPResultXML is called.
            set { _LocationInfo = value; }
        }

        /// <summary>
        /// Contains information generic to individuals, locations, and organizations.
        /// </summary>
        public ReverseWhitepagesGeneralInfo GeneralInfo
        {
            // Returns the live general object, which holds the nullable flags and enums that
            // ToRWPResultXML converts back to text.
            get { return _GeneralInfo; }
            // The replacement must be non-null before ToRWPResultXML is called.
            set { _GeneralInfo = value; }
        }

        /// <summary>
        /// Contains some miscellaneous information.
        /// </summary>
        public ReverseWhitepagesCommonInfo CommonInfo
        {
            // Returns the live common object, whose three strings are copied in and out unchanged.
            get { return _CommonInfo; }
            // The replacement must be non-null before ToRWPResultXML is called.
            set { _CommonInfo = value; }
        }
    }
}
