using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Provides access to attributes and actions on an interaction.
	/// </summary>
	public abstract partial class Interaction
	{
		#region private constants
		private const string _ConsultTransferSpeakerConsult = "consult";
		private const string _ConsultTransferSpeakerCaller = "caller";
		private const string _ConsultTransferSpeakerNone = "none";
		#endregion

		#region private members
		/// <summary>
		/// Each wrapper object gets its own instance id, which is logged with every exception. This
		/// lets several objects for one interaction be told apart in traces.
		/// </summary>
		internal InstanceId _InstanceId = new InstanceId();
		readonly InteractionCache _InteractionCache = null;
		private EventHandler<AttributesEventArgs> _AttributesChanged;
		private EventHandler _Deallocated;
		private EventHandler _LostRights;
		private EventHandler<InteractionEventArgs> _Morphed;
		private EventHandler<RecordingSnippetCreatedEventArgs> _RecordingSnippetCreated;
		private readonly AsyncTaskTracker<AsyncInteractionState> _AsyncTaskTracker = null;
		#endregion

		#region constructor
		/// <summary>
		/// Default constructor.
		/// </summary>
		internal Interaction()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="interactionsManager">The InteractionsManager connection to use with this interaction.</param>
		/// <param name="interactionId">The identifier for this interaction.</param>
		/// <param name="cache">The cache to use for this interaction.</param>
		internal Interaction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
		{
			// The guards throw before any field is set, so a failed construction never leaves a
			// half-built tracker or cache.
			Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
			Guard.ArgumentNotNull(interactionId, "interactionId");
			Guard.ArgumentNotNull(cache, "cache");

			// The interaction id is only null-checked. The id exposed later comes from this cache,
			// not from the argument.
			_InteractionCache = cache;
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionState>(interactionsManager.Session);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="interactionsManager">The InteractionsManager connection to use with this interaction.</param>
		/// <param name="interactionId">The identifier for this interaction.</param>
		protected Interaction(InteractionsManager interactionsManager, InteractionId interactionId)
		{
			Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
			Guard.ArgumentNotNull(interactionId, "interactionId");

			_AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionState>(interactionsManager.Session);
			// The cache is looked up from the manager by id, unlike the internal constructor,
			// which receives it directly.
			_InteractionCache = interactionsManager.GetInteractionCache(interactionId);
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the <see cref="PELMEDEX.IceLib.Interactions.InteractionsManager"/> instance that is associated with this interaction.
		/// </summary>
		public InteractionsManager InteractionsManager
		{
			get
			{
				// These scopes tag any trace written inside them with the session and interaction
				// ids, and they are disposed in reverse order. Building them reads the cache, so
				// an exception there happens before the try block and is not logged with the
				// instance id.
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return _InteractionCache.InteractionsManager;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="PELMEDEX.IceLib.Interactions.InteractionId"/> instance that is associated with this interaction.
		/// </summary>
		public InteractionId InteractionId
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return _InteractionCache.InteractionId;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="PELMEDEX.IceLib.Interactions.InteractionId"/> instance that is associated with this interaction.
		/// </summary>
		internal InteractionId InteractionIdForInternalUse
		{
			get
			{
				// This accessor sets up no trace context, unlike the public InteractionId
				// property.
				try
				{
					return _InteractionCache.InteractionId;
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal InteractionCache InteractionCache
		{
			get { return _InteractionCache; }
		}

		internal InstanceId InstanceId
		{
			get { return _InstanceId; }
		}

		#endregion properties

		#region methods
		/// <summary>
		/// A String representing this object.
		/// </summary>
		/// <returns>Returns a string representing this object.</returns>
		public override string ToString()
		{
			// This reads the cache directly without trace scopes, so ToString stays cheap and free
			// of logging.
			return _InteractionCache.InteractionId.ToString();
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets a value indicating whether this interaction is share based.
		/// </summary>
		/// <value><c>true</c> if this interaction is a shared interaction; otherwise, <c>false</c>.</value>
		public bool IsShared { get; internal set; }

		#endregion

		#region public events
		/// <summary>
		/// Occurs when any <see cref="PELMEDEX.IceLib.Interactions.AttributeKeyGroup.Watched"/> or 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKeyGroup.Subscribed"/> attributes have changed their values.
		/// </summary>
		public event EventHandler<AttributesEventArgs> AttributesChanged
		{
			// A synchronized accessor locks this instance, so concurrent subscribe and unsubscribe
			// calls cannot lose a handler. The same lock is also open to any outside code that
			// locks on the interaction.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_AttributesChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_AttributesChanged -= value;
			}
		}

		/// <summary>
		/// Occurs when this interaction has been Deallocated.
		/// </summary>
		public event EventHandler Deallocated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_Deallocated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_Deallocated -= value;
			}
		}

		/// <summary>
		/// Occurs when this interaction has had its rights stripped from it.
		/// </summary>
		public event EventHandler LostRights
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_LostRights += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_LostRights -= value;
			}
		}

		/// <summary>
		/// Occurs when this interaction has morphed into another interaction type.
		/// </summary>
		public event EventHandler<InteractionEventArgs> Morphed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_Morphed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_Morphed -= value;
			}
		}

		/// <summary>
		/// Occurs when a recording snippet has finished being recorded.
		/// </summary>
		public event EventHandler<RecordingSnippetCreatedEventArgs> RecordingSnippetCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_RecordingSnippetCreated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_RecordingSnippetCreated -= value;
			}
		}
		#endregion

		#region internal properties
		/// <summary>
		/// The tracker is built with the manager's session in both public-facing constructors. It
		/// is null only when the parameterless constructor is used.
		/// </summary>
		internal AsyncTaskTracker<AsyncInteractionState> AsyncTaskTracker
		{
			get { return _AsyncTaskTracker; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Gets a value indicating whether this instance <see cref="PELMEDEX.IceLib.Interactions.Interaction"/> 
		/// is connected. This property returns <c>true</c> when the <see cref="PELMEDEX.IceLib.Interactions.Interaction.State"/> 
		/// is <see cref="PELMEDEX.IceLib.Interactions.InteractionState.Connected"/>, 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionState.Messaging"/> or 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionState.System"/>.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// Only these three states count as connected. Held, disconnected and every
						// other state give false.
						switch (State)
						{
							case InteractionState.Connected:
							case InteractionState.Messaging:
							case InteractionState.System:
								return true;
						}
						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance <see cref="PELMEDEX.IceLib.Interactions.Interaction"/> 
		/// is disconnected. This property returns <c>true</c> when the <see cref="PELMEDEX.IceLib.Interactions.Interaction.State"/> 
		/// is either <see cref="PELMEDEX.IceLib.Interactions.InteractionState.InternalDisconnect"/> or 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionState.ExternalDisconnect"/>.
		/// </summary>
		public bool IsDisconnected
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// The state is read once so that both comparisons test the same value.
						InteractionState state = State;
						return state == InteractionState.InternalDisconnect || state == InteractionState.ExternalDisconnect;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}
        #endregion

        #region public attribute accessors

        #region Miscellaneous
        /// <summary>
        /// Gets the <see cref="PELMEDEX.IceLib.Interactions.InteractionCapabilities"/> mask for this 
        /// interaction.
        /// </summary>
        /// <value>The interaction capabilities of the interaction.</value>
        public InteractionCapabilities Capabilities
		{
			get
			{
				// The cached value None is treated as "not yet computed", so an interaction whose
				// real capabilities are None re-reads and re-converts the attribute on every call
				// instead of using the cache.
				if (_InteractionCache.EffectiveCapabilities == InteractionCapabilities.None)
				{
					// The result is stored on the interaction cache, not on this object, so every
					// reader holding the same cache sees the stored value.
					_InteractionCache.EffectiveCapabilities = ActualCapabilities;
				}

				return _InteractionCache.EffectiveCapabilities;
			}
		}

		internal InteractionCapabilities ActualCapabilities
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						string attributeString = GetWatchedStringAttributeImpl(AttributeKey.Capabilities);
						if (string.IsNullOrEmpty(attributeString))
						{
							return InteractionCapabilities.None;
						}
						// A non-numeric or out-of-range value makes Convert.ToInt64 throw a
						// FormatException or OverflowException, which is logged below and rethrown
						// to the caller.
						long caps = System.Convert.ToInt64(attributeString, CultureInfo.InvariantCulture);
						// The mapping from the raw bit mask depends on the session's feature
						// version settings, so the same wire value can yield different
						// capabilities on different servers.
						return ToInteractionCapability(caps, InteractionsManager.Session.FeatureVersionSettings);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Returns true if the interaction has any of the specified capabilities.
		/// </summary>
		/// <param name="interactionCapabilities">The capabilities to check for.</param>
		/// <returns><c>true</c> if any of the specified capabilities are present; otherwise, <c>false</c>.</returns>
		public Boolean IsValidCapability(InteractionCapabilities interactionCapabilities)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				try
				{
					// This is true if any one requested flag is present, not all of them. Passing
					// None always gives false, because None has no bits to overlap.
					return ((Capabilities & interactionCapabilities) != 0);
				}
				catch (Exception ex)
				{
					TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the identifier of the conference with which this interaction is associated.
		/// </summary>
		/// <value>The identifier of the conference with which this interaction is associated.</value>
		public ConferenceId ConferenceId
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						string attributeString = GetWatchedStringAttributeImpl(AttributeKey.ConferenceId);
						if (string.IsNullOrEmpty(attributeString))
						{
							// A missing or empty attribute gives conference id 0 rather than an
							// exception, so callers must handle 0.
							return new ConferenceId(0);
						}
						// A negative or non-numeric value throws here, because Convert.ToUInt32
						// accepts only 0 through 4294967295.
						return new ConferenceId(Convert.ToUInt32(attributeString, CultureInfo.InvariantCulture));
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#endregion

		#region Timer
		/// <summary>
		/// Gets the <see cref="System.DateTime"/> of interaction initiation.
		/// </summary>
		/// <value>The <see cref="System.DateTime"/> of interaction initiation.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.InitiationTime"/> when this property is accessed.
		/// </note>
		public DateTime InitiationTime
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						if (!_InteractionCache.IsAttributeWatched(AttributeKey.InitiationTime))
						{
							throw new NotCachedException("InitiationTime");
						}
						return _InteractionCache.InitiationTime;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="System.DateTime"/> of interaction disconnection.
		/// </summary>
		/// <value>The <see cref="System.DateTime"/> of interaction disconnection.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.TerminationTime"/> when this property is accessed.
		/// </note>
		public DateTime DisconnectionTime
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						if (!_InteractionCache.IsAttributeWatched(AttributeKey.TerminationTime))
						{
							throw new NotCachedException("DisconnectionTime");
						}
						return _InteractionCache.DisconnectionTime;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="System.TimeSpan"/> since interaction initiation.
		/// </summary>
		/// <value>The <see cref="System.TimeSpan"/> since interaction initiation.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.InitiationTime"/> when this property is accessed.
		/// </note>
		public TimeSpan Duration
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						TimeSpan duration;
						// A disconnected interaction measures to its disconnection time, so its
						// duration stops growing. For example, start 10:00:00 and disconnect
						// 10:05:30 give 00:05:30. This branch also requires TerminationTime to be
						// watched, or DisconnectionTime throws NotCachedException.
						if (IsDisconnected)
						{
							duration = DisconnectionTime - InitiationTime;
						}
						else
						{
							// A live interaction measures against the local clock. A start time
							// later than that clock would give a negative span, which is clamped
							// to zero below.
							duration = DateTime.Now - InitiationTime;
						}
						if (duration < TimeSpan.Zero)
						{
							duration = TimeSpan.Zero;
						}
						return duration;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="System.TimeSpan"/> since the interaction first timestamped with queuing to a 
		/// workgroup that has not yet claimed responsibility for the interaction.
		/// </summary>
		/// <value>The <see cref="System.TimeSpan"/> since the interaction first timestamped with the queuing 
		/// to a workgroup that has not yet claimed responsibility for the interaction.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.WorkgroupQueueTimestamp"/> when this property is accessed.
		/// </note>
		public TimeSpan TimeInWorkgroupQueue
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						if (!_InteractionCache.IsAttributeWatched(AttributeKey.WorkgroupQueueTimestamp))
						{
							throw new NotCachedException("WorkgroupQueueTimestamp");
						}
						DateTime timeInWorkgroupQueue = GetWatchedDateTimeAttributeImpl(AttributeKey.WorkgroupQueueTimestamp);
						// DateTime.MinValue means no queue timestamp has been set, and this
						// reports a zero wait rather than a span of centuries.
						if (timeInWorkgroupQueue == DateTime.MinValue)
						{
							return TimeSpan.Zero;
						}
						TimeSpan wait;
						// This uses the same end-point rule as Duration. For example, queued at
						// 09:58:00 and disconnected at 10:05:30 gives a wait of 00:07:30.
						if (IsDisconnected)
						{
							wait = DisconnectionTime - timeInWorkgroupQueue;
						}
						else
						{
							wait = DateTime.Now - timeInWorkgroupQueue;
						}
						if (wait < TimeSpan.Zero)
						{
							wait = TimeSpan.Zero;
						}
						return wait;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Deprecated; use <see cref="PELMEDEX.IceLib.Interactions.Interaction.DeallocationSeconds"/> instead.
		/// </summary>
		/// <value>Always the default <see cref="System.DateTime"/>.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.DeallocationTime"/> when this property is accessed.
		/// </note>
		[Obsolete("DeallocationTime has been deprecated. Please use DeallocationSeconds instead.")]
		public DateTime DeallocationTime
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// The watch check is kept even though the value is ignored, so callers
						// still get NotCachedException when the attribute is not watched.
						if (!_InteractionCache.IsAttributeWatched(AttributeKey.DeallocationTime))
						{
							throw new NotCachedException("DeallocationTime");
						}

						TraceTopics.Interactions.warning("DeallocationTime is obsolete, use DeallocationSeconds instead.");
						// The returned value is always default(DateTime), whatever the server
						// sent, and each call logs a warning.
						return default(DateTime);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the deallocation time in seconds for this interaction.
		/// </summary>
		/// <value>The amount of time in seconds that the interaction will remain active on the IC Server after
		/// having reached the terminated state.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.DeallocationTime"/> when this property is accessed.
		/// </note>
		public Int32 DeallocationSeconds
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedIntegerAttributeImpl(AttributeKey.DeallocationTime);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#endregion

		#region Voice
		/// <summary>
		/// Gets the line name of the current interaction.
		/// </summary>
		/// <value>The line name of the current interaction.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.LineName"/> when this property is accessed.
		/// </note>
		public string LineName
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.LineName);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this interaction is muted.
		/// </summary>
		/// <value>A value indicating if this interaction is muted.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Muted"/> when this property is accessed.
		/// </note>
		public bool IsMuted
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedBooleanAttributeImpl(AttributeKey.Muted);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this interaction is in a hold state.
		/// </summary>
		/// <value>A value indicating if this interaction is held.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.State"/> when this property is accessed.
		/// </note>
		public bool IsHeld
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// A suspended interaction also counts as held, so this can be true in two
						// distinct states.
						return State == InteractionState.Held || State == InteractionState.Suspended;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this interaction is being recorded.
		/// </summary>
		/// <value>A value indicating if this interaction is recorded.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Recordings"/>, 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.SupervisorRecordings"/> and 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.User"/> when this property is accessed.
		/// </note>
		public bool IsRecording
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						// The session user id is compared with each entry ignoring case, using the
						// current culture's rules.
						string userName = _InteractionCache.InteractionsManager.Session.UserId;
						// A recording by another user does not count. Only the logged-on user's
						// entries, in either the agent or the supervisor list, make this true.
						foreach (InteractionRecord recorder in Recorders)
						{
							if (string.Compare(recorder.User, userName, true) == 0)
								return true;
						}
						foreach (InteractionRecord recorder in SupervisorRecorders)
						{
							if (string.Compare(recorder.User, userName, true) == 0)
								return true;
						}
						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether a snippet recording is in progress for the 
		/// current logged on user of this interaction.
		/// </summary>
		/// <value>A value indicating if a snippet recording is in progress for the 
		/// current logged on user of this interaction.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Recordings"/>, 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.User"/> and 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.RelatedSnippetRecordingIds"/> when 
		/// this property is accessed.
		/// </note>
		public bool HasSnippetRecording
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						string userName = _InteractionCache.InteractionsManager.Session.UserId;
						// Only related snippet recordings are checked here. An ordinary recording
						// by the user does not make this true.
						foreach (RelatedSnippetRecording snippetRecording in RelatedSnippetRecordings)
						{
							if (string.Compare(snippetRecording.UserId, userName, true) == 0)
								return true;
						}

						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether recording is paused or suspended.
		/// </summary>
		/// <value>A value indicating if this interaction is recorded, and
		/// recording is interrupted whether by pause or suspend.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Recordings"/>, 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.SupervisorRecordings"/> and 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.User"/> when this property is accessed.
		/// </note>
		public bool IsPaused
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						string userName = _InteractionCache.InteractionsManager.Session.UserId;
						foreach (InteractionRecord recorder in Recorders)
						{
							// An entry counts only if it is both paused and owned by the current
							// user. Another user's paused recording, or the user's own running
							// one, is skipped.
							if (recorder.Paused && string.Compare(recorder.User, userName, true) == 0)
								return true;
						}
						foreach (InteractionRecord recorder in SupervisorRecorders)
						{
							if (recorder.Paused && string.Compare(recorder.User, userName, true) == 0)
								return true;
						}
						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this interaction is monitored.
		/// </summary>
		/// <value>A value indicating if this interaction is monitored.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Monitors"/>, 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.SupervisorMonitors"/>, and 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.User"/> when this property is accessed.
		/// </note>
		public bool IsMonitored
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						string userName = _InteractionCache.InteractionsManager.Session.UserId;
						// Monitoring is checked in the same way as recording: the current user
						// appears in either the agent or the supervisor monitor list.
						foreach (InteractionMonitor monitor in Monitors)
						{
							if (string.Compare(monitor.User, userName, true) == 0)
								return true;
						}
						foreach (InteractionMonitor monitor in SupervisorMonitors)
						{
							if (string.Compare(monitor.User, userName, true) == 0)
								return true;
						}
						return false;
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this interaction is private.
		/// </summary>
		/// <value>A value indicating if this interaction is private.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.Private"/> when this property is accessed.
		/// </note>
		public bool IsPrivate
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedBooleanAttributeImpl(AttributeKey.Private);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the identifiable information of the caller on the other end of the call.
		/// </summary>
		/// <value>The caller ID of the current interaction.</value>
		/// <note type="caution">
		/// This <see cref="PELMEDEX.IceLib.Interactions.Interaction">interaction</see> must be 
		/// <see cref="PELMEDEX.IceLib.Interactions.InteractionsQuery.AttributeKeys">watching</see> 
		/// <see cref="PELMEDEX.IceLib.Interactions.AttributeKey.RemoteAddress"/> when this property is accessed.
		/// </note>
		/// <doc-note type="relates-to" topicPath="Voice">
		/// <see cref="PELMEDEX.IceLib.Interactions.Interaction.RemoteAddress"/> : "Who called me?"
		/// </doc-note>
		public string RemoteAddress
		{
			get
			{
				using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
				using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
				{
					try
					{
						return GetWatchedStringAttributeImpl(AttributeKey.RemoteAddress);
					}
					catch (Exception ex)
					{
						TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
