/*
 * Receives messages, request and response notices, and disconnects from the bridge client, and
 * routes them for one session. BridgeClientMessageReceived drops traffic from any client other
 * than the current _BridgeClient and raises an internal notification. It then either handles a
 * session-object event with one of the Handle methods, or snapshots the handlers registered for
 * that event ID under a lock and calls each one with a freshly reset payload. The handlers update
 * shared session state such as _SupportedMedia, _KeepAliveTimer, _ClockSkew, _EffectiveStation and
 * the cluster cache, or end the session through ProcessConnectionEvent. The keep-alive timer
 * periodically sends a clock-skew request and passes the reply to HandleUpdateClockSkew, and it
 * stops itself once the session id is zero or the state is not Up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Threading;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.Ion.Serialization;
using Reader = PELMEDEX.Ion.Serialization.BinaryReader;

using Certificate = System.Security.Cryptography.X509Certificates.X509Certificate;
using DomainCredentials = System.Net.NetworkCredential;
using Localization = PELMEDEX.IceLib.Localization;
using MessageEventArgs = PELMEDEX.IceLib.Connection.Internal.MessageEventArgs;
using TemplateDictionary = System.Collections.Generic.Dictionary<string, System.Xml.XmlElement>;
using InternalMessages = PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

#pragma warning disable 1591

namespace PELMEDEX.IceLib.Connection
{
	public partial class Session : IDisposable 
	{
		/// <summary>This function is called by the connection when</summary>
		/// <summary>a message has been received from the server.</summary>
		private void BridgeClientMessageReceived(object sender, PELMEDEX.ThinBridge.Message message)
		{
			// Opens a trace context keyed on _SessionId for the whole dispatch, so it also covers
			// the session handlers and registered handlers called below.
			using (ContextAttributeTracer ctx = TraceContext.SessionId.create(_SessionId))
			{
				using (ScopeTrace scope = TraceTopics.Session.scope())
				{
					try
					{
                        // Messages from a bridge client that is no longer _BridgeClient are traced
                        // and dropped, so a late message from a replaced connection cannot change
                        // the current session's state.
                        if (sender != _BridgeClient)
						{
							TraceTopics.Session.warning("BridgeClient_MessageReceived for old BridgeClient, ignoring: sessionId={}, message=[{},{},{},{}]\nInstanceId={}",
								_SessionId, message.ObjectType, message.ObjectID, message.EventID, message.CorrelationID, _InstanceId);
							return;
						}

						// Called before any handler runs, so whatever it sets on the current
						// thread is in effect for every handler and event raised below.
						SetThreadUICulture();

						TraceTopics.Session.note_at_level(I3Trace.TraceLevel_Note + 5,
							"BridgeClient_MessageReceived: sessionId={}, message=[{},{},{},{}]\nInstanceId={}",
							_SessionId, message.ObjectType, message.ObjectID, message.EventID, message.CorrelationID, _InstanceId);

						// The internal notification is raised for every message from the current
						// client, before the switch below runs and before the payload is reset,
						// and it is stamped with the local receive time.
						OnInternalNotificationReceived(new PELMEDEX.IceLib.Connection.Internal.MessageEventArgs(
							(int)message.EventID, message.CorrelationID, DateTime.Now));

						// reset the message's payload before being used by handlers...
						message.Payload.Reset();
						// override default instructions used by serializer/deserializer (only used on session level messages)
						message.Instructions = Instructions;

						// Session-specific messages do not get passed along to other controls
						bool sessionMessageHandled = true;
						if (message.ObjectType == ObjectTypeIds.eTHIN_SESSION_OBJECT)
						{
                            // Each known session event ID has its own handler. An unknown event ID
                            // on the session object reaches default and is offered to the
                            // registered handlers instead.
                            switch (message.EventID)
							{
                                case (UInt32)InternalMessageSessionMessageEventId.BridgeSessionForceLogoutNotificationSessionEventId:
									HandleSessionForceLogout(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.KeepAliveNotificationSessionEventId:
									HandleRequestKeepAlivePings(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.SessionManagerRegionsUpdateNotificationSessionEventId:
									HandleSessionManagerRegionsUpdate(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.CommunicationFailureNotificationSessionEventId:
									HandleCommunicationFailure(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.PublicKeyChangedNotificationSessionEventId:
									HandlePublicKeyChanged(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.ClientGlobalMinimumTraceLevelNotificationSessionEventId:
									HandleClientGlobalMinimumTraceLevel(message);
									break;

                                case (UInt32)InternalMessageSessionMessageEventId.UserStatusStationChangedNotificationSessionEventId:
                                    HandleUserEffectiveStationChange(message);
                                    break;

                                case (UInt32)InternalMessageSessionMessageEventId.AcquiredMediaFlagsUpdatedNotificationSessionEventId:
                                    HandleAcquiredMediaFlagsUpdated(message);
                                    break;

                                case (UInt32)InternalMessageSessionMessageEventId.SessionManagerTooBusyChangedNotificationSessionEventId:
                                    HandleSessionManagerTooBusyChanged(message);
                                    break;

                                case (UInt32)InternalMessageSessionMessageEventId.SensitiveDataContextChangedNotificationSessionEventId:
                                    HandleSensitiveDataContextChanged(message);
                                    break;

								default:
									// Clearing the flag is the only way a session-object message
									// gets to the registered-handler path below.
									sessionMessageHandled = false;
									break;
							}
						}

                        // We didn't handle it, pass it along.
						if (!sessionMessageHandled)
						{
							// If there are message handlers registered, then raise the event to the
							// corresponding handlers
							List<EventHandler<MessageReceivedEventArgs>> messageHandlerList = null;
							// The list is copied while the lock is held, so the loop below
							// iterates a snapshot. Registrations added or removed after this point
							// take effect from the next message.
							lock (_MessageHandlers)
							{
								// The lookup is keyed by EventID alone; the object type plays no
								// part in choosing handlers.
								if (_MessageHandlers.ContainsKey(message.EventID))
								{
									messageHandlerList =
										new List<EventHandler<MessageReceivedEventArgs>>(_MessageHandlers[message.EventID]);
								}
							}

							// if there are handlers
							if (messageHandlerList != null)
							{
								// All handlers for this message share one event-args object, and
								// each of them reads the same message payload.
								MessageReceivedEventArgs eventArgs = new MessageReceivedEventArgs(message);

                                for (int i = 0; i < messageHandlerList.Count; i++)
                                {
                                    // Each handler is isolated. Its exception is traced and the
                                    // loop moves on to the next handler, so one failing handler
                                    // does not keep the rest from seeing the message.
                                    try
                                    {
                                        EventHandler<MessageReceivedEventArgs> handler = messageHandlerList[i];
                                        // Null entries in the list are skipped, and the payload is
                                        // reset before each call so every handler reads from the
                                        // start.
                                        if (handler != null)
                                        {
                                            // reset the message payload prior to calling the handler.
                                            message.Payload.Reset();
                                            // invoke the handler
                                            handler(this, eventArgs);
                                        }
                                    }
                                    catch(Exception ex)
                                    {
                                        TraceTopics.Session.exception(ex,
                                            "InstanceId={}", _InstanceId);
                                    }
                                }
							}
						}
					}
					catch(Exception ex)
					{
						// Only exceptions from the session-level handlers or from the dispatch
						// itself get here, because the inner loop catches handler exceptions. They
						// are traced with the instance id and rethrown to the bridge client's
						// caller.
						TraceTopics.Session.exception(ex,
							"InstanceId={}", _InstanceId);

						throw;
					}
				}
			}
		}

		/// <summary>This function is called by the connection to determine</summary>
		/// <summary>if a request to the server has been sent.</summary>
		private void BridgeClientRequestSent(object sender, Message message)
		{
			// Reports the event ID, correlation ID and local send time of an outgoing request.
			// Unlike the receive path, it does not check whether the sender is the current client.
			OnInternalRequestSent(new PELMEDEX.IceLib.Connection.Internal.MessageEventArgs((int) message.EventID, message.CorrelationID, DateTime.Now));
		}

		/// <summary>This function is called by the connection to determine</summary>
		/// <summary>if a response to the server has been recieved.</summary>
		private void BridgeClientResponseReceived(object sender, Message message)
		{
			// Reports the event ID, correlation ID and local time of a received response. Like the
			// request notice, it does not check the sender.
			OnInternalResponseReceived(new PELMEDEX.IceLib.Connection.Internal.MessageEventArgs((int) message.EventID, message.CorrelationID, DateTime.Now));
		}
			
		private void HandleAcquiredMediaFlagsUpdated(PELMEDEX.ThinBridge.Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				try
				{
					// The payload is a single Int32 of media flags.
					// StationSettings.ToSupportedMedia converts it, and the result replaces
					// _SupportedMedia as a whole rather than merging with the old value.
					int mediaFlags = message.Payload.Reader.ReadInt32();
                    TraceTopics.Session.note("Handling update to acquired media flags: '{}'", mediaFlags);

                    _SupportedMedia = StationSettings.ToSupportedMedia(mediaFlags);
				}
				catch(Exception ex)
				{
					TraceTopics.Session.exception(ex);

					throw;
				}
			}
		}

		/// <summary>Handles message that changes the clients global minimum trace level.</summary>
		private void HandleClientGlobalMinimumTraceLevel(PELMEDEX.ThinBridge.Message message)
		{
			// The payload is one byte. It is written to the static
			// I3Trace.global_minimum_trace_level, so the new level applies beyond this session.
			byte traceLevel = message.Payload.Reader.ReadByte();
			TraceTopics.Session.status("Setting minimum trace level for all topics to: {} ", traceLevel);

			I3Trace.global_minimum_trace_level = traceLevel;
		}

		/// <summary>
		/// The payload is not read here. The whole message is stored before _CommunicationFailure
		/// is set, so any code woken by that signal already finds _CommunicationFailureMessage
		/// filled in.
		/// </summary>
		private void HandleCommunicationFailure(PELMEDEX.ThinBridge.Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				// Remember the message, so if someone requests it after
				//  the disconnect, we can spit it back to them.
				_CommunicationFailureMessage = message;
				
				// Notify the communication failure event.
				_CommunicationFailure.Set();
			}
		}

		/// <summary>Handles message that indicates that we are server are forcing a logout of this session.</summary>
		private void HandleSessionForceLogout(PELMEDEX.ThinBridge.Message message)
		{
            // The session id is zeroed and the keep-alive timer stopped before the payload is
            // read. Both therefore hold even if a read below throws, and CheckSession starts
            // refusing calls at once.
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				// Set the session id to invalid
				SetSessionId(0);
		
				// Stop the keep alive timer from running
				StopKeepAliveTimer();
			
				// Process event to end the session
				uint forceLogoutCode = message.Payload.Reader.ReadUInt32();
				// Payload layout: a UInt32 logout code followed by a string of text that is passed
				// on as the session-ended message.
				string exceptionText = message.Payload.Reader.ReadString();
				
				TraceTopics.Session.note("Handling Forced Logout. Code={}, Text={}. InstanceId={}",
					forceLogoutCode, exceptionText, _InstanceId);
				// A code not listed in the switch leaves the reason at None. Both
				// eConnectionDownServerDown and eConnectionLost map to ServerNotResponding.
				ConnectionStateReason reason = ConnectionStateReason.None;
				switch ((InternalConnectionState)forceLogoutCode)
				{
					case InternalConnectionState.eConnectionDownGeneral:
						reason = ConnectionStateReason.None;
						break;
					case InternalConnectionState.eConnectionDownServerDown:
						reason = ConnectionStateReason.ServerNotResponding;
						break;
					case InternalConnectionState.eConnectionDownSessionTimeout:
						reason = ConnectionStateReason.SessionTimeout;
						break;
					case InternalConnectionState.eConnectionDownAdminLogout:
						reason = ConnectionStateReason.AdminLogOff;
						break;
					case InternalConnectionState.eConnectionDownUserDeleted:
						reason = ConnectionStateReason.UserDeleted;
						break;
					case InternalConnectionState.eConnectionDownStationDeleted:
						reason = ConnectionStateReason.StationDeleted;
						break;
					case InternalConnectionState.eConnectionDownStationDeactivated:
						reason = ConnectionStateReason.StationDeactivated;
						break;
					case InternalConnectionState.eConnectionDownAnotherLogin:
						reason = ConnectionStateReason.AnotherLogOn;
						break;
					case InternalConnectionState.eConnectionLost:
						reason = ConnectionStateReason.ServerNotResponding;
						break;
					case InternalConnectionState.eConnectionDownUserLogout:
						reason = ConnectionStateReason.UserLogOff;
						break;
					case InternalConnectionState.eConnectionDownSwitchover:
						reason = ConnectionStateReason.Switchover;
						break;
				}

				// The forced-logout flag and reason are recorded only while a connection attempt
				// is in progress. The session-ended event below is raised in every state.
				if (_ConnectionState == ConnectionState.Attempting)
				{
					_ForcedLogoutReceived = true;
					_ForcedLogoutReason = reason;
				}

				ProcessConnectionEvent(ConnectionEvent.SessionEnded, reason, exceptionText);
			}
		}

		/// <summary>Handles message that updates cluster information.</summary>
		private void HandleSessionManagerRegionsUpdate(PELMEDEX.ThinBridge.Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				try
				{
                    TraceTopics.Session.verbose("Processing SM Region Update. InstanceId={}", _InstanceId);

					// The new cluster is stored under the host of the current host endpoint, and
					// SetClusterForHostKey uses that key below.
					SessionManagerCluster cluster = new SessionManagerCluster();
					cluster.HostKey = _HostSettings.HostEndpoint.Host;
					// The reader is sequential, so the fields must be read in this exact order.
					// The order is: default location id, user mapping, station mapping, locations
					// with their fallbacks, then session manager instances.
					cluster.DefaultLocationId = message.Payload.Reader.ReadString();
					
					// Read user and station location mappings.
					LocationMapping userLocation = new LocationMapping();
					userLocation.MappedId = message.Payload.Reader.ReadString();
					userLocation.LocationId = message.Payload.Reader.ReadString();

					// A null or empty mapped id means there is no user mapping, and
					// UserLocationMappings stays unset. Its location id has still been read, so
					// the reader stays aligned.
					if (!String.IsNullOrEmpty(userLocation.MappedId))
					{
						cluster.UserLocationMappings = new LocationMapping[] { userLocation };
						TraceTopics.Session.verbose("User {} mapped to location {}. InstanceId={}",
							userLocation.MappedId, userLocation.LocationId, _InstanceId);
					}

					LocationMapping stationLocation = new LocationMapping();
					stationLocation.MappedId = message.Payload.Reader.ReadString();
					stationLocation.LocationId = message.Payload.Reader.ReadString();

					// The station mapping follows the same rule as the user mapping: it is kept
					// only when its mapped id is non-empty.
					if (!String.IsNullOrEmpty(stationLocation.MappedId))
					{
						cluster.StationLocationMappings = new LocationMapping[] { stationLocation };
						TraceTopics.Session.verbose("Station {} mapped to location {}. InstanceId={}",
							stationLocation.MappedId, stationLocation.LocationId, _InstanceId);
					}

					// Read locations and fallback locations
					int locationCount = message.Payload.Reader.ReadInt32();
					// A count of zero gives an empty array. A negative count makes the array
					// allocation throw, and the catch below traces and rethrows that.
					Location[] locations = new Location[locationCount];

					for (int i = 0; i < locationCount; i++)
					{
						locations[i] = new Location();
						locations[i].Id = message.Payload.Reader.ReadString();
						locations[i].DisplayText = message.Payload.Reader.ReadString();
						TraceTopics.Session.verbose("Adding location {} : {}. InstanceId={}",
                            locations[i].Id, locations[i].DisplayText, _InstanceId);

						// Each location carries its own fallback count, followed by that many
						// pairs of location id and priority index.
						int fallbackLocationCount = message.Payload.Reader.ReadInt32();
						FallbackLocation[] fallbackLocations = new FallbackLocation[fallbackLocationCount];

						for(int j = 0; j < fallbackLocationCount; j++)
						{
							fallbackLocations[j] = new FallbackLocation();
							fallbackLocations[j].LocationId = message.Payload.Reader.ReadString();
							fallbackLocations[j].PriorityOrderIndex = message.Payload.Reader.ReadInt32();
							TraceTopics.Session.verbose("Adding fallback location {} to location {} with priority {}. InstanceId={}",
								fallbackLocations[j].LocationId, locations[i].Id, fallbackLocations[j].PriorityOrderIndex, _InstanceId);
						}

						locations[i].FallbackLocations = fallbackLocations;
					}
					cluster.Locations = locations;

					// Read SM instances
					locationCount = message.Payload.Reader.ReadInt32();
					// The locationCount variable is reused here to hold the number of session
					// manager instances, not locations.
					SessionManagerInstance[] instances = new SessionManagerInstance[locationCount];
					
					for (int i = 0; i < locationCount; i++)
					{
						instances[i] = new SessionManagerInstance();
						instances[i].SessionManagerName = message.Payload.Reader.ReadString();
						instances[i].ServerName = message.Payload.Reader.ReadString();
						instances[i].LocationId = message.Payload.Reader.ReadString();
						// The Int32 values are cast to enums without a range check, so values
						// outside the enums are kept as they are.
						instances[i].InstanceType = (SessionManagerInstanceType) message.Payload.Reader.ReadInt32();
                        instances[i].SwitchType = (SwitchType)message.Payload.Reader.ReadInt32();
						
						string[] qualifiedNames = message.Payload.Reader.ReadStrings();
						
						// A null string array becomes an empty list, so QualifiedNames is never
						// null after this update.
						if (qualifiedNames == null)
							instances[i].QualifiedNames = new List<string>();
						else
                			instances[i].QualifiedNames = new List<string>(qualifiedNames);
							 
                        instances[i].AdditionalProperties = new Dictionary<string, string>();
                        
                        // The count is followed by pairs of key and value strings. Dictionary.Add
                        // throws on a duplicate key, and that aborts the whole update through the
                        // catch below, so the cache is left unchanged.
                        int dictCount = message.Payload.Reader.ReadInt32();
                        for (int j = 0; j < dictCount; j++)
                        {
                            instances[i].AdditionalProperties.Add(message.Payload.Reader.ReadString(), 
                                message.Payload.Reader.ReadString());
                        }

						TraceTopics.Session.verbose("Adding SM instance ServerName={}, LocationID={}, InstanceType={}, SessionManagerName={}. InstanceId={}",
							instances[i].ServerName, instances[i].LocationId, instances[i].InstanceType, instances[i].SessionManagerName, _InstanceId);
					}
					cluster.SessionManagerInstances = instances;

					// Update cache
					if (SessionManagerClusterCache.SetClusterForHostKey(cluster))
						_SessionManagerClusterUpdated = true;

                    TraceTopics.Session.status("SM Region Updated. InstanceId={}", _InstanceId);
				}
				catch(Exception ex)
				{
					TraceTopics.Session.exception(ex,
						"InstanceId={}", _InstanceId);

					throw;
				}
			}
		}

		/// <summary>
		/// This function is called by the connection to determine
		/// if the bridge has been disconnected.
		/// </summary>
		private void BridgeClientDisconnected(object sender, Exception exception)
		{
			using (ContextAttributeTracer ctx = TraceContext.SessionId.create(_SessionId))
			{
				using (ScopeTrace scope = TraceTopics.Session.scope())
				{
                    // Disconnects from a replaced bridge client are ignored, for the same reason
                    // as in the message handler.
                    if (sender != _BridgeClient)
					{
						TraceTopics.Session.warning("Disconnected event received from old BridgeClient, ignoring. InstanceId={}", _InstanceId);
						return;
					}

					SetThreadUICulture();

					// An IOException is traced at status level and leaves the keep-alive timer
					// running. Any other exception is traced as an error and stops the timer. Both
					// paths then report a lost connection with a localized server-down message.
					if (exception is IOException)
					{
						TraceTopics.Session.status("InstanceId={}. IO Exception: {}", _InstanceId, exception.Message);
					}
					else
					{
						TraceTopics.Session.exception(exception,
							"Non-IO exception disconnected bridge! InstanceId={}", _InstanceId);
					
						StopKeepAliveTimer();
					}

					ProcessConnectionEvent(ConnectionEvent.ConnectionLost, ConnectionStateReason.ServerNotResponding, Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_SERVER_DOWN"));
				}
			}
		}

		private void HandlePublicKeyChanged(Message msg)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Processing change to the public key. InstanceId={}", _InstanceId);
				// With no bridge client the payload is not read and the key change is dropped.
				// Otherwise all of the payload bytes are handed to the client as the new public
				// key.
				if (_BridgeClient != null)
				{
					var publicKey = msg.Payload.GetBytes();
					_BridgeClient.StoreNewPublicKey(publicKey);
				}
			}
		}

		private void HandleRequestKeepAlivePings(Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				try
				{
					// The payload is a UInt32 interval in minutes, and zero turns keep-alive pings
					// off.
					_KeepAlivePingMinutes = message.Payload.Reader.ReadUInt32();
                    TraceTopics.Session.note("KeepAliveMinutes={}. InstanceId={}.", _KeepAlivePingMinutes, _InstanceId);
					
					if (_KeepAlivePingMinutes == 0)
					{
                        TraceTopics.Session.note("Turning off Timer. InstanceId={}.", _InstanceId);
						StopKeepAliveTimer();
					}
					else
					{
						// The minutes are converted to milliseconds and used for both the due time
						// and the period. For example, 5 minutes with 1000 ms per second gives 5 *
						// 60 * 1000 = 300000 ms, so the first ping comes one full interval after
						// this call.
						int delay = (int)_KeepAlivePingMinutes * 60 * _MillisecondsPerSecond;

						// An existing timer is rescheduled with Change rather than replaced, so a
						// single timer is kept. A new one is created only after StopKeepAliveTimer
						// has set the field to null.
						if (_KeepAliveTimer == null)
						{
                            TraceTopics.Session.note("Starting new Timer thread. InstanceId={}.", _InstanceId);
							_KeepAliveTimer = new Timer(this.TimerMessageRequestCallback, 
								null, delay, delay);
						}
						else
						{
                            TraceTopics.Session.note("Changing Timer to {} ms. InstanceId={}.", delay, _InstanceId);
							_KeepAliveTimer.Change(delay, delay);
						}
					}
				}
				catch(Exception ex)
				{
                    TraceTopics.Session.exception(ex, "InstanceId={}.", _InstanceId);

					throw;
				}
			}
		}

		private void HandleUserEffectiveStationChange(PELMEDEX.ThinBridge.Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Processing change to the user's effective station. InstanceId={}", _InstanceId);
				try
				{
					// Payload layout: the user id, then the new effective station.
					string userId = message.Payload.Reader.ReadString();
					string effectiveStation = message.Payload.Reader.ReadString();

					// Both comparisons ignore case. A message for a different user is ignored with
					// a warning, and an unchanged station returns early, so
					// OnEffectiveStationChanged fires only on a real change.
					if (String.Compare(_UserId, userId, StringComparison.OrdinalIgnoreCase) == 0)
					{
						if (String.Compare(_EffectiveStation, effectiveStation, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// Don't actually set it if they are the same...
							return;
						}
						_EffectiveStation = effectiveStation;

						EffectiveStationChangedEventArgs eventArgs = new EffectiveStationChangedEventArgs(userId, effectiveStation);
						OnEffectiveStationChanged(eventArgs);
					}
					else
					{
						TraceTopics.Session.warning("Ignoring user effective station changed.  Event received for user ID {}, but current user ID is {}. InstanceId={}", userId, _UserId, _InstanceId);
					}
				}
				catch(Exception ex)
				{
					TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);

					throw;
				}
			}
		}

		private void HandleSessionManagerTooBusyChanged(Message message)
		{
			using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					// Reading goes through an Ion BinaryReader built over the payload reader's
					// base stream. That reader reads the marker-delimited layout: start marker,
					// event Int32, operational bool, UInt32 pair count, string pairs, end marker.
					var reader = new PELMEDEX.Ion.Serialization.BinaryReader(message.Payload.Reader.BaseStream);

					reader.ReadMarkerStart();

					var tooBusyEvent = ToSessionManagerTooBusyEvent(reader.ReadInt32());
					bool isOperational = reader.ReadBool();

					uint tooBusyDictCount = reader.ReadUInt32();
					// The count only presizes the dictionary. Writing through the indexer means a
					// duplicate key overwrites the earlier value instead of throwing.
					var sessionManagerTooBusyAdditionalDetails = new Dictionary<string, string>((int)tooBusyDictCount);

					for (int i = 0; i < tooBusyDictCount; i++)
					{
						string key = reader.ReadString();
						string value = reader.ReadString();
						sessionManagerTooBusyAdditionalDetails[key] = value;
					}
					reader.ReadMarkerEnd();

					// Only two events are acted on. None, which is what an unknown wire value maps
					// to, matches no case and is silently ignored.
					switch (tooBusyEvent)
					{
						case InternalSessionManagerTooBusyEvent.eSessionManagerTooBusyEvent_QueueNotificationsSuspended:
							{
								// Subscribers receive the reader itself along with the parsed
								// event, operational flag and detail dictionary.
								var args = new InternalSessionManagerTooBusyChangedEventArgs(
									tooBusyEvent,
									isOperational,
									sessionManagerTooBusyAdditionalDetails,
									reader);
								EventHelper.SafeRaise(InternalQueueNotificationsSuspendedChanged, this, args, TraceTopics.Session);
							}
							break;

						case InternalSessionManagerTooBusyEvent.eSessionManagerTooBusyEvent_NotificationSuppressed:
							{
								// A suppressed notification carries a further marker-delimited
								// Int32, the suppressed event ID, which is only traced.
								reader.ReadMarkerStart();
								int suppressedEventId = reader.ReadInt32();
								reader.ReadMarkerEnd();

								TraceTopics.Session.warning("Received notification suppressed for EventID={}. InstanceId={}",
									suppressedEventId, _InstanceId);
							}
							break;
					}
				}
				catch (Exception ex)
				{
					TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);

					throw;
				}
			}
		}

		private InternalSessionManagerTooBusyEvent ToSessionManagerTooBusyEvent(int internalSessionManagerTooBusyEvent)
		{
			// Wire value 1 maps to QueueNotificationsSuspended and 2 to NotificationSuppressed.
			// Any other value, for example 7, is traced and returns None.
			InternalSessionManagerTooBusyEvent retVal = InternalSessionManagerTooBusyEvent.eSessionManagerTooBusyEvent_None;
			switch (internalSessionManagerTooBusyEvent)
			{
				case 1:
					retVal = InternalSessionManagerTooBusyEvent.eSessionManagerTooBusyEvent_QueueNotificationsSuspended;
					break;
				case 2:
					retVal = InternalSessionManagerTooBusyEvent.eSessionManagerTooBusyEvent_NotificationSuppressed;
					break;
				default:
					TraceTopics.Session.warning("Unknown value '{}' for SessionManagerTooBusyEvent, using InternalSessionManagerTooBusyEvent.None.", internalSessionManagerTooBusyEvent);
					break;
			}
			return retVal;
		}

		private void HandleSensitiveDataContextChanged(Message message)
		{
			using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);
				try
				{
					var msg = new InternalMessages.SensitiveDataContextChangedEvent();
					// Parsing of the payload is left to the event class, which receives this
					// session and the payload reader.
					msg.ReadFrom(this, message.Payload.Reader);

					// Only stringify the collection if verbose trace topic is enabled
					if (TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote))
					{
						// The attribute collection is formatted into a string only when verbose
						// tracing is enabled, so the formatting cost is avoided otherwise.
						TraceTopics.Statistics.verbose("Sensitive Data: ShouldSuppressTracing={}, SensitiveAttributes={}",
							msg.ShouldSuppressSensitiveDataTracing, StreamHelpers.TraceCollection(null, msg.SensitiveAttributes, null));
					}

					// The suppression flag and the attribute set are passed to
					// _SensitiveDataContext together in one call.
					_SensitiveDataContext.SetContext(msg.ShouldSuppressSensitiveDataTracing, msg.SensitiveAttributes);
				}
				catch (Exception ex)
				{
					TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);

					throw;
				}
			}
		}

		private void StopKeepAliveTimer()
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				// The null check makes repeated calls harmless. Setting the field to null lets the
				// next keep-alive message create a fresh timer.
				if (_KeepAliveTimer != null)
				{
					TraceTopics.Session.note("Stopping KeepAlive Timer. InstanceId={}", _InstanceId);
					_KeepAliveTimer.Dispose();
					_KeepAliveTimer = null;
				}
			}
		}

		private void TimerMessageRequestCallback(Object state)
		{
			using (ContextAttributeTracer ctx = TraceContext.SessionId.create(_SessionId))
			{
				using (ScopeTrace scope = TraceTopics.Session.scope())
				{
					TraceTopics.Session.status("Invoked.  InstanceId={}.", _InstanceId);
			
					// The timer stops itself once the session id is zero, for example after a
					// forced logout, or once the connection state is anything other than Up.
					if (_SessionId == 0 || _ConnectionState != ConnectionState.Up)
					{
						TraceTopics.Session.status("Stopping keep-alive timer since we're not connected. SessionId={}, PreviousSessionId={}, InstanceId={}.",
							_SessionId, _PreviousSessionId, _InstanceId);
						StopKeepAliveTimer();
					}
					else
					{	
						try
						{
							// The clock-skew request is addressed to the manager object, carries
							// the current session id, and uses the session's serializer
							// instructions.
							var requestMessage = new Message(ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId,
								(uint)InternalMessageSessionMessageEventId.RequestClockSkewSessionEventId,
								Instructions);

                            // _BridgeClient is read once, so the same client both sends the
                            // request and is checked in HandleUpdateClockSkew. If the client is
                            // replaced while the request is in flight, the reply is ignored.
                            var sender = _BridgeClient;
							var responseMessage = sender.Send(requestMessage);
							if (responseMessage != null)
							{
								TraceTopics.Session.status("Received Response.  InstanceId={}.", _InstanceId);
								HandleUpdateClockSkew(sender, responseMessage);
								TraceTopics.Session.status("Approximate Memory: {} bytes. InstanceId={}.", GC.GetTotalMemory(false), _InstanceId);
							}
						}
						catch(Exception ex)
						{
							// Exceptions are traced and not rethrown. An unhandled exception in a
							// thread-pool Timer callback would otherwise terminate the process.
							TraceTopics.Session.exception(ex, "InstanceId={}.", _InstanceId);
						}
					}
				}
			}
		}

		/// <summary>Handles response to clock skew message</summary>
        private void HandleUpdateClockSkew(PooledIPBridgeClient sender, Message message)
		{
            using (ScopeTrace scope = TraceTopics.Session.scope())
			{
				if (sender != _BridgeClient)
				{
					TraceTopics.Session.verbose("Received ClockSkew message for old BridgeClient, ignoring. InstanceId={}.", _InstanceId);
					return;
				}
		
				// Read error information sent with message
				int errorCode = 0;
				string errorText = null;
				string[] variables;
				// The error block is read first. A non-negative code means a server timestamp
				// follows. A negative code means the keep-alive failed, and the connection is
				// reported lost with the server's error text.
				StreamErrorInformation.ReadLastError(message.Payload.Reader, out errorCode, out errorText, false, out variables);
		
				if (errorCode >= 0)
				{
					TimeSpan oldClockSkew = _ClockSkew;
					// The local time is captured just before the remote time is read, so the skew
					// includes the time the reply spent in transit.
					DateTime receiveTimeLocal = DateTime.Now;
					DateTime receiveTimeRemote = StreamDateTime.ReadRaw(message.Payload.Reader);
					UpdateClockSkew(receiveTimeRemote, receiveTimeLocal);
					TraceTopics.Session.status("Change ClockSkew from {} to {}. InstanceId={}", oldClockSkew, _ClockSkew, _InstanceId);
				}
				else
				{
					TraceTopics.Session.warning("Error received in ClockSkew message [{}], changing connection state to Lost. InstanceId={}", errorCode, _InstanceId);
					// The keep alive no longer works....
					// The server died for one reason or another.
					ProcessConnectionEvent(ConnectionEvent.ConnectionLost, ConnectionStateReason.ServerNotResponding, errorText);
				}
			}
		}
        
		private void UpdateClockSkew(DateTime server, DateTime client)
		{
			using (ContextAttributeTracer ctx = TraceContext.SessionId.create(_SessionId))
			{
				TraceTopics.Session.status("serverTime={}, clientTime={}, InstanceId={}",
					server.ToUniversalTime(), client.ToUniversalTime(), _InstanceId);

				// The skew is server minus client, so a positive value means the server is ahead.
				// For example, a server time of 10:00:05 against a client time of 10:00:00 gives
				// +5 seconds. The UTC conversion is used only for the trace.
				_ClockSkew = server - client;
			}
		}

		private static InternalSessionType ToInternalSessionType(AuthSettings authSettings, StationSettings stationSettings)
		{
			// Restricted authentication takes precedence, so a restricted login with stationless
			// settings is still reported as restricted.
			if (authSettings is RestrictedAuthSettings)
			{
				return InternalSessionType.eSessionTypeRestricted;
			}
			else if (stationSettings is StationlessSettings)
			{
				return InternalSessionType.eSessionTypeStationless;
			}
			else
			{
				return InternalSessionType.eSessionTypeFullLogin;
			}
		}

		public void CheckSession()
		{
			// The session id is zero before login and after HandleSessionForceLogout, and in
			// either case this check throws a SessionDisconnectedException.
			if (_SessionId == 0)
			{
				TraceTopics.Session.warning("No Session. Previous Session ID = {}. InstanceId={}", _PreviousSessionId, _InstanceId);
				throw new SessionDisconnectedException(_CultureInfo);
			}
		}
	}
}
