namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// EventOrderException is thrown when received events are out of order.
	/// </summary>
	public class EventOrderException : BridgeClientException
	{
		private readonly int _LastEventId;
		private readonly int _CurrentEventId;

		/// <summary>
		/// Get the last dispatched SequenceID
		/// </summary>
		public int LastEventId
		{
			get { return _LastEventId; }
		}

		/// <summary>
		/// Get the current message SequenceID
		/// </summary>
		public int CurrentEventId
		{
			get { return _CurrentEventId; }
		}

		/// <summary>
		/// Creates a new <see cref="EventOrderException"/>.
		/// </summary>
		public EventOrderException(int lastEventId, int currentEventId)
			: base(string.Format("Events received out of order: Last={0}, Current={1}", lastEventId, currentEventId))
		{
			// Both ids are kept for handlers. For example, 4 and 6 produce "Events received out of
			// order: Last=4, Current=6".
			_LastEventId = lastEventId;
			_CurrentEventId = currentEventId;
		}
	}
}
