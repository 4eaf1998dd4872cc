// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for a report lookup by id.
	/// </summary>
	internal class GetReportMasterByIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByIdParameters (Guid id)
		{
			unchecked
			{
				try
				{
					// This cannot fail for a Guid, and an empty Guid is accepted.
					Guard.ArgumentNotNull(id, "id");

					Id = id;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Traced, then rethrown unchanged.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByIdParameters (Guid id,
			bool refreshCache)
		{
			// Overload that carries the cache refresh flag.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(id, "id");

					Id = id;
					// Defaults to false through the one-argument constructor.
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
				// Trace string, such as "Id=<guid>, RefreshCache=True".
				return string.Format("GetReportMasterByIdParameters: {0}","Id="+Id+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
