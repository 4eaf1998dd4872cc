// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Holds the validated inputs for finding a report parameter by parent id and friendly key,
	/// with an optional flag to refresh the cache. Both constructors check the key before assigning
	/// it. The properties have private setters, so only a constructor sets them. ToString renders
	/// all three values.
	/// </summary>
	internal class GetReportParameterByFriendlyKeyParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParameterByFriendlyKeyParameters (Guid parentId,
			string friendlyKey)
		{
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(parentId, "parentId");
					// This runs before the Length check below, so a null key fails with an
					// argument error rather than a NullReferenceException.
					Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
					// The limit comes from ReportTable.FriendlyKeyMaxLength, the same constant the
					// report master lookup parameters use.
					Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);

					ParentId = parentId;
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
		public GetReportParameterByFriendlyKeyParameters (Guid parentId,
			string friendlyKey,
			bool refreshCache)
		{
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(parentId, "parentId");
					Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
					Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);

					ParentId = parentId;
					FriendlyKey = friendlyKey;
					RefreshCache = refreshCache;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// The failure is logged to the Reporting trace topic and rethrown unchanged,
					// which keeps the caller's stack trace.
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
		/// ParentId.
		/// </summary>
		public Guid ParentId { get; private set; }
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
				// RefreshCache prints as True or False, the standard text for a bool.
				return string.Format("GetReportParameterByFriendlyKeyParameters: {0}","FriendlyKey="+FriendlyKey+", "+
	"ParentId="+ParentId+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
