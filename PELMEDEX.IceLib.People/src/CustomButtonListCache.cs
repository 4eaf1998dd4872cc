/*
 * Keeps the session's custom-button list in the shared watched-object cache and turns server
 * traffic into change events for list watchers. Starting a watch sends a query, parses each button
 * entry plus optional trailing sections for notification flags and locations, fills the cache,
 * then asks the server to push list changes. A failure anywhere in that sequence takes the queried
 * entries back out of the cache. Pushed change messages use the same layout and are compared with
 * the cache to produce changed, added and deleted keys before the watchers are notified.
 * _WatchingNotifications records whether the push subscription is on, so a query only subscribes
 * when needed and stopping only unsubscribes when a subscription exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People.Internal;
using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People {
	internal class CustomButtonListCache : PeopleWatchedObjectsCache<CustomButton, CustomButtonCache, CustomButtonProperty> {
		/// <summary>
		/// Request type for the one-shot list query; its response carries the button entries and
		/// the optional trailing sections.
		/// </summary>
		private const long QueryMyPeopleCustomButtonListMessageType = 97L;
		/// <summary>
		/// Request type that turns the server's push of list changes on or off, depending on the
		/// first boolean in its payload.
		/// </summary>
		private const long MyPeopleCustomButtonListMessageType = 98L;

		/// <summary>
		/// Set once a watch request with enable=true has succeeded; cleared when watching stops so
		/// that the next query subscribes again.
		/// </summary>
		private bool _WatchingNotifications;
		#region Constructors
		internal CustomButtonListCache(PeopleManager peopleManager) : base(peopleManager, true) { }
		#endregion

		#region Base class overrides
		/// <summary>
		/// Each start of watching re-reads the full list, so the cache is refreshed even when a
		/// subscription already exists; returning null supplies no follow-up action.
		/// </summary>
		protected override Action StartWatchingImpl(string[] objectNames) {
			using (TraceTopics.People.scope()) {
				try {
					// Get the list when we start watching
					QueryCustomButtons();
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}

			return null;
		}

		/// <summary>
		/// Changing the watched names sends nothing to the server, because the query and the
		/// subscription cover the whole list rather than named objects.
		/// </summary>
		protected override Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects) {
			return null;
		}
		
		protected override Action StopWatchingImpl() {
			using (TraceTopics.People.scope()) {
				// The flag is cleared before the connection check, so even when no unsubscribe
				// message can be sent, the next query will request a fresh subscription.
				bool tmpWatchingNotifications = _WatchingNotifications;
				_WatchingNotifications = false;

				if (PeopleManager.Session.ConnectionState != ConnectionState.Up) {
					TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
					return null;
				}

				try {
					if (tmpWatchingNotifications) {
						TraceTopics.People.note("Stopping notifications...");
						if (!RequestCustomButtonListWatch(false)) {
							TraceTopics.People.note("RequestCustomButtonListWatch method returned false");
						}
					}
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
			return null;
		}

		protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames) { }
		#endregion


		/// <summary>
		/// Queries CIC for the list of our custom buttons
		/// </summary>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.InvalidOperationException"></exception>
		/// <exception cref="IceLib.Connection.NotConnectedException"></exception>
		/// <exception cref="IceLib.Connection.ConnectionLostException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="PELMEDEX.IceLib.PropertyNotInitializedException"></exception>
		/// <exception cref="System.Net.Sockets.SocketException"></exception>
		/// <exception cref="PELMEDEX.IceLib.CompoundPropertyNotInitializedException"></exception>
		/// <exception cref="PELMEDEX.IceLib.TimeoutException"></exception>
		/// <exception cref="PELMEDEX.IceLib.PropertyNotInitializedException"></exception>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="System.Net.Sockets.SocketException"></exception>
		/// <exception cref="IceLib.Connection.NotConnectedException"></exception>
		/// <exception cref="IceLib.Connection.MessageFormatException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="IceLib.Connection.ProtocolException"></exception>
		/// <exception cref="IceLib.Connection.UnexpectedResponseException"></exception>
		/// <exception cref="IceLib.Connection.ConnectionLostException"></exception>
		/// <exception cref="IceLib.Connection.BadResponseException"></exception>
		/// <exception cref="System.TimeoutException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		/// <exception cref="PELMEDEX.IceLib.TimeoutException"></exception>
		/// <exception cref="System.Net.Sockets.SocketException"></exception>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="PELMEDEX.IceLib.Connection.TraceableException"></exception>
		/// <exception cref="PELMEDEX.IceLib.CompoundPropertyNotInitializedException"></exception>
		/// <exception cref="System.Net.Sockets.SocketException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		private void QueryCustomButtons() {
			using (TraceTopics.People.scope()) {
				// Records the entries this call put into the cache so the catch block can remove
				// them again; their order follows the wire order and is used as the index by the
				// trailing sections.
				Collection<CustomButtonCache> queriedCustomButtons = new Collection<CustomButtonCache>();
				try {
					PeopleManager.Session.CheckSession();

					Message requestMessage = PeopleManager.Session.CreateMessage(QueryMyPeopleCustomButtonListMessageType);
					Message responseMessage = PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);

					NotifierReader reader = responseMessage.Payload.Reader;

					// The response starts with a count of entries, each of which
					// ReadCustomButtonEntry reads in full.
					uint count = reader.ReadUInt32();
					for (int i = 0; i < count; i++) {
						// Create ourselves
						CustomButtonCache buttonCache = ReadCustomButtonEntry(reader);
						if (buttonCache != null) {
							// Add ourselves to the cache
							AddObjectToCache(buttonCache.Key, buttonCache);
							queriedCustomButtons.Add(buttonCache);
						}
						TraceTopics.People.note("Got buttonCache: {}", buttonCache == null ? "null" : buttonCache.Key);
					}

					// Server should understand which subsequent functionality this client expects, by checking certain properties of this client, and
					// only send such information, if it is anticipated to be understood.
					// Base TouchPoint Client functions with a pre-4.5.jf2 Server, and will treat the lack of data as: All Buttons for Interaction Types
					// will be of all Types.
					if (reader.BaseStream.Position != reader.BaseStream.Length) {
						// Client 4.5.jf2 requirement.
						uint displayNotificationCount  = reader.ReadUInt32();
						// Flags are applied by position: the i-th flag belongs to the i-th button
						// read above.
						for (int i = 0; i < displayNotificationCount; i++) {
							bool displayNotification = reader.ReadBoolean();

							CustomButtonCache button = queriedCustomButtons[i];
							if (button != null) {
								button.DisplayNotification = displayNotification;
							}
						}
					}

					// Position is checked again because the location section can be absent even
					// when the flag section was present. For example, two entries followed only by
					// a flag section get their flags and then the legacy Queue location with all
					// types.
					if (reader.BaseStream.Position != reader.BaseStream.Length) {
						// Client client 1.3 requirement.
						uint locationalDataCount = reader.ReadUInt32();
						for (int i = 0; i < locationalDataCount; i++) {
							ReadCustomButtonLocationalData(reader, queriedCustomButtons[i]);
						}					
					} else {
						// server 3.0 requirement.
						for (int i = 0; i < count; i++) {
							SetLegacyCustomButtonLocationalData(queriedCustomButtons[i]);
						}					
					}

					// Only generate watch request if we aren't already watching
					if (!_WatchingNotifications) {
						TraceTopics.People.note("Requesting notifications...");
						if (RequestCustomButtonListWatch(true)) {
							_WatchingNotifications = true;
						}
					}
				}
				catch (Exception e) {
					// Any failure, including one from the watch request after parsing succeeded,
					// removes every button this call added, so the cache does not keep a partial
					// list; the exception is then rethrown.
					foreach (CustomButtonCache cachedCustomButton in queriedCustomButtons) {
						RemoveObjectFromCache(cachedCustomButton.Key);
					}

					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Legacy default: Queue location and every InteractionType except None. A null entry is
		/// skipped.
		/// </summary>
		private static void SetLegacyCustomButtonLocationalData(CustomButtonCache details) {
			if (details != null) {
				details.Locations = CustomButtonLocations.Queue;
				details.InteractionTypes.Clear();
				// Enum.GetValues lists every defined member, so InteractionType members added
				// later are included without changes here.
				foreach (InteractionType interactionType in Enum.GetValues(typeof(InteractionType))) {
					if (interactionType != InteractionType.None) {
						details.InteractionTypes.Add(interactionType);
					}
				}
			}
		}

		private static void ReadCustomButtonLocationalData(NotifierReader reader, CustomButtonCache details) {
			using (TraceTopics.People.scope()) {
				try {
					List<InternalCustomButtonLocation> tmpLocations = new List<InternalCustomButtonLocation>();
					// Layout per button: an int32 location count, that many int32 location codes,
					// then a string array of interaction type names.
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++) {
						tmpLocations.Add((InternalCustomButtonLocation)reader.ReadInt32());
					}

					string[] tmpTypes = reader.ReadStrings();

					// All bytes for this button are consumed before this check, so a null target
					// still leaves the reader at the next button's data.
					if (details != null) {
						// Locations is rebuilt from scratch as flags: the codes [Interaction,
						// Queue] give Queue | Interaction, and unrecognised codes add nothing.
						details.Locations = CustomButtonLocations.None;
						foreach (InternalCustomButtonLocation location in tmpLocations) {
							if (location == InternalCustomButtonLocation.Queue) {
								details.Locations |= CustomButtonLocations.Queue;
							} else if (location == InternalCustomButtonLocation.Interaction) {
								details.Locations |= CustomButtonLocations.Interaction;
							}
						}

						// Types are replaced rather than merged, so no earlier values remain
						// alongside the ones read here.
						details.InteractionTypes.Clear();
						// Type names that map to None are dropped rather than stored.
						foreach (string interactionType in tmpTypes) {
							InteractionType type = Interaction.ToInteractionType(interactionType);
							if (type != InteractionType.None) {
								details.InteractionTypes.Add(type);
							}
						}
					}
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}

		}

		/// <summary>
		/// Reads from the NotifierReader into a CustomButton
		/// </summary>
		/// <param name="reader">The NotifierReader to read a CustomButton from.</param>
		/// <returns>The instance that was read, otherwise null if the custom button type is not supported in IceLib.</returns>
		/// <exception cref="PELMEDEX.IceLib.TimeoutException"></exception>
		/// <exception cref="System.Net.Sockets.SocketException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		private static CustomButtonCache ReadCustomButtonEntry(NotifierReader reader) {
			using (TraceTopics.People.scope()) {
				try {
					CustomButtonCache details = new CustomButtonCache();

					// Each entry begins with a metadata string that is compared against a fixed
					// literal; a mismatch is only logged, and parsing continues with the field
					// layout below.
					string metadata = reader.ReadString();
					if (metadata != "SSBSSDBSSD") {
						TraceTopics.People.warning("MetaData! Expected {}: Got {}", "SSBSSDBSSD", metadata);
					}
				
				    // Field order must match the wire exactly: key, text, enabled, icon file, icon
				    // data, availability code, deactivate-after-use, description, local
				    // application, action code.
				    details.Key = reader.ReadString();
					details.Text = reader.ReadString();
					details.Enabled = reader.ReadBoolean();
					details.IconFile = reader.ReadString();
					details.IconData = reader.ReadString();
					// The availability and action codes are read as raw internal enums and
					// translated only after every field has been consumed, so an unknown code does
					// not shift the reader.
					InternalCustomButtonAvailability availability = (InternalCustomButtonAvailability)reader.ReadInt32();
					details.DeactivateAfterUse = reader.ReadBoolean();
					details.Description = reader.ReadString();

					details.LocalApplication = reader.ReadString();
					InternalCustomButtonActionType action = (InternalCustomButtonActionType)reader.ReadInt32();

					// Only the three known availability codes set Availability; any other code is
					// logged as a warning.
					switch(availability) {
						case InternalCustomButtonAvailability.Always:
							details.Availability = CustomButtonAvailability.Always;
							break;

						case InternalCustomButtonAvailability.WithActiveInteractionSelected:
							details.Availability = CustomButtonAvailability.WithActiveInteractionSelected;
							break;

						case InternalCustomButtonAvailability.WithInteractionSelected:
							details.Availability = CustomButtonAvailability.WithInteractionSelected;
							break;

						default:
							TraceTopics.People.warning("Unknown custom button availability {}", availability);
							details.Action = CustomButtonAction.None;
							break;
					}

					// None and NoneWithResult both become CustomButtonAction.None without a
					// warning; any other unmapped code is logged first and also becomes None.
					switch (action) {
						case InternalCustomButtonActionType.CustomNotification:
							details.Action = CustomButtonAction.CustomNotification;
							break;

						case InternalCustomButtonActionType.LaunchApplication:
							details.Action = CustomButtonAction.LaunchApplication;
							break;

						default:
							if (!action.Equals(InternalCustomButtonActionType.None) && !action.Equals(InternalCustomButtonActionType.NoneWithResult)) {
								TraceTopics.People.warning("Unknown custom button action {}", action);
							}
							details.Action = CustomButtonAction.None;
							break;
					}
					
					return details;
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}


		/// <summary>
		/// Returns true once the server answers without an error; any failure is traced and
		/// rethrown instead of returning false.
		/// </summary>
		private bool RequestCustomButtonListWatch(bool enableWatch) {
			using (TraceTopics.People.scope()) {
				try {
					TraceTopics.People.status("Invoked. enableWatch={}", enableWatch);

					Message requestMessage = PeopleManager.Session.CreateMessage(MyPeopleCustomButtonListMessageType);
					// The payload is two booleans: whether to watch, then whether location data is
					// wanted.
					requestMessage.Payload.Writer.Write(enableWatch).Write(false); // client may understand locations - if this client understands locations,
					                                                               // and wants the locations, set this to true, otherwise, set it to false.
					PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);

					return true;
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Applies a pushed full custom-button list: the message carries every current button
		/// rather than a delta, so any watched key missing from it is treated as deleted.
		/// </summary>
		internal void HandleCustomButtonListChangedMessage(Message message) {
			using (TraceTopics.People.scope()) {
				try {
					TraceTopics.People.note("PeopleId={}", PeopleManager.PeopleId);
					// Without watchers the message is dropped unread; the cache is filled again by
					// the query when watching starts.
					if (WatchCount == 0) {
						TraceTopics.People.note("No watchers for custom buttons, ignoring...");
						return;
					}

					NotifierReader reader = message.Payload.Reader;

					uint count = reader.ReadUInt32();
					// Slots stay aligned with wire order so that the trailing flag and location
					// sections can be applied by index, as in QueryCustomButtons.
					CustomButtonCache[] updatedCustomButtons = new CustomButtonCache[count];
					// Keys of the custom buttons that were read.
					List<string> ObjectNames = new List<string>();

					for (int i = 0; i < count; i++) {
						CustomButtonCache updatedCustomButton = ReadCustomButtonEntry(reader);
                        if (updatedCustomButton != null) {
                            updatedCustomButtons[i] = updatedCustomButton;
                            ObjectNames.Add(updatedCustomButton.Key);
                        }

                        TraceTopics.People.note("Got custom button {}", updatedCustomButton == null ? "null" : updatedCustomButton.Key);
					}

					if (reader.BaseStream.Position != reader.BaseStream.Length) {
						// Client 4.5.jf2 requirement.
						uint displayNotificationCount = reader.ReadUInt32();
						for (int i = 0; i < displayNotificationCount; i++) {
							bool displayNotification = reader.ReadBoolean();

							CustomButtonCache button = updatedCustomButtons[i];
							if (button != null) {
								button.DisplayNotification = displayNotification;
							}
						}
					}
					if (reader.BaseStream.Position != reader.BaseStream.Length) {
						// Client 1.3 requirement.
						uint locationalDataCount = reader.ReadUInt32();
						for (int i = 0; i < locationalDataCount; i++) {
							ReadCustomButtonLocationalData(reader, updatedCustomButtons[i]);
						}
					} else {
                        // Server 3.0 requirement.
						for (int i = 0; i < count; i++) {
							SetLegacyCustomButtonLocationalData(updatedCustomButtons[i]);
						}
					}

					// Create the basis variables to contain the update, addition, and deletion of buttons.
					Dictionary<string, ReadOnlyCollection<CustomButtonProperty>> updatedInstances = new Dictionary<string, ReadOnlyCollection<CustomButtonProperty>>(StringComparer.CurrentCultureIgnoreCase);
					Collection<string> addedInstances = new Collection<string>();
					Collection<string> deletedInstances = new Collection<string>();

					// UpdateObjectInCache compares each entry with the cached copy and reports a
					// disposition; Changed results carry the changed properties, Added results
					// only the key, and any other disposition is left out of the event.
					foreach(CustomButtonCache updatedCustomButton in updatedCustomButtons) {
						List<CustomButtonProperty> updatedProperties = null;
						PeopleWatchedObjectsCache<CustomButton, CustomButtonCache, CustomButtonProperty>.UpdateDisposition disposition = UpdateObjectInCache(updatedCustomButton.Key, updatedCustomButton, ref updatedProperties);

						switch (disposition) {
							case PeopleWatchedObjectsCache<CustomButton, CustomButtonCache, CustomButtonProperty>.UpdateDisposition.Changed:
								// updatedInstances compares keys ignoring case under the current
								// culture, so two entries whose keys differ only by case make Add
								// throw.
								updatedInstances.Add(updatedCustomButton.Key, new ReadOnlyCollection<CustomButtonProperty>(updatedProperties));
								break;
							case PeopleWatchedObjectsCache<CustomButton, CustomButtonCache, CustomButtonProperty>.UpdateDisposition.Added:
								addedInstances.Add(updatedCustomButton.Key);
								break;
						}
					}

					// Deleted keys are the watched keys that are missing from the message. For
					// example, watched keys {A, B} and a message holding A and C give deleted {B},
					// with C reported as added if it is new. ObjectNames.Contains compares
					// case-sensitively.
					string[] watchedObjectsList = GetWatchedObjectsList();
					foreach (string watchedObject in watchedObjectsList) {
						// this works since the button key is a unique identifier
						if (!ObjectNames.Contains(watchedObject)) {
							deletedInstances.Add(watchedObject);
							RemoveObjectFromCache(watchedObject);
						}
					}

					// Watchers are notified only when at least one key changed, was added or was
					// deleted.
					if (updatedInstances.Count > 0 || addedInstances.Count > 0 || deletedInstances.Count > 0) {
						// Safely move the watchers array to a new container and then fire events
						List<CustomButtonList> wList = new List<CustomButtonList>();
						// The watcher list is copied under SyncRoot and the events are raised
						// after the lock is released, so handlers run without holding it.
						lock (SyncRoot) {
							foreach (KeyValuePair<object, ObjectNames> kvp in Watchers) {
								CustomButtonList qList = kvp.Key as CustomButtonList;
								// Unconditionally add the watcher.
								wList.Add(qList);
							}
						}

						foreach (CustomButtonList listener in wList) {
							// Each listener gets its own read-only wrappers, but they all wrap the
							// same added and deleted collections and share the same
							// updatedInstances dictionary.
							listener.OnObjectsChanged(updatedInstances, new ReadOnlyCollection<string>(addedInstances), new ReadOnlyCollection<string>(deletedInstances));
						}
					}

				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}

		/// <see cref="IceLib.People.PeopleManager.ActivateButtonAction(string)" />
		public void ActivateButtonAction(string buttonId) {
			// Passes a null interaction, which is sent as interaction id 0.
			ActivateButtonAction(buttonId, null);
		}

		/// <see cref="IceLib.People.PeopleManager.ActivateButtonAction(string,PELMEDEX.IceLib.Interactions.InteractionId)"  />
		public void ActivateButtonAction(string buttonId, InteractionId interactionId) {
			using (TraceTopics.People.scope()) {
				try {
					// Sends the button key and the interaction's RawId cast to uint as a typed
					// request; a null interactionId is sent as 0.
					PeopleManager.Session.CheckSession();
        
					// interactionId can be null if no interaction is active
					// also, buttonId can NOT be null.
					PeopleManager.Session.SendMessageAndThrowIfError<ExecuteButtonActionRequest, ExecuteButtonActionResponse>(new ExecuteButtonActionRequest() {
						InteractionId = (uint)(interactionId != null ? interactionId.RawId : 0),
						ButtonId = buttonId,
					});
				}
				catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}
	}
}
