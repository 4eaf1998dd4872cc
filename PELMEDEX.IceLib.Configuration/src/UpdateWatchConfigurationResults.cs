/*
 * Holds a response message and its version number by passing both straight to
 * ConfigurationResults; it adds no fields or parsing of its own.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
	#region UpdateWatchConfigurationResults

	internal class UpdateWatchConfigurationResults : ConfigurationResults
	{

		#region Constructors

		public UpdateWatchConfigurationResults(int responseVersionNumber, PELMEDEX.ThinBridge.Message response)
			: base(responseVersionNumber, response)
		{
		}
		#endregion
	}

	#endregion
}
