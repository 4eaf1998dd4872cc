namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.Collections.Generic;

	using PELMEDEX.IceLib.Internal;
	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Defines a set of core parameters which are used by <see cref="PELMEDEX.IceLib.Interactions.GenericInteraction"/> objects.
	/// </summary>
	/// <remarks>Passing any value not by IceLib will result in an ArgumentException</remarks>
	public class GenericInteractionParameters
	{
		/// <summary>
		/// Constructor for GenericInteraction params.
		/// </summary>
		/// <param name="targetQueueId">The queue that the interaction should be addressed to.</param>
		/// <param name="initialState">The set of allowed states are: Alerting, Connected, Parked, Held, External Disconnect, Internal Disconnect, Offering, System, Proceeding, Messaging</param>
		public GenericInteractionParameters(QueueId targetQueueId, InteractionState initialState)
		{
			// Every property gets a default before validation runs, so an exception thrown below
			// never leaves a field unset.
			TargetQueueId = null;
			InitialState = InteractionState.Connected;
			InteractionDirection = InteractionDirection.Incoming;
			LocalLocation = string.Empty;
			RemotePartyType = InteractionPartyType.External;
			AdditionalAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			RemoteId = string.Empty;
			RemoteName = string.Empty;

			// The trace scope wraps both the validation and the assignments, so the trace note and
			// any failure trace carry the target queue name.
			using (TraceContext.ScopedQueueName.create(targetQueueId))
			{
				TraceTopics.Interactions.note("initialState={}", initialState);
				// A failure is traced and then rethrown unchanged, so callers still get the
				// original ArgumentNullException or ArgumentException.
				try
				{
					Guard.ArgumentNotNull(targetQueueId, "targetQueueId");
					if (!ValidateInitialState(initialState))
					{
						throw new ArgumentException("initialState can be one of Alerting, Connected, Held, Parked, Internal Disconnect, External Disconnect, Offering, System, Proceeding or Messaging", "initialState");
					}
					// The assignments come only after both checks pass, so a rejected argument
					// never replaces the defaults set above.
					TargetQueueId = targetQueueId;
					InitialState = initialState;
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// This is the single list of allowed starting states, and both constructors use it. A
		/// state added here is accepted by both constructors at once.
		/// </summary>
		static bool ValidateInitialState(InteractionState initialState)
		{
			switch (initialState)
			{
				case InteractionState.Alerting:
				case InteractionState.Connected:
				case InteractionState.Held:
				case InteractionState.Parked:
				case InteractionState.InternalDisconnect:
				case InteractionState.ExternalDisconnect:
				case InteractionState.Messaging:
				case InteractionState.Offering:
				case InteractionState.System:
				case InteractionState.Proceeding:
					// Valid
					return true;

				// Every InteractionState not listed above is rejected, including any member added
				// to the enum later.
				default:
					return false;
			}
		}

		/// <summary>
		/// Only an Internal local party is accepted. The constructor and the LocalPartyType setter
		/// both enforce this rule.
		/// </summary>
		static bool ValidateLocalPartyType(InteractionPartyType partyType)
		{
			return (partyType == InteractionPartyType.Internal);
		}

		/// <summary>
		/// This constructor is used by Clone. Unlike the public constructor, it does not null-check
		/// targetQueueId or additionalAttributes and does not trace.
		/// </summary>
		internal GenericInteractionParameters(QueueId targetQueueId, InteractionState initialState,
											InteractionDirection direction,
											InteractionPartyType localPartyType,
											string localLocation,
											InteractionPartyType remotePartyType,
											string remoteId,
											string remoteName,
											IDictionary<string, string> additionalAttributes)
		{
			TargetQueueId = null;
			InitialState = InteractionState.Connected;
			InteractionDirection = InteractionDirection.Incoming;
			LocalLocation = string.Empty;
			RemotePartyType = InteractionPartyType.External;
			AdditionalAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			RemoteId = string.Empty;
			RemoteName = string.Empty;

			// The local party type is checked first, so when both arguments are bad the caller
			// sees the localPartyType error.
			if (!ValidateLocalPartyType(localPartyType))
			{
				throw new ArgumentException("local party type has to be internal when creating objects through IceLib", "localPartyType");
			}

			if (!ValidateInitialState(initialState))
			{
				throw new ArgumentException("initialState can be one of Alerting, Connected, Held, Parked, Internal Disconnect, External Disconnect, Offering, System, Proceeding or Messaging", "initialState");
			}

			TargetQueueId = targetQueueId;
			InitialState = initialState;
			InteractionDirection = direction;
			_LocalPartyType = localPartyType;
			// These go through the property setters, so a null localLocation, remoteId or
			// remoteName throws ArgumentNullException.
			LocalLocation = localLocation;
			RemotePartyType = remotePartyType;
			RemoteId = remoteId;
			RemoteName = remoteName;
			// Entries are copied into the case-insensitive dictionary. Two keys that differ only
			// in case make Add throw ArgumentException.
			foreach (KeyValuePair<string, string> pair in additionalAttributes)
			{
				AdditionalAttributes.Add(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// A new dictionary is built for the clone, so later changes to AdditionalAttributes on
		/// either object do not affect the other.
		/// </summary>
		internal GenericInteractionParameters Clone()
		{
			return new GenericInteractionParameters(TargetQueueId, InitialState, InteractionDirection, _LocalPartyType, LocalLocation, RemotePartyType, RemoteId, RemoteName, AdditionalAttributes);
		}

		#region Attributes

		private string _LocalLocation;
		/// <summary>
		/// Gets or sets the local location.
		/// </summary>
		/// <value>
		/// The address (usually corresponds to phone numbers associated to the user) of the local party. Example: 525 410. This must be a legal string or an exception is raised. This value can never be overridden on the server side.
		///</value>
		///<remarks>PELMEDEX.IceLib uses pelmedexInteractionAttributeName.LOCAL_ADDRESS</remarks>
		///<exception cref="System.ArgumentNullException"><paramref name="value"/> is null.</exception>
		public string LocalLocation
		{
			get
			{
				return _LocalLocation;
			}
			set
			{
				Guard.ArgumentNotNull(value, "value");

				_LocalLocation = value;
			}
		}

		/// <summary>
		/// This field is internal so Clone and ToString can read it directly, without going through
		/// the checked setter.
		/// </summary>
		internal InteractionPartyType _LocalPartyType = InteractionPartyType.Internal;
		/// <summary>
		/// Gets or sets the local party type.
		/// </summary>
		/// <value>
		/// The party type of the local party. Must be Internal.
		/// </value>
		///<remarks>PELMEDEX.IceLib uses pelmedexInteractionAttributeName.LOCAL_TYPE</remarks>
		public InteractionPartyType LocalPartyType
		{
			get
			{
				return _LocalPartyType;
			}
			set
			{
				try
				{
					// Only Internal passes this check, so the setter effectively allows Internal
					// and nothing else.
					if (!ValidateLocalPartyType(value))
					{
						throw new ArgumentException(Localization.LoadStringWithThreadCulture("INVALID_LOCAL_PARTY_TYPE"), "value");
					}
					_LocalPartyType = value;
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex);
					throw;
				}
			}
		}

		private string _RemoteId;
		/// <summary>
		/// Gets or sets the remote id.
		/// </summary>
		/// <value>
		/// The id (usually the user id) of the remote party. Examples: On an internal call, it would be the user id of the remote party. On an external call, it would be the native address of the remote party. This value can never be overridden on the server side.
		/// </value>
		///<remarks>PELMEDEX.IceLib uses pelmedexInteractionAttributeName.REMOTE_ID</remarks>
		///<exception cref="System.ArgumentNullException"><paramref name="value"/> is null.</exception>
		public string RemoteId
		{
			get
			{
				return _RemoteId;
			}
			set
			{
				Guard.ArgumentNotNull(value, "value");

				_RemoteId = value;
			}
		}

		private string _RemoteName;
		/// <summary>
		/// Gets or sets the name of the remote party.
		/// </summary>
		/// <value>
		/// The name of the remote party. Example: on an internal call, it would be the display name of the remote party.This must be a legal string or an exception is raised.
		/// </value>
		///<remarks>PELMEDEX.IceLib uses pelmedexInteractionAttributeName.REMOTE_NAME</remarks>
		///<exception cref="System.ArgumentNullException"><paramref name="value"/> is null.</exception>
		public string RemoteName
		{
			get
			{
				return _RemoteName;
			}
			set
			{
				Guard.ArgumentNotNull(value, "value");

				_RemoteName = value;
			}
		}

		/// <summary>
		/// Gets the target queue id.
		/// </summary>
		/// <value>
		/// <see cref="QueueId"/> The target queue of the new interaction's.
		/// </value>
		public QueueId TargetQueueId { get; internal set; }

		/// <summary>
		/// Gets the initial state.
		/// </summary>
		/// <value>The initial state.</value>
		public InteractionState InitialState { get; internal set; }

		/// <summary>
		/// Gets or sets the interaction direction.
		/// </summary>
		/// <value>
		/// <see cref=" PELMEDEX.IceLib.Interactions.InteractionDirection"/> The direction of the new interaction.  Incoming value represents a call going toward the monitored station or ACD queue, while outgoing represents a call going away from the monitored station or ACD queue.
		/// </value>
		public InteractionDirection InteractionDirection { get; set; }

		/// <summary>
		/// Gets or sets the remote type of the party.
		/// </summary>
		/// <value>
		/// The type of the remote party. Examples: internal, external
		/// </value>
		public InteractionPartyType RemotePartyType { get; set; }

		/// <summary>
		/// Gets the set of additional attributes required to create the new interaction.
		/// </summary>
		/// <value>
		/// See PELMEDEX.IceLib.Interactions Schema Reference for a complete list.
		/// </value>
		public IDictionary<string, string> AdditionalAttributes { get; internal set; }
		#endregion

		/// <summary>
		/// Returns a string that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A string that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Only the attribute keys are written here, not their values.
			return String.Format("TargetQueueId={0}, InitialState={1}, Direction={2}, localPartyType={3}, localLocation={4}, remotePartyType={5}, remoteName={6}, remoteId={7}, {8}",
				TargetQueueId, InitialState, InteractionDirection,
				_LocalPartyType, LocalLocation,
				RemotePartyType, RemoteName, RemoteId,
				StreamHelpers.TraceCollection("additional attributes=", AdditionalAttributes.Keys, ", "));
		}
		/// <summary>
		/// Returns a string that represents the current <see cref="System.Object"/> with sensitive attributes redacted.
		/// </summary>
		/// <returns>
		/// A string that represents the current <see cref="System.Object"/> with sensitive attributes redacted.
		/// </returns>
		internal string ToTraceValue(SensitiveAttributeDataContext sensitiveAttributeDataContext)
		{
			// The local location, remote name and remote id are passed through the sensitive-data
			// context before tracing, and the additional attributes go through AttributeKey's
			// trace formatting.
			return String.Format("TargetQueueId={0}, InitialState={1}, Direction={2}, localPartyType={3}, localLocation={4}, remotePartyType={5}, remoteName={6}, remoteId={7}, {8}",
				TargetQueueId, InitialState, InteractionDirection,
				_LocalPartyType, sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(InteractionAttributeName.LocalAddress, LocalLocation),
				RemotePartyType, sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(InteractionAttributeName.RemoteName, RemoteName), sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(InteractionAttributeName.RemoteId, RemoteId),
				AttributeKey.ToTraceValues(sensitiveAttributeDataContext, "additional attributes=[", "]", AdditionalAttributes, ", "));
		}
	}
}
