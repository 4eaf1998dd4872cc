/*
 * Provides the editable list of account code configurations. Creation, its tracing, and the
 * asynchronous handling all come from the editable-list base class. This class only supplies the
 * factory step, which builds a new object tied to AccountCodeConfigurationCacheData.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    #region AccountCodeConfigurationList

    /// <summary>
    /// Enumerable list of AccountCodeConfiguration objects
    /// </summary>
    public class AccountCodeConfigurationList : EditableConfigurationList<AccountCodeConfiguration, AccountCodeConfiguration.Property>
    {
        /// <summary>
        /// Account Code
        /// </summary>
        /// <param name="configurationManager">Configuration Manager</param>
        public AccountCodeConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
            
        /// <summary>
        /// Called by both the blocking and the asynchronous create paths of the base class, so any
        /// change here affects both.
        /// </summary>
        internal override AccountCodeConfiguration CreateObjectImpl()
        {
            // The type argument picks AccountCodeConfigurationCacheData as the backing data for
            // the created object.
            return Create<AccountCodeConfigurationCacheData>();
        }
    }

    #endregion
}
