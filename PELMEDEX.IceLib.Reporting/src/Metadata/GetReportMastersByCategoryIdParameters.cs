// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for listing reports by category. Id holds the category id.
	/// </summary>
	internal class GetReportMastersByCategoryIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMastersByCategoryIdParameters (Guid id)
		{
			unchecked
			{
				try
				{
					// Always passes for a Guid, so an empty category id is not rejected.
					Guard.ArgumentNotNull(id, "id");

					Id = id;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Logged, then rethrown as is.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMastersByCategoryIdParameters (Guid id,
			bool refreshCache)
		{
			// Overload that adds the cache refresh flag.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(id, "id");

					Id = id;
					// Left false by the one-argument constructor.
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
		/// Id.
		/// </summary>
		public Guid Id { get; private set; }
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
				// Trace text, such as "Id=<guid>, RefreshCache=False".
				return string.Format("GetReportMastersByCategoryIdParameters: {0}","Id="+Id+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
