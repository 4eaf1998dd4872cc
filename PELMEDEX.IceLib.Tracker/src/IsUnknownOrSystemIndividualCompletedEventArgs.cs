/*
 * Passes the result of an asynchronous individual check to its completion handler; the base class
 * keeps the error, cancel flag and user state.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class IsUnknownOrSystemIndividualCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly bool _IsUnknownOrSystemIndividual;

        public IsUnknownOrSystemIndividualCompletedEventArgs(bool isUnknownOrSystemIndividual, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _IsUnknownOrSystemIndividual = isUnknownOrSystemIndividual;
        }

        public bool IsUnknownOrSystemIndividual
        {
            get
            {
                // Throws if the operation failed or was cancelled. Error and Cancelled can be
                // checked first without throwing.
                RaiseExceptionIfNecessary();
                return _IsUnknownOrSystemIndividual;
            }
        }
    }
}
