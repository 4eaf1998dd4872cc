/*
 * Carries the result of an asynchronous recording-attribute query: either the attribute
 * dictionary, or the error or cancellation kept by the AsyncCompletedEventArgs base.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

#endregion

namespace PELMEDEX.IceLib.QualityManagement
{
	/// <summary>
	/// Event properties for the RecordingsManager.QueryRecordingAttributesAsync
	/// </summary>
	public class QueryRecordingAttributesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly IDictionary<string, string> _Attributes;

		public QueryRecordingAttributesCompletedEventArgs(IDictionary<string, string> attributes, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// A null dictionary is allowed only when the operation failed or was cancelled; a
			// successful completion without one throws.
			if (!cancelled && error == null)
			{
				if (attributes == null)
				{
					throw new ArgumentNullException("attributes");
				}
			}
			_Attributes = attributes;
		}

		/// <summary>
		/// Attributes - keys of attributes requested and values.
		/// </summary>
		public IDictionary<string, string> Attributes
		{
			get
			{ 
				// Throws on error or cancellation, so after the constructor's check a successful
				// read always has a non-null dictionary.
				RaiseExceptionIfNecessary();
				// Each read wraps the stored dictionary in a new read-only view.
				return new ReadOnlyDictionary<string, string>(_Attributes);
			}
		}
	}
}
