// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for a custom data lookup by id.
	/// </summary>
	internal class GetReportCustomDataByIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByIdParameters (Guid id)
		{
			unchecked
			{
				try
				{
					// The Guid cannot be null, and an empty Guid is not rejected.
					Guard.ArgumentNotNull(id, "id");

					Id = id;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Exceptions are traced and then rethrown as they are.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByIdParameters (Guid id,
			bool refreshCache)
		{
			// Overload that lets the caller ask for a cache refresh.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(id, "id");

					Id = id;
					// Defaults to false when the one-argument constructor is used.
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
				// Trace output includes every parameter, for example "Id=<guid>,
				// RefreshCache=False".
				return string.Format("GetReportCustomDataByIdParameters: {0}","Id="+Id+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
