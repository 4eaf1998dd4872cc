using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// This class defines a statistic category.
    /// </summary>
    public class StatisticCategory
    {
        #region Construction

        /// <summary>
        /// Requires a non-empty id. The display string and description fall back in turn, so
        /// neither ends up null or empty. Null rights or licenses make the copy throw.
        /// </summary>
        internal StatisticCategory(string id, string displayString, string description, IEnumerable<string> accessControlRights, IEnumerable<string> licenses)
        {
            // The properties are set to empty strings before the guard checks, so they are never
            // null before assignment.
            Description = string.Empty;
            DisplayString = string.Empty;
            Id = string.Empty;

            PELMEDEX.Guard.ArgumentNotNull(id, "id");
            if (id.Length == 0)
            {
                throw new System.ArgumentException("Parameter cannot be empty", "id");
            }

            Id = id;
            // A null value takes the fallback here. An empty string gets past this line and is
            // replaced by the checks below.
            DisplayString = displayString ?? Id;
            Description = description ?? DisplayString;

            if (DisplayString.Length == 0)
            {
                DisplayString = id;
            }

            if (Description.Length == 0)
            {
                // An empty description takes the display string after its own fallback has run, so
                // the result is never empty.
                Description = DisplayString;
            }

            // Copying into a new list means later changes to the caller's sequence do not show
            // through.
            AccessControlRights = new System.Collections.ObjectModel.ReadOnlyCollection<string>(new List<string>(accessControlRights));
            Licenses = new System.Collections.ObjectModel.ReadOnlyCollection<string>(new List<string>(licenses));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a unique identifier for the category.
        /// </summary>
        public string Id { get; private set; } 

        /// <summary>
        /// Gets a human readable display string for the category.
        /// </summary>
        public string DisplayString { get; private set; } 

        /// <summary>
        /// Gets a human readable description for the category.
        /// </summary>
        public string Description { get; private set; } 

        /// <summary>
        /// Gets the access control rights for the category.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<string> AccessControlRights { get; private set; }

        /// <summary>
        /// Gets the collection of licenses associated with the category.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> Licenses { get; private set; }

        #endregion
    }
}
