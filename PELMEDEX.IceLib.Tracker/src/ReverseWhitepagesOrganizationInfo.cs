/*
 * Holds one organization's identity, origin and business contact details as plain read-write
 * properties with no logic of their own. Every setter stores its value as given, with no
 * validation, trimming or formatting, and every getter returns the stored value unchanged. Every
 * string field starts as null and OrganizationTypeId starts without a value, so code reading an
 * instance must treat any field as possibly unset. No field depends on another, so they can be set
 * in any order.
 */
using System;
using System.Data.SqlClient;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class ReverseWhitepagesOrganizationInfo
    {
        string _Name;
        string _OrganizationId;
        string _ApplicationId;
        string _ExternalId;
        string _ExternalSource;
        string _Remarks;
        /// <summary>
        /// Nullable so that an unknown organization type stays distinct from a real id such as 0; a
        /// new instance holds null here.
        /// </summary>
        long? _OrganizationTypeId;
        string _BusinessStreetAddress;
        string _BusinessCity;
        string _BusinessState;
        string _BusinessZip;
        string _BusinessCountry;
        string _BusinessEmail;
        string _BusinessPhone;
        string _BusinessPhone2;
        string _BusinessMobile;
        string _BusinessFax;
        string _BusinessPager;
        string _BusinessChat;
        string _BusinessUrl;

        //
        // Data Accessors
        //

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Kept as a string like the other identifiers, so no numeric parsing or range check
        /// happens when it is set.
        /// </summary>
        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        /// <summary>
        /// Returns null until a type id is assigned, so callers need HasValue or a null check
        /// before using it as a number.
        /// </summary>
        public long? OrganizationTypeId
        {
            get { return _OrganizationTypeId; }
            set { _OrganizationTypeId = value; }
        }

        public string ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }

        public string ExternalId
        {
            get { return _ExternalId; }
            set { _ExternalId = value; }
        }

        public string ExternalSource
        {
            get { return _ExternalSource; }
            set { _ExternalSource = value; }
        }

        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }

        /// <summary>
        /// Address parts are stored as separate strings with no combined form, so composing a full
        /// address is left to callers.
        /// </summary>
        public string BusinessStreetAddress
        {
            get { return _BusinessStreetAddress; }
            set { _BusinessStreetAddress = value; }
        }

        public string BusinessCity
        {
            get { return _BusinessCity; }
            set { _BusinessCity = value; }
        }

        public string BusinessState
        {
            get { return _BusinessState; }
            set { _BusinessState = value; }
        }

        public string BusinessZip
        {
            get { return _BusinessZip; }
            set { _BusinessZip = value; }
        }

        public string BusinessCountry
        {
            get { return _BusinessCountry; }
            set { _BusinessCountry = value; }
        }

        public string BusinessEmail
        {
            get { return _BusinessEmail; }
            set { _BusinessEmail = value; }
        }

        public string BusinessPhone
        {
            get { return _BusinessPhone; }
            set { _BusinessPhone = value; }
        }

        /// <summary>
        /// A second phone number kept apart from BusinessPhone; setting one never changes the
        /// other.
        /// </summary>
        public string BusinessPhone2
        {
            get { return _BusinessPhone2; }
            set { _BusinessPhone2 = value; }
        }

        public string BusinessMobile
        {
            get { return _BusinessMobile; }
            set { _BusinessMobile = value; }
        }

        public string BusinessFax
        {
            get { return _BusinessFax; }
            set { _BusinessFax = value; }
        }

        public string BusinessPager
        {
            get { return _BusinessPager; }
            set { _BusinessPager = value; }
        }

        public string BusinessChat
        {
            get { return _BusinessChat; }
            set { _BusinessChat = value; }
        }

        /// <summary>
        /// Stored as a plain string, so no URL parsing or scheme check happens when it is set.
        /// </summary>
        public string BusinessUrl
        {
            get { return _BusinessUrl; }
            set { _BusinessUrl = value; }
        }
    }
}
