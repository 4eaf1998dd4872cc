using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    public partial class PasswordPolicyConfiguration
    {
        /// <summary>
        /// Properties that are on this object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The access control assignment between the object and the tenant it is on. Setting this property reparents the object. It is only valid when the object is being created and the tenancy feature is enabled.
            /// </summary>
            AccessControlGroupAssignment,
            /// <summary>
            /// DisplayName and Id take the implicit values 1 and 2, following
            /// AccessControlGroupAssignment at 0. Inserting a member before them would shift their
            /// numbers.
            /// </summary>
            DisplayName,
            Id,
            /// <summary>
            /// The date that this object was created.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// The date that this object was last modified.
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>
            /// Notes pertaining to this object.
            /// </summary>
            StandardProperties_Notes = 3002,
            /// <summary>
            /// List of custom attributes assigned to this object.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }
    }
}
