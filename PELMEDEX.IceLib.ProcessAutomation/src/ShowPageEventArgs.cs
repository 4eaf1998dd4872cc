/*
 * Carries the page instance to be shown to the handlers of a show-page event.
 */
using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class ShowPageEventArgs : EventArgs
    {

        /// <param name="pageInstance"></param>
        internal ShowPageEventArgs(PageInstance pageInstance)
        {
            _PageInstance = pageInstance;
        }

        private readonly PageInstance _PageInstance;
        
        public PageInstance PageInstance
        {
            get { return _PageInstance; }
        }

    }
}
