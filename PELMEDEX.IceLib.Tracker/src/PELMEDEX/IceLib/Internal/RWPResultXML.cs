/*
 * Holds one search result as a flat set of string values, which XmlSerializer reads from and
 * writes to XML attributes on a single element. The values fall into groups by field prefix: an
 * individual, an organization, a location, general interaction data, common external data, and one
 * interaction id. Each public property is a plain get/set pass-through to its private field, with
 * no parsing, validation or defaults. A value read from XML comes back exactly as its text, and an
 * attribute missing from the input leaves its property null. ToString joins every field except the
 * interaction id into one space-separated label: value line, hiding the web password.
 */
using System;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// XML dedicated to database search
    /// </summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    public class RWPResultXML
    {
        /// <summary>
        /// Read and written through the ICInteractionID attribute. It is the only field that
        /// ToString leaves out of its output.
        /// </summary>
        private string _SpecialICInteractionId;
        /// <summary>
        /// Fields from here through _IndivHomeUrl describe an individual. Every field in the class
        /// is a string that stays null until a setter or the deserializer assigns it. XmlSerializer
        /// writes no attribute for a null string, so unset values produce no attribute in the
        /// output.
        /// </summary>
        private string _IndivIndividualId;
        private string _IndivICUserId;
        private string _IndivStationName;
        private string _IndivFirstName;
        private string _IndivMiddleName;
        private string _IndivLastName;
        private string _IndivJobTitle;
        private string _IndivCompany;
        private string _IndivDepartment;
        private string _IndivAssistantName;
        private string _IndivImageFile;
        private string _IndivUrl;
        private string _IndivWebLogin;
        /// <summary>
        /// Kept exactly as given, and the WebPassword attribute carries this same value when the
        /// object is serialized. Only ToString replaces it with a mask.
        /// </summary>
        private string _IndivWebPassword;
        private string _IndivApplicationId;
        private string _IndivGender;
        private string _IndivIndividualExternalId;
        private string _IndivIndividualExternalSource;
        /// <summary>
        /// Holds the remarks for the individual. It is separate from _OrgRemarks, _LocRemarks and
        /// _CommonRemarks, and each of them has its own attribute.
        /// </summary>
        private string _IndivIndividualRemarks;
        private string _IndivIndividualTypeId;
        private string _IndivTitleId;
        /// <summary>
        /// The individual has two address blocks, business and home. Each block has five parts:
        /// street, city, state, zip and country.
        /// </summary>
        private string _IndivBusinessStreetAddress;
        private string _IndivBusinessCity;
        private string _IndivBusinessState;
        private string _IndivBusinessZip;
        private string _IndivBusinessCountry;
        private string _IndivHomeStreetAddress;
        private string _IndivHomeCity;
        private string _IndivHomeState;
        private string _IndivHomeZip;
        private string _IndivHomeCountry;
        /// <summary>
        /// Business and home contact fields come in parallel sets, but only the business set has an
        /// assistant phone alongside it.
        /// </summary>
        private string _IndivBusinessEmail;
        private string _IndivBusinessPhone;
        private string _IndivBusinessPhone2;
        private string _IndivBusinessMobile;
        private string _IndivBusinessFax;
        private string _IndivBusinessPager;
        private string _IndivBusinessChat;
        private string _IndivBusinessUrl;
        private string _IndivAssistantPhone;
        private string _IndivHomePhone;
        private string _IndivHomeEmail;
        private string _IndivHomePhone2;
        private string _IndivHomeMobile;
        private string _IndivHomeFax;
        private string _IndivHomePager;
        private string _IndivHomeChat;
        private string _IndivHomeUrl;

        /// <summary>
        /// Fields from here through _OrgBusinessUrl describe an organization. Apart from
        /// _OrgOrganizationTypeId, they mirror the individual's business fields under the Org
        /// prefix.
        /// </summary>
        private string _OrgName;
        private string _OrgOrganizationId;
        private string _OrgApplicationId;
        private string _OrgExternalId;
        private string _OrgExternalSource;
        private string _OrgRemarks;
        private string _OrgOrganizationTypeId;
        private string _OrgBusinessStreetAddress;
        private string _OrgBusinessCity;
        private string _OrgBusinessState;
        private string _OrgBusinessZip;
        private string _OrgBusinessCountry;
        private string _OrgBusinessEmail;
        private string _OrgBusinessPhone;
        private string _OrgBusinessPhone2;
        private string _OrgBusinessMobile;
        private string _OrgBusinessFax;
        private string _OrgBusinessPager;
        private string _OrgBusinessChat;
        private string _OrgBusinessUrl;

        /// <summary>
        /// Fields from here through _LocBusinessUrl describe a location. They mirror the
        /// organization fields, except that a location has no type id.
        /// </summary>
        private string _LocName;
        private string _LocLocationId;
        private string _LocApplicationId;
        private string _LocExternalId;
        private string _LocExternalSource;
        private string _LocRemarks;
        private string _LocBusinessStreetAddress;
        private string _LocBusinessCity;
        private string _LocBusinessState;
        private string _LocBusinessZip;
        private string _LocBusinessCountry;
        private string _LocBusinessEmail;
        private string _LocBusinessPhone;
        private string _LocBusinessPhone2;
        private string _LocBusinessMobile;
        private string _LocBusinessFax;
        private string _LocBusinessPager;
        private string _LocBusinessChat;
        private string _LocBusinessUrl;

        /// <summary>
        /// General interaction data. Flags such as _GeneralIsPrivate, _GeneralReplicate,
        /// _GeneralIsDefinitiveResult and _GeneralIsStopSource are kept as raw text, and this class
        /// never reads them as booleans.
        /// </summary>
        private string _GeneralInteractionAddress;
        private string _GeneralSource;
        private string _GeneralICInteractionAttribute;
        private string _GeneralDisplayName;
        private string _GeneralContactSummary;
        private string _GeneralOrigin;
        private string _GeneralOwner;
        private string _GeneralIsPrivate;
        private string _GeneralReplicate;
        private string _GeneralIsDefinitiveResult;
        private string _GeneralIsStopSource;
        private string _GeneralInteractionDirection;
        private string _GeneralInteractionType;

        /// <summary>
        /// External id, source and remarks that carry no group prefix. The source is exposed
        /// through the property ExternalSource, not through a property with the Common prefix.
        /// </summary>
        private string _CommonExternalId;
        private string _CommonExternalSource;
        private string _CommonRemarks;

        /// <summary>
        /// XML names are case-sensitive. The input must spell this attribute ICInteractionID, with
        /// a capital D, for the value to reach this property.
        /// </summary>
        [XmlAttribute(AttributeName="ICInteractionID")]
        public string SpecialICInteractionId
        {
            // The getter returns the stored reference unchanged, so a missing attribute reads as
            // null here.
            get { return _SpecialICInteractionId; }
            set { _SpecialICInteractionId = value; }
        }

        /// <summary>
        /// Builds one line for logging or debugging. Each field gives "Label: value" followed by a
        /// space, in field declaration order, so it runs Indiv, Org, Loc, General, then Common. The
        /// labels are field names without the underscore, not the XML attribute names. For example,
        /// a value set through the FirstName attribute shows up as "IndivFirstName: ...".
        /// </summary>
        public override string ToString()
        {
            // A single builder gathers all the pairs. This avoids building about a hundred
            // intermediate strings through repeated string concatenation.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // In C#, concatenating a null string gives an empty string, so an unset field prints
            // as its label followed by two spaces. For example, a null _IndivIndividualId gives
            // "IndivIndividualId:  ". No field can throw here.
            sb.Append("IndivIndividualId: " + _IndivIndividualId + " ");
            sb.Append("IndivICUserId: " + _IndivICUserId + " ");
            sb.Append("IndivStationName: " + _IndivStationName + " ");
            sb.Append("IndivFirstName: " + _IndivFirstName + " ");
            sb.Append("IndivMiddleName: " + _IndivMiddleName + " ");
            sb.Append("IndivLastName: " + _IndivLastName + " ");
            sb.Append("IndivJobTitle: " + _IndivJobTitle + " ");
            sb.Append("IndivCompany: " + _IndivCompany + " ");
            sb.Append("IndivDepartment: " + _IndivDepartment + " ");
            sb.Append("IndivAssistantName: " + _IndivAssistantName + " ");
            sb.Append("IndivImageFile: " + _IndivImageFile + " ");
            sb.Append("IndivUrl: " + _IndivUrl + " ");
            // The web login is printed as stored. Of all the fields, only the password on the next
            // line is masked.
            sb.Append("IndivWebLogin: " + _IndivWebLogin + " ");
            // A non-empty password always prints as four asterisks, whatever its length, so the
            // output never shows the length. For example, a value of "abc" gives
            // "IndivWebPassword: **** ". A null or empty value gives "IndivWebPassword:  ", which
            // tells a reader only that none is set.
            sb.Append("IndivWebPassword: " + (string.IsNullOrEmpty(_IndivWebPassword) ? "" : "****") + " ");
            // After the masked password, output returns to printing raw values for the rest of the
            // individual's fields.
            sb.Append("IndivApplicationId: " + _IndivApplicationId + " ");
            sb.Append("IndivGender: " + _IndivGender + " ");
            sb.Append("IndivIndividualExternalId: " + _IndivIndividualExternalId + " ");
            sb.Append("IndivIndividualExternalSource: " + _IndivIndividualExternalSource + " ");
            sb.Append("IndivIndividualRemarks: " + _IndivIndividualRemarks + " ");
            sb.Append("IndivIndividualTypeId: " + _IndivIndividualTypeId + " ");
            sb.Append("IndivTitleId: " + _IndivTitleId + " ");
            // The business address parts print before the home address parts, each group in
            // street, city, state, zip, country order. This matches the field declarations.
            sb.Append("IndivBusinessStreetAddress: " + _IndivBusinessStreetAddress + " ");
            sb.Append("IndivBusinessCity: " + _IndivBusinessCity + " ");
            sb.Append("IndivBusinessState: " + _IndivBusinessState + " ");
            sb.Append("IndivBusinessZip: " + _IndivBusinessZip + " ");
            sb.Append("IndivBusinessCountry: " + _IndivBusinessCountry + " ");
            sb.Append("IndivHomeStreetAddress: " + _IndivHomeStreetAddress + " ");
            sb.Append("IndivHomeCity: " + _IndivHomeCity + " ");
            sb.Append("IndivHomeState: " + _IndivHomeState + " ");
            sb.Append("IndivHomeZip: " + _IndivHomeZip + " ");
            sb.Append("IndivHomeCountry: " + _IndivHomeCountry + " ");
            sb.Append("IndivBusinessEmail: " + _IndivBusinessEmail + " ");
            sb.Append("IndivBusinessPhone: " + _IndivBusinessPhone + " ");
            sb.Append("IndivBusinessPhone2: " + _IndivBusinessPhone2 + " ");
            sb.Append("IndivBusinessMobile: " + _IndivBusinessMobile + " ");
            sb.Append("IndivBusinessFax: " + _IndivBusinessFax + " ");
            sb.Append("IndivBusinessPager: " + _IndivBusinessPager + " ");
            sb.Append("IndivBusinessChat: " + _IndivBusinessChat + " ");
            sb.Append("IndivBusinessUrl: " + _IndivBusinessUrl + " ");
            sb.Append("IndivAssistantPhone: " + _IndivAssistantPhone + " ");
            sb.Append("IndivHomePhone: " + _IndivHomePhone + " ");
            sb.Append("IndivHomeEmail: " + _IndivHomeEmail + " ");
            sb.Append("IndivHomePhone2: " + _IndivHomePhone2 + " ");
            sb.Append("IndivHomeMobile: " + _IndivHomeMobile + " ");
            sb.Append("IndivHomeFax: " + _IndivHomeFax + " ");
            sb.Append("IndivHomePager: " + _IndivHomePager + " ");
            sb.Append("IndivHomeChat: " + _IndivHomeChat + " ");
            sb.Append("IndivHomeUrl: " + _IndivHomeUrl + " ");
            // The organization section begins here. Its labels keep the Org prefix, so they cannot
            // be confused with the individual's matching business fields.
            sb.Append("OrgName: " + _OrgName + " ");
            sb.Append("OrgOrganizationId: " + _OrgOrganizationId + " ");
            sb.Append("OrgApplicationId: " + _OrgApplicationId + " ");
            sb.Append("OrgExternalId: " + _OrgExternalId + " ");
            sb.Append("OrgExternalSource: " + _OrgExternalSource + " ");
            sb.Append("OrgRemarks: " + _OrgRemarks + " ");
            // The organization type id prints after the remarks. This follows field order, not the
            // property order further down.
            sb.Append("OrgOrganizationTypeId: " + _OrgOrganizationTypeId + " ");
            sb.Append("OrgBusinessStreetAddress: " + _OrgBusinessStreetAddress + " ");
            sb.Append("OrgBusinessCity: " + _OrgBusinessCity + " ");
            sb.Append("OrgBusinessState: " + _OrgBusinessState + " ");
            sb.Append("OrgBusinessZip: " + _OrgBusinessZip + " ");
            sb.Append("OrgBusinessCountry: " + _OrgBusinessCountry + " ");
            sb.Append("OrgBusinessEmail: " + _OrgBusinessEmail + " ");
            sb.Append("OrgBusinessPhone: " + _OrgBusinessPhone + " ");
            sb.Append("OrgBusinessPhone2: " + _OrgBusinessPhone2 + " ");
            sb.Append("OrgBusinessMobile: " + _OrgBusinessMobile + " ");
            sb.Append("OrgBusinessFax: " + _OrgBusinessFax + " ");
            sb.Append("OrgBusinessPager: " + _OrgBusinessPager + " ");
            sb.Append("OrgBusinessChat: " + _OrgBusinessChat + " ");
            sb.Append("OrgBusinessUrl: " + _OrgBusinessUrl + " ");
            // The location section begins here, with the same layout as the organization section
            // but without a type id.
            sb.Append("LocName: " + _LocName + " ");
            sb.Append("LocLocationId: " + _LocLocationId + " ");
            sb.Append("LocApplicationId: " + _LocApplicationId + " ");
            sb.Append("LocExternalId: " + _LocExternalId + " ");
            sb.Append("LocExternalSource: " + _LocExternalSource + " ");
            sb.Append("LocRemarks: " + _LocRemarks + " ");
            sb.Append("LocBusinessStreetAddress: " + _LocBusinessStreetAddress + " ");
            sb.Append("LocBusinessCity: " + _LocBusinessCity + " ");
            sb.Append("LocBusinessState: " + _LocBusinessState + " ");
            sb.Append("LocBusinessZip: " + _LocBusinessZip + " ");
            sb.Append("LocBusinessCountry: " + _LocBusinessCountry + " ");
            sb.Append("LocBusinessEmail: " + _LocBusinessEmail + " ");
            sb.Append("LocBusinessPhone: " + _LocBusinessPhone + " ");
            sb.Append("LocBusinessPhone2: " + _LocBusinessPhone2 + " ");
            sb.Append("LocBusinessMobile: " + _LocBusinessMobile + " ");
            sb.Append("LocBusinessFax: " + _LocBusinessFax + " ");
            sb.Append("LocBusinessPager: " + _LocBusinessPager + " ");
            sb.Append("LocBusinessChat: " + _LocBusinessChat + " ");
            sb.Append("LocBusinessUrl: " + _LocBusinessUrl + " ");
            // The general section begins here. Flag fields print as their raw text, so an unset
            // flag shows as an empty value, not as false.
            sb.Append("GeneralInteractionAddress: " + _GeneralInteractionAddress + " ");
            sb.Append("GeneralSource: " + _GeneralSource + " ");
            sb.Append("GeneralICInteractionAttribute: " + _GeneralICInteractionAttribute + " ");
            sb.Append("GeneralDisplayName: " + _GeneralDisplayName + " ");
            sb.Append("GeneralContactSummary: " + _GeneralContactSummary + " ");
            sb.Append("GeneralOrigin: " + _GeneralOrigin + " ");
            sb.Append("GeneralOwner: " + _GeneralOwner + " ");
            sb.Append("GeneralIsPrivate: " + _GeneralIsPrivate + " ");
            sb.Append("GeneralReplicate: " + _GeneralReplicate + " ");
            sb.Append("GeneralIsDefinitiveResult: " + _GeneralIsDefinitiveResult + " ");
            sb.Append("GeneralIsStopSource: " + _GeneralIsStopSource + " ");
            sb.Append("GeneralInteractionDirection: " + _GeneralInteractionDirection + " ");
            // The interaction type prints last in the general section, although its property is
            // declared second among the general properties.
            sb.Append("GeneralInteractionType: " + _GeneralInteractionType + " ");
            // The common section begins here. Its label says CommonExternalSource even though the
            // public property is named ExternalSource.
            sb.Append("CommonExternalId: " + _CommonExternalId + " ");
            sb.Append("CommonExternalSource: " + _CommonExternalSource + " ");
            // This is the last pair and has no trailing space, so the returned string never ends
            // with a separator.
            sb.Append("CommonRemarks: " + _CommonRemarks);
            // A new string is built on each call, so the output always reflects the field values
            // at the moment of the call.
            return sb.ToString();
        }

        /// <summary>
        /// Properties are declared in a different order from the fields. Moving one changes at most
        /// the order in which attributes appear in written XML, and XML readers ignore attribute
        /// order.
        /// </summary>
        [XmlAttribute(AttributeName="IndivBusinessStreetAddress")]
        public string IndivBusinessStreetAddress
        {
            get { return _IndivBusinessStreetAddress; }
            set { _IndivBusinessStreetAddress = value; }
        }

        /// <summary>
        /// For the business and home address properties, the attribute name equals the property
        /// name. Renaming a property therefore has no effect on the XML unless AttributeName is
        /// also changed.
        /// </summary>
        [XmlAttribute(AttributeName="IndivBusinessCity")]
        public string IndivBusinessCity
        {
            get { return _IndivBusinessCity; }
            set { _IndivBusinessCity = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessState")]
        public string IndivBusinessState
        {
            get { return _IndivBusinessState; }
            set { _IndivBusinessState = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessZip")]
        public string IndivBusinessZip
        {
            get { return _IndivBusinessZip; }
            set { _IndivBusinessZip = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessCountry")]
        public string IndivBusinessCountry
        {
            get { return _IndivBusinessCountry; }
            set { _IndivBusinessCountry = value; }
        }

        /// <summary>
        /// This home address block parallels the business block above. Each part is stored
        /// independently, so a partial address is kept as given.
        /// </summary>
        [XmlAttribute(AttributeName="IndivHomeStreetAddress")]
        public string IndivHomeStreetAddress
        {
            get { return _IndivHomeStreetAddress; }
            set { _IndivHomeStreetAddress = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeCity")]
        public string IndivHomeCity
        {
            get { return _IndivHomeCity; }
            set { _IndivHomeCity = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeState")]
        public string IndivHomeState
        {
            get { return _IndivHomeState; }
            set { _IndivHomeState = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeZip")]
        public string IndivHomeZip
        {
            get { return _IndivHomeZip; }
            set { _IndivHomeZip = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeCountry")]
        public string IndivHomeCountry
        {
            get { return _IndivHomeCountry; }
            set { _IndivHomeCountry = value; }
        }

        /// <summary>
        /// Starts the individual's business contact properties. Their attribute names keep the full
        /// Indiv prefix, unlike the identity attributes further down.
        /// </summary>
        [XmlAttribute(AttributeName="IndivBusinessEmail")]
        public string IndivBusinessEmail
        {
            get { return _IndivBusinessEmail; }
            set { _IndivBusinessEmail = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessPhone")]
        public string IndivBusinessPhone
        {
            get { return _IndivBusinessPhone; }
            set { _IndivBusinessPhone = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessPhone2")]
        public string IndivBusinessPhone2
        {
            get { return _IndivBusinessPhone2; }
            set { _IndivBusinessPhone2 = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessMobile")]
        public string IndivBusinessMobile
        {
            get { return _IndivBusinessMobile; }
            set { _IndivBusinessMobile = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessFax")]
        public string IndivBusinessFax
        {
            get { return _IndivBusinessFax; }
            set { _IndivBusinessFax = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessPager")]
        public string IndivBusinessPager
        {
            get { return _IndivBusinessPager; }
            set { _IndivBusinessPager = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessChat")]
        public string IndivBusinessChat
        {
            get { return _IndivBusinessChat; }
            set { _IndivBusinessChat = value; }
        }

        [XmlAttribute(AttributeName="IndivBusinessUrl")]
        public string IndivBusinessUrl
        {
            get { return _IndivBusinessUrl; }
            set { _IndivBusinessUrl = value; }
        }

        /// <summary>
        /// The assistant phone sits between the business and home contact properties. Its attribute
        /// name keeps the Indiv prefix, while AssistantName does not.
        /// </summary>
        [XmlAttribute(AttributeName="IndivAssistantPhone")]
        public string IndivAssistantPhone
        {
            get { return _IndivAssistantPhone; }
            set { _IndivAssistantPhone = value; }
        }

        /// <summary>
        /// Starts the individual's home contact properties, which parallel the business ones in the
        /// same order.
        /// </summary>
        [XmlAttribute(AttributeName="IndivHomePhone")]
        public string IndivHomePhone
        {
            get { return _IndivHomePhone; }
            set { _IndivHomePhone = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeEmail")]
        public string IndivHomeEmail
        {
            get { return _IndivHomeEmail; }
            set { _IndivHomeEmail = value; }
        }

        [XmlAttribute(AttributeName="IndivHomePhone2")]
        public string IndivHomePhone2
        {
            get { return _IndivHomePhone2; }
            set { _IndivHomePhone2 = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeMobile")]
        public string IndivHomeMobile
        {
            get { return _IndivHomeMobile; }
            set { _IndivHomeMobile = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeFax")]
        public string IndivHomeFax
        {
            get { return _IndivHomeFax; }
            set { _IndivHomeFax = value; }
        }

        [XmlAttribute(AttributeName="IndivHomePager")]
        public string IndivHomePager
        {
            get { return _IndivHomePager; }
            set { _IndivHomePager = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeChat")]
        public string IndivHomeChat
        {
            get { return _IndivHomeChat; }
            set { _IndivHomeChat = value; }
        }

        [XmlAttribute(AttributeName="IndivHomeUrl")]
        public string IndivHomeUrl
        {
            get { return _IndivHomeUrl; }
            set { _IndivHomeUrl = value; }
        }

        /// <summary>
        /// The XML name is IndivID, but ToString labels the same value IndivIndividualId. Search
        /// logs by the label, and XML by the attribute name.
        /// </summary>
        [XmlAttribute(AttributeName="IndivID")]
        public string IndivIndividualId
        {
            get { return _IndivIndividualId; }
            set { _IndivIndividualId = value; }
        }

        /// <summary>
        /// The attribute name drops the Indiv prefix. A document must use ICUserID, with exactly
        /// this capitalization.
        /// </summary>
        [XmlAttribute(AttributeName="ICUserID")]
        public string IndivICUserId
        {
            get { return _IndivICUserId; }
            set { _IndivICUserId = value; }
        }

        /// <summary>
        /// The attribute name drops the Indiv prefix. StationName in XML fills this property.
        /// </summary>
        [XmlAttribute(AttributeName="StationName")]
        public string IndivStationName
        {
            get { return _IndivStationName; }
            set { _IndivStationName = value; }
        }

        /// <summary>
        /// The name attributes FirstName, MiddleName and LastName carry no prefix. Each one is
        /// stored separately, and nothing here builds a full name from them.
        /// </summary>
        [XmlAttribute(AttributeName="FirstName")]
        public string IndivFirstName
        {
            get { return _IndivFirstName; }
            set { _IndivFirstName = value; }
        }

        [XmlAttribute(AttributeName="MiddleName")]
        public string IndivMiddleName
        {
            get { return _IndivMiddleName; }
            set { _IndivMiddleName = value; }
        }

        [XmlAttribute(AttributeName="LastName")]
        public string IndivLastName
        {
            get { return _IndivLastName; }
            set { _IndivLastName = value; }
        }

        /// <summary>
        /// The job title is plain text, unrelated to IndivTitleId further down, which has its own
        /// attribute.
        /// </summary>
        [XmlAttribute(AttributeName="JobTitle")]
        public string IndivJobTitle
        {
            get { return _IndivJobTitle; }
            set { _IndivJobTitle = value; }
        }

        /// <summary>
        /// The company name is the individual's own text value. It is independent of OrgName and of
        /// the organization fields.
        /// </summary>
        [XmlAttribute(AttributeName="Company")]
        public string IndivCompany
        {
            get { return _IndivCompany; }
            set { _IndivCompany = value; }
        }

        [XmlAttribute(AttributeName="Department")]
        public string IndivDepartment
        {
            get { return _IndivDepartment; }
            set { _IndivDepartment = value; }
        }

        [XmlAttribute(AttributeName="AssistantName")]
        public string IndivAssistantName
        {
            get { return _IndivAssistantName; }
            set { _IndivAssistantName = value; }
        }

        /// <summary>
        /// The XML name is IndivImage, without the File suffix. The value is stored as text, and
        /// nothing here opens or checks a file.
        /// </summary>
        [XmlAttribute(AttributeName="IndivImage")]
        public string IndivImageFile
        {
            get { return _IndivImageFile; }
            set { _IndivImageFile = value; }
        }

        /// <summary>
        /// The attribute is IndivURL in upper case, while the business and home variants use Url.
        /// Because XML matching is case-sensitive, an input using IndivUrl would leave this
        /// property null.
        /// </summary>
        [XmlAttribute(AttributeName="IndivURL")]
        public string IndivUrl
        {
            get { return _IndivUrl; }
            set { _IndivUrl = value; }
        }

        /// <summary>
        /// The attribute name drops the Indiv prefix. The login value is printed unmasked by
        /// ToString.
        /// </summary>
        [XmlAttribute(AttributeName="WebLogin")]
        public string IndivWebLogin
        {
            get { return _IndivWebLogin; }
            set { _IndivWebLogin = value; }
        }

        /// <summary>
        /// Both the getter and XML serialization return the stored value itself. The masking
        /// applies only to the string that ToString returns.
        /// </summary>
        [XmlAttribute(AttributeName="WebPassword")]
        public string IndivWebPassword
        {
            get { return _IndivWebPassword; }
            set { _IndivWebPassword = value; }
        }

        /// <summary>
        /// The XML name is AppIndivID. It follows the same App...ID pattern as AppOrgID and
        /// AppLocID further down.
        /// </summary>
        [XmlAttribute(AttributeName="AppIndivID")]
        public string IndivApplicationId
        {
            get { return _IndivApplicationId; }
            set { _IndivApplicationId = value; }
        }

        /// <summary>
        /// Gender is free text. No set of allowed values is enforced here.
        /// </summary>
        [XmlAttribute(AttributeName="Gender")]
        public string IndivGender
        {
            get { return _IndivGender; }
            set { _IndivGender = value; }
        }

        /// <summary>
        /// The XML name is IndivExtID. It is distinct from the prefix-free ExtID attribute, which
        /// fills CommonExternalId, so both can appear on one element.
        /// </summary>
        [XmlAttribute(AttributeName="IndivExtID")]
        public string IndivIndividualExternalId
        {
            get { return _IndivIndividualExternalId; }
            set { _IndivIndividualExternalId = value; }
        }

        /// <summary>
        /// Paired with IndivExtID. Its XML name is IndivExtSource, while the common counterpart
        /// uses ExtSource.
        /// </summary>
        [XmlAttribute(AttributeName="IndivExtSource")]
        public string IndivIndividualExternalSource
        {
            get { return _IndivIndividualExternalSource; }
            set { _IndivIndividualExternalSource = value; }
        }

        /// <summary>
        /// The XML name is IndivRemarks. A document must use this exact name to fill this property
        /// rather than CommonRemarks.
        /// </summary>
        [XmlAttribute(AttributeName="IndivRemarks")]
        public string IndivIndividualRemarks
        {
            get { return _IndivIndividualRemarks; }
            set { _IndivIndividualRemarks = value; }
        }

        /// <summary>
        /// The XML name is IndivTypeID. The id is kept as a string, so values such as a
        /// leading-zero "07" are preserved exactly.
        /// </summary>
        [XmlAttribute(AttributeName="IndivTypeID")]
        public string IndivIndividualTypeId
        {
            get { return _IndivIndividualTypeId; }
            set { _IndivIndividualTypeId = value; }
        }

        /// <summary>
        /// The XML name is IndivTitleID, with a capital D. It is separate from the free-text
        /// JobTitle.
        /// </summary>
        [XmlAttribute(AttributeName="IndivTitleID")]
        public string IndivTitleId
        {
            get { return _IndivTitleId; }
            set { _IndivTitleId = value; }
        }

        /// <summary>
        /// Starts the organization properties. Attribute names here use the Org prefix followed by
        /// a space before the equals sign, but the names themselves are plain strings like the
        /// others.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgName")]
        public string OrgName
        {
            get { return _OrgName; }
            set { _OrgName = value; }
        }

        /// <summary>
        /// The XML name is OrgID, while ToString prints OrgOrganizationId for the same value.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgID")]
        public string OrgOrganizationId
        {
            get { return _OrgOrganizationId; }
            set { _OrgOrganizationId = value; }
        }

        /// <summary>
        /// The XML name is OrgTypeID. This property is declared here, after the id, although
        /// ToString prints it after OrgRemarks.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgTypeID")]
        public string OrgOrganizationTypeId
        {
            get { return _OrgOrganizationTypeId; }
            set { _OrgOrganizationTypeId = value; }
        }

        /// <summary>
        /// The XML name is AppOrgID, matching the AppIndivID and AppLocID naming.
        /// </summary>
        [XmlAttribute(AttributeName = "AppOrgID")]
        public string OrgApplicationId
        {
            get { return _OrgApplicationId; }
            set { _OrgApplicationId = value; }
        }

        /// <summary>
        /// The XML name is OrgExtID. It is separate from IndivExtID, LocExtID and ExtID, so each
        /// group keeps its own external id.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgExtID")]
        public string OrgExternalId
        {
            get { return _OrgExternalId; }
            set { _OrgExternalId = value; }
        }

        /// <summary>
        /// The XML name is OrgExtSource. It pairs with OrgExtID.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgExtSource")]
        public string OrgExternalSource
        {
            get { return _OrgExternalSource; }
            set { _OrgExternalSource = value; }
        }

        /// <summary>
        /// The organization's remarks, read and written under OrgRemarks and kept apart from the
        /// other groups' remarks.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgRemarks")]
        public string OrgRemarks
        {
            get { return _OrgRemarks; }
            set { _OrgRemarks = value; }
        }

        /// <summary>
        /// The organization address and contact properties below use attribute names equal to their
        /// property names.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgBusinessStreetAddress")]
        public string OrgBusinessStreetAddress
        {
            get { return _OrgBusinessStreetAddress; }
            set { _OrgBusinessStreetAddress = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessCity")]
        public string OrgBusinessCity
        {
            get { return _OrgBusinessCity; }
            set { _OrgBusinessCity = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessState")]
        public string OrgBusinessState
        {
            get { return _OrgBusinessState; }
            set { _OrgBusinessState = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessZip")]
        public string OrgBusinessZip
        {
            get { return _OrgBusinessZip; }
            set { _OrgBusinessZip = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessCountry")]
        public string OrgBusinessCountry
        {
            get { return _OrgBusinessCountry; }
            set { _OrgBusinessCountry = value; }
        }

        /// <summary>
        /// Starts the organization's contact properties, in the same order as the individual's
        /// business contact properties.
        /// </summary>
        [XmlAttribute(AttributeName = "OrgBusinessEmail")]
        public string OrgBusinessEmail
        {
            get { return _OrgBusinessEmail; }
            set { _OrgBusinessEmail = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessPhone")]
        public string OrgBusinessPhone
        {
            get { return _OrgBusinessPhone; }
            set { _OrgBusinessPhone = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessPhone2")]
        public string OrgBusinessPhone2
        {
            get { return _OrgBusinessPhone2; }
            set { _OrgBusinessPhone2 = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessMobile")]
        public string OrgBusinessMobile
        {
            get { return _OrgBusinessMobile; }
            set { _OrgBusinessMobile = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessFax")]
        public string OrgBusinessFax
        {
            get { return _OrgBusinessFax; }
            set { _OrgBusinessFax = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessPager")]
        public string OrgBusinessPager
        {
            get { return _OrgBusinessPager; }
            set { _OrgBusinessPager = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessChat")]
        public string OrgBusinessChat
        {
            get { return _OrgBusinessChat; }
            set { _OrgBusinessChat = value; }
        }

        [XmlAttribute(AttributeName = "OrgBusinessUrl")]
        public string OrgBusinessUrl
        {
            get { return _OrgBusinessUrl; }
            set { _OrgBusinessUrl = value; }
        }

        /// <summary>
        /// Starts the location properties. Their layout follows the organization block, without a
        /// type id.
        /// </summary>
        [XmlAttribute(AttributeName = "LocName")]
        public string LocName
        {
            get { return _LocName; }
            set { _LocName = value; }
        }

        /// <summary>
        /// The XML name is LocID, while ToString prints LocLocationId.
        /// </summary>
        [XmlAttribute(AttributeName = "LocID")]
        public string LocLocationId
        {
            get { return _LocLocationId; }
            set { _LocLocationId = value; }
        }
        
        /// <summary>
        /// The XML name is AppLocID, following the App...ID pattern of the other groups.
        /// </summary>
        [XmlAttribute(AttributeName = "AppLocID")]
        public string LocApplicationId
        {
            get { return _LocApplicationId; }
            set { _LocApplicationId = value; }
        }

        /// <summary>
        /// The XML name is LocExtID. It pairs with LocExtSource below.
        /// </summary>
        [XmlAttribute(AttributeName = "LocExtID")]
        public string LocExternalId
        {
            get { return _LocExternalId; }
            set { _LocExternalId = value; }
        }

        [XmlAttribute(AttributeName = "LocExtSource")]
        public string LocExternalSource
        {
            get { return _LocExternalSource; }
            set { _LocExternalSource = value; }
        }

        /// <summary>
        /// The location's own remarks attribute, separate from the other remarks fields.
        /// </summary>
        [XmlAttribute(AttributeName = "LocRemarks")]
        public string LocRemarks
        {
            get { return _LocRemarks; }
            set { _LocRemarks = value; }
        }

        /// <summary>
        /// The location address and contact properties below use attribute names equal to their
        /// property names.
        /// </summary>
        [XmlAttribute(AttributeName = "LocBusinessStreetAddress")]
        public string LocBusinessStreetAddress
        {
            get { return _LocBusinessStreetAddress; }
            set { _LocBusinessStreetAddress = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessCity")]
        public string LocBusinessCity
        {
            get { return _LocBusinessCity; }
            set { _LocBusinessCity = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessState")]
        public string LocBusinessState
        {
            get { return _LocBusinessState; }
            set { _LocBusinessState = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessZip")]
        public string LocBusinessZip
        {
            get { return _LocBusinessZip; }
            set { _LocBusinessZip = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessCountry")]
        public string LocBusinessCountry
        {
            get { return _LocBusinessCountry; }
            set { _LocBusinessCountry = value; }
        }

        /// <summary>
        /// Starts the location's contact properties, which mirror the organization's contact
        /// properties.
        /// </summary>
        [XmlAttribute(AttributeName = "LocBusinessEmail")]
        public string LocBusinessEmail
        {
            get { return _LocBusinessEmail; }
            set { _LocBusinessEmail = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessPhone")]
        public string LocBusinessPhone
        {
            get { return _LocBusinessPhone; }
            set { _LocBusinessPhone = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessPhone2")]
        public string LocBusinessPhone2
        {
            get { return _LocBusinessPhone2; }
            set { _LocBusinessPhone2 = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessMobile")]
        public string LocBusinessMobile
        {
            get { return _LocBusinessMobile; }
            set { _LocBusinessMobile = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessFax")]
        public string LocBusinessFax
        {
            get { return _LocBusinessFax; }
            set { _LocBusinessFax = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessPager")]
        public string LocBusinessPager
        {
            get { return _LocBusinessPager; }
            set { _LocBusinessPager = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessChat")]
        public string LocBusinessChat
        {
            get { return _LocBusinessChat; }
            set { _LocBusinessChat = value; }
        }

        [XmlAttribute(AttributeName = "LocBusinessUrl")]
        public string LocBusinessUrl
        {
            get { return _LocBusinessUrl; }
            set { _LocBusinessUrl = value; }
        }
        
        /// <summary>
        /// The general properties drop the General prefix in XML, so this one is read from
        /// InteractionAddress.
        /// </summary>
        [XmlAttribute(AttributeName = "InteractionAddress")]
        public string GeneralInteractionAddress
        {
            get { return _GeneralInteractionAddress; }
            set { _GeneralInteractionAddress = value; }
        }

        /// <summary>
        /// It is declared second here but printed last in the general section of ToString. The
        /// value is free text and is not checked against any list.
        /// </summary>
        [XmlAttribute(AttributeName = "InteractionType")]
        public string GeneralInteractionType
        {
            get { return _GeneralInteractionType; }
            set { _GeneralInteractionType = value; }
        }

        /// <summary>
        /// The XML name is Source. It is distinct from ExtSource and from the group-specific
        /// ...ExtSource attributes.
        /// </summary>
        [XmlAttribute(AttributeName = "Source")]
        public string GeneralSource
        {
            get { return _GeneralSource; }
            set { _GeneralSource = value; }
        }

        /// <summary>
        /// This flag is kept as text. Values such as "true", "1" or "" are stored as given, and the
        /// class gives none of them any meaning.
        /// </summary>
        [XmlAttribute(AttributeName = "IsPrivate")]
        public string GeneralIsPrivate
        {
            get { return _GeneralIsPrivate; }
            set { _GeneralIsPrivate = value; }
        }

        /// <summary>
        /// This flag is likewise plain text, with no conversion to bool.
        /// </summary>
        [XmlAttribute(AttributeName = "Replicate")]
        public string GeneralReplicate
        {
            get { return _GeneralReplicate; }
            set { _GeneralReplicate = value; }
        }

        /// <summary>
        /// Plain text, not a bool. Absence in the XML leaves it null, which differs from an
        /// explicit empty value.
        /// </summary>
        [XmlAttribute(AttributeName = "IsDefinitiveResult")]
        public string GeneralIsDefinitiveResult
        {
            get { return _GeneralIsDefinitiveResult; }
            set { _GeneralIsDefinitiveResult = value; }
        }

        /// <summary>
        /// Plain text, like the other general flags.
        /// </summary>
        [XmlAttribute(AttributeName = "IsStopSource")]
        public string GeneralIsStopSource
        {
            get { return _GeneralIsStopSource; }
            set { _GeneralIsStopSource = value; }
        }

        /// <summary>
        /// Read from ICInteractionAttribute. It is separate from SpecialICInteractionId, which uses
        /// the ICInteractionID attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "ICInteractionAttribute")]
        public string GeneralICInteractionAttribute
        {
            get { return _GeneralICInteractionAttribute; }
            set { _GeneralICInteractionAttribute = value; }
        }

        /// <summary>
        /// The display name is stored as given. Nothing here derives it from the name fields of the
        /// individual, organization or location.
        /// </summary>
        [XmlAttribute(AttributeName = "DisplayName")]
        public string GeneralDisplayName
        {
            get { return _GeneralDisplayName; }
            set { _GeneralDisplayName = value; }
        }

        /// <summary>
        /// The contact summary is kept as text, with no size limit or formatting applied.
        /// </summary>
        [XmlAttribute(AttributeName = "ContactSummary")]
        public string GeneralContactSummary
        {
            get { return _GeneralContactSummary; }
            set { _GeneralContactSummary = value; }
        }

        /// <summary>
        /// The XML name is Origin, stored as text.
        /// </summary>
        [XmlAttribute(AttributeName = "Origin")]
        public string GeneralOrigin
        {
            get { return _GeneralOrigin; }
            set { _GeneralOrigin = value; }
        }

        /// <summary>
        /// The direction is kept as text. No set of allowed values is enforced.
        /// </summary>
        [XmlAttribute(AttributeName = "InteractionDirection")]
        public string GeneralInteractionDirection
        {
            get { return _GeneralInteractionDirection; }
            set { _GeneralInteractionDirection = value; }
        }

        /// <summary>
        /// The XML name is Owner, stored as text.
        /// </summary>
        [XmlAttribute(AttributeName = "Owner")]
        public string GeneralOwner
        {
            get { return _GeneralOwner; }
            set { _GeneralOwner = value; }
        }

        /// <summary>
        /// The XML name is ExtID, with no group prefix. Each AttributeName in the class must stay
        /// unique, because the serializer cannot map one attribute name to two properties.
        /// </summary>
        [XmlAttribute(AttributeName = "ExtID")]
        public string CommonExternalId
        {
            get { return _CommonExternalId; }
            set { _CommonExternalId = value; }
        }

        /// <summary>
        /// The property name lacks the Common prefix, but it reads and writes _CommonExternalSource
        /// through the ExtSource attribute. Code referring to CommonExternalSource would need to
        /// use this name.
        /// </summary>
        [XmlAttribute(AttributeName = "ExtSource")]
        public string ExternalSource
        {
            get { return _CommonExternalSource; }
            set { _CommonExternalSource = value; }
        }

        /// <summary>
        /// The XML name is Remarks, with no prefix. It fills only the common remarks and leaves
        /// IndivRemarks, OrgRemarks and LocRemarks untouched.
        /// </summary>
        [XmlAttribute(AttributeName = "Remarks")]
        public string CommonRemarks
        {
            get { return _CommonRemarks; }
            set { _CommonRemarks = value; }
        }
    }
}
