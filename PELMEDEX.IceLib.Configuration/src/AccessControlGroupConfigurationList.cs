/*
 * Provides the editable list of access control group configurations. All creation logic, including
 * tracing and the blocking and asynchronous paths, comes from the editable-list base class. This
 * class only supplies the factory step, which builds a new object tied to
 * AccessControlGroupConfigurationCacheData.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    #region AccessControlGroupConfigurationList

    /// <summary>
    /// Enumerable list of AccessControlGroupConfiguration objects
    /// </summary>
    public class AccessControlGroupConfigurationList : EditableConfigurationList<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property>
    {
        /// <summary>
        /// Access Control Group
        /// </summary>
        /// <param name="configurationManager">Configuration Manager</param>
        public AccessControlGroupConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
            
        /// <summary>
        /// Called by the base class's CreateObject and by its asynchronous work step, so it is the
        /// only creation logic this list adds.
        /// </summary>
        internal override AccessControlGroupConfiguration CreateObjectImpl()
        {
            // The cache data type is passed as the type argument, which selects the backing data
            // for the new object.
            return Create<AccessControlGroupConfigurationCacheData>();
        }
    }

    #endregion
}
