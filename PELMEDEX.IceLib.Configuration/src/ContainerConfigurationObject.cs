using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    #region ContainerConfigurationObject
    /// <summary>
    /// Abstract base class for configuration objects that contain multiple objects
    /// </summary>
    public abstract class ContainerConfigurationObject : ConfigurationObject
    {
        /// <summary>
        /// Constructor for derived classes
        /// </summary>
        /// <param name="configurationIdForTracing">Configuration Id for tracing</param>
        internal ContainerConfigurationObject(ConfigurationId configurationIdForTracing)
            : base(configurationIdForTracing)
        {
        }
    }
    #endregion
}
