/*
 * Keeps a per-user, in-memory copy of response data from the server: one editable user document,
 * named server documents, and three keyed collections of message, URL and file items.
 * GetAvailableResponsesImpl loads a full snapshot and Initialize merges it in, and until that
 * happens the public getters throw. HandleRxDataChanges parses pushed change messages and merges
 * each entry through MergeDocumentChange or MergeRxItemChange, then hands every resulting event to
 * each subscribed ResponseManager. SubscribeImpl sends a watch request to the server only when the
 * first watcher joins or the last one leaves. Data is guarded by m_LockObject and the watcher list
 * by its own lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Manages Responses received from server by applying updates and tracking.
	/// </summary>
	internal class ResponseManagementCache
	{
		#region Fields
		private readonly PeopleManager m_PeopleManager;
		private string m_UserId = string.Empty;
		private string m_Server = string.Empty;
		/// <summary>
		/// Keyed by item name with culture-aware, case-insensitive matching, so names that differ
		/// only in case share one entry; the URL and file dictionaries below follow the same rule.
		/// </summary>
		private readonly Dictionary<string, ResponseItem> m_InteractionMessages = new Dictionary<string, ResponseItem>(StringComparer.CurrentCultureIgnoreCase);
		private readonly Dictionary<string, ResponseItem> m_InteractionUrls = new Dictionary<string, ResponseItem>(StringComparer.CurrentCultureIgnoreCase);
		private readonly Dictionary<string, ResponseItem> m_InteractionFiles = new Dictionary<string, ResponseItem>(StringComparer.CurrentCultureIgnoreCase);
		/// <summary>
		/// Server documents keyed by title; a title already present is reconstructed in place
		/// instead of being added again.
		/// </summary>
		private readonly Dictionary<string, ResponseDocument> m_ServerDocuments = new Dictionary<string, ResponseDocument>(StringComparer.CurrentCultureIgnoreCase);
		private EditableResponseDocument m_UserDocument;
		/// <summary>
		/// Copied from each snapshot in Initialize and exposed through InitCollapsed.
		/// </summary>
		private bool m_InitCollapsed;
		/// <summary>
		/// False until Initialize or a user document update completes; throwIfNoData makes every
		/// data getter throw while it stays false.
		/// </summary>
		private bool m_HasData;
		/// <summary>
		/// Mirrors whether at least one watcher is subscribed; SubscribeImpl sets it only on the
		/// 0-to-1 and 1-to-0 transitions.
		/// </summary>
		private bool m_ReceivingUpdates;
		/// <summary>
		/// Synchronization object.
		/// </summary>
		private readonly object m_LockObject = new object();
		/// <summary>
		/// List of watchers.
		/// </summary>
		private readonly List<ResponseManager> m_ManagedWatchers = new List<ResponseManager>();
		/// <summary>
		/// Static, so one serializer of each kind is shared by every cache instance.
		/// </summary>
		private static readonly XmlSerializer m_RxDocSerializer = new XMLRxDocSerializer();
		private static readonly XmlSerializer m_RxDataSerializer = new XMLRxDataSerializer();

		#endregion

		/// <summary>
		/// Only stores the manager and user id; no data is loaded until GetAvailableResponsesImpl
		/// runs.
		/// </summary>
		internal ResponseManagementCache(PeopleManager peopleManager, string userId)
		{
			using (TraceContext.SessionIdFromSession(peopleManager.Session))
			{
				m_PeopleManager = peopleManager;
				m_UserId = userId;

				TraceTopics.People.note("userId={}", m_UserId);
			}
		}

		#region Properties

		internal PeopleManager PeopleManager
		{
			get { return m_PeopleManager; }
		}

		internal string UserId
		{
			get { return m_UserId; }
		}


		/// <summary>
		/// Callers must hold m_LockObject so the check and the read that follows see the same
		/// state.
		/// </summary>
		private void throwIfNoData()
		{
			if (!m_HasData)
			{
				throw new InvalidOperationException(Localization.LoadString(m_PeopleManager.Session, "RESPONSES_NOT_READY_ERROR"));
			}
		}

		internal bool InitCollapsed
		{
			get
			{
				bool returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();
					returnVal = m_InitCollapsed;
				}

				return returnVal;
			}
		}

		/// <summary>
		/// User Document.
		/// </summary>
		internal EditableResponseDocument UserDocument
		{
			get
			{
				EditableResponseDocument returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();
					returnVal = m_UserDocument;
				}

				return returnVal;
			}
		}

		/// <summary>
		/// Server documents.
		/// </summary>
		internal ReadOnlyCollection<ResponseDocument> ServerDocuments
		{
			get
			{
				ReadOnlyCollection<ResponseDocument> returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();

					List<ResponseDocument> list = new List<ResponseDocument>();
					list.AddRange(m_ServerDocuments.Values);
					returnVal = list.AsReadOnly();
				}

				return returnVal;
			}
		}

		internal ReadOnlyCollection<ResponseItem> InteractionFiles
		{
			get
			{
				ReadOnlyCollection<ResponseItem> returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();
					// The same snapshot approach applies here and in the URL and message getters:
					// the caller gets a frozen copy of the values.
					returnVal = new List<ResponseItem>(m_InteractionFiles.Values).AsReadOnly();
				}

				return returnVal;
			}
		}

		internal ReadOnlyCollection<ResponseItem> InteractionUrls
		{
			get
			{
				ReadOnlyCollection<ResponseItem> returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();
					returnVal = new List<ResponseItem>(m_InteractionUrls.Values).AsReadOnly();
				}

				return returnVal;
			}
		}

		internal ReadOnlyCollection<ResponseItem> InteractionMessages
		{
			get
			{
				ReadOnlyCollection<ResponseItem> returnVal;

				lock (m_LockObject)
				{
					throwIfNoData();
					returnVal = new List<ResponseItem>(m_InteractionMessages.Values).AsReadOnly();
				}

				return returnVal;
			}
		}
		#endregion


		#region Methods

		/// <summary>
		/// Re-entering m_LockObject is allowed because Monitor locks are reentrant, which is how
		/// MergeDocumentChange calls this while it already holds the lock.
		/// </summary>
		private bool RemoveDocument(string docName)
		{
			bool returnVal;

			lock (m_LockObject)
			{
				if (m_ServerDocuments.ContainsKey(docName))
				{
					m_ServerDocuments.Remove(docName);
					returnVal = true;
				}
				else
				{
					returnVal = false;
				}
			}

			return returnVal;
		}

		private ResponseDocument GetDocument(string docName)
		{
			ResponseDocument returnVal;

			lock (m_LockObject)
			{
				if (m_ServerDocuments.ContainsKey(docName))
				{
					returnVal = m_ServerDocuments[docName];
				}
				else
				{
					returnVal = null;
				}
			}

			return returnVal;
		}


		/// <summary>
		/// Drops the change when there is neither loaded data nor an active subscription, so a push
		/// arriving before the first load cannot create a partial user document.
		/// </summary>
		private void UpdateUserDoc(XMLRxDoc xmlUserDoc)
		{
			lock (m_LockObject)
			{
				if (!m_HasData && !m_ReceivingUpdates)
				{
					return;
				}

				if (m_UserDocument == null)
				{
					m_UserDocument = new EditableResponseDocument(xmlUserDoc);
				}
				else
				{
					m_UserDocument.Merge(xmlUserDoc);
				}

				// A user document update counts as data, so the getters stop throwing even when
				// Initialize has not run yet.
				m_HasData = true;
			}
		}

		/// <summary>
		/// Merges document change into our dataset.
		/// </summary>
		/// <param name="isUserDocument">Indicates if this is a user document.</param>
		/// <param name="deleted">True if document was deleted;False if document was updated.</param>
		/// <param name="docName">Document title.</param>
		/// <param name="xml">XmlDocument.</param>
		/// <returns>Merge Information.</returns>
		private ResponseChangedEventArgs MergeDocumentChange(bool isUserDocument, bool deleted, string docName, string xml)
		{
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("isUserDocument={}, deleted={} docName={}", isUserDocument, deleted, docName);

				ResponseChangedEventArgs returnVal;

				lock (m_LockObject)
				{
					TraceTopics.People.verbose("Contents are:\n{}", xml);

					ChangedResponseType changedType = isUserDocument ? ChangedResponseType.UserDocument : ChangedResponseType.ServerDocument;

					bool fireAdded = false;

					if (isUserDocument)
					{
						if (deleted)
						{
							// A delete passes null through UpdateUserDoc, and the event still
							// carries the current user document object.
							UpdateUserDoc(null);
							TraceTopics.People.verbose("User document is deleted. Notifying user");
							returnVal = new ResponseChangedEventArgs(ChangeType.Deleted, changedType, m_UserDocument, null);
						}
						else
						{
							TraceTopics.People.verbose("User document is updated. Notifying user");

							XMLRxDoc rxDoc;
							using (var s = new StringReader(xml))
							{
								rxDoc = (XMLRxDoc)m_RxDocSerializer.Deserialize(s);
							}

							UpdateUserDoc(rxDoc);
							returnVal = new ResponseChangedEventArgs(ChangeType.Modified, changedType, m_UserDocument, null);
						}
					}
					else
					{
						// The lookup, any add or remove, and the choice of event all run under one
						// lock, so a concurrent change cannot slip between the check and the
						// update.
						ResponseDocument currentDoc = GetDocument(docName);

						// it doesn't exist.
						if (currentDoc == null)
						{
							// trying to delete something that is not really there. Just ignore it.
							if (deleted)
							{
								TraceTopics.People.verbose("Server document does not exist and is deleted. Not notifying user");
								returnVal = null;
							}
							else if (xml.Length > 0)
							{
								TraceTopics.People.verbose("Server document is updated, does not exist in our cache. Document contents are not empty. Notifying user");

								XMLRxDoc rxDoc;
								using (var s = new StringReader(xml))
								{
									rxDoc = (XMLRxDoc)m_RxDocSerializer.Deserialize(s);
								}

								currentDoc = new ResponseDocument(false, rxDoc);

								m_ServerDocuments.Add(docName, currentDoc);
								fireAdded = true;
								// fireAdded is always true on this path, so the event is always
								// Created.
								returnVal = new ResponseChangedEventArgs(fireAdded ? ChangeType.Created : ChangeType.Modified, changedType, currentDoc, null);
							}
							else
							{
								TraceTopics.People.verbose("Server document is updated, does not exist in our cache. Document contents are empty. Ignoring change");
								returnVal = null;
							}
						}
						else if (deleted)
						{
							TraceTopics.People.verbose("Server Document exists, deleted. notifying user");
							RemoveDocument(docName);
							returnVal = new ResponseChangedEventArgs(ChangeType.Deleted, changedType, currentDoc, null);
						}
						else
						{
							// Empty XML leaves the stored document unchanged, but a Modified event
							// is still raised for it.
							if (xml.Length > 0)
							{
								TraceTopics.People.verbose("Server Document exists, updated. notifying user");
								XMLRxDoc rxDoc;
								using (var s = new StringReader(xml))
								{
									rxDoc = (XMLRxDoc)m_RxDocSerializer.Deserialize(s);
								}

								currentDoc.Reconstruct(rxDoc);
							}
							// fireAdded is still false on this path, so an existing document
							// always reports Modified.
							returnVal = new ResponseChangedEventArgs(fireAdded ? ChangeType.Created : ChangeType.Modified, changedType, currentDoc, null);
						}
					}
				}

				return returnVal;
			}
		}

		/// <summary>
		/// Returns Created for a new name, Modified for an existing one, Deleted with the removed
		/// item, or null when the type is None or a missing item is deleted.
		/// </summary>
		private ResponseChangedEventArgs MergeRxItemChange(ResponseItemType itemType, bool deleted, string name, string newValue)
		{
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.status("itemType={}, deleted={} name={}, value={}", itemType.ToString(), deleted, name, newValue);
				ResponseChangedEventArgs returnVal;
				lock (m_LockObject)
				{
					bool fireAdded = false;

					Dictionary<string, ResponseItem> list;
					switch (itemType)
					{
						case ResponseItemType.Message: list = m_InteractionMessages; break;
						case ResponseItemType.Url: list = m_InteractionUrls; break;
						case ResponseItemType.File: list = m_InteractionFiles; break;
						case ResponseItemType.None:
						default: return null;
					}

					ResponseItem item = null;
					if (!list.ContainsKey(name))
					{
						if (deleted)
						{
							// not exist and should be deleted, no need to notify
							TraceTopics.People.verbose("Item does not exist and it is deleted. No need to notify");
							return null;
						}

						TraceTopics.People.verbose("Adding new item");
						// The new item is stored first and then updated with newValue below, so a
						// new entry ends up in the same state as an updated one.
						item = new ResponseItem(itemType, name, newValue, string.Empty, null);
						list.Add(name, item);
						fireAdded = true;
					}

					item = list[name];
					if (deleted)
					{
						TraceTopics.People.verbose("Item exists and it is deleted.");
						list.Remove(name);
						// The event carries the removed item, so watchers still see its name and
						// last value.
						return new ResponseChangedEventArgs(ChangeType.Deleted, ChangedResponseType.ResponseItem, null, item);
					}

					TraceTopics.People.verbose("item exists, updating it.");

					item.Update(newValue);
					returnVal = new ResponseChangedEventArgs(fireAdded ? ChangeType.Created : ChangeType.Modified, ChangedResponseType.ResponseItem, null, item);
				}

				return returnVal;
			}
		}

		/// <summary>
		/// Maps the wire codes 1, 2 and 3 to Message, Url and File; any other code becomes None,
		/// which callers treat as "ignore".
		/// </summary>
		private static ResponseItemType MapItemType(int itemType)
		{
			switch (itemType)
			{
				case 1:
					return ResponseItemType.Message;
				case 2:
					return ResponseItemType.Url;
				case 3:
					return ResponseItemType.File;
				default:
					return ResponseItemType.None;
			}
		}

		/// <summary>
		/// Merge changes received from the server so self and the grid is updated.
		/// </summary>
		/// <param name="msg">Change Message.</param>
		internal void HandleRxDataChanges(PELMEDEX.ThinBridge.Message msg)
		{
			// The first int picks the payload layout: 1 or more means document changes, and
			// exactly 2 means the document titles are XOR-encoded; 0 or less means item changes.
			int type = msg.Payload.Reader.ReadInt32();

			bool isDirForDocument = type < 1 ? false : true;

			bool encoded = type == 2 ? true : false;

			// Read Message.		   

			if (isDirForDocument)
			{
				// Document layout after the type: user-document flag, deleted flag, count, then a
				// title and an XML string for each document, with 1 meaning true for both flags.
				bool isUserDocument = msg.Payload.Reader.ReadInt32() == 1;
				bool deleted = msg.Payload.Reader.ReadInt32() == 1;
				int numElements = msg.Payload.Reader.ReadInt32();

				for (int i = 0; i < numElements; i++)
				{
					string docName;
					if (encoded)
					{
						string encodeTitle = msg.Payload.Reader.ReadString();
						char[] output = encodeTitle.ToCharArray();
						// The key is the decimal text of msg.ObjectID, repeated along the title;
						// with ObjectID 42 the key is "42", so title characters 0, 1 and 2 are
						// XORed with '4', '2' and '4'.
						string hashCode = Convert.ToString(msg.ObjectID);
						if (!string.IsNullOrEmpty(hashCode))
						{
							for (int index = 0; index < output.Length; index++)
							{
								output[index] = (Char)(output[index] ^ hashCode[index % hashCode.Length]);
							}
						}
						docName = new string(output);
						TraceTopics.People.verbose("encoded={},Converted string={} ", encoded, docName);
					}
					else
					{
						docName = msg.Payload.Reader.ReadString();
						TraceTopics.People.verbose("encoding is not supported,  docName={}", docName);
					}
					string docXml = msg.Payload.Reader.ReadString();

					// Each document is merged and announced before the next one is read, so
					// watchers see events in payload order on the thread that delivers the
					// message.
					ResponseChangedEventArgs e = MergeDocumentChange(isUserDocument, deleted, docName, docXml);
					if (e != null)
					{
						OnHandleRxDataChanges(e);
					}
				}
				// Returns here so the item layout below is never read from a document payload.
				return;
			}

			// Rx Items.
			int rxType = msg.Payload.Reader.ReadInt32();
			ResponseItemType itemType = MapItemType(rxType);

			if (itemType == ResponseItemType.None)
			{
				// An unknown type code stops processing, and the rest of the payload is not read.
				return;
			}

			bool deletedRxItem = msg.Payload.Reader.ReadInt32() == 1;

			int numItems = msg.Payload.Reader.ReadInt32();

			for (int i = 0; i < numItems; i++)
			{
				string name = msg.Payload.Reader.ReadString(); // Title, URL, or filepath
				string newValue = msg.Payload.Reader.ReadString(); // Not used for delete
				ResponseChangedEventArgs e = MergeRxItemChange(itemType, deletedRxItem, name, newValue);
				if (e != null)
				{
					OnHandleRxDataChanges(e);
				}
			}
		}

		/// <summary>
		/// Each watcher gets its own clone, so one watcher changing the arguments cannot affect
		/// another. The watcher list is copied under its lock, and the copy is notified outside
		/// both locks.
		/// </summary>
		private void OnHandleRxDataChanges(ResponseChangedEventArgs e)
		{
			List<ResponseManager> watchers;
			lock (m_ManagedWatchers)
			{
				// Watchers are called synchronously; if one throws, the watchers after it in the
				// copied list are not notified.
				watchers = new List<ResponseManager>(m_ManagedWatchers);
			}
			foreach (ResponseManager watcher in watchers)
			{
				watcher.HandleRxDataChanges(e.Clone());
			}
		}

		/// <summary>
		/// Manages initialization of dataset from the XMLRxData passed to this method.
		/// </summary>
		/// <param name="rxData">XMLRxData object.</param>
		/// <param name="userChanged">Indicates if underlying dataset is changing to monitor different user.</param>
		private void Initialize(XMLRxData rxData, bool userChanged)
		{
			// Merges the snapshot into the existing objects instead of replacing them, so objects
			// already handed to callers stay the ones in the cache.
			lock (m_LockObject)
			{
				m_InitCollapsed = rxData.InitCollapsed;
				m_Server = rxData.Server;

				if (userChanged)
				{
					// Clearing only on a user change means that, for the same user, entries
					// missing from a new snapshot stay in the cache.
					m_ServerDocuments.Clear();
					m_InteractionMessages.Clear();
					m_InteractionUrls.Clear();
					m_InteractionFiles.Clear();
				}

				// The user document is rebuilt when it does not exist yet or the user changed;
				// otherwise the existing object is reconstructed from the snapshot.
				if (m_UserDocument == null || userChanged)
				{
					if (rxData.XMLUserDoc == null)
					{
						// make it blank user doc so that client can subsribe.
						m_UserDocument = new EditableResponseDocument(m_PeopleManager.Session.UserId, string.Empty, rxData.Server);
					}
					else
					{
						m_UserDocument = new EditableResponseDocument(rxData.XMLUserDoc);
					}
				}
				else
				{
					m_UserDocument.Reconstruct(rxData.XMLUserDoc);
				}

				foreach (XMLRxDoc doc in rxData.XMLServerDocs)
				{
					if (m_ServerDocuments.ContainsKey(doc.Title))
					{
						ResponseDocument originalDoc = m_ServerDocuments[doc.Title];
						originalDoc.Reconstruct(doc);
					}
					else
					{
						var newDoc = new ResponseDocument(false, doc);
						m_ServerDocuments.Add(doc.Title, newDoc);
					}
				}

				// Existing items are looked up by Title but new items are stored under the
				// ResponseItem's Name; the URL and file loops below use the same pattern.
				foreach (XMLRxLegacyItem item in rxData.XMLMessages)
				{
					if (m_InteractionMessages.ContainsKey(item.Title))
					{
						ResponseItem originalItem = m_InteractionMessages[item.Title];
						originalItem.Update(item.Text);
					}
					else
					{
						var itemNew = new ResponseItem(ResponseItemType.Message, item);
						m_InteractionMessages.Add(itemNew.Name, itemNew);
					}
				}

				foreach (XMLRxLegacyItem item in rxData.XMLUrls)
				{
					if (m_InteractionUrls.ContainsKey(item.Title))
					{
						ResponseItem originalItem = m_InteractionUrls[item.Title];
						originalItem.Update(item.Text);
					}
					else
					{
						var itemNew = new ResponseItem(ResponseItemType.Url, item);
						m_InteractionUrls.Add(itemNew.Name, itemNew);
					}
				}

				foreach (XMLRxLegacyItem item in rxData.XMLFiles)
				{
					if (m_InteractionFiles.ContainsKey(item.Title))
					{
						ResponseItem originalItem = m_InteractionFiles[item.Title];
						originalItem.Update(item.Text);
					}
					else
					{
						var itemNew = new ResponseItem(ResponseItemType.File, item);
						m_InteractionFiles.Add(itemNew.Name, itemNew);
					}
				}
				// Set last, so the getters start returning data only after every collection has
				// been merged.
				m_HasData = true;
			}
		}

		/// <summary>
		/// Fetches a full snapshot from the server and merges it through Initialize; for the same
		/// user it skips the round trip when data is loaded and a subscription keeps it current.
		/// </summary>
		internal void GetAvailableResponsesImpl(string userId)
		{
			using (TraceTopics.People.scope())
			{
				bool isUserChanging = false;
				// User ids are compared here with ordinal, case-insensitive matching, while the
				// dictionaries use culture-aware matching.
				if (!string.Equals(userId, m_UserId, StringComparison.OrdinalIgnoreCase))
				{
					// m_UserId is updated before the request, so it already holds the new id if
					// the request or deserialization throws.
					m_UserId = userId;
					isUserChanging = true;
				}
				else
				{
					// if already initialized and if the subscription is going on, no need to re-initialize.
					if (m_HasData && m_ReceivingUpdates)
					{
						return;
					}
				}

				// now go for loading the data.

				Session session = m_PeopleManager.Session;

				// Request payload is the user id; SendMessageAndThrowIfError waits for the reply,
				// and its first string is the XML of an XMLRxData snapshot.
				PELMEDEX.ThinBridge.Message msg = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RespMgmtGetData);
				msg.Payload.Writer.Write(userId);
				PELMEDEX.ThinBridge.Message response = session.SendMessageAndThrowIfError(msg);

				PELMEDEX.ThinBridge.NotifierReader reader = response.Payload.Reader;
				var responseString = reader.ReadString();
				TraceTopics.People.verbose("Got the data from the server:\n{}", responseString);

				// deserialize string into RxData.
				XMLRxData rxData;
				using (var s = new StringReader(responseString))
				{
					rxData = (XMLRxData)m_RxDataSerializer.Deserialize(s);
				}

				Initialize(rxData, isUserChanging);
			}
		}

		/// <summary>
		/// Serializes the current user document and sends it to the server under userId, so the
		/// document must already exist through Initialize or a pushed user document update.
		/// </summary>
		internal void SaveUserDocumentImpl(string userId)
		{
			using (TraceTopics.People.scope())
			{
				XMLRxDoc xmlUserDoc = m_UserDocument.ToXmlRxDoc();

				var stringBuilder = new System.Text.StringBuilder();

				using (var w = new StringWriter(stringBuilder))
				{
					var xmlSettings = new XmlWriterSettings();
					// The XML declaration is left out, so only the document element is sent.
					xmlSettings.OmitXmlDeclaration = true;
					using (System.Xml.XmlWriter xw = XmlWriter.Create(w, xmlSettings))
					{
						if (xw != null)
						{
							m_RxDocSerializer.Serialize(xw, xmlUserDoc);
						}
					}
				}
				// send this to server.
				Session session = m_PeopleManager.Session;
				var msg = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RespMgmtSaveUserData);
				// Save payload: the int 1, the user id, then the serialized XML string.
				msg.Payload.Writer.Write(1);
				msg.Payload.Writer.Write(userId);
				msg.Payload.Writer.Write(stringBuilder.ToString());
				session.SendMessageAndThrowIfError(msg);
			}
		}


		/// <summary>
		/// Returns if a response manager is subscribed.
		/// </summary>
		/// <param name="watcher">Response Manager trying to subscribe.</param>
		/// <returns>True if a watcher is already subscribed.</returns>
		public bool IsSubscribed(ResponseManager watcher)
		{
			lock (m_ManagedWatchers)
			{
				return m_ManagedWatchers.Contains(watcher);
			}
		}

		/// <summary>
		/// Adds or removes a watcher and throws on a duplicate subscribe or on unsubscribing a
		/// watcher that is not in the list.
		/// </summary>
		internal void SubscribeImpl(ResponseManager watcher, bool subscribe)
		{
			using (TraceTopics.People.scope())
			{
				lock (m_ManagedWatchers)
				{
					if (subscribe && m_ManagedWatchers.Contains(watcher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
					}

					if (!subscribe && !m_ManagedWatchers.Contains(watcher))
					{
						throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
					}

					if (subscribe)
					{
						m_ManagedWatchers.Add(watcher);
					}
					else
					{
						m_ManagedWatchers.Remove(watcher);
					}

					// Only the first subscribe (count 1) and the last unsubscribe (count 0) go on
					// to contact the server; every other call just edits the list.
					int count = m_ManagedWatchers.Count;
					if (subscribe && count != 1)
					{
						return;
					}

					if (!subscribe && count != 0)
					{
						return;
					}

					// Set before the connection check, so the flag reflects local watcher state
					// even when no request can be sent.
					m_ReceivingUpdates = subscribe;

					// While disconnected no watch request is sent, and nothing here sends it
					// later.
					if (m_PeopleManager.Session.ConnectionState != ConnectionState.Up)
					{
						TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
						return;
					}

					TraceTopics.People.note("Sending {}subscribe request, managed watcher count: {}", (!subscribe ? "un" : ""), count);

					Session session = m_PeopleManager.Session;

					PELMEDEX.ThinBridge.Message msg = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RespMgmtWatchChanges);
					msg.Payload.Writer.Write(subscribe);
					// The round trip runs while the watcher lock is held, so other subscribe,
					// unsubscribe and notification calls wait until it finishes; if it throws, the
					// list change and flag change stay in place.
					session.SendMessageAndThrowIfError(msg);
				}
			}
		}

		#endregion
	}
}
