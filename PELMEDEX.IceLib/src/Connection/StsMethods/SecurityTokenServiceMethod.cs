/*
 * Abstract contract for a token service login method, with the context fixed at construction.
 * ReadConfiguration loads settings from XML, Authenticate yields a token or an error, and Abort
 * cancels a pending Authenticate.
 */
using System.Security;
using System.Xml;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
	internal abstract class SecurityTokenServiceMethod
	{
		public SecurityTokenServiceMethodContext Context { get; private set; }

		protected SecurityTokenServiceMethod(SecurityTokenServiceMethodContext context)
		{
			Context = context;
		}

		public abstract bool ReadConfiguration(XmlReader stsConfiguration, string userName, out string error);

		public abstract bool Authenticate(out SecureString stsToken, out string error);

		public abstract void Abort();
	}
}
