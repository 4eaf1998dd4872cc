using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class AddUpdateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly bool _WasAdded;

        public AddUpdateCompletedEventArgs(bool wasAdded, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _WasAdded = wasAdded;
        }

        /// <summary>
        /// True if the operation was an "Add" operation. False if the operation was an "Update" operation
        /// </summary>
        public bool WasAdded
        {
            // Throws if the operation failed or was cancelled, so check Error and Cancelled before
            // reading the flag.
            get
            {
                RaiseExceptionIfNecessary();
                return _WasAdded;
            }
        }
    }
}
