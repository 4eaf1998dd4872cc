namespace PELMEDEX.IceLib.People
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.Diagnostics;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Class used to store Workgroup Activation data.
    /// </summary>
    /// <seealso cref="ManageWorkgroupActivation"/>
    public class WorkgroupActivation
    {
        /// <summary>
        /// Constructs a WorkgroupActivation object.
        /// </summary>
        /// <param name="userId">The User ID of the User being changed.</param>
        /// <param name="displayName">The display name of the User being changed.</param>
        /// <param name="isActive">Whether or not to activate the user in a workgroup.</param>
        public WorkgroupActivation(string userId, string displayName, bool isActive)
        {
            // Values are stored as given. Nothing checks that the user id is present.
            UserId = userId;
            DisplayName = displayName;
            IsActive = isActive;
        }

        /// <summary>
        /// Constructs a WorkgroupActivation object.
        /// </summary>
        /// <param name="userId">The User ID of the User being changed.</param>
        /// <param name="isActive">Whether or not to activate the user in a workgroup.</param>
        public WorkgroupActivation(string userId, bool isActive)
            : this(userId, String.Empty, isActive)
        {
        }

        /// <summary>
        /// True to activate the User, false to deactivate them.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The ID of the User associated with the change.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// The DisplayName of the User associated with the change.
        /// </summary>
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Provides data for the <see cref="FeatureWorkgroups.WorkgroupActivationChanged"/> event
    /// </summary>
    public class WorkgroupActivationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the <see cref="WorkgroupActivation"/> objects that have changed.
        /// </summary>
        public ReadOnlyCollection<WorkgroupActivation> Changed { get; private set; }

        /// <summary>
        /// Gets the Name of the Workgroup where the activation change occurred.
        /// </summary>
        public string WorkgroupName { get; private set; }

        internal WorkgroupActivationChangedEventArgs(List<WorkgroupActivation> changed, string workgroupName)
        {
            // AsReadOnly wraps the list without copying it, so later changes made through the
            // original list show up here. A null list throws at this point.
            Changed = changed.AsReadOnly();
            WorkgroupName = workgroupName;
        }
    }
}
