using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
	/// The parameter type definition defines metadata about the <see cref="ParameterType"/>
    /// </summary>
    public class ParameterTypeDefinition
    {
        /// <summary>
        /// ID of the parameter type
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// User display representation of the ID.
        /// </summary>
        public string DisplayString { get; private set; }

        /// <summary>
        /// The description of the parameter type.
        /// </summary>
        public string Description { get; private set; }

		/// <summary>
		/// Whether the order that the parameter types is defined should be maintained when placing them in a list.
		/// </summary>
        public bool PreserveOrder { get; private set; }

        /// <summary>
        /// Specifies a collector of the parameter type definition's ACLs.
        /// </summary>
        public ReadOnlyCollection<string> AccessControlLists { get; private set; }

        /// <summary>
		/// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Statistics.ParameterTypeDefinition"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="displayString">Display string.</param>
        /// <param name="description">Description.</param>
        /// <param name="accessControlLists">Collection of ACLs that are acceptable for viewing the definition.</param>
        /// <param name="preserveOrder">Whether the order of the parameter types should be perserved.</param>
        internal ParameterTypeDefinition(string id, string displayString, string description,
            List<string> accessControlLists, bool preserveOrder)
        {
            // Only the id is checked; a null accessControlLists throws NullReferenceException at
            // AsReadOnly.
            Guard.ArgumentNotNull(id, "id");

            Id = id;
            DisplayString = displayString;
            Description = description;
            // This is a read-only view over the caller's list, so later changes to that list show
            // through.
            AccessControlLists = accessControlLists.AsReadOnly();
            PreserveOrder = preserveOrder;
        }
    }
}
