using System;
using System.Text;
using PELMEDEX.IceLib.People;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Filter used in calls to the <see cref="TrackerSearch.SearchIndividuals(SearchIndividualsFilter,long,long,SortDirection)"/> method.
    /// </summary>
    public class SearchIndividualsFilter
    {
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
        private string _LocationName;
        private string _Department;
        private string _TrackerAttributeName;
        private string _TrackerAttributeValue;
        private string _OwnerId;
        private string _ICUser;
        private string _ApplicationId;
        private long? _IndividualTypeId;
        private long? _SiteId;
        private AdminType? _Admin;
        private PrivateType? _Private;
        private ActiveType? _Active;

        /// <summary>
        /// Creates a new instance of SearchIndividualsFilter using the default field values.
        /// </summary>
        public SearchIndividualsFilter()
        {
        }

        /// <summary>
        /// Returns a string that represents the current filter.
        /// </summary>
        /// <returns>A string that represents the current filter.</returns>
        public override string ToString()
        {
            // Every condition ends with its own ";" separator, so the result either is empty or
            // ends with ";"; with no criteria set the filter is an empty string.
            StringBuilder result = new StringBuilder();
            // The public PrivateType is mapped to the internal enum before the int cast, so the
            // number sent is the internal value, not the public one.
            if (_Private != null)
                result.Append("IndivIsPrivate=" + ((int)(TrackerSearch.ToInternalPrivateType((PrivateType)_Private))) + ";");
            if (!string.IsNullOrEmpty(_FirstName))
                result.Append("IndivFirstName=" + _FirstName + ";");
            if (!string.IsNullOrEmpty(_MiddleName))
                result.Append("IndivMiddleName=" + _MiddleName + ";");
            if (!string.IsNullOrEmpty(_LastName))
                result.Append("IndivLastName=" + _LastName + ";");
            if (!string.IsNullOrEmpty(_Address))
                result.Append("IndivAddress=" + _Address + ";");
            if (!string.IsNullOrEmpty(_City))
                result.Append("IndivCity=" + _City + ";");
            if (!string.IsNullOrEmpty(_StateOrProvince))
                result.Append("IndivState=" + _StateOrProvince + ";");
            if (!string.IsNullOrEmpty(_Country))
                result.Append("IndivCountry=" + _Country + ";");
            if (!string.IsNullOrEmpty(_PostalCode))
                result.Append("IndivZip=" + _PostalCode + ";");
            if (!string.IsNullOrEmpty(_InteractionAddress))
                result.Append("IndivConnection=" + _InteractionAddress + ";");
            if (!string.IsNullOrEmpty(_OrganizationName))
                result.Append("OrgName=" + _OrganizationName + ";");
            if (!string.IsNullOrEmpty(_LocationName))
                result.Append("LocName=" + _LocationName + ";");
            if (!string.IsNullOrEmpty(_Department))
                result.Append("IndivDepartment=" + _Department + ";");
            // The attribute name becomes part of the key, e.g. name "Tier" and value "Gold" give
            // "IndivAttr_Tier=Gold;".
            if (!string.IsNullOrEmpty(_TrackerAttributeName))
            {
                result.Append("IndivAttr_" + _TrackerAttributeName + "=");
                // With a name but no value the condition is still sent with an empty value, as
                // "IndivAttr_Tier=;".
                if (_TrackerAttributeValue != null && _TrackerAttributeValue.Length > 0)
                    result.Append(_TrackerAttributeValue);
                result.Append(";");
            }
            // Null and empty strings are treated alike throughout: either one leaves the condition
            // out entirely.
            if (!string.IsNullOrEmpty(_ICUser))
                result.Append("IndivICUserId=" + _ICUser + ";");
            if (!string.IsNullOrEmpty(_ApplicationId))
                result.Append("IndivAppIndivId=" + _ApplicationId + ";");
            if (!string.IsNullOrEmpty(_OwnerId))
                result.Append("IndivOwnerId=" + _OwnerId + ";");
            if (_SiteId != null)
                result.Append("IndivSiteId=" + SiteId + ";");
            // Active is cast straight to long with no mapping, unlike Private and Admin, so the
            // numeric values of ActiveType are what the server receives.
            if (_Active != null)
                result.Append("IndivActive=" + ((long)Active) + ";");
            if (_IndividualTypeId != null)
                result.Append("IndivType=" + _IndividualTypeId + ";");
            // Admin is mapped through the internal admin enum before being sent, like Private.
            if (_Admin != null)
                result.Append("IndivIsTrackerAdmin=" + ((int)(TrackerSearch.ToInternalAdminType((AdminType)_Admin))) + ";");
            return result.ToString();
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
        /// <remarks>This supports an IndivConnection condition.</remarks>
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
        /// Filter on Department.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivDepartment condition.</remarks>
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        /// <summary>
        /// Filter on TrackerAttributeName.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivAttr_* condition.</remarks>
        public string TrackerAttributeName
        {
            get { return _TrackerAttributeName; }
            set { _TrackerAttributeName = value; }
        }

        /// <summary>
        /// Filter on TrackerAttributeValue.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivAttr_* condition.</remarks>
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
        /// Filter on Active status.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivActive condition.</remarks>
        public ActiveType? Active
        {
            get { return _Active; }
            set { _Active = value; }
        }

        /// <summary>
        /// Filter on ICUser.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivICUserId condition.</remarks>
        public string ICUser
        {
            get { return _ICUser; }
            set { _ICUser = value; }
        }

        /// <summary>
        /// Filter on ApplicationId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivAppIndivID condition.</remarks>
        public string ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }

        /// <summary>
        /// Filter on Site ID.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivSiteId condition.</remarks>
        public long? SiteId
        {
            get { return _SiteId; }
            set { _SiteId = value; }
        }

        /// <summary>
        /// Filter on Individual Owner Id.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivOwnerId condition.</remarks>
        public string OwnerId
        {
            get { return _OwnerId;}
            set { _OwnerId = value;}
        }

        /// <summary>
        /// Filter on whether an individual is private.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivIsPrivate condition.</remarks>
        public PrivateType? Private
        {
            get { return _Private; }
            set { _Private = value; }
        }

        /// <summary>
        /// Filter on whether an individual is an admin.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an IndivIsTrackerAdmin condition.</remarks>
        public AdminType? Admin
        {
            get { return _Admin; }
            set { _Admin = value; }
        }
    }
}
