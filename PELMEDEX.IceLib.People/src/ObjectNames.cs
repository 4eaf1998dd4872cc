/*
 * Keeps a set of object names compared without regard to case, or a flag meaning every object is
 * watched; a null array passed to the constructor or SetWatch selects the watch-all state. Clone,
 * ObjectSpec and Contains all honor that flag, while Append and Subtract work only on the stored
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Represents a set of watched object names, or a watch on all objects.
  /// </summary>
  internal class ObjectNames
  {
    /// <summary>
    /// One shared placeholder value, because the sorted list is used only for its keys.
    /// </summary>
    private static readonly object _EmptyValue = new object();

    private bool _WatchingAll;
    private readonly SortedList<string, object> _ObjectsWatched = new SortedList<string, object>(StringComparer.CurrentCultureIgnoreCase);

    internal ObjectNames()
    {
    }

    internal ObjectNames(string[] objectNames)
    {
      SetWatch(objectNames);
    }

    internal ObjectNames Clone()
    {
      // Passing null rebuilds the watch-all state, since the name set stays empty in that mode.
      if(_WatchingAll)
      {
        // Special case indicates all objects.
        return new ObjectNames(null);
      }

      string[] objectNames = new string[_ObjectsWatched.Count];
      _ObjectsWatched.Keys.CopyTo(objectNames, 0);

      return new ObjectNames(objectNames);
    }

    internal bool WatchingAll
    {
      get { return _WatchingAll; }
    }

    internal IList<string> Names
    {
      get { return _ObjectsWatched.Keys; }
    }

    internal string[] ObjectSpec
    {
      get
      {
        if(_WatchingAll)
        {
          // Null is how the watch-all state is reported to callers.
          return null;
        }

        string[] objectSpec = new string[_ObjectsWatched.Count];
        _ObjectsWatched.Keys.CopyTo(objectSpec, 0);
        return objectSpec;
      }
    }

    internal void SetWatch(string[] objectsToWatch)
    {
      if(objectsToWatch == null)
      {
        _ObjectsWatched.Clear();
        _WatchingAll = true;
        return;
      }

      _ObjectsWatched.Clear();
      _WatchingAll = false;

      foreach(string objectType in objectsToWatch)
      {
        // Names differing only in case are kept once: "Bob" then "bob" leaves the single key
        // "Bob".
        if(!_ObjectsWatched.ContainsKey(objectType))
        {
          _ObjectsWatched.Add(objectType, _EmptyValue);
        }
      }
    }

    internal bool Contains(string objectName)
    {
      if(_WatchingAll)
      {
        return true;
      }

      return _ObjectsWatched.ContainsKey(objectName);
    }

    internal void Remove(string objectName)
    {
      if(_WatchingAll)
      {
        return;
      }

      _ObjectsWatched.Remove(objectName);
    }

    /// <summary>
    /// Adds names only; the watch-all flag of this set is left as it is.
    /// </summary>
    internal void Append(ObjectNames names)
    {
      foreach(string key in names._ObjectsWatched.Keys)
      {
        if(!_ObjectsWatched.ContainsKey(key))
        {
          _ObjectsWatched.Add(key, _EmptyValue);
        }
      }
    }

    /// <summary>
    /// Set subtraction.  Return a list of names that are in A, but not in B.
    /// </summary>
    internal ObjectNames Subtract(ObjectNames setB)
    {
      // The result never watches all, even when this set does.
      ObjectNames difference = new ObjectNames();

      foreach(KeyValuePair<string, object> element in _ObjectsWatched)
      {
        string name = element.Key;

        if(!setB._ObjectsWatched.ContainsKey(name))
        {
          difference._ObjectsWatched.Add(name, _EmptyValue);
        }
      }
      return difference;
    }
  }
}
