/*
 * Builds the request for modifying one admin object of a given type from request XML. The message
 * version is chosen from whether the configuration manager supports result compression for that
 * object type, and WriteParameters writes the common parameters, the object type and the XML,
 * adding a true flag for version 2. An unknown version is only logged.
 */
using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ModifyObjectConfigurationParameters : ConfigurationParameters
    {
		public InternalAdminObjectType ObjectType { get; private set; }
		public string RequestXml { get; private set; }
		private const Int32 _MessageVersionNumber = 1;
		private const Int32 _SupportsCompressionMessageVersionNumber = 2;

		internal override bool DontSendRequestIfNotConnected => false;

        /// <summary>
        /// The version is worked out by a static helper inside the base-constructor call because
        /// the base needs it before this body sets ObjectType and RequestXml. For example,
        /// compression support gives version 2.
        /// </summary>
        public ModifyObjectConfigurationParameters(ConfigurationManager configurationManager,
			InternalAdminObjectType objectType, String requestXml) :
			base(configurationManager, GetVersionNumber(configurationManager.SupportsResultCompression(objectType)))
		{
			ObjectType = objectType;
			RequestXml = requestXml;
		}

		private static Int32 GetVersionNumber(Boolean useCompression)
		{
			if (!useCompression)
			{
				return _MessageVersionNumber;
			}

			return _SupportsCompressionMessageVersionNumber;
		}

		internal override void WriteParameters(Message request)
		{
			WriteParametersImpl(request);

			switch (MessageVersionNumber)
			{
				case _MessageVersionNumber:
					request.Payload.Writer.Write((Int32)ObjectType).Write(RequestXml);
					break;
				case _SupportsCompressionMessageVersionNumber:
					// Same layout as version 1, followed by a trailing true flag.
					request.Payload.Writer.Write((Int32) ObjectType).Write(RequestXml).Write(true);
					break;
				default:
					TraceTopics.Configuration.warning("Unknown MessageVersionNumber {} found.", MessageVersionNumber);
					break;
			}
		}
    }
}
