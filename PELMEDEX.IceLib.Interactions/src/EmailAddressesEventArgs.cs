using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Represents a collection of email addresses.
	/// </summary>
	/// <remarks>
	/// This class is immutable.
	/// </remarks>
	public class EmailAddressesEventArgs : EventArgs
	{
		private readonly string _AddressSearch = String.Empty;
        private readonly EmailAddress[] _EmailAddresses;
		private readonly bool _MoreResultsAvailable;

        /// <summary>
        /// Creates a new <see cref="EmailAddressesEventArgs"/> instance.
        /// </summary>
        /// <param name="addressSearch">The address search string.</param>
        /// <param name="emailAddresses">The collection of email addresses.</param>
        public EmailAddressesEventArgs(string addressSearch, EmailAddress[] emailAddresses)
            : this(addressSearch, emailAddresses, false)
        {
        }

		/// <summary>
		/// Creates a new <see cref="EmailAddressesEventArgs"/> instance.
		/// </summary>
		/// <param name="addressSearch">The address search string.</param>
		/// <param name="emailAddresses">The collection of email addresses.</param>
		/// <param name="moreResultsAvailable">Whether or not there are more results available.</param>
		public EmailAddressesEventArgs(string addressSearch, EmailAddress[] emailAddresses, bool moreResultsAvailable)
		{
			// Any argument error is traced under the Session topic and then rethrown unchanged.
			try
			{
                if (emailAddresses == null)
                {
                    throw new ArgumentNullException("emailAddresses");
                }

                // Every element is checked before any field is set, so a single null entry rejects
                // the whole array.
                foreach (EmailAddress email in emailAddresses)
                {
                    if (email == null)
                    {
                        throw new ArgumentNullException("emailAddresses", CommonResourceStrings.InvalidArrayArgumentElement());
                    }
                }
                
				_AddressSearch = addressSearch;
				// The caller's array is kept, not copied, so later changes to it are visible
				// through Results.
				_EmailAddresses = emailAddresses;
				_MoreResultsAvailable = moreResultsAvailable;
			}
			catch (Exception e)
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(e);
				throw;
			}
		}

		/// <summary>
		/// The address search string.
		/// </summary>
		public string AddressSearch
		{
			get { return _AddressSearch; }
		}

		/// <summary>
		/// Returns all email address results for the search.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<EmailAddress> Results
		{
			get 
			{
				// Copied into a new list on each read, so the returned collection does not follow
				// later changes to the stored array.
				List<EmailAddress> emailAddresses = new List<EmailAddress>();
                foreach (EmailAddress email in this._EmailAddresses)
				{
					emailAddresses.Add(email);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<EmailAddress>(emailAddresses);
			}
		}

		/// <summary>
		/// Returns whether or not there are more results available for the search.
		/// </summary>
		public bool MoreResultsAvailable
		{
			get { return _MoreResultsAvailable; }
		}
	}
}
