using System;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Specifies an identifier for grouped configuration objects.
    /// </summary>
    public class GroupedConfigurationId : ConfigurationId
    {
        #region Private fields
        /// <summary>
        /// These strings are matched exactly and case-sensitively by ToObjectType.
        /// </summary>
        private const string _AcgObjectType = "ACG";
        private const string _WorkgroupObjectType = "Workgroup";
        private const string _FeedbackSurveyGroupObjectType = "FeedbackSurveyGroup";
        private const string _LineGroupObjectType = "LineGroup";
        /// <summary>
        /// The shared None id is a Group grouping named "None" with ObjectType.None, so the
        /// constructor must accept ObjectType.None as a valid value.
        /// </summary>
        private static readonly GroupedConfigurationId _NoneConfigurationId = CreateGroupGroupedConfigurationId("None", ObjectType.None);
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the <see cref="ConfigurationIdGrouping"/> of the configuration Id.
        /// </summary>
        public ConfigurationIdGrouping Grouping { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This value is used when <see cref="Grouping"/> is <see cref="ConfigurationIdGrouping.Group"/>.
        /// </para>
        /// </remarks>
        [Obsolete("ObjectName is not used, use the Id property instead.")]
        public string ObjectName { get; internal set; }

        /// <summary>
        /// Gets or sets the Object type.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This value is used when <see cref="Grouping"/> is <see cref="ConfigurationIdGrouping.Group"/>.
        /// </para>
        /// </remarks>
        public ObjectType ObjectType { get; internal set; }

        /// <summary>
        /// Gets a <see cref="GroupedConfigurationId"/> that has no ID.
        /// </summary>
        public static GroupedConfigurationId None { get { return _NoneConfigurationId; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a <see cref="GroupedConfigurationId"/> for <see cref="ConfigurationIdGrouping.Single"/>.
        /// </summary>
        ///<param name="objectId">The ID of the configuration object.</param>
        /// <returns>A new instance of the <see cref="GroupedConfigurationId"/> class with <see cref="Grouping"/> set to <see cref="ConfigurationIdGrouping.Single"/>.</returns>
        public static GroupedConfigurationId CreateSingleGroupedConfigurationId(string objectId)
        {
            // Single ids leave ObjectType at its default.
            return new GroupedConfigurationId(objectId, ObjectType.None, ConfigurationIdGrouping.Single);
        }

        /// <summary>
        /// Creates a <see cref="GroupedConfigurationId"/> for <see cref="ConfigurationIdGrouping.Group"/>.
        /// </summary>
        /// <param name="objectId">The ID of the configuration object.</param>
        /// <param name="objectType">The object type.</param>
        /// <returns>A new instance of the <see cref="GroupedConfigurationId"/> class with <see cref="Grouping"/> set to <see cref="ConfigurationIdGrouping.Group"/>.</returns>
        public static GroupedConfigurationId CreateGroupGroupedConfigurationId(string objectId, ObjectType objectType)
        {
            // objectType is checked in the constructor and must be one defined non-flags value.
            return new GroupedConfigurationId(objectId, objectType, ConfigurationIdGrouping.Group);
        }

        /// <summary>
        /// Creates a <see cref="GroupedConfigurationId"/> for <see cref="ConfigurationIdGrouping.All"/>.
        /// </summary>
        /// <returns>A new instance of the <see cref="GroupedConfigurationId"/> class with <see cref="Grouping"/> set to <see cref="ConfigurationIdGrouping.All"/>.</returns>
        public static GroupedConfigurationId CreateAllGroupedConfigurationId()
        {
            // All ids use an empty string as both id and display name.
            return new GroupedConfigurationId(string.Empty, ObjectType.None, ConfigurationIdGrouping.All);
        }

        #endregion

        #region Private constructors

        /// <summary>
        /// This constructor is used to create a <see cref="GroupedConfigurationId"/> for 
        /// <see cref="ConfigurationIdGrouping.Single"/> and <see cref="ConfigurationIdGrouping.Group"/>.
        /// </summary>      
        private GroupedConfigurationId(string objectId, ObjectType objectType, ConfigurationIdGrouping configurationIdGrouping)
            : base(objectId, objectId)
        {
            if (configurationIdGrouping == ConfigurationIdGrouping.Group)
            {
                // Only Group checks and stores the type; other groupings leave it at the default.
                Guard.ArgumentIsValidNonFlagsEnumValue<ObjectType>(objectType, "objectType");
                ObjectType = objectType;
            }

            // ObjectName mirrors the id for the obsolete property.
            ObjectName = objectId;
            Grouping = configurationIdGrouping;
        }

        #endregion

        #region Constructors with many parameters

        /// <summary>
        /// This constructor creates a <see cref="GroupedConfigurationId"/> in a single step. 
        /// </summary>
        [Obsolete("This constructor is no longer used, use one of the static Create methods.")]
        public GroupedConfigurationId(string id, string groupType, ConfigurationIdGrouping grouping)
            : this(id, id, groupType, grouping)
        {
        }

        /// <summary>
        /// This constructor creates a <see cref="GroupedConfigurationId"/> in a single step. 
        /// </summary>
        [Obsolete("This constructor is no longer used, use one of the static Create methods.")]
        public GroupedConfigurationId(string id, string displayName, string groupType, ConfigurationIdGrouping grouping)
            : base(id, displayName)
        {
            // For Group, groupType must be in the form "name|type".
            if (grouping == ConfigurationIdGrouping.Group)
            {
                Guard.ArgumentNotNullOrEmptyString(groupType, "groupType");
                ParseGroupType(groupType);
            }

            if (grouping == ConfigurationIdGrouping.Single)
            {
                // For Single, the groupType argument is stored as the object name.
                ObjectName = groupType;
            }

            Grouping = grouping;
        }

        /// <summary>
        /// This constructor creates a <see cref="GroupedConfigurationId"/> in a single step. 
        /// </summary>
        [Obsolete("This constructor is no longer used, use one of the static Create methods.")]
        public GroupedConfigurationId(string id, string displayName, ObjectType objectType, string objectName, ConfigurationIdGrouping grouping)
            : base(id, displayName)
        {
            // The message names All, but the check is for None and AllGroups; any other grouping
            // skips these branches.
            if (grouping == ConfigurationIdGrouping.None || grouping == ConfigurationIdGrouping.AllGroups)
            {
                if (!string.IsNullOrEmpty(objectName))
                {
                    throw new InvalidOperationException("objectName cannot have a value if grouping is ConfigurationIdGrouping.All or ConfigurationIdGrouping.AllGroups.");
                }
            }
            else if (grouping == ConfigurationIdGrouping.Group)
            {
                ObjectType = objectType;
                ObjectName = objectName;
            }
            else if (grouping == ConfigurationIdGrouping.Single)
            {
                Guard.ArgumentNotNullOrEmptyString(objectName, "objectName");
                ObjectName = objectName;
            }

            Grouping = grouping;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method parses the <i>groupType</i> parameter and sets the ObjectName
        /// and ObjectType parameters.
        /// </summary>
        private void ParseGroupType(string groupType)
        {
            if (string.IsNullOrEmpty(groupType))
            {
                return;
            }

            // Empty pieces are dropped, so "|ACG" gives a single piece, "ACG", which then becomes
            // the name and leaves the type unset.
            var groupTypeParts = groupType.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

            if (groupTypeParts.Length > 0)
            {
                ObjectName = groupTypeParts[0];
            }

            // Pieces after the second are ignored.
            if (groupTypeParts.Length > 1)
            {
                ObjectType = ToObjectType(groupTypeParts[1]);
            }
        }

        private static ObjectType ToObjectType(string objectType)
        {
            ObjectType configurationObjectType = ObjectType.None;

            // An unrecognised type string maps to ObjectType.None and is not reported as an error.
            switch (objectType)
            {
                case _AcgObjectType:
                    configurationObjectType = ObjectType.Acg;
                    break;
                case _WorkgroupObjectType:
                    configurationObjectType = ObjectType.Workgroup;
                    break;
                case _FeedbackSurveyGroupObjectType:
                    configurationObjectType = ObjectType.FeedbackSurveyGroup;
                    break;
                case _LineGroupObjectType:
                    configurationObjectType = ObjectType.LineGroup;
                    break;
            }

            return configurationObjectType;
        }
        #endregion
    }
}
