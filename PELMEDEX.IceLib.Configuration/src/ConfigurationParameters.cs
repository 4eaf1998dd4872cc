/*
 * A base class for parameter sets that a configuration manager writes into outgoing request
 * messages. Each subclass writes its own parameters into the payload and says whether to skip
 * sending when not connected. The shared helper writes the message version number.
 */
#region Using Directives

using System;
using System.Security;

using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;

using PELMEDEX.ThinBridge;




#endregion

namespace PELMEDEX.IceLib.Configuration
{
    internal abstract class ConfigurationParameters
    {
        /// <summary>
        /// ContainingConfigurationManager
        /// </summary>
        protected ConfigurationManager ConfigurationManager
        {
            get; private set;
        }

        /// <summary>
        /// Both the owning manager and the version number are set only here, because their setters
        /// are private.
        /// </summary>
        protected ConfigurationParameters(ConfigurationManager configurationManager, int messageVersionNumber)
        {
            ConfigurationManager = configurationManager;
            MessageVersionNumber = messageVersionNumber;
        }

        /// <summary>
        /// Message Version Number
        /// </summary>
        internal int MessageVersionNumber
        {
            get; private set;
        }

        /// <summary>
        /// Each subclass decides how its fields go into the request payload. WriteParametersImpl
        /// writes only MessageVersionNumber as an int, so a subclass that never calls it sends no
        /// version number.
        /// </summary>
        internal abstract void WriteParameters(PELMEDEX.ThinBridge.Message request);

        protected void WriteParametersImpl(PELMEDEX.ThinBridge.Message request)
        {
            request.Payload.Writer.Write(MessageVersionNumber);
        }

        /// <summary>
        /// Don't bother to try to send a request if we're not connected.
        /// </summary>
        internal abstract bool DontSendRequestIfNotConnected { get; }
    }
}
