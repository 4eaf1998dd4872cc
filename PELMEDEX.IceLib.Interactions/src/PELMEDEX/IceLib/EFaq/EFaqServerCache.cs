/*
 * Holds one e-FAQ server's name and topic list and merges updated copies into itself.
 * GetWrapperObject returns a new EFaqServer over this same cache on every call, so all wrappers
 * see the current name and topics. HelperMergeDiff compares a newer cache object with this one,
 * adopts its topic list when the topics differ, and reports which property changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    internal class EFaqServerCache : IWatchedObjectHelper<EFaqServer, EFaqServerProperty>
    {
        readonly EFaqServerListCache _EFaqServerListCache;

        string _Name;
        List<EFaqTopic> _FaqTopics = new List<EFaqTopic>();

        public EFaqServerCache(EFaqServerListCache eFaqServerListCache)
        {
            _EFaqServerListCache = eFaqServerListCache;
        }

        public EFaqServerListCache EFaqServerListCache
        {
            get { return _EFaqServerListCache; }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value; 
            }
        }

        public List<EFaqTopic> FaqTopics
        {
            get { return _FaqTopics; }
            // The setter stores the given list itself, so the cache and the caller share it from
            // then on.
            set
            {
                _FaqTopics = value;
            }
        }

        public EFaqServer GetWrapperObject()
        {
            return new EFaqServer(this);
        }
       
        #region IWatchedObjectHelper Members

        /// <summary>
        /// Returns null when the names differ, with case ignored, an empty collection when the
        /// topics match, and otherwise a collection holding FaqTopics after adopting the new list.
        /// Topics are compared by count and then by looking up each new topic with Equals, so order
        /// is ignored: [A, B] against [B, A] reports no change. A newObject that is not an
        /// EFaqServerCache throws InvalidCastException, which is traced and rethrown.
        /// </summary>
        public Collection<EFaqServerProperty> HelperMergeDiff(object newObject)
        {
            Collection<EFaqServerProperty> changes = null;

            try
            {
                changes = null;
                EFaqServerCache cache = (EFaqServerCache)newObject;

                if (string.Compare(cache.Name, _Name, true) != 0)
                {
                    TraceTopics.People.error("Tried to merge e-FAQ servers with different names!");
                    return null;
                }

                changes = new Collection<EFaqServerProperty>();

                // Check to see if the list of Faq Topics changed
                if (_FaqTopics.Count != cache.FaqTopics.Count)
                {
                    changes.Add(EFaqServerProperty.FaqTopics);
                }
                else
                {
                    // Sizes are the same, check each one
                    int index = -1;
                    foreach (EFaqTopic newTopic in cache.FaqTopics)
                    {
                        index = _FaqTopics.IndexOf(newTopic);
                        if (-1 == index)
                        {
                            changes.Add(EFaqServerProperty.FaqTopics);
                            break;
                        }
                        else if (!newTopic.Equals(_FaqTopics[index]))
                        {
                            changes.Add(EFaqServerProperty.FaqTopics);
                            break;
                        }
                    }
                }
   
                if (changes.Contains(EFaqServerProperty.FaqTopics))
                {
                    // Takes the new object's list by reference instead of copying it.
                    FaqTopics = cache.FaqTopics;
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }

            return changes;
        }

        #endregion
    }
}
