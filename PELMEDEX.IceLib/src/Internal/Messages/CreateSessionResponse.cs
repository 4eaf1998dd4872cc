/*
 * Carries the server's reply to a session-creation request and moves it to and from the ThinBridge
 * stream as message id 1. Each property setter stores its value and raises a matching has-set
 * flag; SendTo passes these flags to its assertions for required fields and uses them to pick
 * which trailing optional fields to emit. Fields go out in one fixed order, with later groups
 * gated on the message version. ReadFromAfterResponse reads them back in that same order, taking
 * each later group only while unread bytes remain. When the base response reports an error, the
 * body is skipped and ReadErrorFrom parses the error as a CreateSessionError or one of its
 * subclasses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
    /// <summary>
    /// Represents a response to create a session.
    /// </summary>
    internal class CreateSessionResponse : Response
    {
        /// <summary>
        /// Gets or sets the session ID.
        /// </summary>
        public uint SessionId
        {
            get { return _SessionId; }
            set
            {
                _SessionId = value;
                this._InternalUseOnlyHasSetSessionId = true;
            }
        }
        /// <summary>
        /// Backing value for SessionId. Its flag becomes true on any assignment, including 0, and
        /// nothing in this class clears it, so SendTo can tell a deliberately assigned 0 from a
        /// field that was never set.
        /// </summary>
        protected uint _SessionId;
        protected bool _InternalUseOnlyHasSetSessionId;

        /// <summary>
        /// Gets or sets the server time.
        /// </summary><value>The server time.</value>
        public DateTime ServerTime
        {
            get { return _ServerTime; }
            set
            {
                _ServerTime = value;
                this._InternalUseOnlyHasSetServerTime = true;
            }
        }
        protected DateTime _ServerTime;
        protected bool _InternalUseOnlyHasSetServerTime;

        /// <summary>
        /// Gets or sets the session manager fully qualified domain name.
        /// </summary>
        public string SessionManagerFqdn
        {
            get { return _SessionManagerFqdn; }
            set
            {
                _SessionManagerFqdn = value;
                this._InternalUseOnlyHasSetSessionManagerFqdn = true;
            }
        }
        protected string _SessionManagerFqdn;
        protected bool _InternalUseOnlyHasSetSessionManagerFqdn;

        /// <summary>
        /// Gets or sets the interaction manager fully qualified domain name.
        /// </summary>
        public string ICServer
        {
            get { return _ICServer; }
            set
            {
                _ICServer = value;
                this._InternalUseOnlyHasSetICServer = true;
            }
        }
        protected string _ICServer;
        protected bool _InternalUseOnlyHasSetICServer;

        /// <summary>
        /// Gets or sets the vendor support data.
        /// </summary>
        public string VendorSupport
        {
            get { return _VendorSupport; }
            set
            {
                _VendorSupport = value;
                this._InternalUseOnlyHasSetVendorSupport = true;
            }
        }
        protected string _VendorSupport;
        protected bool _InternalUseOnlyHasSetVendorSupport;

        /// <summary>
        /// Station information.
        /// </summary>
        public StationInfo StationInfo
        {
            get { return _StationInfo; }
            set
            {
                _StationInfo = value;
                this._InternalUseOnlyHasSetStationInfo = true;
            }
        }
        /// <summary>
        /// Stays null until it is assigned or read. SendTo calls SendTo on this object, so a null
        /// value cannot be written.
        /// </summary>
        protected StationInfo _StationInfo;
        protected bool _InternalUseOnlyHasSetStationInfo;

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public string UserId
        {
            get { return _UserId; }
            set
            {
                _UserId = value;
                this._InternalUseOnlyHasSetUserId = true;
            }
        }
        protected string _UserId;
        protected bool _InternalUseOnlyHasSetUserId;

        /// <summary>
        /// The Session Manager's Version. Only available if created with 
        /// protocol version 2.1 or later.
        /// </summary>
        public string SessionManagerVersion
        {
            get { return _SessionManagerVersion; }
            set
            {
                _SessionManagerVersion = value;
                this._InternalUseOnlyHasSetSessionManagerVersion = true;
            }
        }
        protected string _SessionManagerVersion;
        protected bool _InternalUseOnlyHasSetSessionManagerVersion;

        /// <summary>
        /// Is DND Status Sync Available
        /// </summary>
        public bool DndStatusSyncAvailable
        {
            get { return _DndStatusSyncAvailable; }
            set
            {
                _DndStatusSyncAvailable = value;
                this._InternalUseOnlyHasSetDndStatusSyncAvailable = true;
            }
        }
        protected bool _DndStatusSyncAvailable;
        protected bool _InternalUseOnlyHasSetDndStatusSyncAvailable;

        /// <summary>
        /// The Customer's organization name. May be empty.
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                _CustomerName = value;
                this._InternalUseOnlyHasSetCustomerName = true;
            }
        }
        protected string _CustomerName;
        protected bool _InternalUseOnlyHasSetCustomerName;

        /// <summary>
        /// Indicates whether the Interaction Server is using an IceLib license.
        /// </summary>
        public bool ServerUsingIceLibLicense
        {
            get { return _ServerUsingIceLibLicense; }
            set
            {
                _ServerUsingIceLibLicense = value;
                this._InternalUseOnlyHasSetServerUsingIceLibLicense = true;
            }
        }
        protected bool _ServerUsingIceLibLicense;
        protected bool _InternalUseOnlyHasSetServerUsingIceLibLicense;

        /// <summary>
        /// The Interaction Center release version number.
        /// </summary>
        public string InteractionCenterReleaseVersion
        {
            get { return _InteractionCenterReleaseVersion; }
            set
            {
                _InteractionCenterReleaseVersion = value;
                this._InternalUseOnlyHasSetInteractionCenterReleaseVersion = true;
            }
        }
        protected string _InteractionCenterReleaseVersion;
        protected bool _InternalUseOnlyHasSetInteractionCenterReleaseVersion;

        /// <summary>
        /// The release version for the Session Manager.
        /// </summary>
        public string SessionManagerReleaseVersion
        {
            get { return _SessionManagerReleaseVersion; }
            set
            {
                _SessionManagerReleaseVersion = value;
                this._InternalUseOnlyHasSetSessionManagerReleaseVersion = true;
            }
        }
        protected string _SessionManagerReleaseVersion;
        protected bool _InternalUseOnlyHasSetSessionManagerReleaseVersion;

        /// <summary>
        /// NTLM response data.
        /// </summary>
        public string NtlmResponseData
        {
            get { return _NtlmResponseData; }
            set
            {
                _NtlmResponseData = value;
                this._InternalUseOnlyHasSetNtlmResponseData = true;
            }
        }
        protected string _NtlmResponseData;
        protected bool _InternalUseOnlyHasSetNtlmResponseData;

        /// <summary>
        /// Kerberos response data.
        /// </summary>
        public string KerberosResponseData
        {
            get { return _KerberosResponseData; }
            set
            {
                _KerberosResponseData = value;
                this._InternalUseOnlyHasSetKerberosResponseData = true;
            }
        }
        protected string _KerberosResponseData;
        protected bool _InternalUseOnlyHasSetKerberosResponseData;

        /// <summary>
        /// The effective station.  This may be of the form "User/foo (station)".
        /// </summary>
        public string EffectiveStation
        {
            get { return _EffectiveStation; }
            set
            {
                _EffectiveStation = value;
                this._InternalUseOnlyHasSetEffectiveStation = true;
            }
        }
        protected string _EffectiveStation;
        protected bool _InternalUseOnlyHasSetEffectiveStation;

        /// <summary>
        /// The user agreement.  The client must agree to this before trying to log in.
        /// </summary>
        public string UserAgreement
        {
            get { return _UserAgreement; }
            set
            {
                _UserAgreement = value;
                this._InternalUseOnlyHasSetUserAgreement = true;
            }
        }
        protected string _UserAgreement;
        protected bool _InternalUseOnlyHasSetUserAgreement;

        /// <summary>
        /// The named DisplayName of the user.
        /// </summary>
        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                this._InternalUseOnlyHasSetDisplayName = true;
            }
        }
        protected string _DisplayName;
        protected bool _InternalUseOnlyHasSetDisplayName;

        /// <summary>
        /// A media bitfield describing the media the token server supports.
        /// </summary>
        public int SupportedMedia
        {
            get { return _SupportedMedia; }
            set
            {
                _SupportedMedia = value;
                this._InternalUseOnlyHasSetSupportedMedia = true;
            }
        }
        protected int _SupportedMedia;
        protected bool _InternalUseOnlyHasSetSupportedMedia;

        /// <summary>
        /// A flag to indicate if the token server supports the new persistence model.
        /// </summary>
        public bool SMSupportsNewPersistenceModel
        {
            get { return _SMSupportsNewPersistenceModel; }
            set
            {
                _SMSupportsNewPersistenceModel = value;
                this._InternalUseOnlyHasSetSMSupportsNewPersistenceModel = true;
            }
        }
        protected bool _SMSupportsNewPersistenceModel;
        protected bool _InternalUseOnlyHasSetSMSupportsNewPersistenceModel;

        /// <summary>
        /// Features supported by the server and their corresponding supported versions.
        /// </summary>
        public List<SessionFeatureVersion> ServerFeatures
        {
            get { return _ServerFeatures; }
            set
            {
                _ServerFeatures = value;
                this._InternalUseOnlyHasSetServerFeatures = true;
            }
        }
        /// <summary>
        /// Starts as an empty list rather than null, so SendTo can read Count safely. Items added
        /// to this list without reassigning the property leave the flag false, but they are still
        /// written because SendTo also checks Count &gt; 0.
        /// </summary>
        protected List<SessionFeatureVersion> _ServerFeatures = new List<SessionFeatureVersion>();
        protected bool _InternalUseOnlyHasSetServerFeatures;

        /// <summary>
        /// Additional parameters sent from the server as a list of key/value pairs.
        /// </summary>
        public List<SessionAdditionalParameter> AdditionalParameters
        {
            get { return _AdditionalParameters; }
            set
            {
                _AdditionalParameters = value;
                this._InternalUseOnlyHasSetAdditionalParameters = true;
            }
        }
        /// <summary>
        /// Same rule as ServerFeatures: it starts empty, and it is written when either the flag is
        /// set or the list holds any items.
        /// </summary>
        protected List<SessionAdditionalParameter> _AdditionalParameters = new List<SessionAdditionalParameter>();
        protected bool _InternalUseOnlyHasSetAdditionalParameters;

        /// <summary>
        /// Writes the message to the Network stream.
        /// </summary>
        /// <param name="session">The session to use when writing this message.</param>
        /// <param name="writer">Stream to write the message to.</param>
        /// <returns>True if the message was successfully sent, False if not. An exception 
        /// will be thrown if the message cannot be sent.</returns>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // The base class writes the common response part first. If it returns false, none of
            // this class's fields are written and false is passed back to the caller.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSessionId, "SessionId");
			// The fields carry no tags, so the write order here must exactly match the read order
			// in ReadFromAfterResponse. SessionId is a uint, which pairs with ReadUInt32.
			writer.Write(SessionId);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerTime, "ServerTime");
			// Both sides call the same StreamDateTime helper with the same false argument, so the
			// encoding stays symmetric.
			StreamDateTime.Write(session, writer, ServerTime, false);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSessionManagerFqdn, "SessionManagerFqdn");
			writer.Write(SessionManagerFqdn);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetICServer, "ICServer");
			writer.Write(ICServer);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetVendorSupport, "VendorSupport");
			writer.Write(VendorSupport);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStationInfo, "StationInfo");
			// StationInfo writes itself inline at this point. The reader builds a new StationInfo
			// and calls its ReadFrom at the matching position.
			this.StationInfo.SendTo(session, writer);

			this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserId, "UserId");
			writer.Write(UserId);

			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(2, 4, 0, 0)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSessionManagerVersion, "SessionManagerVersion");
				writer.Write(SessionManagerVersion);
			}

			// These two fields travel as a pair. The reader takes both after a single
			// end-of-stream check, so the writer must never emit one without the other.
			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(3, 0, 0, 0)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDndStatusSyncAvailable, "DndStatusSyncAvailable");
				writer.Write(DndStatusSyncAvailable);
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCustomerName, "CustomerName");
				writer.Write(CustomerName);
			}

			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(3, 0, 0, 4)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerUsingIceLibLicense, "ServerUsingIceLibLicense");
				writer.Write(ServerUsingIceLibLicense);
			}

			// The 4.0 group opens with five required strings, which the reader also takes together
			// after one end-of-stream check. Optional fields follow, and each may be present or
			// absent.
			if ((!this.IsMessageVersionSet || this.MessageVersion >= new System.Version(4, 0, 0, 0)))
			{
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionCenterReleaseVersion, "InteractionCenterReleaseVersion");
				writer.Write(InteractionCenterReleaseVersion);
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSessionManagerReleaseVersion, "SessionManagerReleaseVersion");
				writer.Write(SessionManagerReleaseVersion);
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNtlmResponseData, "NtlmResponseData");
				writer.Write(NtlmResponseData);
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetKerberosResponseData, "KerberosResponseData");
				writer.Write(KerberosResponseData);
				this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEffectiveStation, "EffectiveStation");
				writer.Write(EffectiveStation);

				// Stays true only while every optional field so far has been written. The reader
				// finds optional fields by position alone, so a field cannot be sent after a
				// skipped one. Example: if UserAgreement is unset and DisplayName is set, the flag
				// is already false when DisplayName reaches AssertIsAllowedToSendOptionalField.
				bool currentLevelHasSetForWriting = true;

				if (this._InternalUseOnlyHasSetUserAgreement)
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "UserAgreement");
					writer.Write(UserAgreement);
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}

				if (this._InternalUseOnlyHasSetDisplayName)
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "DisplayName");
					writer.Write(DisplayName);
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}

				if (this._InternalUseOnlyHasSetSupportedMedia)
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "SupportedMedia");
					writer.Write(SupportedMedia);
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}

				if (this._InternalUseOnlyHasSetSMSupportsNewPersistenceModel)
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "SMSupportsNewPersistenceModel");
					writer.Write(SMSupportsNewPersistenceModel);
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}

				// Sent when the property was assigned or the list has items. An empty list that
				// was never assigned is omitted, and the omission counts as a gap for the
				// AdditionalParameters check below.
				if ((this._InternalUseOnlyHasSetServerFeatures || ServerFeatures.Count > 0))
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "ServerFeatures");
					// The Int32 count prefix pairs with the ReadInt32 that sizes the read loop.
					// Each element then serializes itself in list order.
					writer.Write(_ServerFeatures.Count);
					for (int _colIndex = 0; _colIndex < _ServerFeatures.Count; _colIndex++)
					{
						var serverFeature = _ServerFeatures[_colIndex];
						serverFeature.SendTo(session, writer);
					}
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}

				// Same presence rule as ServerFeatures. If ServerFeatures was omitted, a non-empty
				// AdditionalParameters list reaches the assertion with the flag false.
				if ((this._InternalUseOnlyHasSetAdditionalParameters || AdditionalParameters.Count > 0))
				{
					this.AssertIsAllowedToSendOptionalField(currentLevelHasSetForWriting, "AdditionalParameters");
					writer.Write(_AdditionalParameters.Count);
					for (int _colIndex = 0; _colIndex < _AdditionalParameters.Count; _colIndex++)
					{
						var additionalParameter = _AdditionalParameters[_colIndex];
						additionalParameter.SendTo(session, writer);
					}
				}
				else
				{
					currentLevelHasSetForWriting = false;
				}
			}
            return true;
        }

        public override int ThinBridgeMessageId
        {
            get { return 1; }
        }

        /// <summary>
        /// Reads the message from the network stream.
        /// </summary>
        /// <param name="session">The session to use when reading this message.</param>
        /// <param name="reader">Stream to read the message from.</param>
        /// <returns>The parsed message.</returns>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // The base class reads the common response part, including any error. This instance is
            // then completed and returned by ReadFromAfterResponse.
            base.ReadFrom(session, reader);

			return this.ReadFromAfterResponse(session, reader);
        }

		internal CreateSessionResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
            // When the response is in error, no body is read. Every field keeps its default value
            // and its has-set flag stays false.
            if (Error.IsInError)
            {
                return this;
            }
			// The required fields are read with no end-of-stream check. They are assigned through
			// the properties, which raises every has-set flag, so a parsed response can be sent
			// again and pass SendTo's field checks.
			SessionId = reader.ReadUInt32();

			ServerTime = StreamDateTime.Read(session, reader, false);

			SessionManagerFqdn = reader.ReadString();

			ICServer = reader.ReadString();

			VendorSupport = reader.ReadString();

			StationInfo = new StationInfo();
            StationInfo.ReadFrom(session, reader);

			UserId = reader.ReadString();

			// Each later group is read only while unread bytes remain. A shorter stream from a
			// lower message version therefore parses without error and leaves the missing fields
			// at their defaults. The reader never looks at MessageVersion.
			if (reader.BaseStream.Position != reader.BaseStream.Length)
			{
				SessionManagerVersion = reader.ReadString();
			}
				
			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				DndStatusSyncAvailable = reader.ReadBoolean();
				CustomerName = reader.ReadString();
			}

			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				ServerUsingIceLibLicense = reader.ReadBoolean();
			}

			if ((reader.BaseStream.Position != reader.BaseStream.Length))
			{
				InteractionCenterReleaseVersion = reader.ReadString();
				SessionManagerReleaseVersion = reader.ReadString();
				NtlmResponseData = reader.ReadString();
				KerberosResponseData = reader.ReadString();
				EffectiveStation = reader.ReadString();

				// Each optional field is checked separately. Because the writer only ever emits an
				// unbroken prefix of these fields, the stream can end after any one of them.
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					UserAgreement = reader.ReadString();
				}
		
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					DisplayName = reader.ReadString();
				}
		
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					SupportedMedia = reader.ReadInt32();
				}
		
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					SMSupportsNewPersistenceModel = reader.ReadBoolean();
				}
						
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					// Reads a count followed by that many elements, and the new list replaces the
					// initial empty one. A count of 0 or less runs the loop zero times, which
					// assigns an empty list and still marks the property as set.
					int _count = reader.ReadInt32();
					List<SessionFeatureVersion> _data = new List<SessionFeatureVersion>();
					for (int _colIndex = 0; _colIndex < _count; _colIndex++)
					{
						SessionFeatureVersion serverFeature = new SessionFeatureVersion();
						serverFeature.ReadFrom(session, reader);
						_data.Add(serverFeature);
					}
					ServerFeatures = _data;
				}
				if ((reader.BaseStream.Position != reader.BaseStream.Length))
				{
					int _count = reader.ReadInt32();
					List<SessionAdditionalParameter> _data = new List<SessionAdditionalParameter>();
					for (int _colIndex = 0; _colIndex < _count; _colIndex++)
					{
						SessionAdditionalParameter additionalParameter = new SessionAdditionalParameter();
						additionalParameter.ReadFrom(session, reader);
						_data.Add(additionalParameter);
					}
					AdditionalParameters = _data;
				}
			}
			return this;
		}

		/// <summary>
		/// Parses the error body by creating a CreateSessionError and calling its ReadFrom. That
		/// call can return a more specific subclass chosen by the error code, such as
		/// AuthContinueError or CreateSessionRefusedError. The returned object, not the one created
		/// here, becomes this response's error.
		/// </summary>
		protected override Error ReadErrorFrom(Session session, NotifierReader reader)
		{
			var error = new CreateSessionError();
                            return (error.ReadFrom(session, reader) as Error);
		}

		/// <summary>
		/// Hides the base Error with a typed view. The getter's "as" cast yields null when
		/// base.Error holds some other Error type, and the setter stores the value straight into
		/// base.Error.
		/// </summary>
		public new CreateSessionError Error { get { return base.Error as CreateSessionError; } set { base.Error = value; } }
	}
}
