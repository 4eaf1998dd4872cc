using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// The TrackerFilterAttribute class defines an attribute for filtering tracker results.
    /// </summary>
    public class TrackerFilterAttribute
    {
        #region Private Members

        /// <summary>
        /// The AttributeId of the tracker filter attribute.
        /// </summary>
        private string _AttributeId = string.Empty;

        /// <summary>
        /// The attribute value.
        /// </summary>
        private string _Value = string.Empty;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the TrackerFilterAttribute class.
        /// </summary>
        public TrackerFilterAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TrackerFilterAttribute class with
        /// an attribute name and a value.
        /// </summary>
        /// <param name="attributeId">The id of the attribute.</param>
        /// <param name="attributeValue">The value of the attribute.</param>
        public TrackerFilterAttribute(string attributeId, string attributeValue)
        {
            _AttributeId = attributeId;
            _Value = attributeValue;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The attribute id.
        /// </summary>
        public string AttributeId
        {
            get
            {
                return _AttributeId;
            }

            set
            {
                _AttributeId = value;
            }
        }

        /// <summary>
        /// The attribute value.
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// The TrackerFilterSettings class provides an object to hold all the available
    /// filters for the ContactDirectoryTracker class.
    /// </summary>
    public class TrackerFilterSettings
    {
        #region Private Members

        /// <summary>
        /// The organization id filter.
        /// </summary>
        private string _OrganizationId = string.Empty;

        /// <summary>
        /// The location id filter.
        /// </summary>
        private string _LocationId = string.Empty;

        /// <summary>
        /// The department filter.
        /// </summary>
        private string _Department = string.Empty;

        /// <summary>
        /// The individual type id filter.
        /// </summary>
        private string _IndividualTypeId = string.Empty;

        /// <summary>
        /// The address type id filter.
        /// </summary>
        private string _AddressTypeId = string.Empty;

        /// <summary>
        /// The address city filter.
        /// </summary>
        private string _AddressCity = string.Empty;

        /// <summary>
        /// The address state filter.
        /// </summary>
        private string _AddressState = string.Empty;

        /// <summary>
        /// The address Zip filter.
        /// </summary>
        private string _AddressZip = string.Empty;

        /// <summary>
        /// The address country filter.
        /// </summary>
        private string _AddressCountry = string.Empty;

        /// <summary>
        /// Custom attributes.
        /// </summary>
        private readonly Collection<TrackerFilterAttribute> _AttributeValues = new Collection<TrackerFilterAttribute>();

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the TrackerFilterSettings class.
        /// </summary>
        public TrackerFilterSettings()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the organization id filter.
        /// </summary>
        public string OrganizationId
        {
            get
            {
                return _OrganizationId;
            }

            set
            {
                // Every filter setter maps null to string.Empty, so GetFilterSettings can read
                // Length without a null check.
                _OrganizationId = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the location id filter.
        /// </summary>
        public string LocationId
        {
            get
            {
                return _LocationId;
            }

            set
            {
                _LocationId = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the individual type id filter.
        /// </summary>
        public string IndividualTypeId
        {
            get
            {
                return _IndividualTypeId;
            }

            set
            {
                _IndividualTypeId = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the department.
        /// </summary>
        public string Department
        {
            get
            {
                return _Department;
            }

            set
            {
                _Department = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the address type id filter.
        /// </summary>
        public string AddressTypeId
        {
            get
            {
                return _AddressTypeId;
            }

            set
            {
                _AddressTypeId = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the address city filter.
        /// </summary>
        public string AddressCity
        {
            get
            {
                return _AddressCity;
            }

            set
            {
                _AddressCity = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the address state filter.
        /// </summary>
        public string AddressState
        {
            get
            {
                return _AddressState;
            }

            set
            {
                _AddressState = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the address zip filter.
        /// </summary>
        public string AddressZip
        {
            get
            {
                return _AddressZip;
            }

            set
            {
                _AddressZip = SafeString(value);
            }
        }

        /// <summary>
        /// Gets or sets the address country filter.
        /// </summary>
        public string AddressCountry
        {
            get
            {
                return _AddressCountry;
            }

            set
            {
                _AddressCountry = SafeString(value);
            }
        }

        /// <summary>
        /// Gets the custom attribute name list.
        /// </summary>
        public Collection<TrackerFilterAttribute> AttributeValues
        {
            get
            {
                return _AttributeValues;
            }
        }

        #endregion

        #region Internal Methods

        #region Private Methods

        /// <summary>
        /// Converts NULL to string.empty
        /// </summary>
        /// <param name="fieldValue">Field value. Could be NULL.</param>
        /// <returns>A string.</returns>
        private string SafeString(string fieldValue)
        {
            if (fieldValue == null)
            {
                return string.Empty;
            }

            return fieldValue;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets a filter setting list for all options except attributes.
        /// </summary>
        /// <returns>The filter setting list.</returns>
        internal Dictionary<string, string> GetFilterSettings()
        {
            Dictionary<string, string> fs = new Dictionary<string, string>();

            // Only non-empty filters are added; a settings object with every field empty yields an
            // empty dictionary.
            if (_OrganizationId.Length > 0)
            {
                fs.Add(TrackerSettingTags.OrganizationId, _OrganizationId);
            }

            if (_LocationId.Length > 0)
            {
                fs.Add(TrackerSettingTags.LocationId, _LocationId);
            }

            if (_Department.Length > 0)
            {
                fs.Add(TrackerSettingTags.Department, _Department);
            }

            if (_IndividualTypeId.Length > 0)
            {
                fs.Add(TrackerSettingTags.IndividualTypeId, _IndividualTypeId);
            }

            // City, state, zip and country are sent only when an address type id is set; without
            // one they are silently dropped. For example, type id "Work" with city "Paris" gives
            // the key "AddressWorkCity".
            if (_AddressTypeId.Length > 0)
            {
                if (_AddressCity.Length > 0)
                {
                    fs.Add(string.Format(CultureInfo.InvariantCulture, "Address{0}City", _AddressTypeId), _AddressCity);
                }

                if (_AddressState.Length > 0)
                {
                    fs.Add(string.Format(CultureInfo.InvariantCulture, "Address{0}State", _AddressTypeId), _AddressState);
                }

                if (_AddressZip.Length > 0)
                {
                    fs.Add(string.Format(CultureInfo.InvariantCulture, "Address{0}Zip", _AddressTypeId), _AddressZip);
                }

                if (_AddressCountry.Length > 0)
                {
                    // This reads the property rather than the field; both return the same value
                    // because the setter stores the normalized string.
                    fs.Add(string.Format(CultureInfo.InvariantCulture, "Address{0}Country", _AddressTypeId), AddressCountry);
                }
            }

            return fs;
        }

        /// <summary>
        /// Gets a list of the custom filter attributes that have both an id and a value.
        /// </summary>
        /// <returns>The filter attribute list.</returns>
        internal Dictionary<string, string> GetFilterAttributes()
        {
            Dictionary<string, string> av = new Dictionary<string, string>();

            // AttributeId and Value on TrackerFilterAttribute are not normalized, so a null in
            // either throws here. Two attributes with the same non-empty id make Add throw
            // ArgumentException.
            foreach (TrackerFilterAttribute filter in _AttributeValues)
            {
                if ((filter.AttributeId.Length > 0) && (filter.Value.Length > 0))
                {
                    av.Add(filter.AttributeId, filter.Value);
                }
            }

            return av;
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// A class of static constants of the tags used to indicate
    /// directory (tracker) filter options.
    /// </summary>
    internal static class TrackerSettingTags
    {
        /// <summary>
        /// Filter tag for Organization ID.
        /// </summary>
        public static readonly string OrganizationId = "OrganizationID";

        /// <summary>
        /// Filter tag for Location ID.
        /// </summary>
        public static readonly string LocationId = "LocationID";

        /// <summary>
        /// Filter tag for department name or ID.
        /// </summary>
        public static readonly string Department = "Department";

        /// <summary>
        /// Filter tag for Individual Type ID.
        /// </summary>
        public static readonly string IndividualTypeId = "TypeID";
    }

    /// <summary>
    /// Represents a user skill.
    /// </summary>
    public class UserSkill
    {
        /// <summary>
        /// Gets the name of the skill.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the proficiency of the skill.
        /// </summary>
        public int Proficiency { get; internal set; }

        /// <summary>
        /// Gets how desirable it is that the user utilize this skill.
        /// </summary>
        public int DesireToUse { get; internal set; }

        /// <summary>
        /// Returns a clone of the object.
        /// </summary>
        /// <returns>A shallow copy of the object.</returns>
        internal UserSkill Clone()
        {
            // Every field is a string or an int, so this copy shares no mutable state with the
            // original.
            return new UserSkill { Name = Name, Proficiency = Proficiency, DesireToUse = DesireToUse };
        }
    }
}
