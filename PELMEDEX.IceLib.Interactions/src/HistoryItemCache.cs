/*
 * Holds the field values of one history item; every HistoryItem made by GetWrapperObject reads its
 * properties straight from this instance, so values written later by a merge show through wrappers
 * handed out earlier. HelperMergeDiff takes another cache for the same interaction, copies over
 * each field that differs and returns the list of properties it changed.
 */
namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.Collections.ObjectModel;

	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Internal;

	internal class HistoryItemCache : IWatchedObjectHelper<HistoryItem, HistoryItemProperty>
	{
		#region Properties

		/// <summary>
		/// Setters are internal, so outside the assembly the values change only through
		/// HelperMergeDiff or internal code that fills a fresh cache.
		/// </summary>
		private InteractionId _InteractionId;
		public InteractionId InteractionId
		{
			get { return _InteractionId; }
			internal set { _InteractionId = value; }
		}

		private DateTime _BeginTime;
		public DateTime BeginTime
		{
			get { return _BeginTime; }
			internal set { _BeginTime = value; }
		}

		private DateTime _EndTime;
		public DateTime EndTime
		{
			get { return _EndTime; }
			internal set { _EndTime = value; }
		}

		private HistoryItemFlags _ItemFlags;
		public HistoryItemFlags ItemFlags
		{
			get { return _ItemFlags; }
			internal set { _ItemFlags = value; }
		}

		private string _RemoteAddress;
		public string RemoteAddress
		{
			get { return _RemoteAddress; }
			internal set { _RemoteAddress = value; }
		}

		private string _RemoteName;
		public string RemoteName
		{
			get { return _RemoteName; }
			internal set { _RemoteName = value; }
		}

		private string _RemoteId;
		public string RemoteId
		{
			get { return _RemoteId; }
			internal set { _RemoteId = value; }
		}

		private string _LocalName;
		public string LocalName
		{
			get { return _LocalName; }
			internal set { _LocalName = value; }
		}

		private string _LocalId;
		public string LocalId
		{
			get { return _LocalId; }
			internal set { _LocalId = value; }
		}

		private string _LocalAddress;
		public string LocalAddress
		{
			get { return _LocalAddress; }
			internal set { _LocalAddress = value; }
		}

		private InteractionDirection _Direction;
		public InteractionDirection Direction
		{
			get { return _Direction; }
			internal set { _Direction = value; }
		}

		private string _Log;
		public string InteractionLog
		{
			get { return _Log; }
			internal set { _Log = value; }
		}

		private string _Notes;
		public string Notes
		{
			get { return _Notes; }
			internal set { _Notes = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the wrapper object for a HistoryItem.
		/// </summary>
		/// <returns>HistoryItem</returns>
		public HistoryItem GetWrapperObject()
		{
			// Each call builds a new wrapper, but all wrappers share this one cache rather than
			// holding copies.
			return new HistoryItem(this);
		}

		/// <summary>
		/// Merges a diff object into this object.
		/// </summary>
		/// <param name="newObject">The new object.</param>
		/// <returns>A list of properties affected by the merge.</returns>
		public Collection<HistoryItemProperty> HelperMergeDiff(object newObject)
		{
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					Collection<HistoryItemProperty> updatedProperties = new Collection<HistoryItemProperty>();

					// A non-HistoryItemCache argument throws InvalidCastException, and a null one
					// fails on the next line; both are traced by the catch below and rethrown.
					HistoryItemCache item = (HistoryItemCache)newObject;

					// The ids are matched as strings ignoring case; on a mismatch the method
					// returns null rather than an empty list, so callers must tell "rejected"
					// (null) from "nothing changed" (empty).
					if (string.Compare(item.InteractionId.ToString(), this.InteractionId.ToString(), true) != 0)
					{
						TraceTopics.Interactions.error("Interaction IDs do not match!");
						return null;
					}

					// Properties are added in the order they are checked here. For example, if
					// only EndTime and RemoteName differ, the result is [EndTime, RemoteName].
					if (BeginTime != item.BeginTime)
					{
						updatedProperties.Add(HistoryItemProperty.BeginTime);
						BeginTime = item.BeginTime;
					}

					if (Direction != item.Direction)
					{
						updatedProperties.Add(HistoryItemProperty.Direction);
						Direction = item.Direction;
					}

					if (EndTime != item.EndTime)
					{
						updatedProperties.Add(HistoryItemProperty.EndTime);
						EndTime = item.EndTime;
					}

					// The string match above ignores case, so this comparison, which uses
					// InteractionId's own equality, may still find the two different and take the
					// incoming id.
					if (InteractionId != item.InteractionId)
					{
						updatedProperties.Add(HistoryItemProperty.InteractionId);
						InteractionId = item.InteractionId;
					}

					// String != compares values, and null and empty differ, so going from null to
					// "" counts as a change.
					if (InteractionLog != item.InteractionLog)
					{
						updatedProperties.Add(HistoryItemProperty.InteractionLog);
						InteractionLog = item.InteractionLog;
					}

					if (ItemFlags != item.ItemFlags)
					{
						updatedProperties.Add(HistoryItemProperty.ItemFlags);
						ItemFlags = item.ItemFlags;
					}

					if (LocalAddress != item.LocalAddress)
					{
						updatedProperties.Add(HistoryItemProperty.LocalAddress);
						LocalAddress = item.LocalAddress;
					}

					if (LocalId != item.LocalId)
					{
						updatedProperties.Add(HistoryItemProperty.LocalId);
						LocalId = item.LocalId;
					}

					if (LocalName != item.LocalName)
					{
						updatedProperties.Add(HistoryItemProperty.LocalName);
						LocalName = item.LocalName;
					}

					if (RemoteAddress != item.RemoteAddress)
					{
						updatedProperties.Add(HistoryItemProperty.RemoteAddress);
						RemoteAddress = item.RemoteAddress;
					}

					if (RemoteId != item.RemoteId)
					{
						updatedProperties.Add(HistoryItemProperty.RemoteId);
						RemoteId = item.RemoteId;
					}

					if (RemoteName != item.RemoteName)
					{
						updatedProperties.Add(HistoryItemProperty.RemoteName);
						RemoteName = item.RemoteName;
					}

					// Empty when every compared field already matched.
					return updatedProperties;
				}
				catch (Exception ex)
				{
					// The bare throw keeps the original stack trace after tracing.
					TraceTopics.Interactions.exception(ex);
					throw;
				}
			}
		}

		#endregion
	}
}
