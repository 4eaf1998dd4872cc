using System;
using System.Collections.Generic;
using System.Collections;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// This class manages a list of watched people attributes.
    /// 
    /// When calling methods that modify the watch list
    /// the lock on the _Watchers object should be taken first
    /// and left held until the modifications are complete.
    /// </summary>
    internal class PeopleWatchedAttributeCache
    {
        private readonly PeopleManager _PeopleManager;
        /// <summary>
        /// Maps each watcher to the attribute names it asked for. The keys of _WatchedAttributes
        /// should equal the union of these arrays. A lock on this dictionary guards every change to
        /// the watch list.
        /// </summary>
        private readonly Dictionary<object, string[]> _Watchers = new Dictionary<object, string[]>();
        /// <summary>
        /// Attribute names match case-insensitively under the current culture, so "Name" and "name"
        /// share one entry here. The per-watcher arrays in _Watchers are compared with ordinal
        /// equality elsewhere, so the two collections can disagree on case.
        /// </summary>
        private readonly SortedList<string, AttributeEntry> _WatchedAttributes = new SortedList<string, AttributeEntry>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="peopleManager">The owner</param>
        public PeopleWatchedAttributeCache(PeopleManager peopleManager)
        {
            _PeopleManager = peopleManager;
        }

        /// <summary>
        /// Get the owning object
        /// </summary>
        public PeopleManager PeopleManager
        {
            get
            {
                return _PeopleManager;
            }
        }

        /// <summary>
        /// This is the number of objects that are currently watching.
        /// </summary>
        public int WatchCount
        {
            get
            {
                int returnMe;
                lock (_Watchers)
                {
                    returnMe = _Watchers.Count;
                }
                return returnMe;
            }
        }

        /// <summary>
        /// Indicates if the given watcher is watching for changes
        /// </summary>
        /// <param name="watcher">The watcher</param>
        /// <returns>True if the watcher is watching, false if not</returns>
        public bool IsWatching(object watcher)
        {
            lock (_Watchers)
            {
                return _Watchers.ContainsKey(watcher);
            }
        }

        /// <summary>
        /// This property can be used by derived classes to get access
        /// to the watcher details dictionary.
        /// 
        /// You action taken on the list MUST occur within the callers lock
        /// on the _Watchers object.
        /// </summary>
        protected Dictionary<object, string[]> Watchers
        {
            get
            {
                return _Watchers;
            }
        }

        /// <summary>
        /// Overload method that gives the option to determine if a specific attribute has been watched
        /// </summary>
        /// <param name="watcher">The watchin\g object</param>
        /// <param name="attributeName">The specific attribute to look for</param>
        /// <returns>True if there is no attribusteName and this watcher is watching. If there is an attributeName then it's also checked</returns>
        public bool IsWatching(object watcher, string attributeName)
        {
            lock (_Watchers)
            {
                string[] attributeNames;
                if (!_Watchers.TryGetValue(watcher, out attributeNames))
                {
                    return false;
                }
                if (attributeName == null)
                {
                    return true;
                }
                return Array.IndexOf(attributeNames, attributeName) != -1;
            }
        }
        /// <summary>
        /// Start watching for changes
        /// </summary>
        /// <param name="watcher">The watcher</param>
        /// <param name="attributeNames">The attribute names being watched</param>
        public void StartWatching(object watcher, string[] attributeNames)
        {
            try
            {
                //  sanity check on inputs
                Guard.ArgumentNotNull(watcher, "watcher");
                Guard.ArgumentCollectionNotNullOrEmpty(attributeNames, "attributeNames");

                //  remove any duplicate names
                ObjectNames objectNames = new ObjectNames(attributeNames);
                // Duplicate names are collapsed before the array is stored, so each watcher's
                // array holds each name once.
                attributeNames = objectNames.ObjectSpec;

                //  work out whether we need to configure people events for watching
                WatchAction watchAction;
                string[] attributesToWatch;
                lock (_Watchers)
                {
                    //  an exception will be thrown in this method if 
                    //  the object has already watched
                    if (_Watchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    PeopleManager.Session.CheckSession();

                    // Runs while _Watchers is held. SetupWatchDetails locks _Watchers again, which
                    // the monitor's re-entrancy allows, and then locks _WatchedAttributes. Keep
                    // the order _Watchers then _WatchedAttributes everywhere to avoid deadlock.
                    SetupWatchDetails(watcher, attributeNames, out watchAction, out attributesToWatch);

                    //  complete the watch action
                    switch (watchAction)
                    {
                        case WatchAction.StartNewWatch:
                            StartWatchingImpl(attributesToWatch);
                            break;

                        case WatchAction.ChangeExistingWatch:
                            // The additive flag is false here, and the full set of newly computed
                            // names goes as both the attribute list and the new-watch list.
                            ChangeWatchedAttributesImpl(attributesToWatch, false /* additive */, attributesToWatch);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }


        /// <summary>
        /// This method is expected to be overridden by derived versions
        /// to create an appropriate entry for a requested attribute
        /// </summary>
        /// <param name="attributeName">The name of the attribute</param>
        /// <returns>A new entry instance</returns>
        protected internal virtual AttributeEntry GetEmptyEntryForAttribute(string attributeName)
        {
            return new AttributeEntry(attributeName, AttributeEntry.EmptyValue);
        }

        /// <summary>
        /// Update the cache to represent the watch details.
        /// </summary>
        /// <param name="watcher">The watcher</param>
        /// <param name="attributeNames">The attributes the user wishes to watch</param>
        /// <param name="watchAction">The action that needs to be taken as a result of making
        /// the new watch request.</param>
        /// <param name="attributesToWatch">All of the attributes that are now being watched.
        /// This context is the set of watched attributes.
        /// </param>
        internal void SetupWatchDetails(object watcher, string[] attributeNames, out WatchAction watchAction, out string[] attributesToWatch)
        {
            List<string> newWatchedAttributes = new List<string>();
            bool elementAdded = false;
            try
            {
                int originalWatcherCount;

                string errorMessage;

                //	lock on this watchers collection until we have determined what has to be 
                //  done to get in sync
                lock (_Watchers)
                {
                    //	make sure we're not already involved with this watcher
                    if (_Watchers.ContainsKey(watcher))
                    {
                        // The flag is set so the catch block below does not remove the entry that
                        // belongs to the existing watcher.
                        elementAdded = true;
                        errorMessage = CommonResourceStrings.ObjectAlreadyWatched();
                        throw new InvalidOperationException(errorMessage);
                    }

                    // The count is read before the new watcher is added. Zero means this is the
                    // first watcher, and a full start is needed rather than a change.
                    originalWatcherCount = WatchCount;

                    // The watcher is recorded before its attributes are cached. If a later step
                    // throws, the catch block removes this entry and any entries newly created for
                    // it.
                    _Watchers[watcher] = attributeNames;
                }

                //	lock on the watched attributes collection until we can verify that we are watching everything
                //	that this watcher wants to watch
                List<string> existingWatchedAttributes = null;
                lock (_WatchedAttributes)
                {
                    bool createdOne = false;
                    //	loop through all of the attributes that we need to watch
                    //	any that we're not already watching, create an entry for
                    //	so that Dispatch will fire off events
                    foreach (string attrName in attributeNames)
                    {
                        if (!_WatchedAttributes.ContainsKey(attrName))
                        {
                            //	create a new entry for this attribute
                            _WatchedAttributes[attrName] = GetEmptyEntryForAttribute(attrName);

                            //  log for potential removal on add failure
                            newWatchedAttributes.Add(attrName);

                            createdOne = true;
                        }
                    }

                    //  evaluate the situation from the perspective of how
                    //  the watch parameters need to be changed
                    watchAction = WatchAction.NoChangeNeeded;
                    // The caller's names are reported here. When the server watch must change,
                    // this is replaced below by the whole watched set.
                    attributesToWatch = attributeNames;

                    //  if we have watchers already, the only potential issue is
                    //  the set of properties that we're interested in.
                    if (originalWatcherCount > 0)
                    {
                        // The server watch only changes when a name not already cached was added.
                        // If every requested name is already watched, the result stays
                        // NoChangeNeeded.
                        if (createdOne)
                        {
                            // snap happy shot of what we are watching, to compare with
                            // what we want to watch
                            existingWatchedAttributes = new List<string>();
                            // This takes a snapshot of the keys after the new entries were added,
                            // so the list is non-empty whenever createdOne is true.
                            existingWatchedAttributes.AddRange(_WatchedAttributes.Keys);
                            attributesToWatch = existingWatchedAttributes.ToArray();
                        }
                    }
                }

                //  while there are no other watchers watching, then we
                //  need to do a complete start
                if (originalWatcherCount == 0)
                {
                    watchAction = WatchAction.StartNewWatch;
                }

                //
                //  if there are existing watchers, then we need to see about
                //  changing the set of watched attributes as requested
                //
                else if (existingWatchedAttributes != null
                    && existingWatchedAttributes.Count > 0)
                {
                    watchAction = WatchAction.ChangeExistingWatch;
                }
            }
            catch (Exception e)
            {
                // Ownership rule: only the entry this call added is undone, never another
                // watcher's entry.
                if (!elementAdded)
                {
                    lock (_Watchers)
                    {
                        //  remove our entry
                        if (watcher != null)
                        {
                            _Watchers.Remove(watcher);
                        }
                    }
                }

                //  remove any potential artifacts from the attribute cache
                lock (_WatchedAttributes)
                {
                    // Only entries created by this call are removed. Entries that already existed
                    // stay in place for the other watchers.
                    foreach (string name in newWatchedAttributes)
                    {
                        _WatchedAttributes.Remove(name);
                    }
                }

                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Change what attributes we are monitoring for changes
        /// </summary>
        /// <param name="watcher">The watching object</param>
        /// <param name="attributeNamesToAdd">What we should be watching</param>
        /// <param name="attributeNamesToRemove">What we should no longer be watching</param>
        /// <param name="replaceExisting">If true, completely replace the current set of
        /// watched properties with the new set.
        /// if false, the attributeNamesToAdd and attributeNamesToRemove are merged
        /// into the current list of properties.
        /// </param>
        public void ChangeWatchedAttributes(object watcher, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            try
            {
                //  sanity check on inputs
                Guard.ArgumentNotNull(watcher, "watcher");

                //  remove any duplicate names in either set
                ObjectNames objectNames = new ObjectNames(attributeNamesToAdd);
                attributeNamesToAdd = objectNames.ObjectSpec;
                objectNames = new ObjectNames(attributeNamesToRemove);
                attributeNamesToRemove = objectNames.ObjectSpec;

                //  work out whether we need to configure people events for watching
                WatchAction watchAction;
                bool removeOnly;
                string[] allWatchedAttributes;
                string[] newWatchedAttributes;
                lock (_Watchers)
                {
                    // ModifyWatchDetails indexes _Watchers[watcher] directly, so this check must
                    // come first to avoid a KeyNotFoundException.
                    if (!_Watchers.ContainsKey(watcher))
                    {
                        string errorMessage = CommonResourceStrings.ObjectNotWatched();
                        throw new InvalidOperationException(errorMessage);
                    }

                    PeopleManager.Session.CheckSession();

                    ModifyWatchDetails(watcher, attributeNamesToAdd, attributeNamesToRemove, replaceExisting,
                        out watchAction, out allWatchedAttributes, out removeOnly, out newWatchedAttributes);

                    if (watchAction == WatchAction.ChangeExistingWatch)
                    {
                        ChangeWatchedAttributesImpl(allWatchedAttributes, removeOnly, newWatchedAttributes);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Update the cache to represent the watch details.
        /// Call this with the lock held on the _Watchers
        /// </summary>
        /// <param name="watcher">The watcher</param>
        /// <param name="attributeNamesToAdd">The attributes being added to the list of watched attributes</param>
        /// <param name="attributeNamesToRemove">The attributes being removed from the watch list.</param>
        /// <param name="replaceExisting">If true, then attributeNamesToAdd and attributeNamesToRemove are ignored
        /// and the set of watched attributes is replaced by attributeNamesToAdd.
        /// If false then the watched attribute list is updated as described above.
        /// </param>
        /// <param name="watchAction">The watch action required as a result of this request</param>
        /// <param name="allWatchedAttributes">The set of watch attributes after everything else has been applied</param>
        /// <param name="removeOnly">True if we are need to tell to the server
        /// all we want to do is take attribute value changes off the list.  These
        /// arrive in the form of AttributeAdded/Removed/Changed events with the
        /// full set of current values.
        /// </param>
        /// <param name="newWatchedAttributes">The set of attributes that are newly watched
        /// as the result of this call.  This list is used to verify that a member that
        /// is being added to the watched attributes list is/was not, and we we need to
        /// worry about ignoring the event.
        /// </param>
        internal void ModifyWatchDetails(object watcher, string[] attributeNamesToAdd, string[] attributeNamesToRemove,
            bool replaceExisting, out WatchAction watchAction, out string[] allWatchedAttributes, out bool removeOnly,
            out string[] newWatchedAttributes)
        {
            try
            {
                //  the total list of attributes that this watcher is interested in
                List<string> allAttributeNames = new List<string>();
                List<string> myWatchedAttributes;
                List<string> watchAttributes = new List<string>();

                //  assume nothing needs to happen
                watchAction = WatchAction.NoChangeNeeded;
                removeOnly = false;

                //  update our view of the attributes used by the calling watcher
                if (replaceExisting)
                {
                    // When the set is replaced, a null add-set clears the watcher's names.
                    // StopWatching relies on this to empty the watcher's list.
                    if (attributeNamesToAdd == null)
                    {
                        myWatchedAttributes = new List<string>();
                    }
                    else
                    {
                        myWatchedAttributes = new List<string>(attributeNamesToAdd);
                    }
                }
                else
                {
                    // When merging, additions are applied before removals. A name in both sets
                    // therefore ends up removed.
                    myWatchedAttributes = new List<string>(_Watchers[watcher]);

                    //  add what should be added
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string item in attributeNamesToAdd)
                        {
                            if (!myWatchedAttributes.Contains(item))
                            {
                                myWatchedAttributes.Add(item);
                            }
                        }
                    }

                    //  remove what should be removed
                    if (attributeNamesToRemove != null)
                    {
                        foreach (string item in attributeNamesToRemove)
                        {
                            if (myWatchedAttributes.Contains(item))
                            {
                                myWatchedAttributes.Remove(item);
                            }
                        }
                    }
                }

                //  update our local record
                _Watchers[watcher] = myWatchedAttributes.ToArray();

                //
                //  now look for attributes that can be removed from our watch list
                //
            
                //  build the list of all attributes that have been asked for
                foreach (string[] names in _Watchers.Values)
                {
                    foreach (string name in names)
                    {
                        if (!allAttributeNames.Contains(name))
                        {
                            allAttributeNames.Add(name);
                        }
                    }
                }

                //	lock on the watched attributes collection until we can verify that we are watching everything
                //	that this watcher wants to watch
                List<string> currentlyWatchedAttributes;
                lock (_WatchedAttributes)
                {
                    foreach (string name in myWatchedAttributes)
                    {
                        if (!_WatchedAttributes.ContainsKey(name))
                        {
                            _WatchedAttributes[name] = GetEmptyEntryForAttribute(name);
                            // Any newly cached name means the server watch must change. The name
                            // is also reported in newWatchedAttributes.
                            watchAction = WatchAction.ChangeExistingWatch;

                            //  remember that this is a new watch
                            watchAttributes.Add(name);
                        }
                    }

                    //
                    //  now remove anything that is no longer being watched
                    //

                    //  remember the ones to remove
                    currentlyWatchedAttributes = null;
                    // Names to drop are collected first and removed afterwards, because removing
                    // keys while enumerating the SortedList would throw.
                    foreach (string name in _WatchedAttributes.Keys)
                    {
                        if (!allAttributeNames.Contains(name))
                        {
                            if (currentlyWatchedAttributes == null)
                            {
                                currentlyWatchedAttributes = new List<string>();
                            }
                            currentlyWatchedAttributes.Add(name);
                        }
                    }

                    //  if there were any, do the removals now
                    if (currentlyWatchedAttributes != null)
                    {
                        foreach (string name in currentlyWatchedAttributes)
                        {
                            _WatchedAttributes.Remove(name);
                            watchAction = WatchAction.ChangeExistingWatch;
                        }
                    }

                    allWatchedAttributes = allAttributeNames.ToArray();
                    newWatchedAttributes = watchAttributes.ToArray();

                    if (watchAction == WatchAction.ChangeExistingWatch)
                    {
                        // removeOnly is true only when nothing was asked to be added. For example,
                        // a call that only removes X and so drops X from the cache is reported as
                        // a removal.
                        removeOnly = (attributeNamesToAdd == null || attributeNamesToAdd.Length == 0);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Stop watching for changes
        /// </summary>
        /// <param name="watcher">The watcher</param>
        public void StopWatching(object watcher)
        {
            try
            {
                //  sanity check on inputs
                Guard.ArgumentNotNull(watcher, "watcher");

                //  work out whether we need to have our watch details removed
                string[] namesToRemove, attributesToWatch;
                WatchAction watchAction;
                WatchAction modifyAction;
                bool noRemove;
                lock (_Watchers)
                {
                    if (!_Watchers.ContainsKey(watcher))
                    {
                        string errorMessage = CommonResourceStrings.ObjectNotWatched();
                        throw new InvalidOperationException(errorMessage);
                    }

                    // Replacing the set with null first clears this watcher's names and drops the
                    // entries no one else uses. Its action records whether any entry was dropped.
                    ModifyWatchDetails(watcher, null, null, true, out modifyAction, out namesToRemove, out noRemove, out attributesToWatch);

                    // TeardownWatchDetails then removes the watcher itself and decides between a
                    // change and a full stop.
                    TeardownWatchDetails(watcher, out watchAction, out namesToRemove);
                    if (modifyAction == WatchAction.ChangeExistingWatch)
                    {
                        watchAction = WatchCount > 0 ? WatchAction.ChangeExistingWatch : WatchAction.StopWatching;
                    }

                    //  complete the teardown
                    switch (watchAction)
                    {
                        case WatchAction.ChangeExistingWatch:
                            ChangeWatchedAttributesImpl(namesToRemove, true /* removeOnly */, attributesToWatch);
                            break;

                        case WatchAction.StopWatching:
                            // StopWatchingImpl is only reached when no watchers remain and some
                            // names were left unwatched.
                            StopWatchingImpl();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Update our cache by removing the requested watcher.
        /// Call this from within a lock on _Watchers
        /// </summary>
        /// <param name="watcher">The watcher requesting the stop</param>
        /// <param name="watchAction">The action that needs to be taken as a result of the stop</param>
        /// <param name="allWatchedAttributes">The attributes that need to be watched after the stop</param>
        internal void TeardownWatchDetails(object watcher, out WatchAction watchAction, out string[] allWatchedAttributes)
        {
            try
            {
                List<string> watchedNames = new List<string>();
                //  remove the given watcher from our list
                if (_Watchers.ContainsKey(watcher))
                {
                    _Watchers.Remove(watcher);
                }
                else
                {
                    string errorMessage = CommonResourceStrings.ObjectNotWatched();
                    throw new InvalidOperationException(errorMessage);
                }

                //  build the set of all attributes that anyone is still watching
                foreach (string[] names in _Watchers.Values)
                {
                    foreach (string name in names)
                    {
                        if (!watchedNames.Contains(name))
                        {
                            watchedNames.Add(name);
                        }
                    }
                }

                //  find the attributes we no longer need to watch
                int watcherCount;
                // The count is taken after the removal, so zero means the watcher that just left
                // was the last one.
                watcherCount = WatchCount;
                List<string> currentlyWatchedAttributes = null;
                lock (_WatchedAttributes)
                {
                    //  get the current set of watched attributes
                    foreach (string name in _WatchedAttributes.Keys)
                    {
                        if (!watchedNames.Contains(name))
                        {
                            if (currentlyWatchedAttributes == null)
                            {
                                currentlyWatchedAttributes = new List<string>();
                            }
                            currentlyWatchedAttributes.Add(name);
                        }
                    }

                    //  assume no changes needed
                    watchAction = WatchAction.NoChangeNeeded;

                    //  if there were any, work out the action needed
                    if (currentlyWatchedAttributes != null
                        && currentlyWatchedAttributes.Count > 0)
                    {
                        if (watcherCount > 0)
                        {
                            watchAction = WatchAction.ChangeExistingWatch;
                        }
                        else
                        {
                            watchAction = WatchAction.StopWatching;
                        }
                    }
                    allWatchedAttributes = watchedNames.ToArray();
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// This method is implemented by the derived classes to provide the
        /// capability of doing the necessary work to start the ball rolling
        /// on watching for changes
        /// 
        /// This method is called with a lock held on the _Watchers
        /// </summary>
        /// <param name="attributeNames">The names of the attributes we should watch for</param>
        protected virtual void StartWatchingImpl(string[] attributeNames)
        {
        }

        /// <summary>
        /// This method is implemented by the derived classes to provide the
        /// capability of changing the set of attributes we're watching, 
        /// but not to the point of turning off ALL watching.
        /// 
        /// This method is called with a lock on _Watchers
        /// </summary>
        /// <param name="attributeNames">The attributes we want to react to</param>
        /// <param name="removeOnly">The attrubuteNames is just a list to remove from
        ///  the set of attributes currently being watched.
        /// </param>
        /// <param name="newWatchedAttributes">The set of attributes being newly watched
        /// as a result of this requested change
        /// </param>
        protected virtual void ChangeWatchedAttributesImpl(string[] attributeNames, bool removeOnly, string[] newWatchedAttributes)
        {
        }

        /// <summary>
        /// This method is implemented by the derived class to provide the
        /// capability of no longer watching for any attribute changes.
        /// 
        /// This method is called with a lock on _Watchers
        /// </summary>
        protected virtual void StopWatchingImpl()
        {
        }

        /// <summary>
        /// Find any watchers whose set of watch attributes intersect with the requested
        /// set of attributeNames.
        /// </summary>
        /// <param name="attributeNames">The set of attributes someone is intersted in</param>
        /// <returns>The set of watchers and thier interested fields</returns>
        public Dictionary<object, string[]> GetWatcherAttributes(string[] attributeNames)
        {
            try
            {
                Dictionary<object, string[]> returnDictionary = new Dictionary<object, string[]>();

                lock (_Watchers)
                {
                    foreach(KeyValuePair<object, string[]> kvp in _Watchers)
                    {
                        string[] watchedAttributes = kvp.Value;
                        // Only watchers that share at least one name with the request appear in
                        // the result, each with just the shared names.
                        string[] intersection = GetIntersection(watchedAttributes, attributeNames);

                        if (intersection != null && intersection.Length > 0)
                        {
                            returnDictionary[kvp.Key] = intersection;
                        }
                    }
                }

                return returnDictionary;
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// See if the given attribute is in the set of watched attributes.
        /// </summary>
        /// <param name="name">The name of the property to look for.</param>
        /// <returns>True if the attribute is in our cache.  False if not.</returns>
        public bool IsAttributeWatched(string name)
        {
            try
            {
                // Looking up a name that is not watched returns false; it does not throw.
                TraceTopics.People.note("name={}", name);
                lock (_WatchedAttributes)
                {
                    return _WatchedAttributes.ContainsKey(name);
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }



        /// <summary>
        /// Get a cached copy of the attribute value, converted as a string.
        /// </summary>
        /// <param name="name">The name of the cached attribute to retrieve.</param>
        /// <returns>The associated attribute, as a string, as it appears in the cache.</returns>
        public string GetAttributeAsString(string name)
        {
            try
            {
                TraceTopics.People.note("name={}", name);
                lock(_WatchedAttributes)
                {
                    if (!_WatchedAttributes.ContainsKey(name))
                    {
                        // Reads throw NotCachedException for a name that is not watched. Only the
                        // setters below ignore unknown names.
                        throw new NotCachedException(name);
                    }
                    AttributeEntry entry = _WatchedAttributes[name];
                    return entry.GetAsString();
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Get a cached copy of the attribute values, converted to a string array.
        /// </summary>
        /// <param name="name">The name of the cached attribute to retrieve.</param>
        /// <returns>The associated attribute, as a set of strings, as it appears in the cache.</returns>
        public string[] GetAttributeAsStrings(string name)
        {
            try
            {
                TraceTopics.People.note("name={}", name);
                lock(_WatchedAttributes)
                {
                    if (!_WatchedAttributes.ContainsKey(name))
                    {
                        throw new NotCachedException(name);
                    }
                    AttributeEntry entry = _WatchedAttributes[name];
                    return entry.GetAsStrings();
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Get a cached copy of the attribute as raw value.
        /// </summary>
        /// <param name="name">The name of the cached attribute to retrieve.</param>
        /// <returns>The associated attribute, as it appears in the cache.</returns>
        public object GetAttributeAsObject(string name)
        {
            try
            {
                TraceTopics.People.note("name={}", name);
                lock (_WatchedAttributes)
                {
                    if (!_WatchedAttributes.ContainsKey(name))
                    {
                        throw new NotCachedException(name);
                    }
                    AttributeEntry entry = _WatchedAttributes[name];
                    return entry.Value;
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Return a bool representation of the ID.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The bool referenced by the attribute Name, if found</returns>
        public bool GetAttributeAsBool(string name)
        {
            try
            {
                TraceTopics.People.note("name={}", name);
                lock (_WatchedAttributes)
                {
                    if (!_WatchedAttributes.ContainsKey(name))
                    {
                        throw new NotCachedException(name);
                    }
                    AttributeEntry entry = _WatchedAttributes[name];
                    string strValue = entry.GetAsString();
                    // The comparison is exact and case-sensitive. Any value other than "Yes",
                    // including "yes" or an empty value, gives false.
                    return strValue.Equals("Yes");
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Return an integer representation of the ID.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The integer referenced by the attribute Name, if found</returns>
        public int GetAttributeAsInt32(string name)
        {
            try
            {
                TraceTopics.People.note("name={}", name);
                lock (_WatchedAttributes)
                {
                    if (!_WatchedAttributes.ContainsKey(name))
                    {
                        throw new NotCachedException(name);
                    }
                    AttributeEntry entry = _WatchedAttributes[name];
                    string strValue = entry.GetAsString();
                    // An empty or missing value gives 0. A non-numeric value still throws a
                    // FormatException from Convert, and that exception is logged and rethrown.
                    if (string.IsNullOrEmpty(strValue))
                    {
                        TraceTopics.People.warning("attrValue {} null or empty, returning 0 as integer value ", name);
                        return 0;
                    }
                    // The invariant culture is used so that parsing does not depend on the local
                    // number format.
                    return Convert.ToInt32(strValue, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Set an attribute's value at any level of the cache, given the attribute name
        /// </summary>
        /// <param name="name">The name of the attribute</param>
        /// <param name="attributeValue">The string representation of the attribute's value.</param>
        public void SetAttributeInCache(string name, string attributeValue)
        {
            try
            {
                TraceTopics.People.note("name={}, as string", name);
                AttributeEntry entry;
                lock (_WatchedAttributes)
                {
                    // TryGetValue leaves entry null on a miss, so a set for a name that is not
                    // watched is a logged no-op and never creates an entry.
                    _WatchedAttributes.TryGetValue(name, out entry);
                    //  if we are not watching for this attribute, just ignore
                    //  the change.
                    if (entry != null)
                    {
                        // A plain string is wrapped in a one-element array, as the readers expect.
                        entry.Value = new string[] { attributeValue };
                    }
                    else
                    {
                        TraceTopics.People.note("Ignoring attribute {}, not being watched", name);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Set an attribute's value at any level ofthe cache, given the attribute name.
        /// </summary>
        /// <param name="name">The name of the attribute</param>
        /// <param name="attributeValue">The string array representation of the attribute's value.</param>
        public void SetAttributeInCache(string name, string[] attributeValue)
        {
            try
            {
                TraceTopics.People.note("name={} set as string[]", name);
                AttributeEntry entry;
                lock (_WatchedAttributes)
                {
                    //  if we are not watching for this attribute, just ignore
                    //  the change.
                    if (_WatchedAttributes.ContainsKey(name))
                    {
                        entry = _WatchedAttributes[name];
                        entry.Value = attributeValue;
                    }
                    else
                    {
                        TraceTopics.People.note("Ignoring attribute {}, not being watched", name);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Set the raw value for an attribute in the cache
        /// </summary>
        /// <param name="name">The name of the attribute</param>
        /// <param name="attributeValue">The new value for the attribute as represented in an object</param>
        public void SetAttributeInCacheAsObject(string name, object attributeValue)
        {
            try
            {
                TraceTopics.People.note("name={} set as object", name);
                AttributeEntry entry;
                lock (_WatchedAttributes)
                {
                    //  if we are not watching for this attribute, just ignore
                    //  the change.
                    if (_WatchedAttributes.ContainsKey(name))
                    {
                        entry = _WatchedAttributes[name];
                        entry.Value = attributeValue;
                    }
                    else
                    {
                        TraceTopics.People.note("Ignoring attribute {}, not being watched", name);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Provide a means of determining if the given string array contains the target string.
        /// </summary>
        /// <param name="attributeNames">The string set to be searched</param>
        /// <param name="target">The string that is the target of the search</param>
        /// <returns>True if target is found within attributeNames.</returns>
        private static bool ContainsAttributeName(string[] attributeNames, string target)
        {
            try
            {
                Guard.ArgumentNotNull(attributeNames, "attributeNames");

                foreach (string attributeName in attributeNames)
                {
                    // This uses ordinal, case-sensitive equality, unlike the cache keys, which
                    // ignore case.
                    if (attributeName == target)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }


        /// <summary>
        /// Convert a string array to a list of strings.  Remove duplicates.
        /// </summary>
        /// <param name="array">The array of strings</param>
        /// <returns>The list of strings</returns>
        private static List<string> ArrayToList(string[] array)
        {
            try
            {
                Guard.ArgumentNotNull(array, "array");
                //  somebody may have handed in a list with duplicates in.
                List<string> returnList = new List<string>();
                foreach (string s in array)
                {
                    if (!returnList.Contains(s))
                    {
                        returnList.Add(s);
                    }
                }
                return returnList;
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Convert a list of strings to an array
        /// </summary>
        /// <param name="list">The list which may contain duplicates</param>
        /// <returns>The array of strings</returns>
        private static string[] ListToArray(List<String> list)
        {
            return list.ToArray();
        }

        /// <summary>
        /// Remove the given attributes from the existing list, removing duplicates
        /// </summary>
        /// <param name="existingAttributeNames">The first set of attributes</param>
        /// <param name="attributeNames">The second set of attributes</param>
        /// <returns>The attributes that are in the first set but not in the second, and with dups removed</returns>
        private static string[] GetExclusiveOr(string[] existingAttributeNames, string[] attributeNames)
        {
            //  add the given existing list
            List<string> returnList = ArrayToList(existingAttributeNames);

            //  remove the ones in the second set
            foreach (string name in attributeNames)
            {
                if (returnList.Contains(name))
                {
                    // List.Remove drops only the first match, which is enough because ArrayToList
                    // has already removed duplicates.
                    returnList.Remove(name);
                }
            }

            return ListToArray(returnList);
        }

        /// <summary>
        /// Find the intersection of the given lists of attribute names
        /// </summary>
        /// <param name="existingAttributeNames">The first set of attributes</param>
        /// <param name="attributeNames">The second set of attributes</param>
        /// <returns>The attributes that are in both existingAttributeNames and attributeNames</returns>
        private static string[] GetIntersection(string[] existingAttributeNames, string[] attributeNames)
        {
            //  build the intersection
            List<string> intersectionList = new List<string>();
            foreach (string name in attributeNames)
            {
                if (ContainsAttributeName(existingAttributeNames, name))
                {
                    intersectionList.Add(name);
                }
            }
            return ListToArray(intersectionList);
        }

        /// <summary>
        /// Find the union of the given lists of attribute names
        /// </summary>
        /// <param name="existingAttributeNames">The first set of attributes</param>
        /// <param name="attributeNames">The second set of attributes</param>
        /// <returns>The attributes that are in either existingAttributeNames or attributeNames</returns>
        private static string[] GetUnion(string[] existingAttributeNames, string[] attributeNames)
        {
            // An empty side returns the other array itself, not a copy, and duplicates in it are
            // kept.
            if ((existingAttributeNames == null || existingAttributeNames.Length == 0))
            {
                return attributeNames;
            }
            if ((attributeNames == null || attributeNames.Length == 0))
            {
                return existingAttributeNames;
            }
            //  add the given existing list
            List<string> returnList = ArrayToList(existingAttributeNames);

            //  add the missing ones without dups
            foreach (string name in attributeNames)
            {
                if (!returnList.Contains(name))
                {
                    returnList.Add(name);
                }
            }

            return ListToArray(returnList);
        }

        /// <summary>
        /// Internal use only.
        /// Represents a single entry in the attribute list
        /// </summary>
        internal class AttributeEntry
        {
            private readonly string _AttributeName;
            private object _AttributeValue;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="attributeName">The name of the attribute</param>
            /// <param name="attributeValue">The raw data value</param>
            public AttributeEntry(string attributeName, object attributeValue)
            {
                _AttributeName = attributeName;
                _AttributeValue = attributeValue;
                // A null value is replaced by the shared empty array, so Value is never null after
                // construction.
                if (_AttributeValue == null)
                {
                    _AttributeValue = EmptyValue;
                }
            }

            /// <summary>
            /// Get or set the raw attribute value
            /// </summary>
            public object Value
            {
                get
                {
                    // This locks on the entry itself. SetAsString and SetAsStrings write the field
                    // without taking that lock.
                    lock (this)
                    {
                        return _AttributeValue;
                    }
                }

                set
                {
                    lock (this)
                    {
                        _AttributeValue = value;
                    }
                }
            }

            /// <summary>
            /// Get the attribute name
            /// </summary>
            public string Name
            {
                get
                {
                    return _AttributeName;
                }
            }

            /// <summary>
            /// The default empty value
            /// </summary>
            public static string[] EmptyValue
            {
                get { return _EmptyStrings; }
            }

            /// <summary>
            /// Set the attribute's value as a string.  Disguised as a string array
            /// </summary>
            /// <param name="newValue">The new value for the attribute</param>
            public void SetAsString(string newValue)
            {
                string[] stringArray = new string[] { newValue };
                _AttributeValue = stringArray;
            }

            /// <summary>
            /// Set the attribute to the appropriate value
            /// </summary>
            /// <param name="newValues">The new value</param>
            public void SetAsStrings(string[] newValues)
            {
                _AttributeValue = newValues;
            }

            /// <summary>
            /// Attempt to treat the attribute as a string value and return it.
            /// </summary>
            /// <returns>The first item in the string array.  Presumable this is 'the' value</returns>
            public string GetAsString()
            {
                try
                {
                    string[] strArr = _AttributeValue as string[];
                    if (strArr == null || strArr.Length == 0)
                    {
                        TraceTopics.People.warning("Cannot convert attribute, reverting to empty string: {}", _AttributeValue);
                        return String.Empty;
                    }
                    // Multi-valued attributes give back only their first element. An empty array
                    // gives an empty string.
                    return strArr[0];
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }

            /// <summary>
            /// Attempt to treat the attribute as a string array.  This is disguised
            /// in an object.
            /// </summary>
            /// <returns>The unpacked attribute value</returns>
            public string[] GetAsStrings()
            {
                try
                {
                    string[] strArr = _AttributeValue as string[];
                    if (strArr == null)
                    {
                        // Any value that is not a string[] is reported as an empty array rather
                        // than causing an exception.
                        strArr = new string[0];
                        TraceTopics.People.warning("Cannot convert attribute, reverting to empty string: {}", _AttributeValue);
                    }
                    return strArr;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }

            /// <summary>
            /// This one empty array is shared by every empty entry, so callers must not write into
            /// it.
            /// </summary>
            private static readonly string[] _EmptyStrings = new string[0];
        }

        /// <summary>
        /// The specific kinds of action that need to be taken to cause the watch to be set up correctly
        /// </summary>
        internal enum WatchAction
        {
            /// <summary>
            /// There were no watchers, start watching
            /// </summary>
            StartNewWatch = 0,
            /// <summary>
            /// The list of watched attributes needs to be updated
            /// </summary>
            ChangeExistingWatch = 1,
            /// <summary>
            /// The watched attribute list needs to be finalized
            /// </summary>
            StopWatching = 2,
            /// <summary>
            /// The number of watchers didn't change, there's no change to the set of watched attributes, this action is a NOP
            /// </summary>
            NoChangeNeeded = 3,
        }
    }
}
