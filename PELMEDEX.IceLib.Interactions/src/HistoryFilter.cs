namespace PELMEDEX.IceLib.Interactions
{
	using System;

	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// This class represents a filter for history. When retrieving history based
	/// on filter times, an overlap will occur. This is because based on end time
	/// it is possible to have both a connected call (that has ended) and a missed
	/// call (that has not ended) at the boundary of the two. For instance, filter
	/// 1 will be completed first, and filter 2 will start right at the end of filter
	/// 1. A call could end exactly at time 10 and still not have been retrieved
	/// by the history manager. When the second filter is retrieved, there is a 
	/// possibility for this call existing in both filters.
	/// </summary>
	internal class HistoryFilter
	{
		/// <summary>
		/// Gets or sets the start time.
		/// </summary>
		/// <value>The start time.</value>
		public DateTime StartTime;

		/// <summary>
		/// Gets or sets the end time.
		/// </summary>
		/// <value>The end time.</value>
		public DateTime EndTime;

		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		/// <value>The flags.</value>
		public HistoryItemFlags Flags;

		/// <summary>
		/// Gets or sets the maximum item count.
		/// </summary>
		/// <value>The maximum item count. If -1, then no max.</value>
		public int MaxItemCount;

		/// <summary>
		/// Gets or sets the maximum connected count.
		/// </summary>
		/// <value>The maximum connected count. If -1, then no max.</value>
		public int MaxConnectedCount;

		/// <summary>
		/// Gets or sets the maximum missed count.
		/// </summary>
		/// <value>The maximum missed count. If -1, then no max.</value>
		public int MaxMissedCount;

		/// <summary>
		/// Gets or sets the maximum inbound count.
		/// </summary>
		/// <value>The maximum inbound count. If -1, then no max.</value>
		public int MaxInboundCount;

		/// <summary>
		/// Gets or sets the maximum outbound count.
		/// </summary>
		/// <value>The maximum outbound count. If -1, then no max.</value>
		public int MaxOutboundCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryFilter"/> class.
		/// </summary>
		public HistoryFilter()
		{
			// The value -1 means no limit for each count, so a filter created with the default
			// constructor caps nothing.
			MaxItemCount = -1;
			MaxConnectedCount = -1;
			MaxMissedCount = -1;
			MaxInboundCount = -1;
			MaxOutboundCount = -1;

			// Flags start as None. StartTime and EndTime stay at DateTime.MinValue until the
			// caller sets them.
			Flags = HistoryItemFlags.None;
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A string that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// The five limits are printed in order: item, connected, missed, inbound, outbound.
			return string.Format("[{0}:StartTime={1}, EndTime={2}, Flags={3}, Max={4},{5},{6},{7},{8}]",
				GetType().FullName, StartTime, EndTime, Flags, MaxItemCount, MaxConnectedCount, MaxMissedCount, MaxInboundCount, MaxOutboundCount);
		}

	}
}
