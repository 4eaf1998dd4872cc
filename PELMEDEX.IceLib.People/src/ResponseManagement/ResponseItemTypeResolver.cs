/*
 * Maps response item types to and from the lowercase type strings read and written on XMLRx items,
 * through two static Resolve overloads; unknown strings resolve to None, and None resolves to an
 * empty string.
 */
using System;
using PELMEDEX.IceLib.People.ResponseManagement;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	// A simple type converter between response item type and a RX string type.
	// Used only for convenience.
	class ResponseItemTypeResolver
	{
		private ResponseItemTypeResolver()
		{
		}

		internal static ResponseItemType Resolve(string type)
		{
			// Ordinal, case-ignoring comparison, so "TEXT" gives Message; null matches nothing and
			// falls through to None.
			if (String.Equals(type, "text", StringComparison.OrdinalIgnoreCase))
			{
				return ResponseItemType.Message;
			}
			else if (String.Equals(type, "url", StringComparison.OrdinalIgnoreCase))
			{
				return ResponseItemType.Url;
			}
			else if (String.Equals(type, "file", StringComparison.OrdinalIgnoreCase))
			{
				return ResponseItemType.File;
			}

			return ResponseItemType.None;
		}

		internal static string Resolve(ResponseItemType type)
		{
			switch (type)
			{
				case ResponseItemType.Message:
					return "text";
				case ResponseItemType.File:
					return "file";
				case ResponseItemType.Url:
					return "url";
			}
			// Feeding this empty string back into the string overload yields None, so None
			// round-trips.
			return "";
		}
	}
}
