using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Defines an access control group.
    /// </summary>
    public class AccessControlGroup
    {
        #region Constants

        /// <summary>
        /// These names are server function names and must match what the server expects; renaming a
        /// constant changes the call that is sent.
        /// </summary>
        private const string _AreAcgsInUseFunction = "AreACGsInUse";
        private const string _AssignAcgMembershipFunction = "AssignACGMembership";
        private const string _GetAcgListForClassFunction = "GetACGListForClass";
        private const string _ObjectClassAttributeName = "ObjectClass";
        private const string _ObjectsAttributeName = "Objects";
        private const string _ClassAttributeName = "Class";
        private const string _TransactionIdParameterName = "TransactionId";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the configuration id of the access control group.
        /// </summary>
        public ConfigurationId ConfigurationId { get; private set; }

        /// <summary>
        /// Gets the list of child access control groups.
        /// </summary>
        public IEnumerable<AccessControlGroup> Children { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Children are copied into a new list, so the parser's lazy Select is run once here and
        /// later changes to the source sequence are not seen.
        /// </summary>
        private AccessControlGroup(ConfigurationId configurationId, IEnumerable<AccessControlGroup> children)
        {
            ConfigurationId = configurationId;
            Children = new List<AccessControlGroup>(children);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns whether or not the access control groups are in use.
        /// </summary>
        /// <param name="configurationManager">The configuration manager used to create this function call</param>
        /// <returns><see cref="true"/> if the access control groups are in use and <see cref="false"/> otherwise</returns>
        public static bool AreAccessControlGroupsInUse(
            ConfigurationManager configurationManager)
        {
            // Sends the function with no parameters; a missing result key leaves the answer false
            // rather than throwing.
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            var areAcgsInUse = false;
            var executeFunctionParameters = new ExecuteFunctionParameters();
            var executeFunctionHelper =
                new ExecuteFunctionHelper<AccessControlGroupConfiguration.Property>(
                    configurationManager, _AreAcgsInUseFunction, null);
            try
            {
                var results = executeFunctionHelper.Execute(executeFunctionParameters);

                ExecuteFunctionResult value;
                if (results.TryGetValue(_AreAcgsInUseFunction, out value))
                {
                    // Only the first returned value counts, and a value that is not "True" or
                    // "False" makes bool.Parse throw, which is logged and rethrown below.
                    areAcgsInUse = value.Values.Select(x => bool.Parse(x)).FirstOrDefault();
                }
            }
            catch
            {
                TraceTopics.Configuration.warning("The execute function call to get the see if Access Control Groups are in use failed");

                // The bare throw keeps the original stack trace; callers get the exception, not a
                // false result.
                throw;
            }

            return areAcgsInUse;
        }

        /// <summary>
        /// Gets all Access Control Groups that are associated with the specified user and object type.
        /// </summary>
        /// <param name="configurationManager">The configuration manager used to create this function call</param>
        /// <param name="userId">The user id</param>
        /// <param name="objectType"><see cref="AccessControlGroupObjectType"/> object type</param>
        /// <returns>List of <see cref="AccessControlGroup"/> objects</returns>
        public static IEnumerable<AccessControlGroup> GetAccessControlGroupsForObjectType(
            ConfigurationManager configurationManager, string userId, AccessControlGroupObjectType objectType)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            Guard.ArgumentNotNullOrEmptyString(userId, "userId");
            Guard.ArgumentIsValidEnumValue<AccessControlGroupObjectType>(objectType, "objectType");

            var accessControlGroups = new List<AccessControlGroup>();
            var executeFunctionParameters = new ExecuteFunctionParameters();
            // The "id" parameter name is a literal here while the others use constants; both must
            // match the server function's parameter names.
            executeFunctionParameters.AddParameterValues("id", new[] {userId});
            executeFunctionParameters.AddParameterValues(_ClassAttributeName, new[] {objectType.ToString()});
            var executeFunctionHelper = new ExecuteFunctionHelper<AccessControlGroupConfiguration.Property>(configurationManager, _GetAcgListForClassFunction, null);
            try
            {
                var results = executeFunctionHelper.Execute(executeFunctionParameters);

                ExecuteFunctionResult value;
                // Results are keyed by the object type's enum name, the same string sent as the
                // Class parameter, so renaming an enum member changes both.
                if (results.TryGetValue(objectType.ToString(), out value))
                {
                    foreach (string v in value.Values)
                    {
                        // Empty values are skipped because XDocument.Parse throws on an empty
                        // string.
                        if (!string.IsNullOrEmpty(v))
                        {
                            var document = XDocument.Parse(v);
                            if (document.Root != null)
                            {
                                // Elements is taken from the document, not the root, so this only
                                // finds ACG elements when ACG is itself the root element.
                                var accessControlGroupElements = document.Elements("ACG");
                                accessControlGroups.AddRange(accessControlGroupElements.Select(x => ParseAccessControlGroup(x)).ToList());
                            }
                        }
                    }
                }
            }
            catch
            {
                TraceTopics.Configuration.warning("The execute function call to get the list of Access Control Groups for a given class failed");

                throw;
            }

            return accessControlGroups;
        }

        /// <summary>
        /// Parses one ACG element and, recursively, its nested ACG elements as children; a missing
        /// id or display_name attribute reaches ConfigurationId as null.
        /// </summary>
        private static AccessControlGroup ParseAccessControlGroup(
            XElement element)
        {
            try
            {
                var configurationId = new ConfigurationId(
                    (string)element.Attribute("id"),
                    (string)element.Attribute("display_name"));
                var acgElements = element.Elements("ACG");
                // This Select is lazy, so exceptions from nested elements surface when the
                // constructor copies the list, still inside this try.
                var children = acgElements.Select(x => ParseAccessControlGroup(x));

                return new AccessControlGroup(configurationId, children);
            }
            catch
            {
                TraceTopics.Configuration.warning("An exception occurred when trying to parse the GetAcgListForClass xml results");

                throw;
            }
        }

        /// <summary>
        /// Assigns new objects to an access control group.
        /// </summary>
        /// <param name="configurationManager">The configuration manager used to create this function call</param>
        /// <param name="accessControlGroup">The access control group that will be getting new assignments</param>
        /// <param name="newMembers">The list of objects that will be assigned to the group</param>
        /// <param name="objectType">The object type of the assignment</param>
        /// <returns>Returns true if the assignment was successful and false otherwise</returns>
        public static bool AssignToAccessControlGroup(ConfigurationManager configurationManager,
            AccessControlGroup accessControlGroup, IEnumerable<ConfigurationId> newMembers,
            AccessControlGroupObjectType objectType)
        {
            // A transaction id of 0 means no TransactionId parameter is sent.
            return AssignToAccessControlGroup(configurationManager, accessControlGroup, newMembers, objectType, 0);
        }

        /// <summary>
        /// Assigns new objects to an access control group.
        /// </summary>
        /// <param name="configurationManager">The configuration manager used to create this function call</param>
        /// <param name="accessControlGroup">The access control group that will be getting new assignments</param>
        /// <param name="newMembers">The list of objects that will be assigned to the group</param>
        /// <param name="objectType">The object type of the assignment</param>
        /// <param name="transactionId">The transaction id to be used when assigning</param>
        /// <returns>Returns true if the assignment was successful and false otherwise</returns>
        public static bool AssignToAccessControlGroup(ConfigurationManager configurationManager,
            AccessControlGroup accessControlGroup, IEnumerable<ConfigurationId> newMembers,
            AccessControlGroupObjectType objectType, int transactionId)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
			Guard.ArgumentNotNull(accessControlGroup, "accessControlGroup");
			Guard.ArgumentCollectionNotNullOrEmpty(newMembers, "newMembers");
			Guard.ArgumentIsValidEnumValue<AccessControlGroupObjectType>(objectType, "objectType");
            // Negative ids are rejected; 0 is allowed and means "no transaction".
            Guard.ArgumentIsNonNegative(transactionId, "transactionId");

            var assigned = false;
			var executeFunctionParameters = new ExecuteFunctionParameters();
            executeFunctionParameters.AddParameterValues("id", new[] { accessControlGroup.ConfigurationId.Id });
			executeFunctionParameters.AddParameterValues(_ObjectClassAttributeName, new[] { objectType.ToString() });
            executeFunctionParameters.AddParameterValues(_ObjectsAttributeName,
                newMembers.Select(x => x.Id).ToArray());
            // Only ids of 1 or more are sent, so 0 and 1 differ in whether the server sees a
            // transaction at all.
            if (transactionId >= 1)
            {
                executeFunctionParameters.AddParameterValues(_TransactionIdParameterName,
                    new[] { transactionId.ToString() });
            }
            var executeFunctionHelper = new ExecuteFunctionHelper<AccessControlGroupConfiguration.Property>(configurationManager, _AssignAcgMembershipFunction, null);
            try
            {
                var results = executeFunctionHelper.Execute(executeFunctionParameters);

                ExecuteFunctionResult value;
                // Success is judged only by whether the result contains a key equal to the group's
                // id; the content of that value is not checked.
                if (results.TryGetValue(accessControlGroup.ConfigurationId.Id, out value))
                {
                    assigned = true;
                }
            }
            catch
            {
                TraceTopics.Configuration.warning("The execute function call to assign new members to an Access Control Group failed");

                throw;
            }

            return assigned;
        }

        #endregion
    }
}
