/*
 * Exposes a user's rights and client options as read-only booleans, each getter reading one key of
 * UserRightsAttributes through the inherited GetAttributeAsBool. Every getter follows the same
 * steps. It opens a ContextAttributeTracer built from the session of the shared cache's
 * PeopleManager, reads the attribute inside a try, and logs any exception against _InstanceId
 * before rethrowing it. No state is declared here: the cache, the instance id and the attribute
 * values all come from the UserSettings base, so what a getter returns depends entirely on what
 * the base holds when it is read.
 */
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Adds only getters on top of UserSettings; there are no setters, fields or methods of its
	/// own, so changing a right means changing the underlying attribute, not this class.
	/// </summary>
	public class UserRightsSettings
		: UserSettings
	{
		#region Constructors

		/// <summary>
		/// Forwards peopleManager to the base unchanged and does nothing else; no argument checking
		/// happens here, so a null manager is handled, or not, only by the base constructor.
		/// </summary>
		public UserRightsSettings(PeopleManager peopleManager)
			: base(peopleManager)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reads the AllowAccessToProblemReporter key. The body below is repeated verbatim by every
		/// property in this class, so any change to tracing or error handling must be copied into
		/// each getter to keep them consistent.
		/// </summary>
		public bool AllowAccessToProblemReporter
		{
			get
			{
				// The session is fetched in the using header, outside the try, so a null
				// _UserSettingsCache or PeopleManager throws before the catch and that failure is
				// not logged with the instance id. The tracer is disposed on both the return path
				// and the rethrow path.
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						// How a stored value becomes true or false, including an absent or
						// non-boolean value, is decided by the inherited GetAttributeAsBool, not
						// here.
						return GetAttributeAsBool(UserRightsAttributes.AllowAccessToProblemReporter);
					}
					catch (System.Exception e)
					{
						// Fills the {} placeholder with this settings object's instance id, so a
						// traced failure can be tied to the UserSettings instance that raised it.
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						// A bare throw rethrows the original exception with its stack trace, so
						// callers see exactly what GetAttributeAsBool raised, only after it has
						// been logged.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads AllowIntercomChat; the property and key names match, as they do for most getters
		/// that are not about interactions.
		/// </summary>
		public bool AllowIntercomChat
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.AllowIntercomChat);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads AllowMiniMode, a client option exposed through the same rights cache rather than a
		/// separate settings object.
		/// </summary>
		public bool AllowMiniMode
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.AllowMiniMode);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowAssistanceButton. This key governs the button only; the right to request
		/// assistance is a separate key read by CanGetAssistance, and nothing here ties the two
		/// together.
		/// </summary>
		public bool CanShowAssistanceButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowAssistanceButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowCoachButton, independent of the CanCoachInteractions key behind CanCoach,
		/// so the button flag and the coaching right can disagree.
		/// </summary>
		public bool CanShowCoachButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowCoachButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowDisconnectButton; the disconnect right itself comes from
		/// CanDisconnectInteractions via CanDisconnectInteraction.
		/// </summary>
		public bool CanShowDisconnectButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowDisconnectButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowHoldButton; callers wanting both visibility and permission must check
		/// CanHoldInteraction as well, since no getter combines them.
		/// </summary>
		public bool CanShowHoldButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowHoldButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowJoinButton, a display flag separate from the CanJoinInteractions key.
		/// </summary>
		public bool CanShowJoinButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowJoinButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowMuteButton, separate from the CanMuteInteractions key read by
		/// CanMuteInteraction.
		/// </summary>
		public bool CanShowMuteButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowMuteButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowParkButton, separate from the CanParkInteractions key read by
		/// CanParkInteraction.
		/// </summary>
		public bool CanShowParkButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowParkButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowPauseButton, separate from the CanPauseInteractions key read by
		/// CanPauseInteraction.
		/// </summary>
		public bool CanShowPauseButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowPauseButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowPickupButton, separate from the CanPickupInteractions key read by
		/// CanPickupInteraction.
		/// </summary>
		public bool CanShowPickupButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowPickupButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowSecureInputButton; the right to start secure input is the separate
		/// CanInitiateSecureInput key.
		/// </summary>
		public bool CanShowSecureInputButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowSecureInputButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowTransferButton, separate from the CanTransferInteractions key read by
		/// CanTransferInteraction.
		/// </summary>
		public bool CanShowTransferButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowTransferButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowSecureRecordingPauseButton, the display flag paired with the
		/// CanSecureRecordingPauseInteractions key below.
		/// </summary>
		public bool CanShowSecureRecordingPauseButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowSecureRecordingPauseButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanSecureRecordingPauseInteractions; its value is not derived from the button flag
		/// above, so either can be true alone.
		/// </summary>
		public bool CanSecureRecordingPauseInteractions
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanSecureRecordingPauseInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowVoicemailButton, separate from the CanSendInteractionsToVoicemail key read
		/// by CanSendInteractionToVoicemail.
		/// </summary>
		public bool CanShowVoicemailButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowVoicemailButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanChangePhoneticSettings with the same trace, log and rethrow handling as every
		/// other getter.
		/// </summary>
		public bool CanChangePhoneticSettings
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanChangePhoneticSettings);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The property is CanCoach but the key read is CanCoachInteractions; code that searches
		/// for a key by the property name will not find it.
		/// </summary>
		public bool CanCoach
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCoachInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanDisconnectInteractions.
		/// </summary>
		public bool CanDisconnectInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanDisconnectInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The property is CanGetAssistance but the key read is CanRequestSupervisorAssistance; the
		/// name gives no hint of that key.
		/// </summary>
		public bool CanGetAssistance
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanRequestSupervisorAssistance);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanHavePrivateInteractions; here the property and key names match.
		/// </summary>
		public bool CanHavePrivateInteractions
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanHavePrivateInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanHoldInteractions.
		/// </summary>
		public bool CanHoldInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanHoldInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanInitiateSecureInput, the right paired with the CanShowSecureInputButton display
		/// flag.
		/// </summary>
		public bool CanInitiateSecureInput
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanInitiateSecureInput);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanInvokeTracker; access to tracker interactions is a separate key read by
		/// CanAccessTrackerInteractions.
		/// </summary>
		public bool CanInvokeTracker
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanInvokeTracker);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanJoinInteractions.
		/// </summary>
		public bool CanJoinInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanJoinInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanListenOnInteraction; unlike most interaction rights, the key is singular and
		/// matches the property name.
		/// </summary>
		public bool CanListenOnInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanListenOnInteraction);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}

		}

		/// <summary>
		/// Singular property name, plural key: this reads CanMuteInteractions.
		/// </summary>
		public bool CanMuteInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanMuteInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanParkInteractions.
		/// </summary>
		public bool CanParkInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanParkInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanPauseInteractions.
		/// </summary>
		public bool CanPauseInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanPauseInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanPickupInteractions.
		/// </summary>
		public bool CanPickupInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanPickupInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanRecordInteraction, whose key is singular and matches the property; recording
		/// snips are governed by CanSnipRecording.
		/// </summary>
		public bool CanRecordInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanRecordInteraction);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanSendInteractionsToVoicemail; the key has "Interactions" plural where the
		/// property has it singular.
		/// </summary>
		public bool CanSendInteractionToVoicemail
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanSendInteractionsToVoicemail);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Singular property name, plural key: this reads CanTransferInteractions.
		/// </summary>
		public bool CanTransferInteraction
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanTransferInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanShowRecordingSnipButton, the display flag paired with the CanSnipRecording key
		/// below.
		/// </summary>
		public bool CanShowRecordingSnipButton
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanShowRecordingSnipButton);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanSnipRecording, independent of the snip button flag above.
		/// </summary>
		public bool CanSnipRecording
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanSnipRecording);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ConfiguredForOutlookIntegration, a configuration flag kept in the same attribute
		/// set as the rights.
		/// </summary>
		public bool ConfiguredForOutlookIntegration
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ConfiguredForOutlookIntegration);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CloudWorkforceEngagementAdministrator, returned as a plain boolean like every
		/// other entry.
		/// </summary>
		public bool CloudWorkforceEngagementAdministrator
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CloudWorkforceEngagementAdministrator);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCustomizeClient through the same GetAttributeAsBool path.
		/// </summary>
		public bool CanCustomizeClient
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCustomizeClient);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads PersistentConnection; only the stored value is returned, and the connection itself
		/// is not touched here.
		/// </summary>
		public bool PersistentConnection
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.PersistentConnection);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ShowMonitorColumns.
		/// </summary>
		public bool ShowMonitorColumns
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ShowMonitorColumns);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessOwnConferences. It is not inferred from CanAccessAllConferences; each key
		/// is read on its own.
		/// </summary>
		public bool CanAccessOwnConferences
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessOwnConferences);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessAllConferences. A true value here does not make CanAccessOwnConferences
		/// return true.
		/// </summary>
		public bool CanAccessAllConferences
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessAllConferences);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessPersonalRules.
		/// </summary>
		public bool CanAccessPersonalRules
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessPersonalRules);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessResponseManagement.
		/// </summary>
		public bool CanAccessResponseManagement
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessResponseManagement);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessOrbitQueue.
		/// </summary>
		public bool CanAccessOrbitQueue
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessOrbitQueue);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessWorkgroupProfilesTab.
		/// </summary>
		public bool CanAccessWorkgroupProfilesTab
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessWorkgroupProfilesTab);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateConferenceCalls, separate from the conference access keys above.
		/// </summary>
		public bool CanCreateConferenceCalls
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateConferenceCalls);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateSpeedDials.
		/// </summary>
		public bool CanCreateSpeedDials
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateSpeedDials);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateStatusNotes.
		/// </summary>
		public bool CanCreateStatusNotes
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateStatusNotes);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ShowAgentPreferences.
		/// </summary>
		public bool ShowAgentPreferences
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ShowAgentPreferences);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ShowScheduleBidding.
		/// </summary>
		public bool ShowScheduleBidding
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ShowScheduleBidding);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ShowAgentRank; relative rank is the separate ShowAgentRelativeRank key.
		/// </summary>
		public bool ShowAgentRank
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ShowAgentRank);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads ShowAgentRelativeRank, not derived from ShowAgentRank.
		/// </summary>
		public bool ShowAgentRelativeRank
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.ShowAgentRelativeRank);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanSubmitTimeOff.
		/// </summary>
		public bool CanSubmitTimeOff
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanSubmitTimeOff);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateOptimizerSchedulingUnit; create and delete rights for scheduling units
		/// are separate keys.
		/// </summary>
		public bool CanCreateOptimizerSchedulingUnit
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateOptimizerSchedulingUnit);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanDeleteOptimizerSchedulingUnit, independent of the create right above.
		/// </summary>
		public bool CanDeleteOptimizerSchedulingUnit
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanDeleteOptimizerSchedulingUnit);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanViewOptimizerDayClassifications. The view, modify, create and delete keys that
		/// follow are each read on their own, and no getter makes one imply another.
		/// </summary>
		public bool CanViewOptimizerDayClassifications
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanViewOptimizerDayClassifications);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanModifyOptimizerDayClassifications; it can be true even when the view key is
		/// false, since nothing here checks view first.
		/// </summary>
		public bool CanModifyOptimizerDayClassifications
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanModifyOptimizerDayClassifications);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateOptimizerDayClassifications.
		/// </summary>
		public bool CanCreateOptimizerDayClassifications
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateOptimizerDayClassifications);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanDeleteOptimizerDayClassifications.
		/// </summary>
		public bool CanDeleteOptimizerDayClassifications
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanDeleteOptimizerDayClassifications);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanViewOptimizerStatusToActivityTypeMapping; the modify right is the next key and
		/// is not implied by it.
		/// </summary>
		public bool CanViewOptimizerStatusToActivityTypeMapping
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanViewOptimizerStatusToActivityTypeMapping);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanModifyOptimizerStatusToActivityTypeMapping.
		/// </summary>
		public bool CanModifyOptimizerStatusToActivityTypeMapping
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanModifyOptimizerStatusToActivityTypeMapping);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanViewOptimizerActivityCodes; the modify, delete and create activity-code keys
		/// are separate reads.
		/// </summary>
		public bool CanViewOptimizerActivityCodes
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanViewOptimizerActivityCodes);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanModifyOptimizerActivityCodes.
		/// </summary>
		public bool CanModifyOptimizerActivityCodes
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanModifyOptimizerActivityCodes);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanDeleteOptimizerActivityCodes.
		/// </summary>
		public bool CanDeleteOptimizerActivityCodes
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanDeleteOptimizerActivityCodes);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessOptimizerShiftTrading.
		/// </summary>
		public bool CanAccessOptimizerShiftTrading
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessOptimizerShiftTrading);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanCreateOptimizerActivityCodes, declared apart from the other activity-code
		/// getters but handled in the same way.
		/// </summary>
		public bool CanCreateOptimizerActivityCodes
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanCreateOptimizerActivityCodes);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads CanAccessTrackerInteractions, separate from the CanInvokeTracker key.
		/// </summary>
		public bool CanAccessTrackerInteractions
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.CanAccessTrackerInteractions);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads MinimizeClientToNotificationArea, a client option stored alongside the rights.
		/// </summary>
		public bool MinimizeClientToNotificationArea
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.MinimizeClientToNotificationArea);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Reads AllowForceUserLogout with the same tracing, logging and rethrow as every getter
		/// above.
		/// </summary>
		public bool AllowForceUserLogout
		{
			get
			{
				using (ContextAttributeTracer tracer = IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
				{
					try
					{
						return GetAttributeAsBool(UserRightsAttributes.AllowForceUserLogout);
					}
					catch (System.Exception e)
					{
						TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion
	}
}
