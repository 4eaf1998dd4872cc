using System.IO.IsolatedStorage;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Picks the isolated storage store for the current user and assembly. The caller owns the
	/// store that is returned.
	/// </summary>
	internal static class IsolatedStorageUtilities
	{
		/// <summary>
		/// Retrieves the isolated storage to store immutable data.
		/// </summary>
		/// <returns><see cref="IsolatedStorageFile"/></returns>
		public static IsolatedStorageFile RetrieveIsolatedStorage()
		{
			IsolatedStorageFile isolatedStorageFile;
			try
			{
				var profileType = NativeMethods.GetProfileType();
				// Profile types 2 and 4 get the roaming user store. Any other value gets the local
				// per-user store.
				if (profileType == 2 || profileType == 4)
				{
					TraceTopics.Session.note("Using roaming storage. {}", profileType);
					isolatedStorageFile = IsolatedStorageFile.GetStore(
						IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
				}
				else
				{
					TraceTopics.Session.note("Using user assembly storage. {}", profileType);
					isolatedStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
				}
			}
			// if we can't get the user assembly store, try to get the machine assembly store
			catch (System.Exception ex)
			{
				// Any exception above, including one from GetProfileType, falls back to the
				// machine store. If that also throws, the exception reaches the caller.
				TraceTopics.Session.exception(ex);
				TraceTopics.Session.note("Failed to get UserAssembly store...trying MachineAssembly instead.");
				isolatedStorageFile = IsolatedStorageFile.GetMachineStoreForAssembly();
			}
			return isolatedStorageFile;
		}
	}
}
