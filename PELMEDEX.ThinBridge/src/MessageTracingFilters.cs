using System;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Provides default message tracing filters with the ability to override.
	/// </summary>
	public static class MessageTracingFilters
	{
		private static Func<long, bool> _ShouldNotTraceRequestFunc = id => false;
		private static Func<long, bool> _ShouldObfuscateTraceRequestFunc = id => false;
		private static Func<long, bool> _ShouldNotTraceEventFunc = id => false;
		private static Func<long, bool> _ShouldObfuscateTraceEventFunc = id => false;

		/// <summary>
		/// Sets the request trace filter.
		/// </summary>
		/// <param name="shouldNotTraceRequestFunc"></param>
		public static void SetRequestTraceFilter(Func<long, bool> shouldNotTraceRequestFunc)
		{
			_ShouldNotTraceRequestFunc = shouldNotTraceRequestFunc;
		}

		/// <summary>
		/// Sets the request trace obfuscate filter.
		/// </summary>
		/// <param name="shouldObfuscateTraceRequestFunc"></param>
		public static void SetRequestTraceObfuscateFilter(Func<long, bool> shouldObfuscateTraceRequestFunc)
		{
			_ShouldObfuscateTraceRequestFunc = shouldObfuscateTraceRequestFunc;
		}

		/// <summary>
		/// Sets the event trace filter.
		/// </summary>
		/// <param name="shouldNotTraceEventFunc"></param>
		public static void SetEventTraceFilter(Func<long, bool> shouldNotTraceEventFunc)
		{
			_ShouldNotTraceEventFunc = shouldNotTraceEventFunc;
		}

		/// <summary>
		/// Sets the event trace obfuscate filter.
		/// </summary>
		/// <param name="shouldObfuscateTraceEventFunc"></param>
		public static void SetEventTraceObfuscateFilter(Func<long, bool> shouldObfuscateTraceEventFunc)
		{
			_ShouldObfuscateTraceEventFunc = shouldObfuscateTraceEventFunc;
		}

		internal static bool ShouldNotTraceRequest(long requestId)
		{
			return _ShouldNotTraceRequestFunc(requestId);
		}

		internal static bool ShouldObfuscateTraceRequest(long requestId)
		{
			return _ShouldObfuscateTraceRequestFunc(requestId);
		}

		internal static bool ShouldNotTraceEvent(long requestId)
		{
			return _ShouldNotTraceEventFunc(requestId);
		}

		internal static bool ShouldObfuscateTraceEvent(long requestId)
		{
			return _ShouldObfuscateTraceEventFunc(requestId);
		}
	}
}
