using System.Linq;
using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A collection of <see cref="ServerParameterConfiguration">ServerParameterConfiguration</see> objects.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.ServerParameter)]
    public class ServerParameterConfigurationList : EditableConfigurationList<ServerParameterConfiguration, ServerParameterConfiguration.Property>
    {
        /// <summary>
        /// Must match the function name the server exposes, and is also the key under which the
        /// result comes back.
        /// </summary>
        private const string _IsDialerEnabledFunctionName = "IsDialerEnabled";

        /// <summary>
        /// This is a function to determine if the Dialer Service is enabled.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <returns>A boolean representing if Dialer Service is enabled.</returns>
        /// <exception cref="ICException">
        /// Only one ICException is thrown to indicate the API call failed. It contains an inner exception with detailed message, which is written to diagnostic trace.
        /// </exception>
        public static bool IsDialerEnabled(ConfigurationManager configurationManager)
        {
            // A null manager is rejected before any server call.
            PELMEDEX.Guard.ArgumentNotNull(configurationManager, "configurationManager");

            // Builds a call to the dialer check with no input parameters.
            var executeFunctionHelper = new ExecuteFunctionHelper<ServerParameterConfiguration.Property>(configurationManager, _IsDialerEnabledFunctionName, "1", null);
            try
            {
                var results = executeFunctionHelper.Execute(new ExecuteFunctionParameters());
                ExecuteFunctionResult result;
                // A missing result or an empty value list falls through to false rather than
                // throwing.
                if (results.TryGetValue(_IsDialerEnabledFunctionName, out result) && result.Values.Count > 0)
                {
                    var output = false;
                    // Only the first value counts; a value that does not parse as a boolean also
                    // yields false.
                    if (Boolean.TryParse(result.Values.First(), out output))
                    {
                        return output;
                    }
                }
            }
            catch
            {
                TraceTopics.Configuration.warning("The execute function call to see if Dialer is enabled failed");
                throw;
            }

            // Reached only when the server gave no usable boolean.
            return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerParameterConfigurationList">ServerParameterConfigurationList</see> class.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager">ConfigurationManager</see> used to reference the <see cref="PELMEDEX.IceLib.Connection.Session">Session</see>.</param>
        public ServerParameterConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// New entries start from fresh ServerParameterConfigurationCacheData and stay local until
        /// saved.
        /// </summary>
        internal override ServerParameterConfiguration CreateObjectImpl()
        {
            return Create<ServerParameterConfigurationCacheData>();
        }
    }
}
