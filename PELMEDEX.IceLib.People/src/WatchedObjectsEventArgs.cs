namespace PELMEDEX.IceLib.People
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.Diagnostics;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Provides a base class for the work groups and watched user watch event argument
    /// classes.
    /// </summary>
    /// <typeparam name="TPropertyEnum">Type of the properties changed list.</typeparam>
    /// <seealso cref="WorkgroupsChangedEventArgs">WorkgroupsChangedEventArgs (Workgroups Watch Class)</seealso>
    /// <seealso cref="WatchedUsersChangedEventArgs">WatchedUsersChangedEventArgs (User Watch Class)</seealso>
    public class WatchedObjectsEventArgs<TPropertyEnum> : EventArgs
    {

        /// <summary>
        /// The arguments are kept by reference, not copied. Whatever the creator passes, including
        /// null, is what subscribers see.
        /// </summary>
        private readonly IDictionary<string, ReadOnlyCollection<TPropertyEnum>> _ObjectsChanged;
        private readonly ReadOnlyCollection<string> _ObjectsAdded;
        private readonly ReadOnlyCollection<string> _ObjectsRemoved;

        /// <summary>
        /// The remarks promise empty collections rather than null. Nothing here enforces that, so
        /// callers must pass empty collections themselves.
        /// </summary>
        internal WatchedObjectsEventArgs(IDictionary<string, ReadOnlyCollection<TPropertyEnum>> changed,
            ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed)
        {
            // Plain field assignments cannot throw. The try only keeps tracing the same as
            // elsewhere in the library.
            try
            {
                _ObjectsChanged = changed;
                _ObjectsAdded = added;
                _ObjectsRemoved = removed;
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the objects that have changed.
        /// </summary>
        /// <value>
        /// The objects that have changed.
        /// </value>
        /// <remarks>
        /// <para id="KeyWorkgroups">The key is the workgroup name.
        /// </para>
        /// <para id="KeyUsers">The key is the user ID.
        /// </para>
        /// <para>The value is a read-only collection of enumerators that identify which
        /// properties have changed.
        /// </para>
        /// <para>If none of the watch items have changed, this value will be set
        /// to an empty collection.</para>
        /// </remarks>
        public IDictionary<string, ReadOnlyCollection<TPropertyEnum>> Changed
        {
            // The dictionary itself is returned as IDictionary. Any subscriber can change it, and
            // the change is seen by every later handler of the same event.
            get { return _ObjectsChanged; }
        }

        /// <summary>
        /// Gets the objects that have been added to the watch collection.
        /// </summary>
        /// <value>
        /// The objects that have been added.
        /// </value>
        /// <remarks>
        /// <para>If no watch items have been added, this will be set to an empty collection.
        /// </para>
        /// </remarks>
        public ReadOnlyCollection<string> Added
        {
            get { return _ObjectsAdded; }
        }

        /// <summary>
        /// Gets the objects that have been removed from the watch collection.
        /// </summary>
        /// <remarks>
        /// <para id="ValueWorkgroups">The value is the name of a workgroup that has been removed.
        /// </para>
        /// <para id="ValueUsers">The value is the <see cref="UserProperties.Id"/> of a user that has been removed.
        /// </para>
        /// <para>If no watch items have been removed, this will be set to an empty collection.</para>
        /// </remarks>
        public ReadOnlyCollection<string> Removed
        {
            get { return _ObjectsRemoved; }
        }
    }
}
