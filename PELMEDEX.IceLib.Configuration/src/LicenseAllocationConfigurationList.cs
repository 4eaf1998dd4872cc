using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The <see cref="LicenseAllocationConfigurationList"/> class represents a list of <see cref="LicenseAllocationConfiguration"/> objects.
    /// </summary>
    public class LicenseAllocationConfigurationList : ConfigurationList<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property>
    {
        #region Private data

        /// <summary>
        /// The numeric codes are what the server expects in the license_applies_to select
        /// attribute, so they must not follow the enum's own values.
        /// </summary>
        private static readonly Dictionary<LicenseAppliesToType, Int32> _LicenseAppliesToTypeMap = new Dictionary<LicenseAppliesToType, Int32>
        {
            { LicenseAppliesToType.UsersAndStations, 0 },
            { LicenseAppliesToType.Stations, 1 },
            { LicenseAppliesToType.Users, 2 },
            { LicenseAppliesToType.All, 3 },
        };

        #endregion


        /// <summary>
        /// Gets the type of license affected by the query.
        /// </summary>
        public LicenseAppliesToType LicenseAppliesTo { get; private set; }


        /// <summary>
        /// Sets the type of license affected by the query.
        /// </summary>
        /// <param name="licenseAppliesTo">The License Allocation type to be used to filter query results.</param>
        public void SetLicenseAppliesToForQuery(LicenseAppliesToType licenseAppliesTo)
        {
            // Only defined enum values are accepted, so a cast integer that is not a member is
            // rejected before it can reach the map lookup.
            Guard.ArgumentIsValidNonFlagsEnumValue(licenseAppliesTo, "licenseAppliesTo");
            LicenseAppliesTo = licenseAppliesTo;
        }


        /// <summary>
        /// This method is called by the base class to get the custom (non-standard) snap-in specific attributes for the select.
        /// </summary>
        internal override Dictionary<string, string> GetCustomSelectAttributes()
        {
            var customSelectAttributes = new Dictionary<string, string>();

            // The comparison is against the enum's zero value, not the map entry for 0; for that
            // value no attribute is sent and the server applies its default filter.
            if (LicenseAppliesTo != 0)
            {
                // The indexer throws KeyNotFoundException for a defined enum value that has no
                // entry in the map, so any new enum member needs a code here.
                customSelectAttributes["license_applies_to"] = _LicenseAppliesToTypeMap[LicenseAppliesTo].ToString();
            }
            // An empty dictionary means no extra select attributes are added to the query.
            return customSelectAttributes;
        }


        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="configurationManager">Manager object used to dispatch requests.</param>
        public LicenseAllocationConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
