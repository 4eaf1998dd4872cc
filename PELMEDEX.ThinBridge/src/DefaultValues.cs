using Microsoft.Win32;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Contains default values that will be used if they aren't provided.
	/// </summary>
	internal static class DefaultValues
	{
		/// <summary>
		/// Default registry location.
		/// </summary>
		private const string DefaultHostRegistryLocation = @"SOFTWARE\Interactive Intelligence\EIC\BridgeHost";

		/// <summary>
		/// This will contain a String of the bridgeHost hostname.
		/// If the registry key isn't set, we'll return a generic DNS name 'i3ClientSrv'.
		/// </summary>
		public static string Host
		{
			// Looks first at the per-user key, then the machine key, then falls back to the fixed
			// name. Only the key's default (unnamed) value is read. A missing, empty or non-string
			// value moves on to the next source, and any registry exception goes straight to the
			// fixed name.
			get
			{
				try
				{
					// Try querying the registry
					RegistryKey localContext = Registry.CurrentUser.OpenSubKey(DefaultHostRegistryLocation);
					if (localContext != null)
					{
						string host = localContext.GetValue(null) as string;
						if(string.IsNullOrEmpty(host) == false)
						{
							TraceTopics.BridgeClient.always("Retrieved {} from CurrentUser", host);
							return host;
						}
					}

					RegistryKey machineContext = Registry.LocalMachine.OpenSubKey(DefaultHostRegistryLocation);
					if (machineContext != null)
					{
						string host = machineContext.GetValue(null) as string;
						if (string.IsNullOrEmpty(host) == false)
						{
							TraceTopics.BridgeClient.always("Retrieved {} from LocalMachine", host);
							return host;
						}
					}
				}
				catch (System.Exception e)
				{
					TraceTopics.BridgeClient.exception(e);
				}

				// Fallback on default values

				// Normal platforms use the generic DNS addres found on each computer
				TraceTopics.BridgeClient.always("Returning i3ClientSrv");
				return "i3ClientSrv";
			}
		}
	}
}
