/*
 * Carries the phone number entries from a QueryPhoneNumberDetails request to its completion
 * handler, along with the error, cancellation flag and user state kept by the base class.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>Arguments used when retrieving information from QueryPhoneNumberDetails.</summary>
    public class QueryPhoneNumberDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>Constructs a QueryPhoneNumberDetailsCompletedEventArgs instance.</summary>
        public QueryPhoneNumberDetailsCompletedEventArgs(PhoneNumber[] phoneNumbers, System.Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The phone numbers are required only on success, so a cancelled or failed request may
            // pass null.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(phoneNumbers, "phoneNumbers");
            }

            _PhoneNumbers = phoneNumbers;
        }
        
        /// <summary>Returns the list of PhoneNumbers.</summary>
        public ReadOnlyCollection<PhoneNumber> PhoneNumbers
        {
            get
            {
                // Throws if the request failed or was cancelled, so a null array is never wrapped
                // below.
                RaiseExceptionIfNecessary();

                return Array.AsReadOnly(_PhoneNumbers);
            }
        }

        private readonly PhoneNumber[] _PhoneNumbers;
    }
}
