using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Represents a fax server.
	/// </summary>
	public class FaxServerSettings
	{
        /// <summary>
        /// Represents file-system locations of cover pages for Fax Services.
        /// </summary>
        public ReadOnlyCollection<string> CoverPages
        {
            get
            {
                // A new read-only wrapper is built on each call; callers cannot change the
                // underlying array through it.
                return Array.AsReadOnly<string>(_CoverPages);
            }
        }

        /// <summary>
        /// Gets a collection of the fax groups that are available to fax files to.
        /// </summary>
        public ReadOnlyCollection<string> FaxGroups
        {
            get
            {
                return Array.AsReadOnly<string>(_FaxGroups);
            }
        }

        #region Known Values
        private static readonly string HEADER = "Header";
        private static readonly string STATION_ID = "Station ID";
        private static readonly string FROM_NAME = "From Name";
        /// <summary>
        /// This key must match the server's key text exactly, including its spelling, or
        /// DefaultFromCompany will not be found.
        /// </summary>
        private static readonly string FROM_COMPANY = "From Compnay";
        private static readonly string FROM_PHONE_FAX = "From Phone Fax";
        private static readonly string FROM_PHONE_VOICE = "From Phone Voice";
        private static readonly string COVER_PAGE = "Cover Page";
        private static readonly string FAX_SPEED = "FaxSpeed";
        private static readonly string FAX_GROUP = "Fax Group";
        private static readonly string RETRIES = "Retries";
        private static readonly string RETRY_DELAY = "RetryDelay";
        private static readonly string ANSWER_TIMEOUT = "NoAnswerTimeout";
        #endregion

        private FaxServerSettings()
        {
        }

        private string[] _CoverPages = new string[0];
        private string[] _FaxGroups = new string[0];
        private readonly Dictionary<string,string> _Values = new Dictionary<string, string>();

        internal static FaxServerSettings Read(NotifierReader p_Reader)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                FaxServerSettings fss = new FaxServerSettings();

                try
                {
                    // The reserved length is read only to move past it; its value is not used.
                    int s_ReservedLength = p_Reader.ReadInt32();
                    fss._CoverPages = p_Reader.ReadStrings();
                    fss._FaxGroups = p_Reader.ReadStrings();
				    uint s_StringDictionaryCount = p_Reader.ReadUInt32();
				    for(uint s_Index = 0; s_Index < s_StringDictionaryCount; s_Index++)
                    {
						// Key is read before value. A duplicate key throws from Add, and the catch
						// below then keeps only the entries read so far.
						fss._Values.Add(p_Reader.ReadString(), p_Reader.ReadString());
                    }
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                }

                return fss;
            }
        }

        /// <summary>
        /// A missing setting gives null rather than throwing, which is what the Valid properties
        /// test for.
        /// </summary>
        private string GetValue(string settingName)
        {
            if (!_Values.ContainsKey(settingName))
            {
                return null;
            }

            return _Values[settingName];
        }

        /// <summary>
        /// Missing, empty or unparsable values all give 0; use the matching Valid property to tell
        /// a real 0 from an absent setting.
        /// </summary>
        private int GetIntegerValue(string settingName)
        {
            TraceTopics.UnifiedMessaging.note("settingName={}", settingName);

            string settingValue = GetValue(settingName);
            int result = 0;

            if (settingValue != null)
            {
                if (settingValue != String.Empty)
                {
                    if (!Int32.TryParse(settingValue, out result))
                    {
                        TraceTopics.UnifiedMessaging.error("Unable to parse value '{}' into a valid integer.", settingValue);
                    }
                }
                else
                {
                    TraceTopics.UnifiedMessaging.warning("'{}' is an empty string, and cannot be converted to a valid integer.", settingName);
                }
            }
            else
            {
                TraceTopics.UnifiedMessaging.verbose("'{}' is null, and cannot be converted to a valid integer.", settingName);
            }

            return result;
        }

        /// <summary>
        /// Gets the page header setting.
        /// </summary>
        public string PageHeader
        {
            get { return GetValue(HEADER); }
        }

        /// <summary>
        /// Gets the station identifier setting.
        /// </summary>
        public string StationId
        {
            get { return GetValue(STATION_ID); }
        }

        /// <summary>
        /// Gets the default from name setting.
        /// </summary>
        public string DefaultFromName
        {
            get { return GetValue(FROM_NAME); }
        }

        /// <summary>
        /// Gets the default from company setting.
        /// </summary>
        public string DefaultFromCompany
        {
            get { return GetValue(FROM_COMPANY); }
        }

        /// <summary>
        /// Gets the default fax telephone number.
        /// </summary>
        public string DefaultFromFax
        {
            get { return GetValue(FROM_PHONE_FAX); }
        }

        /// <summary>
        /// Gets the default voice telephone number.
        /// </summary>
        public string DefaultFromVoice
        {
            get { return GetValue(FROM_PHONE_VOICE); }
        }

        /// <summary>
        /// Gets the default cover page setting.
        /// </summary>
        public string DefaultCoverPage
        {
            get { return GetValue(COVER_PAGE); }
        }

        /// <summary>
        /// Gets the fax transmission speed setting.
        /// </summary>
        public Int32 TransmissionSpeed
        {
            get { return GetIntegerValue(FAX_SPEED); }
        }

        /// <summary>
        /// Gets the state of the fax transmission speed setting.
        /// </summary>
        public Boolean TransmissionSpeedValid
        {
            // True whenever the key exists, even if its value is empty or does not parse as an
            // integer.
            get { return GetValue(FAX_SPEED) != null; }
        }

        /// <summary>
        /// Gets the default fax group setting.
        /// </summary>
        public String DefaultFaxGroup
        {
            get { return GetValue(FAX_GROUP); }
        }

        /// <summary>
        /// Gets the default number of retry attempts per sent fax.
        /// </summary>
        public Int32 RetryAttempts
        {
            get { return GetIntegerValue(RETRIES); }
        }

        /// <summary>
        /// Gets the state of the number of retry attempts per sent fax setting.
        /// </summary>
        public Boolean RetryAttemptsValid
        {
            get { return GetValue(RETRIES) != null; }
        }

        /// <summary>
        /// Gets the default retry delay setting.
        /// </summary>
        public Int32 RetryDelay
        {
            get { return GetIntegerValue(RETRY_DELAY); }
        }

        /// <summary>
        /// Gets the state of the default retry delay setting.
        /// </summary>
        public Boolean RetryDelayValid
        {
            get { return GetValue(RETRY_DELAY) != null; }
        }

        /// <summary>
        /// Gets the default answer timeout setting.
        /// </summary>
        public Int32 AnswerTimeout
        {
            get { return GetIntegerValue(ANSWER_TIMEOUT); }
        }

        /// <summary>
        /// Gets the state of the default answer timeout setting.
        /// </summary>
        public Boolean AnswerTimeoutValid
        {
            get { return GetValue(ANSWER_TIMEOUT) != null; }
        }
	}
}
