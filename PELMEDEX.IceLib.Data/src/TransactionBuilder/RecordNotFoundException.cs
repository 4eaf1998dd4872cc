using System.Globalization;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Provides the exception for when a database record query cannot find the record.
    /// </summary>
    public class RecordNotFoundException : IceLibException
    {
        /// <summary>
		/// Constructor.
        /// </summary>
        public RecordNotFoundException()
            : base(Localization.LoadStringWithThreadCulture("RECORD_NOT_FOUND_ERROR"))
        {
        }

        /// <summary>
		/// Constructor.
        /// </summary>
        /// <remarks>Loads the message using the given culture.</remarks>
        public RecordNotFoundException(CultureInfo cultureInfo)
            : base(Localization.LoadString(cultureInfo, "RECORD_NOT_FOUND_ERROR"))
        {
        }
    }
}
