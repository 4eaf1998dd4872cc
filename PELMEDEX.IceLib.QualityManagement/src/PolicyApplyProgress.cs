using System;
using System.Collections.Generic;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using System.Resources;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Obtains access to the policy apply progress of the recorder.  This
    /// is an internal class.
    /// </summary>
    internal class PolicyApplyProgress
    {
        private PolicyApplyProgressCache m_cache;

        /// <summary>
        /// The current states of the progress
        /// </summary>
        public Dictionary<ERecorderPolicyType, ProgressState> States
        {
            get
            {
                // This is the cache's own dictionary, returned directly rather than as a copy.
                return m_cache.States;
            }
        }
        
        /// <summary>
        /// Event which is fired when the policy apply progress has been
        /// updated.
        /// </summary>
        public event EventHandler<UpdateEventArgs> Updated
        {
            add
            {
                using (TraceTopics.QualityManagement.scope())
                {
                    // The lock keeps the subscription change and the start of watching together,
                    // so two first subscribers cannot both start it.
                    lock (m_lock)
                    {
                        m_updated += value;
                        TraceTopics.QualityManagement.note(
                            "Are we currently watching? {}", m_watching);
                        // Watching is started only for the first subscriber. Later ones only join
                        // the delegate.
                        if (!m_watching)
                        {
                            TraceTopics.QualityManagement.note(
                                "About to start watching");

                            try
                            {
                                m_cache.StartWatching(this);
                            }
                            catch
                            {
                                //take the handler back out, as the cache takes this watcher back out
                                m_updated -= value;
                                throw;
                            }

                            TraceTopics.QualityManagement.note("watching");

                            // Set only after StartWatching returns. If it throws, the next
                            // subscriber tries again.
                            m_watching = true;
                        }
                    }
                }
            }
            remove
            {
                lock (m_lock)
                {
                    m_updated -= value;
                    // When the last handler is gone, watching stops on the cache and the flag is
                    // reset first, so the next subscriber restarts it even if the stop request fails.
                    if (m_updated == null || m_updated.GetInvocationList().Length == 0)
                    {
                        m_watching = false;
                        m_cache.StopWatching(this);
                    }
                }
            }
        }
        private event EventHandler<UpdateEventArgs> m_updated;
        private object m_lock = new object();

        private bool m_watching;

        public class UpdateEventArgs : System.EventArgs
        {
            public ProgressState State { get; private set; }

            public UpdateEventArgs(ProgressState state)
            {
                State = state;
            }
        }

        /// <summary>
        /// Defines a new instance of PolicyApplyProgress
        /// </summary>
        /// <param name="mgr">The QualityManagementManager to associate this object with</param>
        public PolicyApplyProgress(QualityManagementManager mgr)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                // The cache comes from the manager, so instances made from the same manager may
                // share it.
                m_cache = mgr.GetPolicyApplyCache();
                m_watching = false;
            }
        }
        
		internal void OnUpdated(UpdateEventArgs e)
        {
            // The current handler list is passed through the event helper rather than invoked
            // directly.
            EventHelper.SafeRaise(m_updated, this, e, TraceTopics.QualityManagement);
        }
    }
}
