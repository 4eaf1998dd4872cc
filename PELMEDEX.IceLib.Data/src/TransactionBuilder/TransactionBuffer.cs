using System;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary>
    /// Utility class used to pass data in a given string buffer
    /// </summary>
    internal class TransactionBuffer
    {
        #region Member Variables
        private string buffer;
        /// <summary>
        /// Defaults to '|' unless changed through Separator; nothing here splits or joins the
        /// buffer with it.
        /// </summary>
        private char separator = '|';
        #endregion

        #region Constructors / Destructors
		/// <summary> Constructor </summary>
        public TransactionBuffer()
        {
        }

		/// <summary> Constructor </summary>
        public TransactionBuffer(string p_buffer)
        {
            // The buffer is stored as given, including null.
            Buffer = p_buffer;
        }
        #endregion

        #region Public Properties
		/// <summary> buffer property. </summary>
        public string Buffer
        {
            get
            {
                return buffer;
            }
            set
            {
                buffer = value;
            }
        }

		/// <summary> separator property. </summary>
        public char Separator
        {
            get
            {
                return separator;
            }
            set
            {
                separator = value;
            }
        }
        #endregion
    }
}
