/*
 * Owns the MemoListCache instances for one session: a fixed one for my memos, a fixed one for
 * general memos, and one per alert set id that is created the first time it is asked for. Incoming
 * memo and delete events are routed to a cache by their watch settings. Each entry in an optional
 * bulk list is routed separately, so one event can update several caches. The public RetrieveCache
 * overload lets other code reach the same instances by watch type, so the caches watchers register
 * with are the ones that receive pushed events.
 */
#region Using Statements
using System; 
using System.Collections.Generic; 
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Statistics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
#endregion

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    ///<summary>
    /// Keeps track of the Cache Objects used when someone is listening to an event.
    ///</summary>
    internal class MemoListCacheManager
    {
        # region members
        
        /// <summary>
        /// Created once in the constructor and shared by every caller for the life of this manager.
        /// </summary>
        private readonly MemoListCache _MyListCache;
        private readonly MemoListCache _GeneralListCache;
        /// <summary>
        /// Keyed by alert set id; this class adds entries but never removes them, so each id keeps
        /// a single cache instance.
        /// </summary>
        private readonly Dictionary<string, MemoListCache> _AlertQueueCacheDictionary;
        private readonly Session _Session;
        
        #endregion
        
        
        public MemoListCache MyListCache
        {
            get
            {
                return _MyListCache;
            }
        }
        
        public MemoListCache GeneralListCache
        {
            get
            {
                return _GeneralListCache;
            }
        }
        ///<summary>
        /// Retrieves a cache for the Specified Alert Queue ID. If 
        /// one already exists does not create a new Cache Object.
        ///</summary>
        ///<param name="alertSetID"></param>
        public MemoListCache RetrieveAlertQueueCache(string alertSetID)
        {
            // A null alertSetID makes ContainsKey throw ArgumentNullException, since Dictionary
            // rejects null keys.
            MemoListCache tempCache;
            
            if (!_AlertQueueCacheDictionary.ContainsKey(alertSetID))
            {
                tempCache = new MemoListCache(_Session, MemoWatchType.AlertMemos, alertSetID);
                _AlertQueueCacheDictionary.Add(alertSetID, tempCache);
            }
            else
            {
                tempCache = _AlertQueueCacheDictionary[alertSetID];
            }

            return tempCache;
        }

        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="session">Parent Session for all Memo Objects</param>
        public MemoListCacheManager(Session session)
        {
            // The session is stored before the caches are built, so each cache gets the same
            // session.
            _Session = session;
            _MyListCache = new MemoListCache(_Session, MemoWatchType.MyMemos);
            _GeneralListCache = new MemoListCache(_Session, MemoWatchType.GeneralMemos);
            _AlertQueueCacheDictionary = new Dictionary<string, MemoListCache>();
        }

        public void HandleMemo(GeneralMessageEvent message)
        {
            using (TraceTopics.Statistics.scope("HandleMemo"))
            {
                try
                {
                    //HandleMemo
                    var sendToAlertSetSubscribers = false;
                    // The top-level message is applied first, then any bulk entries in their
                    // listed order.
                    MemoListCache cache = RetrieveCache(message.WatchSettings);
                    // The flag for each memo, bulk entries included, comes from the top-level
                    // message's dictionary. A missing id resets the flag to false, because
                    // TryGetValue writes the default, so a previous entry's value does not carry
                    // over.
                    message.SendToAlertSetSubscribers.TryGetValue(
                        message.MessageData.MessageId, out sendToAlertSetSubscribers);
                    cache.HandleMemo(message.MessageData, sendToAlertSetSubscribers);

                    //Bulk Messages
                    if (message.BulkMessages != null)
                    {
                        // Each bulk entry carries its own watch settings, so it may land in a
                        // different cache than the main message.
                        foreach (GeneralMessageEntry entry in message.BulkMessages)
                        {
                            MemoListCache bulkCache = RetrieveCache(entry.WatchSettings);
                            message.SendToAlertSetSubscribers.TryGetValue(
                                entry.MessageData.MessageId, out sendToAlertSetSubscribers);
                            bulkCache.HandleMemo(entry.MessageData, sendToAlertSetSubscribers);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }


        public void HandleMemoDeleted(
            PELMEDEX.IceLib.Statistics.Internal.Messages.GeneralMessageDeleteEvent message)
        {
            using (TraceTopics.Statistics.scope("HandleMemo"))
            {
                try
                {
                    //HandleMemo
                    MemoListCache cache = RetrieveCache(message.WatchSettings);
                    // An empty message id is ignored by the cache, but the bulk entries below are
                    // still processed.
                    cache.HandleMemoDeleted(message.MessageId);

                    //Bulk Messages
                    if (message.BulkMessages != null)
                    {
                        foreach (
                            PELMEDEX.IceLib.Statistics.Internal.Messages.GeneralMessageDeleteEntry entry in 
                            message.BulkMessages)
                        {
                            // Each bulk delete is routed by its own watch settings, just like the
                            // main message.
                            MemoListCache bulkCache = RetrieveCache(entry.WatchSettings);
                            bulkCache.HandleMemoDeleted(entry.MessageId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// alertSetID is used only for AlertMemos; the other two types return the fixed caches and
        /// ignore it.
        /// </summary>
        public MemoListCache RetrieveCache(MemoWatchType memoType, string alertSetID)
        {
            try
            {
                switch (memoType)
                {
                    case MemoWatchType.AlertMemos:
                        return RetrieveAlertQueueCache(alertSetID);
                    case MemoWatchType.GeneralMemos:
                        return GeneralListCache;
                    case MemoWatchType.MyMemos:
                        return MyListCache;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps the wire enum back to a cache, the reverse of MemoListCache.BuildWatchSettings; an
        /// unknown value throws ArgumentOutOfRangeException.
        /// </summary>
        private MemoListCache RetrieveCache(MemoWatchSettings settings)
        {
            try
            {
                switch (settings.WatchType)
                {
                    case MemoMessageWatchTypeEnum.Alerts:
                        return RetrieveAlertQueueCache(settings.AlertSetId);
                    case MemoMessageWatchTypeEnum.General:
                        return GeneralListCache;
                    case MemoMessageWatchTypeEnum.MyMemos:
                        return MyListCache;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }
    }
}
