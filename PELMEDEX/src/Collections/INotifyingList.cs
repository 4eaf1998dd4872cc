/*
 * A list that reports its changes: Added and Removed pass arrays of items, Updated passes the old
 * and new item, and Modified signals any change.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Collections
{
    internal interface INotifyingList<T> : IList<T>
    {
        event EventHandler Modified;

        event ListChangeHandler<T> Added;

        event ListChangeHandler<T> Removed;

        event ListUpdateHandler<T> Updated;
    }
}
