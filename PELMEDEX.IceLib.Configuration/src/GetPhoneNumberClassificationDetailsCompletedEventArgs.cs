using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides data on the completion of the asynchronous <see cref="PhoneNumberClassification.GetDetails(PhoneNumberClassificationDetailsParameters,System.Object)"/> operation.
    /// </summary>
    internal class GetPhoneNumberClassificationDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {

        #region Public properties
       
        /// <summary>
        /// Gets a collection of <see cref="PhoneNumberClassificationDetails"/> for the specified <see cref="PhoneNumberClassificationDetailsParameters"/>.
        /// </summary>
        public ReadOnlyCollection<PhoneNumberClassificationDetails> PhoneNumberClassificationDetails
        {
            get
            {
                // Throws the stored error, or signals cancellation, before any details are handed
                // out.
                RaiseExceptionIfNecessary();
                // On error or cancel the list is null, but the call above throws first.
                return _ClassificationDetails.AsReadOnly();
            }
        }

        #endregion

        #region Internal constructors  

        /// <summary>
        /// This constructor creates a <see cref="GetPhoneNumberClassificationDetailsCompletedEventArgs"/> that represents the completion of the
        /// <see cref="PhoneNumberClassification.GetDetails(PhoneNumberClassificationDetailsParameters,System.Object)"/> operation.
        /// </summary>
        public GetPhoneNumberClassificationDetailsCompletedEventArgs(System.Collections.Generic.IEnumerable<PhoneNumberClassificationDetails> classificationDetails, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A successful completion must carry at least one detail; a cancelled or failed one
            // may pass none.
            if (!cancelled && error == null)
            {
                Guard.ArgumentCollectionNotNullOrEmpty(classificationDetails, "classificationDetails");
                // Copies the input so later changes by the caller are not seen here.
                _ClassificationDetails = new System.Collections.Generic.List<PhoneNumberClassificationDetails>(classificationDetails);
            }
        }
        #endregion

        #region Private fields

        private readonly System.Collections.Generic.List<PhoneNumberClassificationDetails> _ClassificationDetails;

        #endregion
    }
}
