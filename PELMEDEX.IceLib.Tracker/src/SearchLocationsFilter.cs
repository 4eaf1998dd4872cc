using System;
using System.Text;
using PELMEDEX.IceLib.People;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Filter used in calls to the <see cref="TrackerSearch.SearchLocations(SearchLocationsFilter, long, long, SortDirection)"/> method.
    /// </summary>
    public class SearchLocationsFilter
    {
        private string _Name;
        private string _Address;
        private string _City;
        private string _StateOrProvince;
        private string _PostalCode;
        private string _Country;
        private string _ApplicationId;
        private string _InteractionAddress;

        /// <summary>
        /// Creates a new instance of SearchLocationsFilter using the default values.
        /// </summary>
        public SearchLocationsFilter()
        {
        }

        /// <summary>
        /// Returns a string that represents the current filter.
        /// </summary>
        /// <returns>A string that represents the current filter.</returns>
        public override string ToString()
        {
            // LocName=”loc name”;LocAddress=”loc addr”;LocCity=”loc city”;LocState=”loc state”;LocZip=”loc zip”;
            // LocCountry=”loc country”;LocAppOrgId=”loc app loc id”;LocConnection=”loc conn”
            StringBuilder result = new StringBuilder();
            // Conditions are joined with ";" only between entries, so there is never a trailing
            // separator, and no criteria give an empty string.
            if (!string.IsNullOrEmpty(_Name))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocName=" + _Name);
            }
            if (!string.IsNullOrEmpty(_Address))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocAddress=" + _Address);
            }
            if (!string.IsNullOrEmpty(_City))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocCity=" + _City);
            }
            if (!string.IsNullOrEmpty(_StateOrProvince))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocState=" + _StateOrProvince);
            }
            if (!string.IsNullOrEmpty(_PostalCode))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocZip=" + _PostalCode);
            }
            if (!string.IsNullOrEmpty(_Country))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocCountry=" + _Country);
            }
            if (!string.IsNullOrEmpty(_ApplicationId))
            {
                if (result.Length > 0)
                    result.Append(";");
                // The application ID is sent under the LocAppOrgId key, matching the remarks on
                // ApplicationId.
                result.Append("LocAppOrgId=" + _ApplicationId);
            }
            if (!string.IsNullOrEmpty(_InteractionAddress))
            {
                if (result.Length > 0)
                    result.Append(";");
                result.Append("LocConnection=" + _InteractionAddress);
            }
            return result.ToString();
        }

        /// <summary>
        /// Filter on Name.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocName condition.</remarks>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Filter on Address.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocAddress condition.</remarks>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Filter on City.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocCity condition.</remarks>
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        /// <summary>
        /// Filter on StateOrProvince.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocState condition.</remarks>
        public string StateOrProvince
        {
            get { return _StateOrProvince; }
            set { _StateOrProvince = value; }
        }

        /// <summary>
        /// Filter on PostalCode.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocZip condition.</remarks>
        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }

        /// <summary>
        /// Filter on Country.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocCountry condition.</remarks>
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// Filter on InteractionAddress.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocConnection condition.</remarks>
        public string InteractionAddress
        {
            get { return _InteractionAddress; }
            set { _InteractionAddress = value; }
        }

        /// <summary>
        /// Filter on ApplicationId.
        /// </summary>
        /// <value>Filter criteria.</value>
        /// <remarks>This supports an LocAppOrgId condition.</remarks>
        public string ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }
    }
}
