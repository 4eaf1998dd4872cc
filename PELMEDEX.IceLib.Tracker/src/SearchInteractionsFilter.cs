using System;
using System.Text;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Filter used in calls to the <see cref="TrackerSearch.SearchInteractions(SearchInteractionsFilter,long,long,SortDirection)"/> method.
    /// </summary>
    public class SearchInteractionsFilter
    {
        private string _IndividualId;
        private string _OrganizationId;
        private string _LocationId;
        private string _FirstName;
        private string _MiddleName;
        private string _LastName;
        private string _Address;
        private string _City;
        private string _StateOrProvince;
        private string _PostalCode;
        private string _Country;
        private string _InteractionAddress;
        private string _OrganizationName;
        private string _OrganizationAddress;
        private string _OrganizationCity;
        private string _OrganizationStateOrProvince;
        private string _OrganizationPostalCode;
        private string _OrganizationCountry;
        private string _OrganizationApplicationId;
        private string _OrganizationInteractionAddress;
        private string _LocationName;
        private string _LocationAddress;
        private string _LocationCity;
        private string _LocationStateOrProvince;
        private string _LocationPostalCode;
        private string _LocationCountry;
        private string _LocationApplicationId;
        private string _LocationInteractionAddress;
        private string _TrackerAttributeName;
        private string _TrackerAttributeValue;
        private string _ApplicationId;
        private string _StationName;
        private string _WrapupCode;
        private string _DisplayName;
        private string _Workgroup;
        private string _InteractionIdKey;
        private string _IncidentId;
        private string _AccountCode;
        private InteractionType? _InteractionType;
        private SegmentTypes? _SegmentType;
        private RoleType? _Role;
        private DateTime? _StartDateTime;
        private DateTime? _EndDateTime;
        private long? _IndividualTypeId;
        private long? _OrganizationTypeId;
        private long? _MinimumDuration;
        private long? _MaximumDuration;
        private long? _SiteId;

        /// <summary>
        /// Creates a new instance of SearchInteractionsFilter using the default field values.
        /// </summary>
        public SearchInteractionsFilter()
        {
        }

        /// <summary>
        /// Returns a string that represents the current filter.
        /// </summary>
        /// <returns>A string that represents the current filter.</returns>
        public override string ToString()
        {
            // MyIndivID=”individual1”;MyOrgID=”org1”;MyOrgID=”org2”;MyLocID=”loc1”;IndivMiddleName=”middle name”;
            // IndivLastName=”last name”;IndivFirstName=”first name”;IndivAddress=”address”;IndivCity=”city”;
            // IndivState=”state”;IndivCountry=”country”;IndivZip=”zipcode”;IntxPartConnection=”phonenumber”;
            // OrgName=”org name”;OrgAddress=”org address”;OrgCity=”org city”;OrgState=”org state”;OrgZip=”org zipcode”;OrgCountry=”org country”;
            // OrgAppOrgId=”org app id”;OrgConnection=”org conn”;LocName=”loc name”;LocAddress=”loc addr”;LocCity=”loc city”;
            // LocState=”loc state”;LocZip=”loc zip”;LocCountry=”loc country”;LocAppLocId=”loc app loc id”;LocConnection=”loc conn”;
            // IndivType=”1111”;IntxSegAttr_CustomField=”special”;IndivAppIndivId=”indiv_value_app_id”;
            // IntxPartStation=”station name”;IntxPartWrapUpCode=”wrap up”;IntxPartDisplayName=”display name”;
            // IntxPartRole=”3”;IntxSegWorkgroup=”workgroup”;IntxPartCallIDKey=”Call ID Key”;
            // IntxSegAppIncidentId=”incident id”;IntxSegAccountCode=”account code”;IntxSegSiteId=”3”;INTXSEGIntxTypeID=”4”
            // IntxSegType=”2”;IntxSegStartDateTime=[3:00:00,5:00:00];IntxSegDuration=[200,600];OrgType=”4444”
            StringBuilder result = new StringBuilder();
            // Conditions here are joined with ";" placed before each one after the first, so
            // unlike the other filters there is no trailing separator, except the duration
            // condition below, which adds its own.
            if (!string.IsNullOrEmpty(_IndividualId))
                result.Append("MyIndivID=\"" + _IndividualId + "\"");
            if (!string.IsNullOrEmpty(_OrganizationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("MyOrgID=\"" + _OrganizationId + "\"");
            }
            if (!string.IsNullOrEmpty(_LocationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("MyLocID=\"" + _LocationId + "\"");
            }
            // The order of appends matches the layout shown above; reordering changes the query
            // text but not which conditions are present.
            if (!string.IsNullOrEmpty(_MiddleName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivMiddleName=" + _MiddleName);
            }
            if (!string.IsNullOrEmpty(_LastName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivLastName=" + _LastName);
            }
            if (!string.IsNullOrEmpty(_FirstName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivFirstName=" + _FirstName);
            }
            if (!string.IsNullOrEmpty(_Address))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivAddress=" + _Address);
            }
            if (!string.IsNullOrEmpty(_City))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivCity=" + _City);
            }
            if (!string.IsNullOrEmpty(_StateOrProvince))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivState=" + _StateOrProvince);
            }
            if (!string.IsNullOrEmpty(_Country))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivCountry=" + _Country);
            }
            if (!string.IsNullOrEmpty(_PostalCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivZip=" + _PostalCode);
            }
            if (!string.IsNullOrEmpty(_InteractionAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxPartConnection=" + _InteractionAddress);
            }
            if (!string.IsNullOrEmpty(_OrganizationName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgName=" + _OrganizationName);
            }
            if (!string.IsNullOrEmpty(_OrganizationAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgAddress=" + _OrganizationAddress);
            }
            if (!string.IsNullOrEmpty(_OrganizationCity))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgCity=" + _OrganizationCity);
            }
            if (!string.IsNullOrEmpty(_OrganizationStateOrProvince))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgState=" + _OrganizationStateOrProvince);
            }
            if (!string.IsNullOrEmpty(_OrganizationPostalCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgZip=" + _OrganizationPostalCode);
            }
            if (!string.IsNullOrEmpty(_OrganizationCountry))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgCountry=" + _OrganizationCountry);
            }
            if (!string.IsNullOrEmpty(_OrganizationApplicationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgAppOrgId=" + _OrganizationApplicationId);
            }
            if (!string.IsNullOrEmpty(_OrganizationInteractionAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgConnection=" + _OrganizationInteractionAddress);
            }
            if (!string.IsNullOrEmpty(_LocationName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocName=" + _LocationName);
            }
            if (!string.IsNullOrEmpty(_LocationAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocAddress=" + _LocationAddress);
            }
            if (!string.IsNullOrEmpty(_LocationCity))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocCity=" + _LocationCity);
            }
            if (!string.IsNullOrEmpty(_LocationStateOrProvince))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocState=" + _LocationStateOrProvince);
            }
            if (!string.IsNullOrEmpty(_LocationPostalCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocZip=" + _LocationPostalCode);
            }
            if (!string.IsNullOrEmpty(_LocationCountry))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocCountry=" + _LocationCountry);
            }
            if (!string.IsNullOrEmpty(_LocationApplicationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocAppLocId=" + _LocationApplicationId);
            }
            if (!string.IsNullOrEmpty(_LocationInteractionAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocConnection=" + _LocationInteractionAddress);
            }
            if (_IndividualTypeId != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivType=" + _IndividualTypeId);
            }
            // With a name but no value the condition is still sent with an empty value, as
            // "IntxSegAttr_Tier=".
            if (!string.IsNullOrEmpty(_TrackerAttributeName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegAttr_" + _TrackerAttributeName + "=");
                if (_TrackerAttributeValue != null && _TrackerAttributeValue.Length > 0)
                    result.Append(_TrackerAttributeValue);
            }
            if (!string.IsNullOrEmpty(_ApplicationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IndivAppIndivId=" + _ApplicationId);
            }
            if (!string.IsNullOrEmpty(_StationName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxPartStation=" + _StationName);
            }
            if (!string.IsNullOrEmpty(_WrapupCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxPartWrapUpCode=" + _WrapupCode);
            }
            if (!string.IsNullOrEmpty(_DisplayName))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxPartDisplayName=" + _DisplayName);
            }
            if (_Role != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                // Role, interaction type and segment type are converted to internal enum values
                // before the int cast, so the number sent is the internal value.
                result.Append("IntxPartRole=" + ((int)TrackerSearch.ToInternalRoleType((RoleType)_Role)));
            }
            if (!string.IsNullOrEmpty(_Workgroup))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegWorkgroup=" + _Workgroup);
            }
            if (!string.IsNullOrEmpty(_InteractionIdKey))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxPartCallIDKey=" + _InteractionIdKey);
            }
            if (!string.IsNullOrEmpty(_IncidentId))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegAppIncidentId=" + _IncidentId);
            }
            if (!string.IsNullOrEmpty(_AccountCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegAccountCode=" + _AccountCode);
            }
            if (_SiteId != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegSiteId=" + _SiteId);
            }
            if (_InteractionType != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("INTXSEGIntxTypeID=" + ((int) TrackerSearch.ToInternalInteractionType((InteractionType) InteractionType)));
            }
            if (_SegmentType != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("IntxSegType=" + ((int)TrackerSearch.ToInternalSegmentTypes((SegmentTypes)SegmentTypes)));
            }
            // The date range is sent only when both ends are set; a lone start or end is silently
            // left out, with no exception.
            if (_StartDateTime != null && _EndDateTime != null)
            {
                // Equal start and end times are allowed; only a start strictly later than the end
                // throws.
                if (_StartDateTime > _EndDateTime)
                {
                    throw new ArgumentOutOfRangeException(
                        "StartDateTime", Localization.LoadStringWithThreadCulture("SEARCH_DATE_RANGE_ERROR"));
                }
                if (result.Length > 0)
                    result.Append(";");
                // Both ends use ToSearchFilterDate, so the range reads e.g. "[2023-04-05
                // 03:00:00,2023-04-05 05:00:00]".
                result.Append("IntxSegStartDateTime=[" + ToSearchFilterDate((DateTime)_StartDateTime) + "," + ToSearchFilterDate((DateTime)_EndDateTime) + "]");
            }
            if (_OrganizationTypeId != null)
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("OrgType=" + _OrganizationTypeId);
            }
            // Duration needs both ends: a minimum without a maximum, or a maximum below the
            // minimum, throws; equal values are allowed.
            if (_MinimumDuration != null)
            {
                if (_MaximumDuration == null || _MaximumDuration < _MinimumDuration)
                {
                    throw new ArgumentOutOfRangeException(
                        "MaximumDuration", Localization.LoadStringWithThreadCulture("SEARCH_DURATION_ERROR"));
                }
                if (result.Length > 0)
                    result.Append(";");
                // This condition alone carries its own trailing ";", so a filter with a duration
                // ends with ";", e.g. "IntxSegDuration=[200,600];".
                result.Append(string.Format("IntxSegDuration=[{0},{1}];", _MinimumDuration, _MaximumDuration));
            }
            else if (_MaximumDuration != null)
            {
                throw new ArgumentOutOfRangeException(
                    "MinimumDuration", Localization.LoadStringWithThreadCulture("SEARCH_MAXDURATION_ERROR"));
            }
            // Because the range checks run only here, an invalid filter fails when converted to a
            // string, not when its properties are set.
            return result.ToString();
        }

        /// <summary>
        /// Builds "yyyy-MM-dd HH:mm:ss" with zero padding and a 24-hour clock, e.g. 5 April 2023
        /// 3:07:09 PM gives "2023-04-05 15:07:09"; the DateTime Kind is ignored, so no time zone
        /// conversion happens.
        /// </summary>
        internal static string ToSearchFilterDate(DateTime dateTime)
        {
            StringBuilder resultBuilder = new StringBuilder();
            // "0###" pads the year to four digits, so year 987 gives "0987".
            resultBuilder.Append(string.Format("{0:0###}", dateTime.Year));
            resultBuilder.Append("-");
            // "0#" pads to two digits, so month 4 gives "04"; the same holds for the other parts
            // below.
            resultBuilder.Append(string.Format("{0:0#}", dateTime.Month));
            resultBuilder.Append("-");
            resultBuilder.Append(string.Format("{0:0#}", dateTime.Day));
            resultBuilder.Append(" ");
            resultBuilder.Append(string.Format("{0:0#}", dateTime.Hour));
            resultBuilder.Append(":");
            resultBuilder.Append(string.Format("{0:0#}", dateTime.Minute));
            resultBuilder.Append(":");
            resultBuilder.Append(string.Format("{0:0#}", dateTime.Second));
            return resultBuilder.ToString();
        }

        /// <summary>
        /// Gets or sets the MyIndivID condition.
        /// </summary>
        /// <value>Individual ID.</value>
        /// <remarks>This defaults to null, which means the server will use the UserId for the MyIndivId.</remarks>
        public string IndividualId
        {
            get { return _IndividualId; }
            set { _IndividualId = value; }
        }

        /// <summary>
        /// Gets or sets the MyOrgID condition.
        /// </summary>
        /// <value>Organization ID.</value>
        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        /// <summary>
        /// Gets or sets the MyLocID condition.
        /// </summary>
        /// <value>Location ID.</value>
        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        /// <summary>
        /// Filter on FirstName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivFirstName condition.</remarks>
        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        /// <summary>
        /// Filter on MiddleName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivMiddleName condition.</remarks>
        public string MiddleName
        {
            get { return _MiddleName; }
            set { _MiddleName = value; }
        }

        /// <summary>
        /// Filter on LastName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivLastName condition.</remarks>
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        /// <summary>
        /// Filter on Address.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivAddress condition.</remarks>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Filter on City.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivCity condition.</remarks>
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        /// <summary>
        /// Filter on StateOrProvince.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivState condition.</remarks>
        public string StateOrProvince
        {
            get { return _StateOrProvince; }
            set { _StateOrProvince = value; }
        }

        /// <summary>
        /// Filter on PostalCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivZip condition.</remarks>
        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }

        /// <summary>
        /// Filter on Country.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivCountry condition.</remarks>
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// Filter on InteractionAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        public string InteractionAddress
        {
            get { return _InteractionAddress; }
            set { _InteractionAddress = value; }
        }

        /// <summary>
        /// Filter on OrganizationName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgName condition.</remarks>
        public string OrganizationName
        {
            get { return _OrganizationName; }
            set { _OrganizationName = value; }
        }

        /// <summary>
        /// Filter on OrganizationAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgAddress condition.</remarks>
        public string OrganizationAddress
        {
            get { return _OrganizationAddress; }
            set { _OrganizationAddress = value; }
        }

        /// <summary>
        /// Filter on OrganizationCity.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgCity condition.</remarks>
        public string OrganizationCity
        {
            get { return _OrganizationCity; }
            set { _OrganizationCity = value; }
        }

        /// <summary>
        /// Filter on OrganizationStateOrProvince.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgState condition.</remarks>
        public string OrganizationStateOrProvince
        {
            get { return _OrganizationStateOrProvince; }
            set { _OrganizationStateOrProvince = value; }
        }

        /// <summary>
        /// Filter on OrganizationPostalCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgZip condition.</remarks>
        public string OrganizationPostalCode
        {
            get { return _OrganizationPostalCode; }
            set { _OrganizationPostalCode = value; }
        }

        /// <summary>
        /// Filter on OrganizationCountry.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgCountry condition.</remarks>
        public string OrganizationCountry
        {
            get { return _OrganizationCountry; }
            set { _OrganizationCountry = value; }
        }

        /// <summary>
        /// Filter on the OrganizationTypeId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgType condition.</remarks>
        public long? OrganizationTypeId
        {
            get { return _OrganizationTypeId; }
            set { _OrganizationTypeId = value; }
        }

        /// <summary>
        /// Filter on OrganizationApplicationId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgAppOrgId condition.</remarks>
        public string OrganizationApplicationId
        {
            get { return _OrganizationApplicationId; }
            set { _OrganizationApplicationId = value; }
        }

        /// <summary>
        /// Filter on OrganizationInteractionAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an OrgConnection condition.</remarks>
        public string OrganizationInteractionAddress
        {
            get { return _OrganizationInteractionAddress; }
            set { _OrganizationInteractionAddress = value; }
        }

        /// <summary>
        /// Filter on LocationName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocName condition.</remarks>
        public string LocationName
        {
            get { return _LocationName; }
            set { _LocationName = value; }
        }

        /// <summary>
        /// Filter on LocationAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocAddress condition.</remarks>
        public string LocationAddress
        {
            get { return _LocationAddress; }
            set { _LocationAddress = value; }
        }

        /// <summary>
        /// Filter on LocationCity.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocCity condition.</remarks>
        public string LocationCity
        {
            get { return _LocationCity; }
            set { _LocationCity = value; }
        }

        /// <summary>
        /// Filter on LocationStateOrProvince.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocState condition.</remarks>
        public string LocationStateOrProvince
        {
            get { return _LocationStateOrProvince; }
            set { _LocationStateOrProvince = value; }
        }

        /// <summary>
        /// Filter on LocationPostalCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocZip condition.</remarks>
        public string LocationPostalCode
        {
            get { return _LocationPostalCode; }
            set { _LocationPostalCode = value; }
        }

        /// <summary>
        /// Filter on LocationCountry.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocCountry condition.</remarks>
        public string LocationCountry
        {
            get { return _LocationCountry; }
            set { _LocationCountry = value; }
        }

        /// <summary>
        /// Filter on LocationApplicationId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocAppLocId condition.</remarks>
        public string LocationApplicationId
        {
            get { return _LocationApplicationId; }
            set { _LocationApplicationId = value; }
        }

        /// <summary>
        /// Filter on LocationInteractionAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocConnection condition.</remarks>
        public string LocationInteractionAddress
        {
            get { return _LocationInteractionAddress; }
            set { _LocationInteractionAddress = value; }
        }

        /// <summary>
        /// Filter on TrackerAttributeName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegAttr_* condition.</remarks>
        public string TrackerAttributeName
        {
            get { return _TrackerAttributeName; }
            set { _TrackerAttributeName = value; }
        }

        /// <summary>
        /// Filter on TrackerAttributeValue.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegAttr_* condition.</remarks>
        public string TrackerAttributeValue
        {
            get { return _TrackerAttributeValue; }
            set { _TrackerAttributeValue = value; }
        }

        /// <summary>
        /// Filter on IndividualTypeId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivType condition.</remarks>
        public long? IndividualTypeId
        {
            get { return _IndividualTypeId; }
            set { _IndividualTypeId = value; }
        }

        /// <summary>
        /// Filter on ApplicationId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivAppIndivId condition.</remarks>
        public string ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }

        /// <summary>
        /// Filter on StationName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxPartStation condition.</remarks>
        public string StationName
        {
            get { return _StationName; }
            set { _StationName = value; }
        }

        /// <summary>
        /// Filter on WrapupCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxPartWrapUpCode condition.</remarks>
        public string WrapupCode
        {
            get { return _WrapupCode; }
            set { _WrapupCode = value; }
        }

        /// <summary>
        /// Filter on DisplayName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxPartDisplayName condition.</remarks>
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        /// <summary>
        /// Filter on Role.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxPartRole condition.</remarks>
        public RoleType? Role
        {
            get { return _Role; }
            set { _Role = value; }
        }

        /// <summary>
        /// Filter on Workgroup.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegWorkgroup condition.</remarks>
        public string Workgroup
        {
            get { return _Workgroup; }
            set { _Workgroup = value; }
        }

        /// <summary>
        /// Filter on InteractionType.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an INTXSEGIntxTypeID condition.</remarks>
        public InteractionType? InteractionType
        {
            get { return _InteractionType; }
            set { _InteractionType = value; }
        }

        /// <summary>
        /// Filter on SegmentType.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegType condition.</remarks>
        public SegmentTypes? SegmentTypes
        {
            get { return _SegmentType; }
            set { _SegmentType = value; }
        }

        /// <summary>
        /// Filter on InteractionIdKey.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxPartCallIDKey condition.</remarks>
        public string InteractionIdKey
        {
            get { return _InteractionIdKey; }
            set { _InteractionIdKey = value; }
        }

        /// <summary>
        /// Filter on IncidentId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegAppIncidentId condition.</remarks>
        public string IncidentId
        {
            get { return _IncidentId; }
            set { _IncidentId = value; }
        }

        /// <summary>
        /// Filter on AccountCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegAccountCode condition.</remarks>
        public string AccountCode
        {
            get { return _AccountCode; }
            set { _AccountCode = value; }
        }

        /// <summary>
        /// Filter on SiteId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IntxSegSiteId condition.</remarks>
        public long? SiteId
        {
            get { return _SiteId; }
            set { _SiteId = value; }
        }

        /// <summary>
        /// Filter on StartDateTime.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>
        /// This supports an IntxSegStartDateTime condition, which is only applied when
        /// <see cref="EndDateTime"/> is also specified. If StartDateTime is later than EndDateTime an
        /// ArgumentOutOfRangeException exception will be thrown.
        /// </remarks>
        public DateTime? StartDateTime
        {
            get { return _StartDateTime; }
            set { _StartDateTime = value; }
        }

        /// <summary>
        /// Filter on EndDateTime.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>
        /// This supports an IntxSegStartDateTime condition, which is only applied when
        /// <see cref="StartDateTime"/> is also specified. If StartDateTime is later than EndDateTime an
        /// ArgumentOutOfRangeException exception will be thrown.
        /// </remarks>
        public DateTime? EndDateTime
        {
            get { return _EndDateTime; }
            set { _EndDateTime = value; }
        }

        /// <summary>
        /// Filter on MinimumDuration.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>
        /// This supports an IntxSegDuration condition. If the MaximumDuration is not specified or is lower than the MinimumDuration an
        /// ArgumentOutOfRangeException will be thrown. MaximumDuration may also not be specified if MinimumDuration is not specifed.
        /// </remarks>
        public long? MinimumDuration
        {
            get { return _MinimumDuration; }
            set { _MinimumDuration = value; }
        }

        /// <summary>
        /// Filter on MaximumDuration.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>
        /// This supports an IntxSegDuration condition. If the MaximumDuration is not specified or is lower than the MinimumDuration an
        /// ArgumentOutOfRangeException will be thrown. MaximumDuration may not be specified if MinimumDuration is not specifed.
        /// </remarks>
        public long? MaximumDuration
        {
            get { return _MaximumDuration; }
            set { _MaximumDuration = value; }
        }
    }
}
