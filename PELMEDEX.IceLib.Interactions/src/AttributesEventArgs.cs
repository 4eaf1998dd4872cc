using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides an event data class that contains names of interaction attributes.
    /// </summary>
    public class AttributesEventArgs : EventArgs
    {
        readonly string[] _InteractionAttributeNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributesEventArgs"/> class.
        /// </summary>
        /// <param name="interactionAttributeNames">The interaction attribute names.</param>
        public AttributesEventArgs(string[] interactionAttributeNames)
        {
            try
            {
                // The array must have at least one element and no null entries.
                PELMEDEX.Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionAttributeNames, "interactionAttributeNames");

                // The caller's array is kept rather than copied, so later changes to it show
                // through InteractionAttributeNames.
                _InteractionAttributeNames = interactionAttributeNames;
            }
            catch (Exception exception)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// Internal path with no checks; the list is copied, so later changes to it do not reach
        /// the event.
        /// </summary>
        internal AttributesEventArgs(List<string> interactionAttributeNames)
        {
            _InteractionAttributeNames = interactionAttributeNames.ToArray();
        }

        /// <summary>
        /// Gets the interaction attribute names.
        /// </summary>
        public ReadOnlyCollection<string> InteractionAttributeNames { get { return Array.AsReadOnly(_InteractionAttributeNames); } }
    }
}
