/*
 * Keeps one profile cache per Session and moves profile items to and from the server with
 * GetProfileInfo, SetProfileInfo and DeleteProfileInfo messages. RequestProfileInfo reads a
 * namespace from the server, merges the result into the shared CachedItems under SyncRoot, and
 * returns what the server sent. FlushChanges drains the pending deletions and then the pending
 * modifications. Each batch is built and cleared under the lock, and the request is sent after the
 * lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    internal class LegacyCustomProfileCache : CustomProfileCache
    {
        /// <summary>
        /// A single static map shared by every session; GetInstance goes through it instead of
        /// calling the constructor directly.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, LegacyCustomProfileCache> _CustomProfileCaches = new ManagedWeakReferenceCache<Session, LegacyCustomProfileCache>(TraceTopics.Session);

        #region Construction/Initialization

        public static LegacyCustomProfileCache GetInstance(Session session)
        {
            // The lambda is the factory GetOrCreate uses for this session, so the private
            // constructor is reached only through here.
            return _CustomProfileCaches.GetOrCreate(session, () => new LegacyCustomProfileCache(session));
        }

        private LegacyCustomProfileCache(Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            Session = session;
            // Subscribes this cache to the session's internal connection-state-changed events
            // right after Session is set.
            InternalConnectionStateChangedEventManager.AddListener(Session, this);
        }

        #endregion

        #region Properties

        #endregion

        #region Public methods

        /// <summary>
        /// Always false, because this cache has no application-profile-based settings.
        /// </summary>
        internal override bool HasApplicationBasedSettings()
        {
            return false;
        }
        
        internal override Dictionary<string, ProfileItem> RequestProfileInfo(string namespacePath, bool recursive)
        {
            using (TraceContext.SessionIdFromSession(Session))
            {
                // Like GetProfileInfo
                namespacePath = NormalizeNamespacePath(namespacePath);

                GetProfileInfoRequest request = new GetProfileInfoRequest();
                // One profile path is requested: the namespace plus "+" when recursive, or plus
                // "*" when not.
                request.ProfilePaths = new List<string> { MakeProfilePath(namespacePath, recursive ? "+" : "*") };

                GetProfileInfoResponse response = Session.SendMessageAndThrowIfError<GetProfileInfoRequest, GetProfileInfoResponse>(request);

                // Parsed before taking the lock, so the server round trip and deserialization do
                // not block other cache users.
                Dictionary<string, ProfileItem> retDictionary = ReadItems(response.ProfileInformation, namespacePath);
                lock (SyncRoot)
                {
                    // Note: This cache method can be called in-process from multiple threads.  Future cache methods
                    // shouldn't do this, because it would lead to, ex, requests to purge the server twice.
                    Dictionary<string, ProfileItem> namespaceItems;
                    // A namespace seen for the first time gets a fresh dictionary; it is stored
                    // back in CachedItems below.
                    if (!CachedItems.TryGetValue(namespacePath, out namespaceItems))
                    {
                        namespaceItems = new Dictionary<string, ProfileItem>();
                    }

                    foreach (KeyValuePair<string, ProfileItem> item in retDictionary)
                    {
                        // Keys already cached are left alone, so a server read never overwrites a
                        // value that is already held; only new names are added.
                        if (!namespaceItems.ContainsKey(item.Key))
                        {
                            namespaceItems[item.Key] = item.Value;
                        }
                    }

                    CachedItems[namespacePath] = namespaceItems;
                }

                // Returns the server's items, not the merged cache contents, so the caller may see
                // values that differ from what CachedItems keeps.
                return retDictionary;
            }
        }

        internal override void FlushChanges()
        {
            // Deletions are sent before modifications.
            RequestRemoveProfileInfo();
            RequestSetProfileInfo();
        }

        #endregion

        #region Private methods

        private void RequestSetProfileInfo()
        {
            using (TraceContext.SessionIdFromSession(Session))
            {
                SetProfileInfoRequest request = null;

                lock (SyncRoot)
                {
                    // With nothing modified, no request is built and nothing is sent.
                    if (ModifiedProfileItems.Count > 0)
                    {
                        List<ProfileInfo> profileInformation = new List<ProfileInfo>(ModifiedProfileItems.Count);

                        foreach (var item in ModifiedProfileItems)
                        {
                            profileInformation.Add(new ProfileInfo { ProfileKey = MakeProfilePath(item.NamespacePath, item.Key), ProfileValues = new List<string> { item.SerialValue } });
                        }
                        request = new SetProfileInfoRequest { ProfileInformation = profileInformation };

                        // Cleared while still locked, so concurrent flushes cannot send the same
                        // items twice; if the send below throws, the cleared items are not queued
                        // again.
                        ModifiedProfileItems.Clear();
                    }
                }

                if (request != null)
                {
                    Session.SendMessageAndThrowIfError<SetProfileInfoRequest, SetProfileInfoResponse>(request);
                }
            }
        }

        private void RequestRemoveProfileInfo()
        {
            using (TraceContext.SessionIdFromSession(Session))
            {
                DeleteProfileInfoRequest request = null;

                lock (SyncRoot)
                {
                    if (DeletedProfileItems.Count > 0)
                    {
                        // Each pair maps to a path as MakeProfilePath(Key, Value), so Key holds
                        // the namespace and Value holds the item name.
                        request = new DeleteProfileInfoRequest { ProfilePaths = DeletedProfileItems.Select(pair => MakeProfilePath(pair.Key, pair.Value)).ToList() };

                        DeletedProfileItems.Clear();
                    }
                }

                if (request != null)
                {
                    Session.SendMessageAndThrowIfError<DeleteProfileInfoRequest, DeleteProfileInfoResponse>(request);
                }
            }
        }

        private Dictionary<string, ProfileItem> ReadItems(IEnumerable<ProfileInfo> profileInformation, string namespacePath)
        {
            // Names are compared ignoring case, so two server keys that differ only in case
            // collapse to one entry, and the later one wins.
            Dictionary<string, ProfileItem> ret = new Dictionary<string, ProfileItem>(StringComparer.OrdinalIgnoreCase);
            foreach (ProfileInfo item in profileInformation)
            {
                string name = ParseNameOut(item.ProfileKey, namespacePath);
                string[] values = item.ProfileValues.ToArray();

                ret[name] = ProfileItem.DeserializeProfileItem(Session, namespacePath, name, values);
            }
            return ret;
        }

        #endregion
    }
}
