/*
 * Reports the result of an asynchronous check on whether an interaction can be viewed. CanView
 * calls RaiseExceptionIfNecessary first, so reading it after a failed or cancelled operation
 * throws instead of returning the default false.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class CanViewInteractionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly bool _CanView;

        public CanViewInteractionCompletedEventArgs(bool canView, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _CanView = canView;
        }

        public bool CanView
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _CanView;
            }
        }
    }
}
