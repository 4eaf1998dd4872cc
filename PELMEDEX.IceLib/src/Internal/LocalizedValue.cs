/*
 * Holds one culture name with its localized text; the culture is fixed at construction, SetValue
 * replaces the text, and ToString shows both quoted.
 */
using System.Globalization;

namespace PELMEDEX.IceLib.Internal
{
	internal class LocalizedValue
	{
		public string CultureName
		{
			get;
			private set;
		}

		public string Value
		{
			get;
			private set;
		}

		public LocalizedValue(string cultureName, string value)
		{
			CultureName = cultureName;
			Value = value;
		}

		public void SetValue(string value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "'{0}' = '{1}'", CultureName, Value);
		}
	}
}
