/*
 * Reads the reply to an object modification. Version 1 reads a plain string and version 2 decodes
 * a compressed one. Any other version is logged and leaves Result null, which ToString then
 * returns.
 */
using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ModifyObjectConfigurationResults : ConfigurationResults
    {
		public String Result { get; private set; }
		private const Int32 _ResponseVersionNumber = 1;
		private const Int32 _SupportsCompressionResponseVersionNumber = 2;

		public ModifyObjectConfigurationResults(Int32 responseVersionNumber, Message response) : 
			base(responseVersionNumber, response)
		{
			switch (responseVersionNumber)
			{
				case _ResponseVersionNumber:
					Result = response.Payload.Reader.ReadString();
					break;
				case _SupportsCompressionResponseVersionNumber:
					Result = GetCompressedResult(response.Payload.Reader);
					break;
				default:
					TraceTopics.Configuration.warning("Unknown responseVersionNumber {} found.", responseVersionNumber);
					break;
			}
		}

		public override string ToString()
		{
			return Result;
		}
    }
}
