/*
 * Holds a read-only snapshot of a fax envelope together with the results of its run, filled in
 * from a notifier message. ReadFromMessage creates an instance and reads each field in a fixed
 * order from a NotifierReader; the getters simply return what was read. This layout differs from
 * FaxEnvelope's stream layout: the fax number is not split into a number and account code, the
 * recipient phone sits in the recipient block, and booleans are true for any non-zero value. The
 * version is stored but has no effect on which fields are read.
 */
using System;
using System.IO;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Information specific to a fax envelope.
    /// </summary>
    public class FaxEnvelopeProperties
    {
        /// <summary>
        /// These references never change after construction, but the getters return the objects
        /// themselves. Callers can therefore change their members, and those changes show in this
        /// instance.
        /// </summary>
        private readonly FaxAddressee _ToAddress;
        private readonly FaxDeliverySchedule _Schedule;
        private readonly FaxDeliveryNotification _DeliveryNotification;
        private readonly FaxTransmitOptions _Options;
        private readonly FaxCoverPageTemplate _CoverPage;

        /// <summary>
        /// An instance built by the public constructor keeps the numeric defaults of 0 and null
        /// strings here until ReadFromMessage fills them.
        /// </summary>
        private UInt32 _FaxId;
        private UInt32 _EnvelopeId;
        private DateTime _TimeSent;
        private string _DeviceError;
        private string _UserError;
        private string _RemoteCsid;
        private string _LocalCsid;
        private string _T30SubAddress;
        private string _FaxDeviceName;
        private string _SenderId;
        private string _FromNumber;
        private Int32 _FailedAttempts;
        private CallFailureType _CallFailureType;
        private RetryStrategyType _RetryStrategy;
        private UInt32 _CallId;
        private Int32 _Duration;
        private Int32 _ActualTransmissionSpeed;
        private Int32 _LineId;
        private Int32 _Version;

        #region Properties

        /// <summary>
        /// Holds the fax number exactly as read, including anything after a '*', because no
        /// account-code split is done here.
        /// </summary>
        public FaxAddressee ToAddress
        {
            get
            {
                return this._ToAddress;
            }
        }

        /// <summary>
        /// Contains Notification options..
        /// </summary>
        public FaxDeliveryNotification DeliveryNotification
        {
            get
            {
                return this._DeliveryNotification;
            }
        }

        /// <summary>
        /// Contains When to deliver envelope ( Send Now, Custom Schedule or EOD )
        /// </summary>
        public FaxDeliverySchedule Schedule
        {
            get
            {
                return this._Schedule;
            }
        }

        /// <summary>
        /// Contains other available options..
        /// </summary>
        public FaxTransmitOptions Options
        {
            get
            {
                return this._Options;
            }
        }

        /// <summary>
        /// Contains values depicting the cover page..
        /// </summary>
        public FaxCoverPageTemplate CoverPage
        {
            get
            {
                return this._CoverPage;
            }
        }


        /// <summary>
        /// Unique Fax Identifier..
        /// </summary>
        public Int64 FaxId
        {
            // Widening from UInt32 to Int64 keeps the full range of 0 to 4294967295 without
            // turning large values negative.
            get
            {
                return this._FaxId;
            }
        }

        /// <summary>
        /// Unique Envelope Identifier..
        /// </summary>
        public Int64 EnvelopeId
        {
            get
            {
                return this._EnvelopeId;
            }
        }

        /// <summary>
        /// Device Error.
        /// </summary>
        public string DeviceError
        {
            get
            {
                return this._DeviceError;
            }
        }
        /// <summary>
        /// User Error of a failed transmission.
        /// </summary>
        public string UserError
        {
            get
            {
                return this._UserError;
            }
        }

        public string RemoteCsid
        {
            get
            {
                return this._RemoteCsid;
            }
        }

        public string LocalCsid
        {
            get
            {
                return this._LocalCsid;
            }
        }

        public string T30SubAddress
        {
            get
            {
                return this._T30SubAddress;
            }
        }

        public string SenderId
        {
            get
            {
                return this._SenderId;
            }
        } // Email address of the person who submitted the job, for notification

        public Int32 FailedAttempts
        {
            get
            {
                return this._FailedAttempts;
            }
        }

        public string FaxDeviceName
        {
            get
            {
                return this._FaxDeviceName;
            }
        }

        public DateTime TimeSent
        {
            get
            {
                return this._TimeSent;
            }
        }

        public Int64 CallId
        {
            get
            {
                return this._CallId;
            }
        }

        public Int32 Duration
        {
            get
            {
                return this._Duration;
            }
        }

        public Int32 ActualTransmissionSpeed
        {
            get
            {
                return this._ActualTransmissionSpeed;
            }
        }

        public Int32 LineId
        {
            get
            {
                return this._LineId;
            }
        }

        public CallFailureType CallFailureType
        {
            get
            {
                return this._CallFailureType;
            }
        }

        public RetryStrategyType RetryStrategy
        {
            get
            {
                return this._RetryStrategy;
            }
        }

        public string FromNumber
        {
            get
            {
                return this._FromNumber;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates empty settings objects so that ReadFromMessage can set their members directly;
        /// the string fields stay null.
        /// </summary>
        public FaxEnvelopeProperties()
        {
            this._CoverPage = new FaxCoverPageTemplate();
            this._DeliveryNotification = new FaxDeliveryNotification();
            this._Options = new FaxTransmitOptions();
            this._Schedule = new FaxDeliverySchedule();
            this._ToAddress = new FaxAddressee();

            // A placeholder that ReadFromMessage overwrites with the version read from the
            // message.
            this._Version = 1;
        }
        #endregion

        /// <summary>
        /// Send back An instance of FaxEnvelope initialized by Read method On the Notifier.
        /// </summary>
        /// <param name="reader"> Notifier Reader .</param>
        /// <returns>A new FaxEnvelopeProperties</returns>
        public static FaxEnvelopeProperties ReadFromMessage(NotifierReader reader)
        {
            // Stays null only if construction throws, and in that case the exception is rethrown,
            // so callers never receive null.
            FaxEnvelopeProperties rValue = null;

            using (ScopeTrace scope = TraceTopics.UnifiedMessaging.scope())
            {
                // The null check sits outside the try, so an ArgumentNullException reaches the
                // caller without being logged by the handlers below.
                Guard.ArgumentNotNull(reader, "reader");
                try
                {
                    rValue = new FaxEnvelopeProperties();
                    
                    // The version is stored for callers, but every field below is read regardless
                    // of its value.
                    rValue._Version = reader.ReadInt32();
                    rValue._FaxId = reader.ReadUInt32();
                    rValue._EnvelopeId = reader.ReadUInt32();

                    // Strings come from the reader's own ReadString, not from CStringSerializer as
                    // in FaxEnvelope, so the two formats cannot be swapped.
                    rValue._ToAddress.Fax = reader.ReadString();
                    rValue._Options.PageHeader = reader.ReadString();
                    rValue._Schedule.OffPeakBegin = ConvertTime.ToDateTime(reader.ReadUInt32());
                    rValue._Schedule.OffPeakEnd = ConvertTime.ToDateTime(reader.ReadUInt32());
                    rValue._Schedule.EarliestDelivery = ConvertTime.ToDateTime(reader.ReadUInt32());
                    rValue._Schedule.Type = (FaxDeliveryType)reader.ReadUInt32();
                    rValue._Options.Retries = (Int32)reader.ReadUInt32();
                    rValue._Options.RetryDelay = (Int32)reader.ReadUInt32();

                    rValue._RetryStrategy = (RetryStrategyType)reader.ReadUInt32();
                    // Convert.ToBoolean on a uint returns true for any non-zero value. For
                    // example, 2 gives true here, whereas FaxEnvelope.FromStream would read it as
                    // false.
                    rValue._Options.ResendCoverOnRetry = Convert.ToBoolean(reader.ReadUInt32());

                    // The send time is read as an unsigned 32-bit time_t and converted the same
                    // way as the schedule times.
                    rValue._TimeSent = ConvertTime.ToDateTime(reader.ReadUInt32());
                    rValue._SenderId = reader.ReadString();

                    // set up delivery parameters (email notification)
                    rValue._DeliveryNotification.NotifyOnSuccess = Convert.ToBoolean(reader.ReadUInt32());
                    rValue._DeliveryNotification.NotifyEmail = reader.ReadString();
                    rValue._DeliveryNotification.NotifyOnFailure = Convert.ToBoolean(reader.ReadUInt32());
                    rValue._DeliveryNotification.FailureEmail = reader.ReadString();
                    // In FaxEnvelope's layout this value follows the retry delay, but in this
                    // message it comes after the notification block. The read order must follow
                    // the message, not the envelope stream.
                    rValue._Options.MaxTransmissionRate = (Int32)reader.ReadUInt32();
                    rValue._Options.DeviceGroup = reader.ReadString();
                    rValue._CoverPage.Type = (Int32)reader.ReadUInt32();
                    rValue._CoverPage.Name = reader.ReadString();
                       
                    // set up recipient parameters 
                    rValue._ToAddress.Company = reader.ReadString();
                    rValue._ToAddress.Name = reader.ReadString();
                    rValue._ToAddress.Phone = reader.ReadString();
                    // set up cover page parameters      
                    rValue._CoverPage.FromName = reader.ReadString();
                    rValue._CoverPage.FromFax = reader.ReadString();
                    rValue._CoverPage.FromPhone = reader.ReadString();
                    rValue._CoverPage.FromCompany = reader.ReadString();
                    rValue._CoverPage.Comments = reader.ReadString();
                    // returned information from the fax run 
                    rValue._FailedAttempts = (Int32)reader.ReadUInt32();
                    // The cast goes through Int32 before becoming the enum, so a stored value
                    // above 2147483647 becomes a negative enum value in unchecked code.
                    rValue._CallFailureType = ((CallFailureType)((Int32)reader.ReadUInt32()));
                    rValue._FaxDeviceName = reader.ReadString();
                    rValue._LineId = (Int32)reader.ReadUInt32();
                    rValue._FromNumber = reader.ReadString();
                    rValue._T30SubAddress = reader.ReadString();
                    rValue._RemoteCsid = reader.ReadString();
                    rValue._LocalCsid = reader.ReadString();
                    rValue._UserError = reader.ReadString();
                    rValue._DeviceError = reader.ReadString();
                    // Duration and speed are cast from uint to Int32; values above 2147483647
                    // become negative in unchecked code.
                    rValue._Duration = (Int32)reader.ReadUInt32();
                    rValue._ActualTransmissionSpeed = (Int32)reader.ReadUInt32();
                    rValue._CallId = reader.ReadUInt32();
                }
                catch (IOException e)
                {
                    // An IOException is logged with its own message and then rethrown; the
                    // half-filled instance is dropped.
                    TraceTopics.UnifiedMessaging.exception(e, "Unknown IO Exception reading from stream.");
                    throw;
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }

                // Reached only when every field was read; the object is complete.
                return rValue;
            }
        }
    }
}
