// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for a category lookup by friendly key. Setters are private, so values are
	/// fixed at construction.
	/// </summary>
	internal class GetReportCategoryByFriendlyKeyParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByFriendlyKeyParameters (string friendlyKey)
		{
			unchecked
			{
				try
				{
					// Null or empty keys are rejected here. Unlike the report and parameter
					// lookups, no maximum length is checked.
					Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");

					// Only assigned after validation, so an instance never holds an invalid key.
					FriendlyKey = friendlyKey;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByFriendlyKeyParameters (string friendlyKey,
			bool refreshCache)
		{
			// Same as the one-argument form, plus the cache refresh flag.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");

					FriendlyKey = friendlyKey;
					// Without this overload RefreshCache stays false.
					RefreshCache = refreshCache;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					throw;
				}
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// FriendlyKey.
		/// </summary>
		public string FriendlyKey { get; private set; }
				/// <summary>
		/// RefreshCache.
		/// </summary>
		public bool RefreshCache { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// ToString: Override of Object.ToString().  Generates a string with the class name, and all parameters.
		/// </summary>
		public override string ToString ()
		{
			unchecked
			{
				// Used for tracing. Every property is listed, for example "FriendlyKey=abc,
				// RefreshCache=False".
				return string.Format("GetReportCategoryByFriendlyKeyParameters: {0}","FriendlyKey="+FriendlyKey+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
