using System.ComponentModel;
using System;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// <para>
    /// Provides data for the 
    /// <see cref="PELMEDEX.IceLib.Connection.Extensions.CustomProfileMethodsManager.CheckForApplicationBasedSettingsCompleted"/> event.
    /// </para>
    /// </summary>
    public class CheckForApplicationBasedSettingsCompletedEventArgs
        : AsyncCompletedEventArgs
    {
        private readonly bool _HasApplicationBasedSettings;

        /// <summary>
        /// Initializes a new instance of the CheckForApplicationBasedSettingsCompletedEventArgs class.
        /// </summary>
        /// <param name="hasApplicationBasedSettings">Value to return.</param>
        /// <param name="error">Any error that occurred.</param>
        /// <param name="cancelled">Whether or not the method call was cancelled</param>
        /// <param name="userState">User-supplied state</param>
        public CheckForApplicationBasedSettingsCompletedEventArgs(bool hasApplicationBasedSettings, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _HasApplicationBasedSettings = hasApplicationBasedSettings;
        }

        /// <summary>
        /// Whether any application-based settings exist that the user can view/edit.
        /// </summary>
        public bool HasApplicationBasedSettings
        {
            get
            {
                // Rethrows the stored error, or reports a cancellation, before the value can be
                // read.
                RaiseExceptionIfNecessary();

                return _HasApplicationBasedSettings;
            }
        }
    }
}
