/*
 * Pairs a message with a sequence id from a counter shared by all instances. Interlocked keeps ids
 * unique across threads, and the first instance gets 1.
 */
using System.Threading;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Holds forwarded event data.
	/// </summary>
	internal class EventData
	{
		private static int _NextSequenceId = 0;
		private readonly Message _Message;
		private readonly int _SequenceId;

		public EventData(Message message)
		{
			_Message = message;
			_SequenceId = Interlocked.Increment(ref _NextSequenceId);
		}

		public Message Message
		{
			get { return _Message; }
		}

		public int SequenceId
		{
			get { return _SequenceId; }
		}
	}
}
