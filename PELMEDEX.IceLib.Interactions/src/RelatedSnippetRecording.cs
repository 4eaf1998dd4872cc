using System;
using System.Globalization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Contains specified values for a Snippet Recording.
	/// </summary>
	public class RelatedSnippetRecording
	{
        internal RelatedSnippetRecording(string snippetRecordingId, string userId, string timestampString)
	    {
            SnippetRecordingId = snippetRecordingId;
            UserId = userId;

	        // If the timestamp is empty or cannot be parsed, Time is left as default(DateTime) and
	        // no error is raised.
	        try
	        {
                if (!String.IsNullOrEmpty(timestampString))
                {
                    // The string is parsed with invariant culture and turned into UTC, then
                    // converted to the local time zone for display.
                    var preConvertedTime = DateTime.Parse(timestampString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    Time = preConvertedTime.ToLocalTime();
                }
            }
            catch (Exception e)
	        {
                TraceTopics.Interactions.exception(e, "Error converting date [{}] to DateTime, defaulting to new DateTime()", timestampString);
	        }
	    }

		/// <summary>
		/// Gets the Snippet Recording Id.
		/// </summary>
        public String SnippetRecordingId { get; private set; }

        /// <summary>
        /// Gets the person who started this Snippet Recording.
        /// </summary>
        public String UserId { get; private set; }

        /// <summary>
        /// Gets the Time this Snippet Recording was started.
        /// </summary>
        public DateTime Time { get; private set; }

		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <returns>string.</returns>
		public override string ToString()
		{
			// Time is formatted with invariant culture, so the text does not depend on the current
			// thread's culture.
			return String.Format(CultureInfo.InvariantCulture, "[User={0}, Snippet Recording Id={1}, Time={2}]", UserId, SnippetRecordingId, Time);
		}
	}
}
