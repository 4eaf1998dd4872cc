using System;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Represents a Unified Messaging Fax Recipient
    /// </summary>
    public class FaxRecipient
    {
        /// <summary>
        /// Name of the person being sen the Fax.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
        }
        private readonly string _Name;
        
        /// <summary>
        /// Fax number of the person being sent the Fax.
        /// </summary>
        public string Address
        {
            get 
            {
                return _Address;
            }
        }
        private readonly string _Address;

        #region Private Constructors
        /// <summary>
        /// FaxRecipient meant to be used only internally.
        /// </summary>
        /// <param name="xmlMessageRecipient">The internal Message Recipient</param>
        internal FaxRecipient( XmlMessageRecipient xmlMessageRecipient)
        {
            Guard.ArgumentNotNull(xmlMessageRecipient, "xmlMessageRecipient");

            _Name = xmlMessageRecipient.Name;
            _Address = xmlMessageRecipient.Address;
            _Type = xmlMessageRecipient.Type;
        }
        #endregion
        private string _Type;

        /// <summary>
        /// Tests two fax recipients equality.
        /// </summary>
        /// <param name="obj">Recipient to compare to.</param>
        /// <returns></returns>
        public override bool Equals ( Object obj )
        {
            FaxRecipient compare = obj as FaxRecipient;
            // Equality uses only Address; two recipients with different names but the same number
            // are equal. Two null addresses are also equal.
            return ( compare != null && Address == compare.Address );
        }

		/// <summary>
		/// Returns the hash code.
		/// </summary>
		/// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes on Address alone to stay consistent with Equals; a null address hashes to 0.
            return Address == null ? 0 : Address.GetHashCode ();
        }
    }
}
