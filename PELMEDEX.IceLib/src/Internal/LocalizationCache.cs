using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Maps resource IDs to one value per culture. Every access locks the dictionary itself.
	/// </summary>
	internal class LocalizationCache
	{
		/// <summary>
		/// Contains associations between a resourceId and a list of localized values, each with an associated culture name.
		/// </summary>
		private readonly Dictionary<string, HashSet<LocalizedValue>> _Cache;

		/// <summary>
		/// Initializes a new <see cref="LocalizationCache"/>.
		/// </summary>
		public LocalizationCache()
		{
			_Cache = new Dictionary<string, HashSet<LocalizedValue>>();
		}

		/// <summary>
		/// Tries to retrieve a localized value from the cache.
		/// Returns null if no corresponding localized value could be found.
		/// </summary>
		/// <param name="resourceId">The unique resource ID that is associated to the value.</param>
		/// <param name="cultureName">The name of the culture.</param>
		/// <returns>The localized value or null if it could not be found.</returns>
		public LocalizedValue TryGetLocalizedValue(string resourceId, string cultureName)
		{
			LocalizedValue localizedValue = null;
			lock (_Cache)
			{
				HashSet<LocalizedValue> localizedValues;
				// An unknown resourceId yields null. A null resourceId makes the dictionary throw.
				if (_Cache.TryGetValue(resourceId, out localizedValues))
				{
					// Culture names compare ordinally, so "en-US" and "en-us" are separate
					// entries.
					localizedValue = localizedValues.FirstOrDefault(i => string.CompareOrdinal(i.CultureName, cultureName) == 0);
				}
			}

			return localizedValue;
		}

		/// <summary>
		/// Sets the localized value into the cache, associated to a specific culture name.
		/// If a value already exists that is associated to that culture name, it is over-written.
		/// This is thread-safe.
		/// </summary>
		/// <param name="resourceId">The unique resource ID that is associated to the value.</param>
		/// <param name="cultureName">The name of the culture.</param>
		/// <param name="value">The localized value.</param>
		public void SetLocalizedValue(string resourceId, string cultureName, string value)
		{
			lock (_Cache)
			{
				HashSet<LocalizedValue> localizedValues;
				if (_Cache.TryGetValue(resourceId, out localizedValues))
				{
					// LocalizedValue does not override Equals, so the HashSet compares by
					// reference. This lookup, not the set, keeps one entry per culture.
					var localizedValue = localizedValues.FirstOrDefault(i => string.CompareOrdinal(i.CultureName, cultureName) == 0);
					if (localizedValue == null)
					{
						localizedValues.Add(new LocalizedValue(cultureName, value));
					}
					else
					{
						// Updating in place means a LocalizedValue already handed out by
						// TryGetLocalizedValue sees the new text.
						localizedValue.SetValue(value);
					}
				}
				else
				{
					_Cache[resourceId] = new HashSet<LocalizedValue>(new[] { new LocalizedValue(cultureName, value) });
				}
			}
		}
	}
}
