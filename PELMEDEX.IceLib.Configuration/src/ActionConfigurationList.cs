using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes editable action configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    /// <remarks><para>This serves as the container for editable action configuration in 3.0 and 3.1 and 3.5 and 4.0.</para></remarks>
    /// <threadsafety static="true" instance="true"/>
    public class ActionConfigurationList : EditableConfigurationList <ActionConfiguration, ActionConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ActionConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference
        /// (<c>Nothing</c> in Visual Basic).</exception>
        public ActionConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Called by the editable base to make a new, uncommitted action; the object starts from
        /// fresh ActionConfigurationCacheData rather than server data.
        /// </summary>
        internal override ActionConfiguration CreateObjectImpl()
        {
            return Create <ActionConfigurationCacheData>();
        } // TCreatedObject CreateObjectImpl
    } // class ActionConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
