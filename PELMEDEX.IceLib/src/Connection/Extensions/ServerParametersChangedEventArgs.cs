using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// <summary>
	/// Contains event data for the <see cref="ServerParameters.ServerParametersChanged"/> event.
	/// </summary>
	public class ServerParametersChangedEventArgs : EventArgs
	{
		private readonly ServerParameter[] _ServerParams;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerParametersChangedEventArgs"/> class.
		/// </summary>
		/// <param name="serverParameters">Changed values of the server parameters.</param>
		public ServerParametersChangedEventArgs(ServerParameter[] serverParameters)
		{
			// An empty or null list, or one with a null member, throws here, so every raised event
			// carries at least one parameter.
			Guard.ArgumentCollectionNotEmptyAndMembersNotNull(serverParameters, "serverParameters");
			_ServerParams = serverParameters;
		}

		/// <summary>
		/// Gets the <see cref="ServerParameter"/>s that changed.
		/// </summary>
		public ReadOnlyCollection<ServerParameter> ServerParameters
		{
			// Wraps the stored array without copying; it is the caller's array, so changes made
			// through that array still show here.
			get { return Array.AsReadOnly(_ServerParams); }
		}		
	}
}
