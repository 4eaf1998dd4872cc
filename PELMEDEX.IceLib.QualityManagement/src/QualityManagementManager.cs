/*
 * Provides one manager per Session, obtained through a static cache keyed by the session. Each
 * manager holds the session plus recordings and surveys managers built on it. Construction
 * registers a handler for recorder-policy-changed messages, which forwards each message to the
 * recorder policy cache if one currently exists. The RecorderPolicyCache, ScrRecManager and
 * PolicyApplyProgressCache helpers are created on first request and held only through weak
 * references, so they may be collected and rebuilt on a later request.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;

#endregion

namespace PELMEDEX.IceLib.QualityManagement
{
	/// <summary>
	/// Use QualityManagmentManager to manage recording and retrieve recording data.
	/// </summary>
	public class QualityManagementManager
	{
	    private readonly Session _Session;
	    private readonly RecordingsManager _RecordingsManager;
	    private readonly SurveysManager _SurveysManager;

        /// <summary>
        /// Static and shared by all sessions. GetInstance builds managers only through this cache,
        /// passing the session as the key.
        /// </summary>
        static readonly ManagedWeakReferenceCache<Session, QualityManagementManager> _QualityManagementManagerCache =
            new ManagedWeakReferenceCache<Session, QualityManagementManager>(TraceTopics.QualityManagement);

		/// <summary>Session object associated with this object.</summary>
		public Session Session
	    {
	        get { return _Session; }
	    }

		/// <summary>Recordings Manager object associated with this object. This can be used to retrieve, playback and delete recordings.</summary>
		public RecordingsManager RecordingsManager
	    {
	        get { return _RecordingsManager; }
	    }

	    internal SurveysManager SurveysManager
	    {
	        get { return _SurveysManager; }
	    }

        /// <summary>
        /// Each WeakReference starts empty and also serves as the lock object in its getter. It
        /// does not keep its helper alive, so a helper with no other references may be collected.
        /// </summary>
        WeakReference _RecorderPolicyCache = new WeakReference(null);
        WeakReference _ScrRecManager = new WeakReference(null);
        WeakReference _ProgressCache = new WeakReference(null);
		
		private QualityManagementManager(Session session)
		{
			_Session = session;
			_RecordingsManager = new RecordingsManager(_Session);
            _SurveysManager = new SurveysManager(_Session);

			// Runs in the constructor, so each new manager registers its own handler on the
			// session.
			RegisterEventHandlers();
		}

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="session">The session.</param>

	    public static QualityManagementManager GetInstance(Session session)
        {
            // The constructor is private, so this is the only way to obtain a manager; the
            // delegate gives the cache a way to build one for this session.
            return _QualityManagementManagerCache.GetOrCreate(session, 
                delegate
                    {
                        return new QualityManagementManager(session);
                    });
        }


        private void HandleRecorderPolicyMessageReceived(object sender, MessageReceivedEventArgs args)
        {
            TraceTopics.QualityManagement.status("Invoked.");
            TraceTopics.QualityManagement.note("event id={}", args.Message.EventID);
            try
            {
                // Reads the weak reference without taking its lock. If no cache was created, or it
                // has been collected, the message is only traced as a warning and dropped.
                RecorderPolicyCache recorderPolicyCache = _RecorderPolicyCache.Target as RecorderPolicyCache;

                if (recorderPolicyCache != null)
                {
                    recorderPolicyCache.HandleRecorderPolicyChanged(args.Message);                    
                }
                else
                {
                    TraceTopics.QualityManagement.warning("RecorderPolicy cache not found.");
                }
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e);
                // Exceptions from the cache are traced and then rethrown to whoever invoked the
                // handler.
                throw;
            }
        }

        internal RecorderPolicyCache GetRecorderPolicyCache()
        {
            RecorderPolicyCache cache;

            // Locking makes the check and the create one step. Two threads asking at once get the
            // same cache rather than each building one.
            lock (_RecorderPolicyCache)
            {
                cache = _RecorderPolicyCache.Target as RecorderPolicyCache;
                if (cache == null)
                {
                    cache = new RecorderPolicyCache(Session);
                    _RecorderPolicyCache.Target = cache;
                }
            }

            return cache;
        }

        internal ScrRecManager GetScrRecManager()
        {
            ScrRecManager result;

            lock (_ScrRecManager)
            {
                result = _ScrRecManager.Target as ScrRecManager;
                if (result == null)
                {
                    // ScrRecManager receives this manager, while RecorderPolicyCache receives only
                    // the Session.
                    result = new ScrRecManager(this);
                    _ScrRecManager.Target = result;
                }
            }

            return result;
        }

        internal PolicyApplyProgressCache GetPolicyApplyCache()
        {
            PolicyApplyProgressCache result;

            lock (_ProgressCache)
            {
                result = _ProgressCache.Target as PolicyApplyProgressCache;
                if (result == null)
                {
                    // Same pattern; the progress cache then keeps only this manager's Session.
                    result = new PolicyApplyProgressCache(this);
                    _ProgressCache.Target = result;
                }
            }

            return result;
        }

		private void RegisterEventHandlers()
		{
			// Registration failures are traced and swallowed, so construction still succeeds but
			// policy-change messages never reach this manager.
			try
			{
				_Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_RecorderPolicyChanged,
					HandleRecorderPolicyMessageReceived);
			}
			catch (Exception e)
			{
				TraceTopics.QualityManagement.exception(e);
			}
		}
	}
}
