/*
 * Holds request, response and event messages that write their fields to a NotifierWriter and read
 * them back from a NotifierReader in the same order. Every class calls its base SendTo or ReadFrom
 * first and then handles its own payload, except CustomMessageHeader, which is written inline
 * inside WatchCustomNotificationRequest. On the read side, ReadFrom passes to a typed
 * ReadFromAfterRequest, ReadFromAfterResponse or ReadFromAfterEvent method. The response versions
 * stop before the payload when Error.IsInError is set. Most property setters also set an
 * _InternalUseOnlyHasSet flag, and SendTo passes that flag to AssertFieldSetBeforeWriting before
 * it writes the value.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Internal.Messages
{
	#region SetProfileInfo
	#region SetProfileInfoResponse
	/// <summary>
	/// Reply for id 74. Beyond what the base Response class writes and reads, it has no fields of
	/// its own.
	/// </summary>
	internal class SetProfileInfoResponse : Response
	{
		#region Properties

		/// <summary>
		/// Returns a constant, so every instance reports id 74 whatever its state. Requests and
		/// responses in this file return the same id in pairs.
		/// </summary>
		public override Int32 ThinBridgeMessageId
		{
			get { return 74; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Returns false only when base.SendTo does. Otherwise it returns true and writes nothing
		/// more. Any payload added later must be written after the base check so that it follows
		/// the base header on the wire.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		/// <summary>
		/// The value returned by base.ReadFrom is not used. The caller always gets this instance
		/// back, through the typed ReadFromAfterResponse.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Returns the concrete type, so code that already holds a SetProfileInfoResponse can read
		/// the rest of the message without a cast.
		/// </summary>
		internal SetProfileInfoResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// A response in error stops reading here so that no payload fields are read past the
			// error block. This type has no payload, so both branches return the same object.
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion

	#region DeleteProfileInfo
	#region DeleteProfileInfoRequest
	/// <summary>
	/// Asks the server to delete saved profile settings. Shares id 75 with
	/// DeleteProfileInfoResponse, which is how a reply is paired with its request.
	/// </summary>
	internal class DeleteProfileInfoRequest : Request
	{
		/// <summary>
		/// Starts as an empty list, so a new request sends a count of zero and no entries. Because
		/// the count is taken from this field, ProfilePaths must not be null when SendTo runs.
		/// </summary>
		protected List<String> _ProfilePaths = new List<String>();
		/// <summary>
		/// Has no has-set flag, so SendTo never checks it. The getter returns the live list, so
		/// callers can add paths to it directly instead of assigning a new list.
		/// </summary>
		public List<String> ProfilePaths
		{
			get { return _ProfilePaths; }
			set { _ProfilePaths = value; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 75; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// The wire form is an Int32 count followed by that many strings. An empty list sends a
			// count of zero and no entries. The reader depends on the count arriving first, so the
			// two must stay in this order.
			writer.Write(_ProfilePaths.Count);
			// For example, paths ["a", "b"] are written as the Int32 2, then "a", then "b".
			for (int i = 0; i < _ProfilePaths.Count; i++)
			{
				string profilePath = _ProfilePaths[i];
				writer.Write(profilePath);
			}
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		/// <summary>
		/// Builds a new list rather than appending to the existing ProfilePaths, so decoding
		/// replaces any paths that were set earlier.
		/// </summary>
		internal DeleteProfileInfoRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// The count is read before any string. A count of zero or less skips the loop and
			// leaves an empty list, and no error is raised.
			int profilePathsCount = reader.ReadInt32();
			List<String> profilePathsList = new List<String>();
			for (int i = 0; i < profilePathsCount; i++)
			{
				String profilePathsEntry;
				profilePathsEntry = reader.ReadString();
				profilePathsList.Add(profilePathsEntry);
			}
			// The new list replaces the old reference only after every entry has been read. If a
			// read fails partway through, ProfilePaths keeps its previous value.
			ProfilePaths = profilePathsList;

			return this;
		}

	}
	#endregion
	#region DeleteProfileInfoResponse
	/// <summary>
	/// Reply for id 75. Like the other payload-free responses, it only forwards to its base class.
	/// </summary>
	internal class DeleteProfileInfoResponse : Response
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 75; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Returns this on both branches. The error check marks where payload reads would go if
		/// fields were added, and they would have to come after it.
		/// </summary>
		internal DeleteProfileInfoResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion

	#region StartApplicationTracking
	#region StartApplicationTrackingRequest
	/// <summary>
	/// Starts app usage tracking (message 840). RequestedFeatureLicense must be set before sending;
	/// AdditionalInformation may be empty.
	/// </summary>
	internal class StartApplicationTrackingRequest : Request
	{
		/// <summary>
		/// Starts as an empty dictionary, so an unassigned AdditionalInformation is sent as a count
		/// of zero. AdditionalInformation has no has-set flag and no AssertFieldSetBeforeWriting
		/// check.
		/// </summary>
		protected Dictionary<string, string> _AdditionalInformation = new Dictionary<string, string>();

		protected String _RequestedFeatureLicense;
		/// <summary>
		/// Becomes true on any assignment through RequestedFeatureLicense, including the one made
		/// by ReadFromAfterRequest. A decoded request therefore passes the set-check if it is sent
		/// again.
		/// </summary>
		protected bool _InternalUseOnlyHasSetRequestedFeatureLicense;
		public String RequestedFeatureLicense
		{
			get { return _RequestedFeatureLicense; }
			set { _RequestedFeatureLicense = value; _InternalUseOnlyHasSetRequestedFeatureLicense = true; }
		}

		/// <summary>
		/// Replacing the dictionary swaps the reference. Decoding always installs a new dictionary
		/// rather than merging into the existing one.
		/// </summary>
		public Dictionary<string, string> AdditionalInformation
		{
			get { return _AdditionalInformation; }
			set { _AdditionalInformation = value; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 840; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// Throws or asserts through the base class if the setter was never called, even when
			// the value would be null. Setting the property explicitly to null still passes this
			// check.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestedFeatureLicense, "RequestedFeatureLicense");
			// The license string comes right after the base header and before the dictionary.
			// ReadFromAfterRequest reads it first for the same reason.
			writer.Write(RequestedFeatureLicense);
			// Dictionary layout is an Int32 count followed by key then value for each pair. The
			// order in which pairs appear follows the dictionary's enumeration order, which the
			// receiver must not rely on.
			writer.Write(AdditionalInformation.Count);
			// For example, {"k": "v"} is written as the Int32 1, then "k", then "v". A dictionary
			// with two pairs writes 2 followed by four strings.
			foreach(var pair in AdditionalInformation)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		internal StartApplicationTrackingRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// Assigned through the property, so the has-set flag is set as a side effect of
			// decoding.
			RequestedFeatureLicense = reader.ReadString();
			// A count of zero or less leaves the loop unentered and yields an empty dictionary.
			var _AdditionalInformation__count = reader.ReadInt32();
			var _AdditionalInformation__dict = new Dictionary<string, string>();
			for(int i = 0; i < _AdditionalInformation__count; i++)
			{
				string key;
				string value;

				key = reader.ReadString();
				value = reader.ReadString();
				// Uses the indexer rather than Add, so a duplicate key on the wire keeps the last
				// value instead of throwing.
				_AdditionalInformation__dict[key] = value;
			}
			AdditionalInformation = _AdditionalInformation__dict;

			return this;
		}
	}
	#endregion
	#region StartApplicationTrackingResponse
	/// <summary>
	/// Reply for id 840. It has no payload of its own.
	/// </summary>
	internal class StartApplicationTrackingResponse : Response
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 840; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Both branches return this. Nothing follows the error check because the response defines
		/// no fields.
		/// </summary>
		internal StartApplicationTrackingResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion

	#region StopApplicationTracking
	#region StopApplicationTrackingRequest
	/// <summary>
	/// Stops app usage tracking (message 841). Sends only the base header.
	/// </summary>
	internal class StopApplicationTrackingRequest : Request
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 841; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Writes nothing beyond the base header.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		/// <summary>
		/// Reads no bytes, so after ReadFrom the stream is wherever base.ReadFrom left it.
		/// </summary>
		internal StopApplicationTrackingRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			return this;
		}

	}
	#endregion
	#region StopApplicationTrackingResponse
	/// <summary>
	/// Reply for id 841. It has no payload of its own.
	/// </summary>
	internal class StopApplicationTrackingResponse : Response
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 841; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Returns this whether or not the error flag is set, because there are no fields to skip.
		/// </summary>
		internal StopApplicationTrackingResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion

	#region ReportInteractiveUpdateClientStatus
	#region ReportInteractiveUpdateClientStatusRequest
	/// <summary>
	/// Reports update-client status (message 846). The field order in SendTo and
	/// ReadFromAfterRequest must match exactly: two strings, the status as an Int32, four Int32
	/// version parts, then a string.
	/// </summary>
	internal class ReportInteractiveUpdateClientStatusRequest : Request
	{
		/// <summary>
		/// Each value field is paired with a has-set flag, and the matching property setter sets
		/// that flag. SendTo checks every flag except the one for ClientStatus.
		/// </summary>
		protected String _MachineId;
		protected bool _InternalUseOnlyHasSetMachineId;
		protected String _MachineName;
		protected bool _InternalUseOnlyHasSetMachineName;
		/// <summary>
		/// _InternalUseOnlyHasSetClientStatus is set by the setter, but SendTo never passes it to
		/// AssertFieldSetBeforeWriting.
		/// </summary>
		protected InternalInteractiveUpdateClientStatus _ClientStatus;
		protected bool _InternalUseOnlyHasSetClientStatus;
		protected Int32 _ClientServiceMajorVersion;
		protected bool _InternalUseOnlyHasSetClientServiceMajorVersion;
		protected Int32 _ClientServiceMinorVersion;
		protected bool _InternalUseOnlyHasSetClientServiceMinorVersion;
		protected Int32 _ClientServiceRevisionNumber;
		protected bool _InternalUseOnlyHasSetClientServiceRevisionNumber;
		protected Int32 _ClientServiceBuildNumber;
		protected bool _InternalUseOnlyHasSetClientServiceBuildNumber;
		protected String _AdditionalInformation;
		protected bool _InternalUseOnlyHasSetAdditionalInformation;
		public String MachineId
		{
			get { return _MachineId; }
			set { _MachineId = value; _InternalUseOnlyHasSetMachineId = true; }
		}

		public String MachineName
		{
			get { return _MachineName; }
			set { _MachineName = value; _InternalUseOnlyHasSetMachineName = true; }
		}

		public InternalInteractiveUpdateClientStatus ClientStatus
		{
			get { return _ClientStatus; }
			set { _ClientStatus = value; _InternalUseOnlyHasSetClientStatus = true; }
		}

		public Int32 ClientServiceMajorVersion
		{
			get { return _ClientServiceMajorVersion; }
			set { _ClientServiceMajorVersion = value; _InternalUseOnlyHasSetClientServiceMajorVersion = true; }
		}

		public Int32 ClientServiceMinorVersion
		{
			get { return _ClientServiceMinorVersion; }
			set { _ClientServiceMinorVersion = value; _InternalUseOnlyHasSetClientServiceMinorVersion = true; }
		}

		public Int32 ClientServiceRevisionNumber
		{
			get { return _ClientServiceRevisionNumber; }
			set { _ClientServiceRevisionNumber = value; _InternalUseOnlyHasSetClientServiceRevisionNumber = true; }
		}

		public Int32 ClientServiceBuildNumber
		{
			get { return _ClientServiceBuildNumber; }
			set { _ClientServiceBuildNumber = value; _InternalUseOnlyHasSetClientServiceBuildNumber = true; }
		}

		public String AdditionalInformation
		{
			get { return _AdditionalInformation; }
			set { _AdditionalInformation = value; _InternalUseOnlyHasSetAdditionalInformation = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 846; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMachineId, "MachineId");
			writer.Write(MachineId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMachineName, "MachineName");
			writer.Write(MachineName);
			// ClientStatus is sent without a set-check, so an unset value goes out as the enum's
			// default of 0. The enum is cast to int, so numbering its members differently changes
			// the wire value.
			writer.Write((int)ClientStatus);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientServiceMajorVersion, "ClientServiceMajorVersion");
			writer.Write(ClientServiceMajorVersion);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientServiceMinorVersion, "ClientServiceMinorVersion");
			writer.Write(ClientServiceMinorVersion);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientServiceRevisionNumber, "ClientServiceRevisionNumber");
			writer.Write(ClientServiceRevisionNumber);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientServiceBuildNumber, "ClientServiceBuildNumber");
			writer.Write(ClientServiceBuildNumber);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAdditionalInformation, "AdditionalInformation");
			writer.Write(AdditionalInformation);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		internal ReportInteractiveUpdateClientStatusRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// Assigning through the properties sets every has-set flag as it reads, so a decoded
			// request can be sent again without failing the checks in SendTo.
			MachineId = reader.ReadString();
			MachineName = reader.ReadString();
			// Any Int32 is accepted here. A value with no named member still produces an enum
			// value and does not throw.
			ClientStatus = (InternalInteractiveUpdateClientStatus)reader.ReadInt32();
			// These must be read in the same major, minor, revision, build order that SendTo
			// writes. Swapping two of them would silently exchange the values, because all four
			// are plain Int32 values.
			ClientServiceMajorVersion = reader.ReadInt32();
			ClientServiceMinorVersion = reader.ReadInt32();
			ClientServiceRevisionNumber = reader.ReadInt32();
			ClientServiceBuildNumber = reader.ReadInt32();
			AdditionalInformation = reader.ReadString();

			return this;
		}
	}
	#endregion
	#region ReportInteractiveUpdateClientStatusResponse
	/// <summary>
	/// Reply for id 846. It has no payload of its own.
	/// </summary>
	internal class ReportInteractiveUpdateClientStatusResponse : Response
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 846; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Both branches return this. The response carries no fields after the error block.
		/// </summary>
		internal ReportInteractiveUpdateClientStatusResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion

	#region GetReportingProxyUri
	#region GetReportingProxyUriRequest
	/// <summary>
	/// Request for id 854. It sends only the base header. The reply, GetReportingProxyUriResponse,
	/// carries the URI.
	/// </summary>
	internal class GetReportingProxyUriRequest : Request
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 854; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		/// <summary>
		/// Reads no bytes after the base header.
		/// </summary>
		internal GetReportingProxyUriRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			return this;
		}

	}
	#endregion
	#region GetReportingProxyUriResponse
	/// <summary>
	/// Reply to message 854. BaseUri is present only when the response is not in error.
	/// </summary>
	internal class GetReportingProxyUriResponse : Response
	{
		/// <summary>
		/// Stays null until it is assigned or read from the stream, and the has-set flag stays
		/// false until then.
		/// </summary>
		protected String _BaseUri;
		protected bool _InternalUseOnlyHasSetBaseUri;
		public String BaseUri
		{
			get { return _BaseUri; }
			set { _BaseUri = value; _InternalUseOnlyHasSetBaseUri = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 854; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// SendTo requires BaseUri to have been assigned before it writes it. It does not look at
		/// Error, while ReadFromAfterResponse reads BaseUri only when the error flag is clear.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetBaseUri, "BaseUri");
			writer.Write(BaseUri);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// BaseUri is left unset, and reads as null, whenever the error flag is raised.
		/// </summary>
		internal GetReportingProxyUriResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			BaseUri = reader.ReadString();

			return this;
		}

	}
	#endregion
	#endregion

	#region CreateZenreFenSamlAuthData
	#region CreateZenreFenSamlAuthDataRequest
	/// <summary>
	/// Requests cloud single-sign-on data (message 857). SamlType is sent without a set-check, so
	/// it defaults to the enum's 0 member.
	/// </summary>
	internal class CreateZenreFenSamlAuthDataRequest : Request
	{
		/// <summary>
		/// Value and has-set flag pairs for the two request fields. The flag for SamlType is set by
		/// its setter but not checked in SendTo.
		/// </summary>
		protected InternalZenreFenSamlType _SamlType;
		protected bool _InternalUseOnlyHasSetSamlType;
		protected String _ServiceName;
		protected bool _InternalUseOnlyHasSetServiceName;
		public InternalZenreFenSamlType SamlType
		{
			get { return _SamlType; }
			set { _SamlType = value; _InternalUseOnlyHasSetSamlType = true; }
		}

		public String ServiceName
		{
			get { return _ServiceName; }
			set { _ServiceName = value; _InternalUseOnlyHasSetServiceName = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 857; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// SamlType is written as an Int32 before ServiceName. ReadFromAfterRequest reads the
			// Int32 first and casts it back.
			writer.Write((int)SamlType);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServiceName, "ServiceName");
			writer.Write(ServiceName);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		internal CreateZenreFenSamlAuthDataRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// Any Int32 is accepted and cast to InternalZenreFenSamlType without range checking. A
			// value with no named member still produces an enum value and does not throw.
			SamlType = (InternalZenreFenSamlType)reader.ReadInt32();
			ServiceName = reader.ReadString();

			return this;
		}

	}
	#endregion
	#region CreateZenreFenSamlAuthDataResponse
	/// <summary>
	/// Reply to message 857. It carries five strings in a fixed order that SendTo and
	/// ReadFromAfterResponse must both keep.
	/// </summary>
	internal class CreateZenreFenSamlAuthDataResponse : Response
	{
		/// <summary>
		/// Five value and has-set flag pairs. SendTo checks every flag before writing its string.
		/// </summary>
		protected String _SamlData;
		protected bool _InternalUseOnlyHasSetSamlData;
		protected String _OrgName;
		protected bool _InternalUseOnlyHasSetOrgName;
		protected String _ClientId;
		protected bool _InternalUseOnlyHasSetClientId;
		protected String _ClientSecret;
		protected bool _InternalUseOnlyHasSetClientSecret;
		protected String _BaseUri;
		protected bool _InternalUseOnlyHasSetBaseUri;
		public String SamlData
		{
			get { return _SamlData; }
			set { _SamlData = value; _InternalUseOnlyHasSetSamlData = true; }
		}

		public String OrgName
		{
			get { return _OrgName; }
			set { _OrgName = value; _InternalUseOnlyHasSetOrgName = true; }
		}

		public String ClientId
		{
			get { return _ClientId; }
			set { _ClientId = value; _InternalUseOnlyHasSetClientId = true; }
		}

		public String ClientSecret
		{
			get { return _ClientSecret; }
			set { _ClientSecret = value; _InternalUseOnlyHasSetClientSecret = true; }
		}

		public String BaseUri
		{
			get { return _BaseUri; }
			set { _BaseUri = value; _InternalUseOnlyHasSetBaseUri = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 857; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Every field is checked and then written in the order SamlData, OrgName, ClientId,
		/// ClientSecret, BaseUri. If any one of them was never assigned,
		/// AssertFieldSetBeforeWriting is called with a false flag for it.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSamlData, "SamlData");
			writer.Write(SamlData);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetOrgName, "OrgName");
			writer.Write(OrgName);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientId, "ClientId");
			writer.Write(ClientId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClientSecret, "ClientSecret");
			writer.Write(ClientSecret);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetBaseUri, "BaseUri");
			writer.Write(BaseUri);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		internal CreateZenreFenSamlAuthDataResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// On error, none of the five strings are read, so every property stays null.
			if (Error.IsInError)
				return this;

			// The reads follow the same five-field order as SendTo. Because every field is a
			// string, reordering the reads would not fail; it would silently put values in the
			// wrong properties.
			SamlData = reader.ReadString();
			OrgName = reader.ReadString();
			ClientId = reader.ReadString();
			ClientSecret = reader.ReadString();
			BaseUri = reader.ReadString();

			return this;
		}

	}
	#endregion
	#endregion

	#region SelrebexCloudSyncErrorInformation
	#region SelrebexCloudSyncErrorInformationRequest
	/// <summary>
	/// Fetches sync error details for ObjectName (message 873). ErrorInformationType has no
	/// set-check and is sent as an Int32.
	/// </summary>
	internal class SelrebexCloudSyncErrorInformationRequest : Request
	{
		/// <summary>
		/// Value and has-set flag pairs. Only the ObjectName flag is checked in SendTo.
		/// </summary>
		protected InternalErrorInformationType _ErrorInformationType;
		protected bool _InternalUseOnlyHasSetErrorInformationType;
		protected String _ObjectName;
		protected bool _InternalUseOnlyHasSetObjectName;
		public InternalErrorInformationType ErrorInformationType
		{
			get { return _ErrorInformationType; }
			set { _ErrorInformationType = value; _InternalUseOnlyHasSetErrorInformationType = true; }
		}

		public String ObjectName
		{
			get { return _ObjectName; }
			set { _ObjectName = value; _InternalUseOnlyHasSetObjectName = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 873; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// The enum goes out as an Int32 ahead of ObjectName. Its numeric value, not its name,
			// is what is written.
			writer.Write((int)ErrorInformationType);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectName, "ObjectName");
			writer.Write(ObjectName);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		internal SelrebexCloudSyncErrorInformationRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// Cast without validation, in the same way as the other enum fields in this file. The
			// order of the two reads mirrors SendTo.
			ErrorInformationType = (InternalErrorInformationType)reader.ReadInt32();
			ObjectName = reader.ReadString();

			return this;
		}

	}
	#endregion
	#region SelrebexCloudSyncErrorInformationResponse
	/// <summary>
	/// Reply for id 873. It carries one string, and only when the error flag is clear.
	/// </summary>
	internal class SelrebexCloudSyncErrorInformationResponse : Response
	{
		protected String _SyncErrorInformation;
		protected bool _InternalUseOnlyHasSetSyncErrorInformation;
		public String SyncErrorInformation
		{
			get { return _SyncErrorInformation; }
			set { _SyncErrorInformation = value; _InternalUseOnlyHasSetSyncErrorInformation = true; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 873; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// SyncErrorInformation must have been assigned before sending, even when the response
			// is an error.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSyncErrorInformation, "SyncErrorInformation");
			writer.Write(SyncErrorInformation);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// If the error flag is set, SyncErrorInformation is not read and stays null.
		/// </summary>
		internal SelrebexCloudSyncErrorInformationResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			SyncErrorInformation = reader.ReadString();

			return this;
		}
	}
	#endregion
	#endregion

	#region SensitiveDataContextChanged
	#region SensitiveDataContextChangedEvent
	/// <summary>
	/// Event 762 sent by the server. It carries a suppression flag followed by a count-prefixed
	/// list of attribute names.
	/// </summary>
	internal class SensitiveDataContextChangedEvent : Event
	{
		/// <summary>
		/// Starts empty, so an event with no attributes is sent as a count of zero.
		/// SensitiveAttributes has no has-set flag.
		/// </summary>
		protected List<String> _SensitiveAttributes = new List<String>();

		protected bool _ShouldSuppressSensitiveDataTracing;
		protected bool _InternalUseOnlyHasSetShouldSuppressSensitiveDataTracing;
		public bool ShouldSuppressSensitiveDataTracing
		{
			get { return _ShouldSuppressSensitiveDataTracing; }
			set { _ShouldSuppressSensitiveDataTracing = value; _InternalUseOnlyHasSetShouldSuppressSensitiveDataTracing = true; }
		}

		public List<String> SensitiveAttributes
		{
			get { return _SensitiveAttributes; }
			set { _SensitiveAttributes = value; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 762; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// For example, a suppression flag of true and attributes ["x"] are written as the Boolean
		/// true, the Int32 1, then "x".
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetShouldSuppressSensitiveDataTracing, "ShouldSuppressSensitiveDataTracing");
			writer.Write(ShouldSuppressSensitiveDataTracing);
			writer.Write(_SensitiveAttributes.Count);
			for (int i = 0; i < _SensitiveAttributes.Count; i++)
			{
				string sensitiveAttributesEntry = _SensitiveAttributes[i];
				writer.Write(sensitiveAttributesEntry);
			}
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterEvent(session, reader);
		}
		#endregion

		/// <summary>
		/// Events have no error block, so the payload is read right after the base header.
		/// </summary>
		internal SensitiveDataContextChangedEvent ReadFromAfterEvent(Session session, NotifierReader reader)
		{
			// The Boolean is read before the count, matching the order in SendTo. Reading the
			// count first would misread the following bytes.
			ShouldSuppressSensitiveDataTracing = reader.ReadBoolean();
			int sensitiveAttributesCount = reader.ReadInt32();
			List<String> sensitiveAttributesList = new List<String>();
			for (int i = 0; i < sensitiveAttributesCount; i++)
			{
				String sensitiveAttributesEntry;
				sensitiveAttributesEntry = reader.ReadString();
				sensitiveAttributesList.Add(sensitiveAttributesEntry);
			}
			// Replaces the list reference only after all entries have been read, so the old list
			// is never modified.
			SensitiveAttributes = sensitiveAttributesList;

			return this;
		}

	}
	#endregion

	#region CustomMessageHeader
	/// <summary>
	/// A header embedded inside WatchCustomNotificationRequest. It has no message id and does not
	/// call base SendTo or ReadFrom, so it writes only these four fields.
	/// </summary>
	internal class CustomMessageHeader : Message
	{
		/// <summary>
		/// ObjectType starts as "Custom" and has no set-check, so it is always written even when
		/// the caller never assigns it.
		/// </summary>
		private const String DefaultValueForObjectType = "Custom";
		/// <summary>
		/// The default applies only to headers built in code. ReadFrom overwrites it with whatever
		/// string the stream holds.
		/// </summary>
		protected String _ObjectType = DefaultValueForObjectType;
		/// <summary>
		/// MessageType is a plain int, not an enum, so any value is written and read unchanged.
		/// </summary>
		protected int _MessageType;
		protected bool _InternalUseOnlyHasSetMessageType;
		protected String _ObjectId;
		protected bool _InternalUseOnlyHasSetObjectId;
		protected String _EventId;
		protected bool _InternalUseOnlyHasSetEventId;
		public int MessageType
		{
			get { return _MessageType; }
			set { _MessageType = value; _InternalUseOnlyHasSetMessageType = true; }
		}

		public String ObjectType
		{
			get { return _ObjectType; }
			set { _ObjectType = value; }
		}

		public String ObjectId
		{
			get { return _ObjectId; }
			set { _ObjectId = value; _InternalUseOnlyHasSetObjectId = true; }
		}

		public String EventId
		{
			get { return _EventId; }
			set { _EventId = value; _InternalUseOnlyHasSetEventId = true; }
		}

		#region Base class overrides

		/// <summary>
		/// For a header where only MessageType 5, ObjectId "o" and EventId "e" are set, SendTo
		/// writes 5, "Custom", "o" and "e", with no id or length prefix.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// Fields go out in the order MessageType, ObjectType, ObjectId, EventId. ReadFrom
			// reads them in the same order.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageType, "MessageType");
			writer.Write(MessageType);
			writer.Write(ObjectType);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectId, "ObjectId");
			writer.Write(ObjectId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventId, "EventId");
			writer.Write(EventId);
			return true;

		}

		/// <summary>
		/// Assigns through the setters, so every has-set flag is set after a read. The header can
		/// be sent again without failing the checks.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			MessageType = reader.ReadInt32();
			ObjectType = reader.ReadString();
			ObjectId = reader.ReadString();
			EventId = reader.ReadString();
			return this;

		}
		#endregion
	}
	#endregion
	#region WatchCustomNotificationRequest
	/// <summary>
	/// Starts or stops watching custom notifications (message 16). ShouldStopWatching is written
	/// before the list of headers.
	/// </summary>
	internal class WatchCustomNotificationRequest : Request
	{
		/// <summary>
		/// Starts empty, so a request with no headers sends only the flag and a count of zero.
		/// </summary>
		protected List<CustomMessageHeader> _WatchedHeaders = new List<CustomMessageHeader>();

		protected bool _ShouldStopWatching;
		protected bool _InternalUseOnlyHasSetShouldStopWatching;
		public bool ShouldStopWatching
		{
			get { return _ShouldStopWatching; }
			set { _ShouldStopWatching = value; _InternalUseOnlyHasSetShouldStopWatching = true; }
		}

		public List<CustomMessageHeader> WatchedHeaders
		{
			get { return _WatchedHeaders; }
			set { _WatchedHeaders = value; }
		}

		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 16; }
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// The wire layout is the base header, a Boolean, an Int32 count, and then each header's
		/// four fields with no separator. A reader must use the count to know where the list ends.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetShouldStopWatching, "ShouldStopWatching");
			writer.Write(ShouldStopWatching);
			// Each header is written inline after the count. Its return value is ignored, since
			// CustomMessageHeader.SendTo only ever returns true.
			writer.Write(_WatchedHeaders.Count);
			for (int i = 0; i < _WatchedHeaders.Count; i++)
			{
				CustomMessageHeader watchedHeadersEntry = _WatchedHeaders[i];
				// Each header writes directly to the shared writer, so the headers appear on the
				// wire in list order.
				watchedHeadersEntry.SendTo(session, writer);
			}

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}
		#endregion

		internal WatchCustomNotificationRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// The Boolean precedes the count, matching SendTo. A count of zero or less produces an
			// empty list.
			ShouldStopWatching = reader.ReadBoolean();
			int watchedHeadersCount = reader.ReadInt32();
			List<CustomMessageHeader> watchedHeadersList = new List<CustomMessageHeader>();
			for (int i = 0; i < watchedHeadersCount; i++)
			{
				// A fresh header is made for each entry because every one reads its own four
				// fields from the stream.
				var sind = new CustomMessageHeader();
				sind.ReadFrom(session, reader);
				watchedHeadersList.Add(sind);
			}
			// Replaces the header list reference after all entries have been read, so no partly
			// filled list is ever assigned.
			WatchedHeaders = watchedHeadersList;

			return this;
		}

	}
	#endregion
	#region WatchCustomNotificationResponse
	/// <summary>
	/// Reply for id 16. It has no payload of its own.
	/// </summary>
	internal class WatchCustomNotificationResponse : Response
	{
		#region Properties

		public override Int32 ThinBridgeMessageId
		{
			get { return 16; }
		}

		#endregion

		#region Base class overrides

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}
		#endregion

		/// <summary>
		/// Both branches return this. The error check only marks where payload reads would have to
		/// start.
		/// </summary>
		internal WatchCustomNotificationResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			return this;
		}

	}
	#endregion
	#endregion
}
