/*
 * Keeps a client-side set of the interactions whose monitored attribute matches one
 * AttributeMonitorId. It also passes server notifications on to the InteractionAttributeMonitor
 * watchers that the WatchedAttributeCache base manages. StartWatchingImpl and
 * ChangeWatchedAttributesImpl send a WatchInteractionAttributes request with isWatch true and fill
 * the set from the reply through ReadContents. StopWatchingImpl empties the set and sends isWatch
 * false. The Handle methods parse pushed messages in the same record layout and resolve each wire
 * id to a shared Interaction through the InteractionsManager. They update the set under a lock on
 * _MonitoredAttributes, then raise events after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	class InteractionAttributeMonitorCache : WatchedAttributeCache
	{
		readonly InteractionsManager _InteractionsManager;
		readonly AttributeMonitorId _MonitorId;
		/// <summary>
		/// Interactions that currently match the monitor, keyed by InteractionId; the dictionary is
		/// also the lock object that guards every read and write of it in this class.
		/// </summary>
		readonly Dictionary<InteractionId, Interaction> _MonitoredAttributes = new Dictionary<InteractionId, Interaction>();

		public InteractionAttributeMonitorCache(InteractionsManager interactionsManager, AttributeMonitorId id)
			: base(interactionsManager, typeof(InteractionAttributeMonitor))
		{
			using (TraceContext.SessionIdFromSession(interactionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(this.AttributeMonitorId))
			{
				TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);
				_InteractionsManager = interactionsManager;
				_MonitorId = new AttributeMonitorId(id.AttributeName, id.AttributeValue);
			}
		}

		public AttributeMonitorId AttributeMonitorId
		{
			get { return _MonitorId; }
		}

		public List<Interaction> CachedInteractions
		{
			get
			{
				List<Interaction> interactions;

				lock (_MonitoredAttributes)
				{
					// The snapshot is copied under the lock, so callers can enumerate it while
					// notifications keep changing the dictionary, and changes to the returned list
					// do not reach the cache.
					interactions = new List<Interaction>(_MonitoredAttributes.Values);
				}

				return interactions;
			}
		}

		/// <summary>
		/// Subscribes on the server to interactions whose attribute _MonitorId.AttributeName equals
		/// _MonitorId.AttributeValue, asks for the given keys, and seeds the cache from the reply;
		/// it returns null as its Action.
		/// </summary>
		protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
		{
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Invoked. InstanceId={}. ({})", _InstanceId, StreamHelpers.TraceArray("attributeNames=", attributeKeys));
				// CheckSession runs before the try, so a failure there is not traced by the catch
				// below.
				_InteractionsManager.Session.CheckSession();
				try
				{
					// Duplicate keys are dropped before writing, keeping first-occurrence order:
					// keys [A, B, A] go out as [A, B].
					attributeKeys = attributeKeys.Distinct().ToArray();

					// 0: WatchInteractionAttributes
					//     bool: isWatch
					//     AttributeKey: attribute name
					//     string: attribute value
					//     AttributeKey[]: attribute keys
					Message requestMessage =
						_InteractionsManager.Session.CreateMessage(
							SessionProtocolMessageType.WatchInteractionAttributes);
					// A leading true marks a watch request; StopWatchingImpl sends false with the
					// same name and value and no key list.
					requestMessage.Payload.Writer.Write(true);
					// The monitored attribute name is written as a key resolved through
					// AttributeKey.GetKey, while its value is written as a plain string.
					AttributeKey.WriteKey(requestMessage.Payload.Writer, AttributeKey.GetKey(_MonitorId.AttributeName));
					requestMessage.Payload.Writer.Write(_MonitorId.AttributeValue);
					AttributeKey.WriteKeys(requestMessage.Payload.Writer, attributeKeys);

					// The reply is awaited here; on an error reply the call throws, the catch
					// traces and rethrows, and the cache is left untouched because ReadContents
					// never runs.
					Message replyMessage = _InteractionsManager.Session.SendMessageAndThrowIfError(requestMessage);

					// Read contents
					ReadContents(replyMessage.Payload.Reader);
					return null;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// Sends the same request as StartWatchingImpl, including isWatch true, with the new key
		/// list; removeOnly only changes what happens when the connection is down.
		/// </summary>
		protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
		{
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					attributeKeys = attributeKeys.Distinct().ToArray();
					TraceTopics.Interactions.status("Invoked. InstanceId={}. ({})", _InstanceId, StreamHelpers.TraceArray("attributeNames=", attributeKeys));

					// When the change only removes keys and the connection is not Up, the method
					// returns null without contacting the server or touching the cache; adding
					// keys on a down session still reaches CheckSession.
					if (removeOnly && _InteractionsManager.Session.ConnectionState != ConnectionState.Up)
					{
						TraceTopics.Interactions.status(
							"Session.ConnectionState is not Up. Session is in the disconnected state");
						return null;
					}

					_InteractionsManager.Session.CheckSession();

					// 0: WatchInteractionAttributes
					//     bool: isWatch
					//     AttributeKey: attribute name
					//     string: attribute value
					//     AttributeKey[]: attribute keys
					Message requestMessage =
						_InteractionsManager.Session.CreateMessage(
							SessionProtocolMessageType.WatchInteractionAttributes);
					requestMessage.Payload.Writer.Write(true);
					AttributeKey.WriteKey(requestMessage.Payload.Writer, AttributeKey.GetKey(_MonitorId.AttributeName));
					requestMessage.Payload.Writer.Write(_MonitorId.AttributeValue);
					AttributeKey.WriteKeys(requestMessage.Payload.Writer, attributeKeys);

					Message replyMessage = _InteractionsManager.Session.SendMessageAndThrowIfError(requestMessage);

					// Read contents
					ReadContents(replyMessage.Payload.Reader);
					return null;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// The cache is emptied first, so CachedInteractions is empty afterwards even when the
		/// connection is down and no unwatch request can be sent.
		/// </summary>
		protected override void StopWatchingImpl()
		{
			using (TraceTopics.Interactions.scope())
			{
				lock (_MonitoredAttributes)
				{
					_MonitoredAttributes.Clear();
				}

				// With no Up connection it returns quietly; unlike the other two requests, this
				// path never calls CheckSession.
				if (_InteractionsManager.Session.ConnectionState != ConnectionState.Up)
				{
					TraceTopics.Interactions.status(
						"Session.ConnectionState is not Up. Session is in the disconnected state");
					return;
				}

				try
				{
					TraceTopics.Interactions.status("Invoked. InstanceId={}", _InstanceId);

					// 0: WatchInteractionAttributes
					//     bool: isWatch
					//     AttributeKey: attribute name
					//     string: attribute value
					//     AttributeKey[]: attribute keys
					Message requestMessage =
						_InteractionsManager.Session.CreateMessage(
							SessionProtocolMessageType.WatchInteractionAttributes);
					requestMessage.Payload.Writer.Write(false);
					AttributeKey.WriteKey(requestMessage.Payload.Writer, AttributeKey.GetKey(_MonitorId.AttributeName));
					requestMessage.Payload.Writer.Write(_MonitorId.AttributeValue);
					// The reply is not read; only an error reply matters, and it throws.
					_InteractionsManager.Session.SendMessageAndThrowIfError(requestMessage);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc);
					throw;
				}
			}
		}

		/// <summary>
		/// Returns the shared Interaction for a wire id only when the attributes contain
		/// AttributeKey.ObjectType, whose string is mapped to an InteractionType; without that key
		/// it returns null and callers skip the record.
		/// </summary>
		Interaction CreateInteraction(uint wireId, Dictionary<AttributeKey, string> attributes, MonitoredInteractionAttributesCache cache)
		{
			string type;

			if (attributes.TryGetValue(AttributeKey.ObjectType, out type))
			{
				InteractionType interactionType = Interaction.ToInteractionType(type);
				Interaction interaction = _InteractionsManager.GetOrCreateSharedAttributeMonitorInteraction(wireId, interactionType, cache);
				return interaction;
			}

			return null;
		}

		/// <summary>
		/// Reads a count followed by that many records, each a wire id and an attribute map, the
		/// same layout the Handle methods parse. A record is kept only if the manager returns a
		/// MonitoredInteractionAttributesCache and CreateInteraction yields an interaction: 3
		/// records where one lacks the object type add 2 entries.
		/// </summary>
		void ReadContents(NotifierReader reader)
		{
			var interactions = new List<Interaction>();
			uint interactionCount = reader.ReadUInt32();
			for (uint i = 0; i < interactionCount; i++)
			{
				uint interactionWireId = reader.ReadUInt32();
				using (TraceContext.InteractionId.create(interactionWireId))
				{
					Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(reader);
					MonitoredInteractionAttributesCache cache = _InteractionsManager.GetMonitoredInteractionAttributeCache(interactionWireId, attributes);
					if (cache != null)
					{
						Interaction interaction = CreateInteraction(interactionWireId, attributes, cache);
						if (interaction != null)
						{
							interactions.Add(interaction);
						}
					}
				}
			}

			// Entries are added or overwritten by InteractionId, and entries missing from this
			// reply stay. All records are parsed before the lock is taken, so the lock covers only
			// the dictionary writes.
			lock (_MonitoredAttributes)
			{
				foreach (var interaction in interactions)
				{
					_MonitoredAttributes[interaction.InteractionId] = interaction;
				}
			}
		}

		/// <summary>
		/// Handles an added notification: it parses records as ReadContents does and keeps each
		/// record's attribute names for the event args. It then stores the interactions and calls
		/// OnInteractionAdded on every non-null watcher.
		/// </summary>
		internal void HandleInteractionAdded(Message message)
		{
			using (TraceTopics.Interactions.scope())
			{
				var eventArgsList = new List<InteractionAttributesEventArgs>();
				uint interactionCount = message.Payload.Reader.ReadUInt32();
				for (uint i = 0; i < interactionCount; i++)
				{
					uint interactionWireId = message.Payload.Reader.ReadUInt32();

					using(TraceContext.InteractionId.create(interactionWireId))
					{
						Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);

						MonitoredInteractionAttributesCache cache = _InteractionsManager.GetMonitoredInteractionAttributeCache(interactionWireId, attributes);
						if (cache != null)
						{
							Interaction interaction = CreateInteraction(interactionWireId, attributes, cache);
							if (interaction != null)
							{
								// Any record reaching here holds at least ObjectType, so the name
								// list is never empty, which the InteractionAttributesEventArgs
								// constructor requires.
								eventArgsList.Add(new InteractionAttributesEventArgs(
									interaction, attributes.Keys.Select(key => key.Name).ToArray()));
							}
						}
					}
				}

				lock (_MonitoredAttributes)
				{
					foreach (var eventArg in eventArgsList)
					{
						_MonitoredAttributes[eventArg.Interaction.InteractionId] = eventArg.Interaction;
					}
				}

				InteractionAttributeMonitor[] watchers = GetManagedWatchersCopy<InteractionAttributeMonitor>();
				if (watchers.Length == 0)
				{
					TraceTopics.Interactions.note(
						"{} has no watchers . Not raising any event.", _MonitorId);
				}
				else
				{
					// Events go out watcher by watcher, each watcher receiving every event before
					// the next one gets any: 2 watchers and 3 interactions make 6 calls.
					foreach (InteractionAttributeMonitor interactionAttributeMonitor in watchers)
					{
						// Likely scenario is that a InteractionAttributeMonitor is being disposed while we are calling InteractionAttributeMonitor.RaiseEvent

						if (interactionAttributeMonitor != null)
						{
							foreach (InteractionAttributesEventArgs eventArgs in eventArgsList)
							{
								interactionAttributeMonitor.OnInteractionAdded(eventArgs);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses like HandleInteractionAdded but removes by InteractionId; a record lacking
		/// ObjectType or a monitored attribute cache is neither removed from the cache nor
		/// reported.
		/// </summary>
		internal void HandleInteractionRemoved(Message message)
		{
			using (TraceTopics.Interactions.scope())
			{
				var eventArgsList = new List<InteractionAttributesEventArgs>();
				uint interactionCount = message.Payload.Reader.ReadUInt32();
				for (uint i = 0; i < interactionCount; i++)
				{
					uint interactionWireId = message.Payload.Reader.ReadUInt32();

					using (TraceContext.InteractionId.create(interactionWireId))
					{
						Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);

						MonitoredInteractionAttributesCache cache = _InteractionsManager.GetMonitoredInteractionAttributeCache(interactionWireId, attributes);
						if (cache != null)
						{
							Interaction interaction = CreateInteraction(interactionWireId, attributes, cache);
							if (interaction != null)
							{
								eventArgsList.Add(new InteractionAttributesEventArgs(
									interaction, attributes.Keys.Select(key => key.Name).ToArray()));
							}
						}
					}
				}

				lock (_MonitoredAttributes)
				{
					foreach (var eventArg in eventArgsList)
					{
						_MonitoredAttributes.Remove(eventArg.Interaction.InteractionId);
					}
				}

				InteractionAttributeMonitor[] watchers = GetManagedWatchersCopy<InteractionAttributeMonitor>();
				if (watchers.Length == 0)
				{
					TraceTopics.Interactions.note(
						"{} has no watchers . Not raising any event.", _MonitorId);
				}
				else
				{
					foreach (InteractionAttributeMonitor interactionAttributeMonitor in watchers)
					{
						// Likely scenario is that a InteractionAttributeMonitor is being disposed while we are calling InteractionAttributeMonitor.RaiseEvent

						if (interactionAttributeMonitor != null)
						{
							foreach (InteractionAttributesEventArgs eventArgs in eventArgsList)
							{
								interactionAttributeMonitor.OnInteractionRemoved(eventArgs);
							}
						}

					}
				}

			}
		}

		/// <summary>
		/// Follows HandleInteractionAdded but overwrites by InteractionId, so an update for an
		/// uncached interaction adds it; records without a monitored attribute cache are only
		/// traced.
		/// </summary>
		internal void HandleInteractionUpdated(Message message)
		{
			using (TraceTopics.Interactions.scope())
			{
				var eventArgsList = new List<InteractionAttributesEventArgs>();
				uint interactionCount = message.Payload.Reader.ReadUInt32();
				for (uint i = 0; i < interactionCount; i++)
				{
					uint interactionWireId = message.Payload.Reader.ReadUInt32();

					using(TraceContext.InteractionId.create(interactionWireId))
					{
						Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);

						MonitoredInteractionAttributesCache cache = _InteractionsManager.GetMonitoredInteractionAttributeCache(interactionWireId, attributes);
						if (cache != null)
						{
							Interaction interaction = CreateInteraction(interactionWireId, attributes, cache);
							if (interaction != null)
							{
								eventArgsList.Add(new InteractionAttributesEventArgs(
									interaction, attributes.Keys.Select(key => key.Name).ToArray()));
							}
						}
						else
						{
							TraceTopics.Interactions.note("Monitored interaction attribute cache for {} does not exist", interactionWireId);
						}
					}
				}

				lock (_MonitoredAttributes)
				{
					foreach (var eventArg in eventArgsList)
					{
						_MonitoredAttributes[eventArg.Interaction.InteractionId] = eventArg.Interaction;
					}
				}

				InteractionAttributeMonitor[] watchers = GetManagedWatchersCopy<InteractionAttributeMonitor>();
				if (watchers.Length == 0)
				{
					TraceTopics.Interactions.note(
						"{} has no watchers . Not raising any event.", _MonitorId);
				}
				else
				{
					foreach (InteractionAttributeMonitor interactionAttributeMonitor in watchers)
					{
						// Likely scenario is that a InteractionAttributeMonitor is being disposed while we are calling InteractionAttributeMonitor.RaiseEvent

						if (interactionAttributeMonitor != null)
						{
							foreach (InteractionAttributesEventArgs eventArgs in eventArgsList)
							{
								interactionAttributeMonitor.OnInteractionUpdated(eventArgs);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The message body is not read. The cache is cleared, then each non-null watcher gets
		/// OnLostRights with one shared EventArgs instance; no unwatch request is sent here.
		/// </summary>
		internal void HandleLostRights(Message message)
		{
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Session lost rights to monitor '{}'.", _MonitorId);

				var eventArgs = new EventArgs();

				lock (_MonitoredAttributes)
				{
					_MonitoredAttributes.Clear();
				}

				InteractionAttributeMonitor[] watchers = GetManagedWatchersCopy<InteractionAttributeMonitor>();
				if (watchers.Length == 0)
				{
					TraceTopics.Interactions.note(
						"{} has no watchers . Not raising any event.", _MonitorId);
				}
				else
				{
					foreach (InteractionAttributeMonitor interactionAttributeMonitor in watchers)
					{
						// Likely scenario is that a InteractionAttributeMonitor is being disposed while we are calling InteractionAttributeMonitor.RaiseEvent

						if (interactionAttributeMonitor != null)
						{
							interactionAttributeMonitor.OnLostRights(eventArgs);
						}
					}
				}
			}
		}
	}
}
