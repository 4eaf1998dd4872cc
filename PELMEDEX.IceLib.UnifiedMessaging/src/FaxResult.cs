using System.Globalization;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Details about fax data that was submitted to a FaxService.
	/// </summary>
    public class FaxResult
    {
        internal FaxResult ( string faxFile, uint faxId)
        {
            _FaxFile = faxFile;
            // The id is stored unsigned and exposed as long, so every uint value fits without
            // going negative.
            _FaxId = faxId;
        }

		/// <summary>
		/// The ID that was assigned to the fax data submitted to the Fax Service.
		/// </summary>
		/// <remarks>
		/// This ID is particularly useful when submitting a fax.  Use this ID
		/// to build a database of faxes and receipts that can be tracked internally
		/// once the fax has been sent to a Fax Service.
		/// </remarks>
        public long FaxId
        {
            get 
            { 
                return _FaxId; 
            }
        }
        private readonly uint _FaxId;

		/// <summary>
		/// The file that was submitted to the Fax Service.
		/// </summary>
        public string FaxFile
        {
            get
            {
                return _FaxFile;
            }
        }
        private readonly string _FaxFile;

        /// <summary>
        /// Converts a FaxResult object into its string representation.
        /// </summary>
        /// <returns>A string representation of FaxResult.</returns>
        public override string ToString()
        {
            // Invariant culture keeps the id formatting stable across locales, for example
            // "[PELMEDEX.IceLib.UnifiedMessaging.FaxResult:42, page.tif]".
            return string.Format ( CultureInfo.InvariantCulture, "[{0}:{1}, {2}]", this.GetType().FullName, this._FaxId, this._FaxFile );
        }
    }
}
