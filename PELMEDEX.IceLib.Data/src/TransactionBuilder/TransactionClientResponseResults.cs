namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// What unpacking a server response yielded, apart from the data that it filled in.
    /// </summary>
    internal class TransactionClientResponseResults
    {
        private readonly bool _Result;
        private readonly string _LastError = string.Empty;
        private readonly int _ResultFormatVersion;

        /// <summary>
        /// Creates results that carry no format version.
        /// </summary>
        /// <param name="result">Whether the response could be unpacked.</param>
        public TransactionClientResponseResults(bool result)
        {
            _Result = result;
        }

        /// <summary>
        /// Creates results without an error text.
        /// </summary>
        /// <param name="result">Whether the response could be unpacked.</param>
        /// <param name="resultFormatVersion">The format version that the response reported.</param>
        public TransactionClientResponseResults(bool result, int resultFormatVersion)
        {
            _Result = result;
            _ResultFormatVersion = resultFormatVersion;
        }

        /// <summary>
        /// Creates results.
        /// </summary>
        /// <param name="result">Whether the response could be unpacked.</param>
        /// <param name="lastError">The text of the error met while unpacking, or empty.</param>
        /// <param name="resultFormatVersion">The format version that the response reported.</param>
        public TransactionClientResponseResults(bool result, string lastError, int resultFormatVersion)
        {
            _Result = result;
            _LastError = lastError;
            _ResultFormatVersion = resultFormatVersion;
        }

        /// <summary>
        /// Gets whether the response could be unpacked.
        /// </summary>
        public bool Result
        {
            get { return _Result; }
        }

        /// <summary>
        /// Gets the text of the error met while unpacking, or empty.
        /// </summary>
        public string LastError
        {
            get { return _LastError; }
        }

        /// <summary>
        /// Gets the format version that the response reported (its first element).
        /// </summary>
        public int ResultFormatVersion
        {
            get { return _ResultFormatVersion; }
        }
    }
}
