// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for a flexible column lookup by id.
	/// </summary>
	internal class GetReportFlexibleColumnByIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnByIdParameters (Guid id)
		{
			unchecked
			{
				try
				{
					// This can never fail for a Guid, and an empty Guid is allowed through.
					Guard.ArgumentNotNull(id, "id");

					Id = id;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Exceptions are logged and rethrown unchanged.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnByIdParameters (Guid id,
			bool refreshCache)
		{
			// Overload carrying the cache refresh flag.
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
				// Trace text with all properties, for example "Id=<guid>, RefreshCache=False".
				return string.Format("GetReportFlexibleColumnByIdParameters: {0}","Id="+Id+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
