using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
    /// <summary>
    /// Container to view RecorderConfigurations.
    /// </summary>
    public class RecorderConfigurationContainer : ConfigurationContainer<RecorderConfiguration, RecorderConfiguration.Property>
    {
        /// <summary>
        /// Name of the server-side configuration function to execute; it must match the server's
        /// function name.
        /// </summary>
        private const string _GetAmazonSimpleStorageStringFunction = "GetAmazonS3ConfigurationString";

        /// <summary>
        /// Gets the value of "GetAmazonS3ConfigurationString" by executing a configuration function.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        internal static string GetAmazonSimpleStorageValue(ConfigurationManager configurationManager)
        {
            // Throws before any server call if the manager is null.
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            // Stays empty when no result carries a value, so callers get an empty string rather
            // than null in that case.
            string maskedAmazonSimpleStorageValue = string.Empty;

            var executeFunctionParameters = new ExecuteFunctionParameters();
            var executeFunctionHelper = new ExecuteFunctionHelper<RecorderConfiguration.Property>(configurationManager, _GetAmazonSimpleStorageStringFunction, null);
            try
            {
                // Takes the first value of the first result whose Value is non-null; later results
                // are ignored. FirstOrDefault can still return null if that result has no values.
                foreach (var result in executeFunctionHelper.Execute(executeFunctionParameters))
                {
                    if (result.Value != null)
                    {
                        maskedAmazonSimpleStorageValue = result.Value.Values.FirstOrDefault();
                        break;
                    }
                }
            }
            catch
            {
                TraceTopics.Configuration.warning("The execute function call to get the amazon simple storage value failed.");
                throw;
            }

            return maskedAmazonSimpleStorageValue;
        }

        /// <summary>
        /// Creates a RecorderConfiguration container for dynamic List counting.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager that is used to load more RecorderConfiguration objects.</param>
        public RecorderConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {

        }
    }
}
