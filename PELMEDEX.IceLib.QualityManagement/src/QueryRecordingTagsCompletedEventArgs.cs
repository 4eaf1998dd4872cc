#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

#endregion

namespace PELMEDEX.IceLib.QualityManagement
{
	/// <summary>
	/// Event properties for the RecordingsManager.QueryRecordingTagsAsync
	/// </summary>
	public class QueryRecordingTagsCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly IList<string> _Tags;

		/// <summary>
		/// Tags may be null only when the query was cancelled or failed; a successful result must
		/// supply a list.
		/// </summary>
		public QueryRecordingTagsCompletedEventArgs(IList<string> tags, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			if (!cancelled && error == null)
			{
				if (tags == null)
				{
					throw new ArgumentNullException("tags");
				}
			}
			_Tags = tags;
		}

		/// <summary>
		/// List of Tags - all the tags that have been entered in the system.
		/// </summary>
		public ReadOnlyCollection<string> Tags
		{
			get
			{
				// Rethrows the query error, or reports cancellation, instead of returning tags.
				RaiseExceptionIfNecessary();
				// A fresh read-only view over the stored list is made on every read; changes to
				// the list underneath remain visible.
				return new ReadOnlyCollection<string>(_Tags);
			}
		}
	}
}
