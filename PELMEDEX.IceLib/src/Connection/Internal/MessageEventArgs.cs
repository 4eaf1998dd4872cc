/*
 * Event data carrying an event id, a correlation id and a timestamp. All three are set once in the
 * constructor and are read-only afterwards.
 */
namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;

    internal class MessageEventArgs : EventArgs
    {
        public int EventId { get; private set; }
        public int CorrelationId { get; private set; }
        public DateTime Timestamp { get; private set; }

        public MessageEventArgs(int eventId, int correlationId, DateTime timestamp)
        {
            EventId = eventId;
            CorrelationId = correlationId;
            Timestamp = timestamp;
        }
    }
}
