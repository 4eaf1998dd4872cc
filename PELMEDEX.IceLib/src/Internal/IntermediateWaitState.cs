using System;
using System.Threading;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Provide a intermediate IAsyncResult
    /// </summary>
    /// <remarks>
    /// This class is used to provide an intermediate IAsyncResult that is used for synchronization between the
    /// begin-end of an IceLib wrapper over an IAsyncResult from an underlying client API.
    /// </remarks>
    internal class IntermediateWaitState : IAsyncResult
    {
        #region members
        private readonly Object _State;
        private System.IAsyncResult _IntermediateResult;
        private readonly AsyncCallback _Callback;
        private Exception _ExceptionToThrow;
        private readonly ManualResetEvent _Event = new ManualResetEvent(false);
        private readonly ManualResetEvent _IntermediateResultAvailable = new ManualResetEvent(false);
        #endregion

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="callback">
        /// AsyncCallback for the client
        /// </param>
        /// <param name="state">
        /// AsyncState for the client
        /// </param>
        public IntermediateWaitState(AsyncCallback callback, Object state)
        {
            _Callback = callback;
            _State = state;
        }

        /// <summary>
        /// Provides the exception to throw, if exception occurred during an asynchronous operation
        /// </summary>
        public Exception ExceptionToThrow
        {
            get { return _ExceptionToThrow; }
            set { _ExceptionToThrow = value; }
        }

        /// <remarks>
        /// Provides the client with a call to allow the IntermediateWaitState to signal that the IAsyncResult has
        /// completed.  Callbacks, if they exist will be called from within this method.
        /// </remarks>
        public void SignalCompletion()
        {
            // The event is set before the callback runs, so a callback that calls End, and waits
            // on this object, does not block.
            _Event.Set();
            if (_Callback != null)
            {
                try
                {
                    _Callback(this);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    // Exceptions thrown by the callback are traced and then rethrown to whoever
                    // called SignalCompletion.
                    throw;
                }
            }
        }

        /// <summary>
        /// Waits for the event to become set AND throws the exception if set
        /// </summary>
        public void WaitForCompletion()
        {
            _Event.WaitOne();
            // ExceptionToThrow must be assigned before SignalCompletion is called; otherwise a
            // waiter may wake up and miss it.
            if (_ExceptionToThrow != null)
            {
                throw _ExceptionToThrow;
            }
        }

        /// <summary>
        /// Gets a user-defined object that qualifies or contains information about an asynchronous operation.
        /// </summary>
        public Object AsyncState
        {
            get { return _State; }
        }

        /// <summary>
        /// Gets a WaitHandle that is used to wait for an asynchronous operation to complete.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get { return _Event; }
        }

        /// <summary>
        /// Gets an indication of whether the asynchronous operation completed synchronously.
        /// </summary>
        public bool CompletedSynchronously
        {
            // A completion done synchronously is marked by pointing the intermediate result at
            // this object itself.
            get { return (_IntermediateResult == this); }
            set
            {
                // Setting this property, with any value, marks the operation as completed
                // synchronously and releases waiters.
                _IntermediateResult = this;
                _Event.Set();
            }
        }

        /// <summary>
        /// Gets an indication whether the asynchronous operation has completed.
        /// </summary>
        public bool IsCompleted
        {
            // When the operation did not complete synchronously, this reads the intermediate
            // result directly without waiting for it to be assigned, so it reports not completed
            // until the setter below has run.
            get { return CompletedSynchronously || (_IntermediateResult != null && _IntermediateResult.IsCompleted); }
        }

        /// <summary>
        /// AsyncCallback
        /// </summary>
        public AsyncCallback Callback
        {
            get { return _Callback; }
        }

        /// <summary>
        /// State
        /// </summary>
        public Object State
        {
            get { return _State; }
        }


        /// <summary>
        /// ManualEventResetObject
        /// </summary>
        public ManualResetEvent Event
        {
            get { return _Event; }
        }


        /// <summary>
        /// IAsyncResult from the underlying client API
        /// </summary>
        public IAsyncResult IntermediateResult
        {
            get
            {
            // Wait until other thread assigns value
                _IntermediateResultAvailable.WaitOne();
                return _IntermediateResult;
            }
            set
            {
            // Assign AND signal that other threads waiting for us can go
                _IntermediateResult = value;
                // Once it has been signalled, the event stays set, so every later read returns
                // without blocking.
                _IntermediateResultAvailable.Set();
            }
        }
    }
}
