using System;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Contains the parameters for the GetMailboxFolders call.
	/// </summary>
	public class GetMailboxFoldersParameters
	{
		private readonly string _Moniker;

		/// <summary>
		/// The name of the mailbox particular instance of which is queried.
		/// </summary>
		public string Moniker { get { return _Moniker; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="GetMailboxFoldersParameters"/> class.
		/// </summary>
		/// <param name="moniker">The name of mailbox.</param>
		public GetMailboxFoldersParameters(string moniker)
		{
			// A null or empty moniker throws here, before any server call is built.
			Guard.ArgumentNotNullOrEmptyString(moniker, "moniker");

			_Moniker = moniker;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("Moniker={0}", _Moniker);
		}
	}

}
