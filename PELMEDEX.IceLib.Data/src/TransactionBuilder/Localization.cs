using System.Resources;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace  PELMEDEX.IceLib.Data.TransactionBuilder
{
	/// <summary>
	/// Utility class used to read strings from the resource file
	/// </summary>
	internal class Localization
	{
		#region Members
		private static readonly object _SyncRoot = new object();
		private static Localization _Instance;
		private readonly ResourceManager _ResourceManager;
		#endregion

		#region Constructor
		private Localization()
		{
			// Locate the resource file
			_ResourceManager = new ResourceManager("PELMEDEX.IceLib.Data.TransactionBuilder.Strings", GetType().Assembly);
		}
		#endregion

		#region Public Methods
		/// <summary> Loads a string resource and returns the string.</summary>
		/// <remarks>Doesn't throw exceptions; returns null when the string
		/// can't be found.</remarks>
		public static string LoadString(Session session, string resourceId)
		{
			return LoadString(session == null ? null : session.CultureInfo, resourceId);
		}

		/// <summary> Loads a string resource and returns the string.</summary>
		/// <remarks>Doesn't throw exceptions; returns null when the string
		/// can't be found.</remarks>
		public static string LoadString(CultureInfo cultureInfo, string resourceId)
		{
			// Double-checked lazy creation: the lock is taken only while the single instance does
			// not exist yet, and the second check stops two threads that both saw null from each
			// building one.
			if (_Instance == null)
			{
				lock (_SyncRoot)
				{
					if (_Instance == null)
					{
						_Instance = new Localization();
					}
				}
			}

			// Try to read the string from the resource file based upon the UI Culture
			try
			{
				// A null culture makes ResourceManager use the current thread's UI culture; this
				// is what LoadStringWithThreadCulture relies on.
				string resourceString = _Instance._ResourceManager.GetString(resourceId, cultureInfo);
				// A missing or empty entry is logged but still returned as is, so callers can get
				// null or an empty string.
				if (string.IsNullOrEmpty(resourceString))
				{
					TraceTopics.TransactionBuilder.warning("Error loading string {}::{}",
						new object[] { _Instance._ResourceManager.BaseName, resourceId });
				}
				return resourceString;
			}
			catch (MissingManifestResourceException)
			{
				// The resource file could not be found, return null.
			}
			// Reached only when the resource file itself cannot be found; other exceptions are not
			// caught here.
			return null;
		}

		/// <summary> Loads a string resource and returns the string using the UI thread's culture info.</summary>
		/// <remarks>Doesn't throw exceptions; returns null when the string
		/// can't be found.</remarks>
		public static string LoadStringWithThreadCulture(string resourceId)
		{
			// The cast selects the CultureInfo overload; a bare null would be ambiguous with the
			// Session overload.
			return LoadString((CultureInfo)null, resourceId);
		}
		#endregion
	}
}
