/*
 * Carries the outcome of a registration call as AsyncCompletedEventArgs plus a RegisterUserData
 * payload, which the constructor checks and the property returns unchanged.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>Provides the data returned when registering a recorder user completes.</summary>
    [Obsolete("Registering recorder users is no longer required.")]
    public class RegisterUserCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        readonly RegisterUserData _RegisterUserData;
        #endregion

        #region Constructor

        public RegisterUserCompletedEventArgs(RegisterUserData userData, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The payload is required only for a successful, uncancelled result. With an error or
            // a cancellation a null userData is accepted; with neither, a null userData throws
            // ArgumentNullException.
            if (!cancelled && error == null && userData == null)
            {
                throw new ArgumentNullException("userData");
            }
            _RegisterUserData = userData;
        }
        #endregion

        #region Public Properties

        /// <summary>Gets the data returned from a RegisterUser attempt.</summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public RegisterUserData RegisterUserData
        {
            get { return _RegisterUserData; }
        }
        #endregion
    }
}
