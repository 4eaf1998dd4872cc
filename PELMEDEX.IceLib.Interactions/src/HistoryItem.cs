namespace PELMEDEX.IceLib.Interactions
{
	using System;

	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Class to represent a history item.
	/// </summary>
	public class HistoryItem
	{
		/// <summary>
		/// Each property reads straight from this shared cache, so a wrapper always shows the
		/// cache's current values, including any applied by later merges.
		/// </summary>
		private readonly HistoryItemCache _HistoryDataCache;

		internal HistoryItem(HistoryItemCache historyDataCache)
		{
			_HistoryDataCache = historyDataCache;
		}

		/// <summary>
		/// Gets the interactionId for this history item.
		/// </summary>
		/// <value>The interactionId.</value>
		public InteractionId InteractionId
		{
			get
			{
				return _HistoryDataCache.InteractionId;
			}
		}

		/// <summary>
		/// Gets the start time of this history item.
		/// </summary>
		/// <value>The time of the item.</value>
		public DateTime BeginTime
		{
			get
			{
				return _HistoryDataCache.BeginTime;
			}
		}

		/// <summary>
		/// Gets the end time of this history item.
		/// </summary>
		/// <value>The end time.</value>
		public DateTime EndTime
		{
			get
			{
				return _HistoryDataCache.EndTime;
			}
		}

		/// <summary>
		/// Gets the direction of this history item.
		/// </summary>
		/// <value>The direction.</value>
		public InteractionDirection Direction
		{
			get
			{
				return _HistoryDataCache.Direction;
			}
		}

		/// <summary>
		/// Gets the interaction log.
		/// </summary>
		/// <value>The interaction log.</value>
		public string InteractionLog
		{
			get
			{
				return _HistoryDataCache.InteractionLog;
			}
		}

		/// <summary>
		/// Gets the flags defined for this item.
		/// </summary>
		/// <value>The item flags.</value>
		public HistoryItemFlags ItemFlags
		{
			get
			{
				return _HistoryDataCache.ItemFlags;
			}
		}

		/// <summary>
		/// Gets the address of the local party.
		/// </summary>
		/// <value>The local name.</value>
		public string LocalName
		{
			get
			{
				return _HistoryDataCache.LocalName;
			}
		}

		/// <summary>
		/// Gets the Id of the local party.
		/// </summary>
		/// <value>The local Id.</value>
		public string LocalId
		{
			get
			{
				return _HistoryDataCache.LocalId;
			}
		}

		/// <summary>
		/// Gets the address of the local party.
		/// </summary>
		/// <value>The local address.</value>
		public string LocalAddress
		{
			get
			{
				return _HistoryDataCache.LocalAddress;
			}
		}

		/// <summary>
		/// Gets the name of the remote party.
		/// </summary>
		/// <value>The name of the remote.</value>
		public string RemoteName
		{
			get
			{
				return _HistoryDataCache.RemoteName;
			}
		}

		/// <summary>
		/// Gets the Id of the remote party.
		/// </summary>
		/// <value>The remote Id.</value>
		public string RemoteId
		{
			get
			{
				return _HistoryDataCache.RemoteId;
			}
		}

		/// <summary>
		/// Gets the notes for this history item.
		/// </summary>
		/// <value>The notes.</value>
		public string Notes
		{
			get
			{
				return _HistoryDataCache.Notes;
			}
		}

		/// <summary>
		/// Gets the address of the remote party.
		/// </summary>
		/// <value>The remote address.</value>
		public string RemoteAddress
		{
			get
			{
				return _HistoryDataCache.RemoteAddress;
			}
		}

		/// <summary>
		/// Only the two lowest bits are mapped. Bit 1 becomes BeenConnected and bit 2 becomes
		/// Forwarded, and all higher bits are ignored. For example, 3 maps to BeenConnected |
		/// Forwarded, and 4 maps to None.
		/// </summary>
		internal static HistoryItemFlags ToHistoryItemFlags(uint internalFlags)
		{
			HistoryItemFlags flags = HistoryItemFlags.None;

			if ((internalFlags & 1u) == 1u)
			{
				flags |= HistoryItemFlags.BeenConnected;
			}

			if ((internalFlags & 2u) == 2u)
			{
				flags |= HistoryItemFlags.Forwarded;
			}

			return flags;
		}
	}
}
