/*
 * A typed list of handler configurations that adds no members of its own. The base
 * DynamicConfigurationList, closed over HandlerConfiguration and its Property enum, does the work,
 * given the session's ConfigurationManager.
 */
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    public class HandlerConfigurationList : DynamicConfigurationList<HandlerConfiguration, HandlerConfiguration.Property>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configurationManager">Current ConfigurationManager for this session</param>
        public HandlerConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
