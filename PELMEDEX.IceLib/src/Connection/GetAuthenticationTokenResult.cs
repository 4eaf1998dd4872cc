using System;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// The GetAuthenticationTokenResult class contains the authentication token and token seed.<para/>
	///
	/// The token is used to connect to Interaction Center (IC) using Federated Single Sign On. To initiate this, the user provides their user id
	/// to Interaction Directory (ID). The Directory server returns the authentication token which is then used to connect to IC.
	/// </summary>
	public class GetAuthenticationTokenResult
	{
		/// <summary>
		/// The token is issued by the directory server and used for single sign-on to the server.
		/// </summary>
		public string AuthenticationToken { get; private set; }
		public Guid AuthenticationTokenSeed { get; private set; }

		public GetAuthenticationTokenResult(string authenticationToken, Guid authenticationTokenSeed)
		{
			AuthenticationToken = authenticationToken;
			AuthenticationTokenSeed = authenticationTokenSeed;
		}
	}
}
