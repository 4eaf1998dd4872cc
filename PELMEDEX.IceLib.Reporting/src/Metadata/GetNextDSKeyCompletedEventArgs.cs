// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a background call that yields an int. The value is only readable when
	/// the call neither failed nor was canceled.
	/// </summary>
	internal class GetNextDSKeyCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly int _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetNextDSKeyCompletedEventArgs (int result, 
			global::System.Exception error, 
			bool canceled, 
			object userState)
			: base(error, canceled, userState)
		{
			unchecked
			{
				try
				{
					// validate non null parameters based on the underlying error criteria
					if (!canceled && error == null)
					{
                        // The int can never be null, so this check cannot reject any value.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Rethrow after tracing so the caller still sees the original exception.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public int Result
		{
			get
			{
				// Throws if the call failed or was canceled, so a default value is never mistaken
				// for a real key.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
