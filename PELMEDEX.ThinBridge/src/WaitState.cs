using System;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
    internal class WaitState : MarshalByRefObject, IDisposable, IAsyncResult
    {
        private const int _DefaultWaitTimeoutMilliseconds = 60000; // 60 seconds
        private const int _MaxWaitTimeoutMilliseconds = 300000; // 300 seconds (5 minutes)
        private const int _WaitTimeoutPaddingMilliseconds = 5000; // 5 seconds
        private const int _WaitAbandonedErrorCode = HRESULTs.ERR_BC_COMMUNICATION_TIMEOUT;
        private const string _WaitAbandonedErrorDescription = "Wait Abandoned";

        private readonly ManualResetEvent _StandardEvent;
        private int _WaitTimeoutMilliseconds = _DefaultWaitTimeoutMilliseconds;

        public Message Response;
        public object State;
        public AsyncCallback Callback;
        public int CorrelationID;
        public Exception Exception;

        public WaitState()
        {
            _StandardEvent = new ManualResetEvent(false);
        }
        
        /// <summary>
        /// Sets the event belonging to this instance.
        /// </summary>
        /// <returns>
        /// true if the event was successfully set; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The current instance has already been disposed.
        ///                 </exception>
        public bool SetEvent()
        {
            bool valueToReturn = false;
            if (_StandardEvent != null)
            {
                valueToReturn = _StandardEvent.Set();
            }
            return valueToReturn;
        }

        public static Message TimeoutMessage
        {
            get
            {
                return CreateTimeoutMessage();
            }
        }

        public WaitHandle Event
        {
            get { return _StandardEvent; }
        }

        public int WaitTimeoutMilliseconds
        {
            get { return _WaitTimeoutMilliseconds; }
        }

        public void SetWaitTimeoutMilliseconds(int milliseconds)
        {
            int normalized = milliseconds;
            if (normalized < _DefaultWaitTimeoutMilliseconds)
            {
                normalized = _DefaultWaitTimeoutMilliseconds;
            }
            if (normalized > _MaxWaitTimeoutMilliseconds)
            {
                normalized = _MaxWaitTimeoutMilliseconds;
            }
            
            // Only need to include padding in the wait time if they
            // requested a longer-than-normal wait time, because
            // normal requests are expected to time out within the
            // normal timeout period.
            if (normalized > _DefaultWaitTimeoutMilliseconds)
            {
                normalized += _WaitTimeoutPaddingMilliseconds;
            }
            
            _WaitTimeoutMilliseconds = normalized;
        }

        /// <summary>
        /// Releases the wait handle used by this instance.
        /// </summary>
        public void Dispose()
        {
            Event.Close();
        }

        private static Message CreateTimeoutMessage()
        {
            var m = new Message(
                0,
                0,
                0,
                MessageInstructions.None);

            m.Payload.Writer.Write(_WaitAbandonedErrorCode)
                .Write(_WaitAbandonedErrorDescription);

            m.Payload.Reset();

            return m;
        }

        public object AsyncState
        {
            get
            {
                return State;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                return Event;
            }
        }

        public bool CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return Response != null;
            }
        }
    }
}
