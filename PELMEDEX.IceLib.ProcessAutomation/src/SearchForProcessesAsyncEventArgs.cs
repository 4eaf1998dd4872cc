/*
 * Carries the results of a process search together with the error, cancellation flag and user
 * state held by AsyncCompletedEventArgs.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class SearchForProcessesAsyncEventArgs : AsyncCompletedEventArgs
    {
        internal SearchForProcessesAsyncEventArgs(ProcessInstanceSearchResults searchResults, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _SearchResults = searchResults;
        }

        private readonly ProcessInstanceSearchResults _SearchResults;

        /// <summary>
        /// ProcessInstanceSearchResults of SearchForProcessesAsnc() operation.
        /// </summary>
        public ProcessInstanceSearchResults SearchResults
        {
            // Returned as is without calling RaiseExceptionIfNecessary, so results can be read
            // even when Error or Cancelled is set.
            get { return _SearchResults; }
        }
    }
}
