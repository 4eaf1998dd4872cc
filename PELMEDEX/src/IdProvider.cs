/*
 * Issues increasing long IDs from one counter per instance and formats them into strings at the
 * '{0}' placeholder.
 */
using System.Threading;

namespace PELMEDEX {
	/// <summary>
	/// General-purpose ID provider that supports unique integer and formatted string IDs.
	/// </summary>
	public class IdProvider {
		public IdProvider(string stringIdFormat) {
			_format = EnsureFormatParameter(stringIdFormat);
		}

		public long GetId() {
			// The counter starts at zero and Increment returns the new value, so the first ID is
			// 1; concurrent callers get distinct IDs.
			return Interlocked.Increment(ref _lastId);
		}

		public string GetStringId(string format) {
			return GetStringIdUnchecked(format != null ? EnsureFormatParameter(format) : _format);
		}

		public string GetStringId() {
			return GetStringIdUnchecked(_format);
		}

		private string GetStringIdUnchecked(string format) {
			return string.Format(format, GetId());
		}

		/// <summary>
		/// A null format becomes '{0}', and a format lacking '{0}' gets it appended; for example,
		/// 'ID-' becomes 'ID-{0}', so ID 7 gives 'ID-7'.
		/// </summary>
		private static string EnsureFormatParameter(string format) {
			format = format ?? DefaultFormat;
			if (format.Contains(FormatMacro)) return format;

			format = format + FormatMacro;
			return format;
		}

		private const string DefaultFormat = "{0}";
		private const string FormatMacro = "{0}";

		private readonly string _format;
		private long _lastId;

		public static readonly IdProvider Default = new IdProvider("ID{0}");
	}
}
