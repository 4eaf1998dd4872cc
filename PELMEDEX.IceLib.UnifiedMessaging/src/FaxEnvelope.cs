/*
 * Stores every setting and result of one fax job, and converts it to and from a versioned binary
 * layout. Serialize always writes version 7 fields in one fixed order. FromStream reads the
 * version first, then reads the same sequence, using the version to skip old strings that are now
 * discarded and to fill in defaults for blocks a stream does not contain. The five settings
 * objects (cover page, schedule, recipient, options, notification) are owned by the envelope: both
 * the parameterised constructor and Clone copy them, so changes to the source objects do not reach
 * this envelope.
 */
using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    #region Class FaxEnvelope

    /// <summary>
    /// Class FaxEnvelope contains all the properties of a fax job.
    /// Constructors and serializer/deserializer functions.
    /// </summary>
    public class FaxEnvelope : ICloneable
    {
        #region ENUM DocumentPollType {DEFAULT = 0, SPECIFIC = 1}

        /// <summary>
        /// Written as a uint and cast back on read, so any stored value round-trips even when it
        /// matches no member here.
        /// </summary>
        private enum DocumentPollType : uint
        {
            Default = 0,
            Specific = 1,
        }

        #endregion

        #region ENUM OperationType

        /// <summary>
        /// Written and read as a uint. The numeric values are part of the stream layout, so
        /// existing members must keep their numbers.
        /// </summary>
        private enum FaxOperationType : uint
        {
            Incoming = 0,
            Outgoing = 1,
            PollToMail = 2,
            PollRequest = 3,
            SendOutgoing = 4,
            SendComplete = 5,
            SendPollToMail = 6,
            Tunnel = 7
        }

        #endregion

        #region ENUM EnvelopeStatusType

        /// <summary>
        /// With no initialiser, a new envelope's status is 0, which is InProgress.
        /// </summary>
        private enum EnvelopeStatusType : uint
        {
            InProgress = 0,
            Succeeded = 1,
            Failed = 2
        }

        #endregion

        /// <summary>
        /// Separates the fax number from the account code inside the single recipient fax string
        /// that Serialize writes and FromStream splits.
        /// </summary>
        private const char _FaxAccountCodeDelimiter = '*';

        /// <summary>
        /// Serialize always writes the current layout, so it writes this version number.
        /// </summary>
        private const int _CurrentVersion = 7;

        /// <summary>
        /// Serialize always writes the current version and FromStream gates optional blocks on it, so
        /// raising it needs a matching new block at the end of both.
        /// </summary>
        private int _Version = _CurrentVersion;             //ICA Supports Fax v1.v7.  Old clients do not support new versions.
        private string _PrinterName = String.Empty;
        private string _FromNumber = String.Empty;
        private string _T30SubAddress = String.Empty;
        private string _FaxDeviceName = String.Empty;
        private string _DocumentName = String.Empty;
        private string _DocumentPassword = String.Empty;
        private string _RemoteCSID = String.Empty;
        private string _OwnerTransport = String.Empty;
        /// <summary>
        /// Default for new envelopes only; FromStream always overwrites it with the value from the
        /// stream.
        /// </summary>
        private string _OriginatingTransport = "FaxCommand";
        /// <summary>
        /// A new envelope counts as outgoing; FromStream replaces this with the stored operation.
        /// </summary>
        private FaxOperationType _FaxOperation = FaxOperationType.Outgoing;
        private string _ErrorTransport = String.Empty;
        private uint _ErrorIndex = 0;
        private EnvelopeStatusType _EnvelopeStatus;
        private uint _Duration = 0;
        private uint _ActualBPS = 0;
        private string _UserError = String.Empty;
        private string _DeviceError = String.Empty;
        private string _FaxHistory = String.Empty;
        /// <summary>
        /// Starts empty rather than null, so ToString, Serialize and the copy constructor can
        /// iterate the array and read its Length without null checks. FromStream keeps it empty for
        /// streams at version 4 or below.
        /// </summary>
        private string[] _AttributeNames = new string[0];
        private string[] _AttributeValues = new string[0];

        //fax_api.cpp::FaxEnvelope2W(...)
        private string[] _LineGroupValues = new string[0];
        /// <summary>
        /// Like the line-group values, this stays empty when FromStream reads a stream at version 5
        /// or below.
        /// </summary>
        private string[] _DialStringValues = new string[0];
        private string _ToQueue = String.Empty;

        /// <summary>
        /// Constructs a fax envelope with default properties.
        /// </summary>
        public FaxEnvelope()
        {
            this.SenderId = String.Empty;
            // The time_t value 0 is used as the "not sent" placeholder; Serialize converts it back
            // through ConvertTime.To_time_t.
            this.TimeSent = ConvertTime.ToDateTime(0);
            this.CoverPage = new FaxCoverPageTemplate();
            this.Schedule = new FaxDeliverySchedule();
            this.Recipient = new FaxAddressee();
            this.Options = new FaxTransmitOptions();
            this.Notification = new FaxDeliveryNotification();
        }

        /// <summary>
        /// Constructor that sets the defaults for fax properties.
        /// </summary>
        /// <param name="recipient">FaxAddressee - contains To address (full name, paperless fax number, company, phone number).</param>
        /// <param name="coverPage">FaxCoverPageTemplate - description of the cover page to be sent with this fax job.</param>
        /// <param name="schedule">FaxDeliverySchedule - when to run the job.</param>
        /// <param name="notification">FaxDeliveryNotification - contains email notification info.</param>
        /// <param name="options">FaxTransmitOptions - contains modems, retries, header, and so on.</param>
        public FaxEnvelope(FaxAddressee recipient, FaxCoverPageTemplate coverPage, FaxDeliverySchedule schedule,
                           FaxDeliveryNotification notification, FaxTransmitOptions options)
        {
            this.SenderId = "";
            this.TimeSent = ConvertTime.ToDateTime(0);
            // Each argument is cloned so the envelope owns its own copies; a null argument throws
            // when Clone is called on it.
            this.CoverPage = (FaxCoverPageTemplate)coverPage.Clone();
            this.Schedule = (FaxDeliverySchedule)schedule.Clone();
            this.Recipient = (FaxAddressee)recipient.Clone();
            this.Options = (FaxTransmitOptions)options.Clone();
            this.Notification = (FaxDeliveryNotification)notification.Clone();
        }

        #region Properties
        /// <summary>
        /// The version used for backward compatibility with older clients.
        /// </summary>
        public int Version
        {
            get
            {
                // This is the version read from the stream, or 7 for a new envelope; it can differ
                // from what Serialize writes, because Serialize always writes the current version.
                return this._Version;
            }
        }

        /// <summary>
        /// The attributes of the cover page
        /// </summary>
        public FaxCoverPageTemplate CoverPage { get; private set; }

        /// <summary>
        /// Scheduling aspects of the job, such as when the job should be sent.
        /// </summary>
        public FaxDeliverySchedule Schedule { get; private set; }

        /// <summary>
        /// The phone and name of the recipient.
        /// </summary>
        public FaxAddressee Recipient { get; private set; }

        /// <summary>
        /// Options, such as number of retries, max transmission rate, device group
        /// that this fax should be run on.
        /// </summary>
        public FaxTransmitOptions Options { get; private set; }

        /// <summary>
        /// Email delivery notification options - who to send email to, what to send email about.
        /// </summary>
        public FaxDeliveryNotification Notification { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// The datetime the fax was sent.
        /// </summary>
        public DateTime TimeSent { get; set; }

        /// <summary>
        /// The retry strategy to use when a transmission fails.
        /// </summary>
        private RetryStrategyType _RetryStrategy;

        /// <summary>
        /// The email address of the person who submitted the job, used for notification.
        /// </summary>
        public string SenderId { get; set; }

        /// <summary>
        /// The reason why the fax call failed, if true failure.
        /// </summary>
        private CallFailureType _FailureReason;

        /// <summary>
        /// The time that the fax server should wait for an outbound call to connect.
        /// </summary>
        private uint _MaxWait;

        /// <summary>
        /// The incoming phone line that should be used to receive an incoming fax.
        /// </summary>
        private uint _ReceptionLine;

        /// <summary>
        /// The policy as to whether the document meant to retrieve is the in the job
        /// queue or the in the outbox.
        /// </summary>
        private DocumentPollType _PollType;

        /// <summary>
        /// Whether this fax is an intercom fax.
        /// </summary>
        private bool _IsIntercom;
        #endregion

        /// <summary>
        /// Returns a formatted, human-readable string about this fax envelope properties.
        /// </summary>
        /// <returns>A formatted string with fax envelope properties.</returns>
        public override string ToString()
        {
            // Lists every field in roughly the order Serialize writes them, then the five settings
            // objects through their own ToString overrides.
            StringBuilder rValue = new StringBuilder("FaxEnvelope { ");
            rValue.AppendFormat("Version={0}", _Version);
            // Uses the current culture's formatting of this custom pattern; a default-constructed
            // envelope shows the converted time_t 0.
            rValue.AppendFormat(", TimeSent={0}", TimeSent.ToString("M/d/yy h:mm tt"));
            rValue.AppendFormat(", RetryStrategy={0}", _RetryStrategy);
            rValue.AppendFormat(", SenderId={0}", SenderId);
            rValue.AppendFormat(", FailureReason={0}", _FailureReason);
            rValue.AppendFormat(", PrinterName={0}", _PrinterName);
            rValue.AppendFormat(", FromNumber={0}", _FromNumber);
            rValue.AppendFormat(", T30SubAddress={0}", _T30SubAddress);
            rValue.AppendFormat(", MaxWait={0}", _MaxWait);
            rValue.AppendFormat(", FaxDeviceName={0}", _FaxDeviceName);
            rValue.AppendFormat(", ReceptionLine={0}", _ReceptionLine);
            rValue.AppendFormat(", PollType={0}", _PollType);
            rValue.AppendFormat(", DocumentName={0}", _DocumentName);
            rValue.AppendFormat(", DocumentPassword={0}", _DocumentPassword);
            rValue.AppendFormat(", RemoteCSID={0}", _RemoteCSID);
            rValue.AppendFormat(", OwnerTransport={0}", _OwnerTransport);
            rValue.AppendFormat(", OriginatingTransport={0}", _OriginatingTransport);
            rValue.AppendFormat(", FaxOperation={0}", _FaxOperation);
            rValue.AppendFormat(", EnvelopeStatus={0}", _EnvelopeStatus);
            rValue.AppendFormat(", ErrorIndex={0}", _ErrorIndex);
            rValue.AppendFormat(", ErrorTransport={0}", _ErrorTransport);
            rValue.AppendFormat(", Duration={0}", _Duration);
            rValue.AppendFormat(", BPS(Actual)={0}", _ActualBPS);
            rValue.AppendFormat(", UserError={0}", _UserError);
            rValue.AppendFormat(", DeviceError={0}", _DeviceError);
            rValue.AppendFormat(", FaxHistory={0}", _FaxHistory);
            rValue.Append(", AttributeNames={ ");
            // Array elements are each followed by a space inside the braces; an empty array prints
            // as "{ }".
            foreach (string attribute in this._AttributeNames)
            {
                rValue.AppendFormat("{0} ", attribute);
            }
            rValue.Append("}, Attribute Values={ ");
            foreach (string attribute in this._AttributeValues)
            {
                rValue.AppendFormat("{0} ", attribute);
            }
            rValue.Append("}, LineGroupValues={ ");
            foreach (string attribute in this._LineGroupValues)
            {
                rValue.AppendFormat("{0} ", attribute);
            }
            rValue.Append("}, DialStringValues={ ");
            foreach (string attribute in this._DialStringValues)
            {
                rValue.AppendFormat("{0} ", attribute);
            }
            rValue.AppendFormat(", IsIntercom={0}", _IsIntercom);
            rValue.AppendFormat(", ToQueue={0}", _ToQueue);            
            rValue.Append("}, ");
            // The doubled closing brace is an escaped literal "}" that ends the whole envelope,
            // after the five nested objects.
            rValue.AppendFormat("{0}, {1}, {2}, {3}, {4} }}", this.CoverPage, this.Schedule,
                                this.Recipient, this.Options, this.Notification);            
            return rValue.ToString();
        }

        /// <summary>
        /// Serialize a FaxEnvelope properties to a data
        /// stream for later retrieval. 
        /// </summary>
        /// <param name="dataStream">The target stream</param>
        public void Serialize(Stream dataStream)
        {
            using (ScopeTrace scope = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    // The writer is neither flushed nor disposed here. Disposing it would close
                    // the caller's stream, and CStringSerializer writes straight to dataStream
                    // between the writer's calls.
                    BinaryWriter binaryWriter = new BinaryWriter(dataStream);
                    // Always writes from the start of the stream, overwriting anything already
                    // there. The stream must support seeking.
                    binaryWriter.Seek(0, SeekOrigin.Begin);

                    // Always writes 7, even for an envelope read from an older stream, so
                    // re-serialising upgrades it to the full layout.
                    binaryWriter.Write(_CurrentVersion);

                    //handle fax account code
                    String faxNumber = this.Recipient.Fax;
                    // When an account code is set, it replaces whatever follows the first '*' in
                    // the stored fax number. Otherwise the fax number is written exactly as it is.
                    if (!String.IsNullOrEmpty(this.Recipient.AccountCode))
                    {
                        char[] delim = { _FaxAccountCodeDelimiter };
                        // With a limit of 2 the split stops at the first delimiter. For example,
                        // "5550100*11" becomes ["5550100", "11"], and "5550100" with no delimiter
                        // stays a single token.
                        string[] tokens = faxNumber.Split(delim, 2);
                        // With AccountCode "42", both "5550100*11" and "5550100" produce
                        // "5550100*42". FromStream later splits this back into Fax and
                        // AccountCode.
                        faxNumber = tokens[0] + _FaxAccountCodeDelimiter + this.Recipient.AccountCode;
                    }
                    CStringSerializer.Serialize(faxNumber, dataStream);

                    CStringSerializer.Serialize(this.Options.PageHeader, dataStream);
                    // These three times and TimeSent are stored as time_t values, which FromStream
                    // reads back with ReadUInt32.
                    binaryWriter.Write(ConvertTime.To_time_t(this.Schedule.OffPeakBegin));
                    binaryWriter.Write(ConvertTime.To_time_t(this.Schedule.OffPeakEnd));
                    binaryWriter.Write(ConvertTime.To_time_t(this.Schedule.EarliestDelivery));
                    // Enum-typed settings are written as uint; FromStream casts them back without
                    // range checks.
                    binaryWriter.Write((uint)this.Schedule.Type);
                    binaryWriter.Write(_MaxWait);
                    binaryWriter.Write((uint)this.Options.Retries);
                    binaryWriter.Write((uint)this.Options.RetryDelay);
                    binaryWriter.Write((uint)this.Options.MaxTransmissionRate);
                    CStringSerializer.Serialize(this.Options.DeviceGroup, dataStream);
                    binaryWriter.Write((uint)this.CoverPage.Type);
                    CStringSerializer.Serialize(this.CoverPage.Name, dataStream);
                    CStringSerializer.Serialize(this.Recipient.Company, dataStream);
                    CStringSerializer.Serialize(this.Recipient.Name, dataStream);
                    CStringSerializer.Serialize(this.CoverPage.FromName, dataStream);
                    CStringSerializer.Serialize(this.CoverPage.FromFax, dataStream);
                    CStringSerializer.Serialize(this.CoverPage.FromPhone, dataStream);
                    CStringSerializer.Serialize(this.CoverPage.FromCompany, dataStream);
                    CStringSerializer.Serialize(this.CoverPage.Comments, dataStream);

                    // From here to _ActualBPS, the order matches FromStream's reads for version 3
                    // and later, apart from the older strings it skips. Any reordering here must
                    // be mirrored there.
                    binaryWriter.Write((uint)_FailureReason);
                    CStringSerializer.Serialize(_PrinterName, dataStream);
                    CStringSerializer.Serialize(_FromNumber, dataStream);
                    CStringSerializer.Serialize(_T30SubAddress, dataStream);
                    CStringSerializer.Serialize(_FaxDeviceName, dataStream);
                    binaryWriter.Write(_ReceptionLine);
                    binaryWriter.Write((uint)_PollType);
                    CStringSerializer.Serialize(_DocumentName, dataStream);
                    CStringSerializer.Serialize(_DocumentPassword, dataStream);
                    CStringSerializer.Serialize(_RemoteCSID, dataStream);
                    CStringSerializer.Serialize(this.Options.StationId, dataStream);
                    CStringSerializer.Serialize(_OwnerTransport, dataStream);
                    CStringSerializer.Serialize(_OriginatingTransport, dataStream);
                    binaryWriter.Write((uint)_FaxOperation);
                    binaryWriter.Write((uint)_EnvelopeStatus);
                    binaryWriter.Write(_ErrorIndex);
                    CStringSerializer.Serialize(_ErrorTransport, dataStream);
                    binaryWriter.Write(_Duration);
                    binaryWriter.Write(_ActualBPS);
                    CStringSerializer.Serialize(SenderId, dataStream);
                    // Booleans are written as a 4-byte int, 1 or 0. FromStream treats only 1 as
                    // true.
                    binaryWriter.Write(Notification.NotifyOnSuccess ? 1 : 0);
                    CStringSerializer.Serialize(Notification.NotifyEmail, dataStream);
                    binaryWriter.Write(Notification.NotifyOnFailure ? 1 : 0);
                    CStringSerializer.Serialize(Notification.FailureEmail, dataStream);
                    CStringSerializer.Serialize(this.Recipient.Phone, dataStream);
                    binaryWriter.Write((uint)_RetryStrategy);
                    binaryWriter.Write(Options.ResendCoverOnRetry ? 1 : 0);
                    // TimeSent is placed in the version 3 block; FromStream reads it only when the
                    // stream version is above 2.
                    binaryWriter.Write(ConvertTime.To_time_t(TimeSent));
                    CStringSerializer.Serialize(_UserError, dataStream);
                    CStringSerializer.Serialize(_DeviceError, dataStream);
                    CStringSerializer.Serialize(_FaxHistory, dataStream);

                    // Attribute names and values are written as two separate arrays. FromStream
                    // reads them back as two arrays and does not check that they have the same
                    // length.
                    StreamCStringArray.Write(binaryWriter, this._AttributeNames);
                    StreamCStringArray.Write(binaryWriter, this._AttributeValues);

                    //fax_api.cpp :: FaxEnvelope2W_fields
                    StreamCStringArray.Write(binaryWriter, this._LineGroupValues);
                    StreamCStringArray.Write(binaryWriter, this._DialStringValues);
                    // The intercom flag and target queue form the version 7 block; they are the
                    // last data the stream holds.
                    binaryWriter.Write(_IsIntercom ? 1 : 0);
                    CStringSerializer.Serialize(_ToQueue, dataStream);
                }
                catch (ObjectDisposedException)
                {
                    // Both handlers log and then rethrow with "throw;", which keeps the original
                    // exception and stack trace for the caller.
                    TraceTopics.UnifiedMessaging.error("Attempt to write to a closed stream");
                    throw;
                }
                catch (IOException)
                {
                    TraceTopics.UnifiedMessaging.error("Unknown IO write error");
                    throw;
                }
            }
        }

        /// <summary>
        /// Deserialize a data stream into a FaxEnvelope object.
        /// </summary>
        /// <param name="dataStream">The source stream.</param>
        /// <returns>New instance of FaxEnvelope.</returns>
        public static FaxEnvelope FromStream(Stream dataStream)
        {
            using (ScopeTrace scope = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(dataStream, "dataStream");

                    // Starts from a default envelope so that every field not covered by an older
                    // version keeps its default value.
                    FaxEnvelope rValue = new FaxEnvelope();

                    // This reader and CStringSerializer share the stream's position. The reads
                    // must therefore follow Serialize's write order exactly, reading from wherever
                    // the stream currently stands.
                    BinaryReader binaryReader = new BinaryReader(dataStream);
                    // The read version replaces the default 7, and Clone keeps it; Serialize
                    // always writes the current version.
                    rValue._Version = binaryReader.ReadInt32();

                    //handle fax account code
                    String faxNumberStr = CStringSerializer.FromStream(dataStream);
                    char[] delim = { _FaxAccountCodeDelimiter };
                    // With a limit of 3, "5550100*42*x" gives ["5550100", "42", "x"]; the third
                    // token is dropped. "5550100" with no delimiter gives one token and an empty
                    // account code.
                    string[] tokens = faxNumberStr.Split(delim, 3);
                    string faxNumberOnly = tokens[0];
                    string accountCode = string.Empty;
                    if (tokens.Length >= 2)
                    {
                        accountCode = tokens[1];
                    }

                    // The fax number is stored without the account code, so a later Serialize call
                    // rebuilds the combined "number*code" string.
                    rValue.Recipient.Fax = faxNumberOnly;
                    rValue.Recipient.AccountCode = accountCode;
                    rValue.Options.PageHeader = CStringSerializer.FromStream(dataStream);
                    // These times are read as unsigned 32-bit time_t values and converted with
                    // ConvertTime.ToDateTime.
                    rValue.Schedule.OffPeakBegin = ConvertTime.ToDateTime(binaryReader.ReadUInt32());
                    rValue.Schedule.OffPeakEnd = ConvertTime.ToDateTime(binaryReader.ReadUInt32());
                    rValue.Schedule.EarliestDelivery = ConvertTime.ToDateTime(binaryReader.ReadUInt32());
                    rValue.Schedule.Type = (FaxDeliveryType)binaryReader.ReadUInt32();
                    rValue._MaxWait = binaryReader.ReadUInt32();
                    rValue.Options.Retries = (int)binaryReader.ReadUInt32();
                    rValue.Options.RetryDelay = (int)binaryReader.ReadUInt32();
                    // Only version 1 streams carry SenderId at this position. Later versions store
                    // it in the notification block after _ActualBPS.
                    if (rValue._Version == 1)
                    {
                        rValue.SenderId = CStringSerializer.FromStream(dataStream);
                    }
                    rValue.Options.MaxTransmissionRate = (int)binaryReader.ReadUInt32();
                    rValue.Options.DeviceGroup = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.Type = (int)binaryReader.ReadUInt32();
                    rValue.CoverPage.Name = CStringSerializer.FromStream(dataStream);
                    rValue.Recipient.Company = CStringSerializer.FromStream(dataStream);
                    rValue.Recipient.Name = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.FromName = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.FromFax = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.FromPhone = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.FromCompany = CStringSerializer.FromStream(dataStream);
                    rValue.CoverPage.Comments = CStringSerializer.FromStream(dataStream);
                    rValue._FailureReason = (CallFailureType)binaryReader.ReadUInt32();
                    // Versions 1 and 2 hold an extra string after the failure reason. It is read
                    // only to advance the stream, and its value is dropped.
                    if (rValue._Version < 3)
                    {
                        // The value is discarded, but the read must happen, or every later field
                        // would be read from the wrong offset.
                        CStringSerializer.FromStream(dataStream);       //sent device
                    }
                    rValue._PrinterName = CStringSerializer.FromStream(dataStream);
                    rValue._FromNumber = CStringSerializer.FromStream(dataStream);
                    // Version 1 alone has two more strings here and two after the T30 sub-address;
                    // they are read and dropped to keep the stream aligned.
                    if (rValue._Version == 1)
                    {
                        CStringSerializer.FromStream(dataStream);       //from name
                        CStringSerializer.FromStream(dataStream);       //chosen device
                    }
                    rValue._T30SubAddress = CStringSerializer.FromStream(dataStream);
                    if (rValue._Version == 1)
                    {
                        CStringSerializer.FromStream(dataStream);       //chosen device stat
                        CStringSerializer.FromStream(dataStream);       //page headder
                    }
                    // A second string that exists only before version 3 is skipped here, just
                    // before the device name.
                    if (rValue._Version < 3)
                    {
                        CStringSerializer.FromStream(dataStream);       //recipient id
                    }
                    rValue._FaxDeviceName = CStringSerializer.FromStream(dataStream);
                    rValue._ReceptionLine = binaryReader.ReadUInt32();
                    rValue._PollType = (DocumentPollType)binaryReader.ReadUInt32();
                    rValue._DocumentName = CStringSerializer.FromStream(dataStream);
                    rValue._DocumentPassword = CStringSerializer.FromStream(dataStream);
                    rValue._RemoteCSID = CStringSerializer.FromStream(dataStream);
                    rValue.Options.StationId = CStringSerializer.FromStream(dataStream);
                    rValue._OwnerTransport = CStringSerializer.FromStream(dataStream);
                    rValue._OriginatingTransport = CStringSerializer.FromStream(dataStream);
                    rValue._FaxOperation = (FaxOperationType)binaryReader.ReadUInt32();
                    rValue._EnvelopeStatus = (EnvelopeStatusType)binaryReader.ReadUInt32();
                    rValue._ErrorIndex = binaryReader.ReadUInt32();
                    rValue._ErrorTransport = CStringSerializer.FromStream(dataStream);
                    rValue._Duration = binaryReader.ReadUInt32();
                    rValue._ActualBPS = binaryReader.ReadUInt32();
                    // These defaults apply to version 1 streams: notifications are turned on, and
                    // both addresses use the SenderId read earlier. For later versions the block
                    // below replaces them.
                    rValue.Notification.NotifyOnSuccess = true;
                    rValue.Notification.NotifyEmail = rValue.SenderId;
                    rValue.Notification.NotifyOnFailure = true;
                    rValue.Notification.FailureEmail = rValue.SenderId;
                    // For a version 2 stream, this block is read, while the version 3 block below
                    // is skipped. Phone then stays empty, RetryStrategy stays All,
                    // ResendCoverOnRetry stays true and TimeSent stays the current local time.
                    if (rValue._Version > 1)
                    {
                        rValue.SenderId = CStringSerializer.FromStream(dataStream);
                        rValue.Notification.NotifyOnSuccess = ((binaryReader.ReadInt32() == 1) ? true : false);
                        rValue.Notification.NotifyEmail = CStringSerializer.FromStream(dataStream);
                        rValue.Notification.NotifyOnFailure = ((binaryReader.ReadInt32() == 1) ? true : false);
                        rValue.Notification.FailureEmail = CStringSerializer.FromStream(dataStream);
                    }
                    rValue.Recipient.Phone = String.Empty;
                    rValue._RetryStrategy = RetryStrategyType.All;
                    rValue.Options.ResendCoverOnRetry = true;
                    // When the stream has no stored send time (versions 1 and 2), the time of
                    // deserialisation is used.
                    rValue.TimeSent = DateTime.Now;
                    rValue._UserError = String.Empty;
                    rValue._DeviceError = String.Empty;
                    // The remaining blocks are read in increasing version order, and each one is
                    // appended after the previous, matching the order Serialize writes. A version
                    // above 7 is read like 7, and any bytes after the intercom block are left
                    // unread.
                    if (rValue._Version > 2)
                    {
                        rValue.Recipient.Phone = CStringSerializer.FromStream(dataStream);
                        rValue._RetryStrategy = (RetryStrategyType)binaryReader.ReadUInt32();
                        rValue.Options.ResendCoverOnRetry = ((binaryReader.ReadInt32() == 1) ? true : false);
                        rValue.TimeSent = ConvertTime.ToDateTime(binaryReader.ReadUInt32());
                        rValue._UserError = CStringSerializer.FromStream(dataStream);
                        rValue._DeviceError = CStringSerializer.FromStream(dataStream);
                    }
                    rValue._FaxHistory = String.Empty;
                    // The fax history string was added in version 4.
                    if (rValue._Version > 3)
                    {
                        rValue._FaxHistory = CStringSerializer.FromStream(dataStream);
                    }

                    // The attribute arrays were added in version 5. For older streams they stay as
                    // the empty arrays from the field initialisers.
                    if (rValue._Version > 4)
                    {
                        rValue._AttributeNames = StreamCStringArray.Read(binaryReader);
                        rValue._AttributeValues = StreamCStringArray.Read(binaryReader);
                    }

                    if (rValue._Version > 5)
                    {
                        rValue._LineGroupValues = StreamCStringArray.Read(binaryReader);
                        rValue._DialStringValues = StreamCStringArray.Read(binaryReader);
                    }

                    // The version 7 block holds the intercom flag, where only 1 means true,
                    // followed by the target queue.
                    if (rValue._Version > 6)
                    {
                        rValue._IsIntercom = (binaryReader.ReadInt32() == 1) ? true : false;
                        rValue._ToQueue = CStringSerializer.FromStream(dataStream);
                    }

                    // The version field now holds the stream's version rather than 7, so Version
                    // reports the layout that was read.
                    return rValue;
                }
                catch (EndOfStreamException eose)
                {
                    // EndOfStreamException derives from IOException, so this handler must come
                    // before the IOException one. A truncated stream is logged as a format error
                    // and rethrown.
                    TraceTopics.UnifiedMessaging.exception(eose, "Read beyond end of stream, incorrect envelope format.");
                    throw;
                }
                catch (IOException ioe)
                {
                    TraceTopics.UnifiedMessaging.exception(ioe, "Unknown IO read error.");
                    throw;
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }                
            }
        }

        /// <summary>
        /// Constructor that copies the specified FaxEnvelope.
        /// </summary>
        /// <param name="envelope">Fax envelope to be copied.</param>
        protected FaxEnvelope(FaxEnvelope envelope)
        {
            // A null source throws before any field is copied.
            Guard.ArgumentNotNull(envelope, "envelope");

            // Keeps the source's version rather than resetting it to 7, so a clone reports the
            // same Version as its original.
            this._Version = envelope.Version;

            // Each settings object is cloned, so changes made through the copy's properties do not
            // reach the original.
            this.CoverPage = (FaxCoverPageTemplate)envelope.CoverPage.Clone();
            this.Schedule = (FaxDeliverySchedule)envelope.Schedule.Clone();
            this.Recipient = (FaxAddressee)envelope.Recipient.Clone();
            this.Options = (FaxTransmitOptions)envelope.Options.Clone();
            this.Notification = (FaxDeliveryNotification)envelope.Notification.Clone();
            this.TimeSent = envelope.TimeSent;
            this._RetryStrategy = envelope._RetryStrategy;
            this.SenderId = envelope.SenderId;
            this._FailureReason = envelope._FailureReason;
            // String fields are assigned by reference, which is enough because strings cannot be
            // changed.
            this._PrinterName = envelope._PrinterName;
            this._FromNumber = envelope._FromNumber;
            this._T30SubAddress = envelope._T30SubAddress;
            this._MaxWait = envelope._MaxWait;
            this._FaxDeviceName = envelope._FaxDeviceName;
            this._ReceptionLine = envelope._ReceptionLine;
            this._PollType = envelope._PollType;
            this._DocumentName = envelope._DocumentName;
            this._DocumentPassword = envelope._DocumentPassword;
            this._RemoteCSID = envelope._RemoteCSID;
            this._OwnerTransport = envelope._OwnerTransport;
            this._OriginatingTransport = envelope._OriginatingTransport;
            this._FaxOperation = envelope._FaxOperation;
            this._EnvelopeStatus = envelope._EnvelopeStatus;
            this._ErrorIndex = envelope._ErrorIndex;
            this._ErrorTransport = envelope._ErrorTransport;
            this._Duration = envelope._Duration;
            this._ActualBPS = envelope._ActualBPS;
            this._UserError = envelope._UserError;
            this._DeviceError = envelope._DeviceError;
            this._FaxHistory = envelope._FaxHistory;
            // Each array is copied into a new array of the same length. Replacing an element in
            // one envelope's array therefore leaves the other's unchanged.
            this._AttributeNames = new string[envelope._AttributeNames.Length];
            Array.Copy(envelope._AttributeNames, 0, this._AttributeNames, 0, envelope._AttributeNames.Length);
            this._AttributeValues = new string[envelope._AttributeValues.Length];
            Array.Copy(envelope._AttributeValues, 0, this._AttributeValues, 0, envelope._AttributeValues.Length);
            this._LineGroupValues = new string[envelope._LineGroupValues.Length];
            Array.Copy(envelope._LineGroupValues, 0, this._LineGroupValues, 0, envelope._LineGroupValues.Length);
            this._DialStringValues = new string[envelope._DialStringValues.Length];
            Array.Copy(envelope._DialStringValues, 0, this._DialStringValues, 0, envelope._DialStringValues.Length);
            this._IsIntercom = envelope._IsIntercom;
            this._ToQueue = envelope._ToQueue;
        }

        #region ICloneable members

        /// <summary>
        /// Clone this FaxEnvelope.
        /// </summary>
        /// <returns>A cloned copy of this FaxEnvelope.</returns>
        public object Clone()
        {
            // Goes through the protected copy constructor, so the clone gets copies of the
            // settings objects and arrays.
            return new FaxEnvelope(this);
        }
        #endregion
    }
    #endregion
}
