// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for a category lookup by id.
	/// </summary>
	internal class GetReportCategoryByIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByIdParameters (Guid id)
		{
			unchecked
			{
				try
				{
					// Guid is a value type, so this never throws. An empty Guid is accepted.
					Guard.ArgumentNotNull(id, "id");

					Id = id;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Rethrow keeps the caller's view of the failure after it is traced.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByIdParameters (Guid id,
			bool refreshCache)
		{
			// Overload that also carries the cache refresh flag.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(id, "id");

					Id = id;
					// The one-argument constructor leaves this false.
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
				// Trace text listing both properties, such as "Id=<guid>, RefreshCache=True".
				return string.Format("GetReportCategoryByIdParameters: {0}","Id="+Id+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
