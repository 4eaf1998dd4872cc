using System;
using System.Globalization;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Represents a fax status.
	/// </summary>
    public class FaxStatus
    {
        private String _MetaFormat = string.Empty;
        private UInt32 _EnvelopeId;
        private InternalFaxStatus _Code;
        private String _Details = string.Empty;
        private String _DetailsExtended = string.Empty;
        private Int32 _PagesTransmitted;
        /// <summary>
        /// Defaults to the time of construction, so these are not meaningful unless Read set them.
        /// </summary>
        private DateTime _HoldingUntilTime = DateTime.Now;
        private Int32 _RetryCount;
        private String _RecipientName = string.Empty;
        private String _RecipientFax = string.Empty;
        private DateTime _TimeSent = DateTime.Now;

        /// <summary>
        /// Any code not listed, including values the server adds later, maps to None.
        /// </summary>
        private static FaxStatusCode ToFaxStatusCode(InternalFaxStatus internalStatus)
        {
            FaxStatusCode status = FaxStatusCode.None;

            switch (internalStatus)
            {
                case InternalFaxStatus.Holding:
                    status = FaxStatusCode.Holding;
                    break;
                case InternalFaxStatus.QueuedForSend:
                    status = FaxStatusCode.QueuedForSend;
                    break;
                case InternalFaxStatus.Connecting:
                    status = FaxStatusCode.Connecting;
                    break;
                case InternalFaxStatus.Transmitting:
                    status = FaxStatusCode.Transmitting;
                    break;
                case InternalFaxStatus.Successful:
                    status = FaxStatusCode.Successful;
                    break;
                case InternalFaxStatus.Failed:
                    status = FaxStatusCode.Failed;
                    break;
                default:
                    status = FaxStatusCode.None;
                    break;
            }

            return status;
        }

        private FaxStatus()
        {
            // Do not allow this, force internal creation methods
        }

		/// <summary>
		/// The envelope ID of the fax.
		/// </summary>
        public long EnvelopeId
        {
            get { return _EnvelopeId; }
        }

		/// <summary>
		/// The fax status.
		/// </summary>
        public FaxStatusCode Code
        {
            get { return ToFaxStatusCode( _Code); }
        }

        /// <summary>
        /// Various errors that can occur while building a fax. Each entry ends
        /// with a delimiter (semi-colon). Syntax is - [ETYPE][EDETAIL];.
        /// ETYPE = the type of error. EDETAIL = Details about error.
        /// </summary>
        public string Details
        {
            get { return _Details; }
        }

        /// <summary>
        /// Address of the possible errors that can occur while building a fax.
        /// Each entry ends with a semi-colon, and no delimiter is used. Each
        /// character corresponds to the following: 
        ///     e — error big 
        ///     w — warning medium 
        ///     n — note normal 
        ///     v — verbose low
        /// </summary>
        public string DetailsExtended
        {
            get { return _DetailsExtended; }
        }

        /// <summary>
        /// Number of pages successfully sent.
        /// </summary>
        public Int32 PagesTransmitted
        {
            get { return _PagesTransmitted; }
        }

        /// <summary>
        /// Fax Server may hold a send fax for any of the following reasons:
        ///     Time of day restrictions. 
        ///     Recipient delivery schedule administration setting. 
        ///     Moderated delivery schedule administration setting.
        /// 
        /// When the fax service posts a sent fax notice where the reason for
        /// holding is one or more of the above the earliest time of day that
        /// the fax may be sent will be contained in this property.
        /// </summary>
        public DateTime HoldingUntilTime
        {
            get { return _HoldingUntilTime; }
        }

        /// <summary>
        /// Number of attempts made to resend fax if first attempt failed.
        /// </summary>
        public Int32 RetryCount
        {
            get { return _RetryCount; }
        }

        /// <summary>
        /// Name or numerical value of the person the Fax was sent to
        /// </summary>
        public string RecipientName
        {
            get { return _RecipientName; }
        }

        /// <summary>
        /// Fax number sent to
        /// </summary>
        public string RecipientFax
        {
            get { return _RecipientFax; }
        }

        /// <summary>
        /// The time that the Fax was Sent.  Note: The time is stored as
        /// epoch time in GMT.  It is returned to the caller as local
        /// time in DateTime format.
        /// </summary>
        public DateTime TimeSent
        {
            get { return _TimeSent; }
        }

        internal static FaxStatus Read(Session session, NotifierReader reader)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                FaxStatus status = new FaxStatus();

                try
                {
                    status._MetaFormat = reader.ReadString();
                    status._EnvelopeId = reader.ReadUInt32();
                    // The raw code is cast without checking; an undefined value is kept and
                    // reported as None by Code.
                    status._Code = (InternalFaxStatus)reader.ReadUInt32();

                    status._Details = reader.ReadString();
                    status._DetailsExtended = reader.ReadString();

                    // This single value means different things by state: the hold-until time for
                    // Holding, the page count for Transmitting, Successful and Failed, and is
                    // ignored otherwise.
                    UInt32 uiStatusDetail = reader.ReadUInt32();
                    status._RetryCount = reader.ReadInt32();
                    status._RecipientName = reader.ReadString();
                    status._RecipientFax = reader.ReadString();
                    // The field order here must match the server's notification format; reading
                    // out of order shifts every later field.
                    status._TimeSent = StreamDateTime.Read(session, reader, true);

                    switch (status._Code)
                    {
                        case InternalFaxStatus.Holding:
                            {
                                DateTime holdTime = ToDateTime(Convert.ToUInt32(uiStatusDetail));
                                // The hold time is in server time, so clock skew and the extra UTC
                                // offset are removed to give client time.
                                holdTime -= session.ClockSkew;
                                holdTime -= session.AdditionalUtcOffset;
                                status._HoldingUntilTime = holdTime;
                                break;
                            }
                        case InternalFaxStatus.Transmitting:
                        case InternalFaxStatus.Successful:
                        case InternalFaxStatus.Failed:
                            {
                                try
                                {
                                    status._PagesTransmitted = Convert.ToInt32(uiStatusDetail);
                                }
                                catch (OverflowException ex)
                                {
                                    TraceTopics.UnifiedMessaging.exception(ex);

                                    // Page counts above int.MaxValue are clamped instead of
                                    // failing the whole read.
                                    status._PagesTransmitted = int.MaxValue;
                                }
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }

                return status;
            }
        }

		/// <summary>
		/// Gets the data, in string form.
		/// </summary>
		/// <returns>String value of the FaxStatus</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}:{1}, {2}, {3}]", this.GetType().FullName, this._EnvelopeId, this._Code, this._Details);
        }

        /// <summary>
        /// The epoch is converted to local time once when the type loads; it is not updated if the
        /// time zone changes later.
        /// </summary>
        private static readonly DateTime _Origin = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 01, 01, 0, 0, 0));

        /// <summary>
        ///	Converts a C run-time library time value to a .NET DateTime
        /// </summary>
        /// <param name="time_t">A .NET DateTime expressed as a Universal Time Code integer.</param>
        private static DateTime ToDateTime(uint time_t)
        {
            // Seconds are turned into 100-nanosecond ticks; for example 60 becomes 600,000,000
            // ticks, which is one minute after the origin.
            DateTime result = _Origin + new TimeSpan(time_t * 10000000L);

            // The origin holds only the standard offset, so the daylight delta is added when the
            // result falls in daylight time.
            if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(result))
            {
                DaylightTime daylight = TimeZone.CurrentTimeZone.GetDaylightChanges(result.Year);
                result += daylight.Delta;
            }

            return result;
        }
    }
}
