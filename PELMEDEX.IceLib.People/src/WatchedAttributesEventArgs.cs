using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// This class holds the data from an AttributesAvailable events and is typically used for unsolicited
    /// notifications from the server.
    /// </summary>
    public class WatchedAttributesEventArgs : EventArgs
    {
        private readonly List<string> _AttributeNames;

        /// <summary>
        /// Create an instance of WatchedAttributesEventArgs.
        /// </summary>
        /// <param name="attributeNames">The list of attribute names associated with
        /// the event.</param>
        public WatchedAttributesEventArgs(string[] attributeNames)
        {
            try
            {
                // Rejects a null or empty array and any null member. The names are copied, so
                // later changes to the caller's array have no effect.
                Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                _AttributeNames = new List<string>();
                _AttributeNames.AddRange(attributeNames);
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        /// <summary>
        /// These are the attribute names associated with the event.
        /// </summary>
        public ReadOnlyCollection<string> AttributeNames
        {
            // A new read-only wrapper is returned on each call. The empty case only arises if
            // construction failed before the list was assigned.
            get
            {
                if (_AttributeNames != null)
                {
                    return new ReadOnlyCollection<string>(_AttributeNames);
                }

                return new ReadOnlyCollection<string>(new Collection<string>());
            }
        }
    }
}
