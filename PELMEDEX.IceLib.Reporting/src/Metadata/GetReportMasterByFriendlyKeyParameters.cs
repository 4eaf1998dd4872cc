// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Holds the validated inputs for looking up a report master by parent id and friendly key,
	/// plus an optional cache-refresh flag. Either constructor checks the key before assigning
	/// anything. The properties have private setters, so they stay fixed after construction.
	/// ToString formats all three values as text.
	/// </summary>
	internal class GetReportMasterByFriendlyKeyParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByFriendlyKeyParameters (Guid parentId,
			string friendlyKey)
		{
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(parentId, "parentId");
					// The null-or-empty check must run before the length check on the next line,
					// since reading Length on a null key would throw a NullReferenceException
					// instead of an argument error.
					Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
					Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ReportTable.FriendlyKeyMaxLength);

					ParentId = parentId;
					FriendlyKey = friendlyKey;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// A validation failure is recorded on the Reporting trace topic and then
					// rethrown with its original stack trace.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByFriendlyKeyParameters (Guid parentId,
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
					// When the two-argument constructor is used instead, this property stays
					// false, the default for bool.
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
				return string.Format("GetReportMasterByFriendlyKeyParameters: {0}","FriendlyKey="+FriendlyKey+", "+
	"ParentId="+ParentId+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
