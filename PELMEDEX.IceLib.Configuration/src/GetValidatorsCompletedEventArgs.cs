using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides data on the completion of the asynchronous <see cref="StandardProperties{TConfigurationObject,TPropertyEnum}.GetValidatorsAsync(GetValidatorsParameters,System.Object)"/> operation.
    /// </summary>
    public class GetValidatorsCompletedEventArgs<TPropertyEnum> : AsyncCompletedEventArgs where TPropertyEnum : struct
    {

        #region Internal constructors  

        /// <summary>
        /// This constructor creates a <see cref="GetValidatorsCompletedEventArgs{TPropertyEnum}"/> that represents the completion of the
        /// <see cref="StandardProperties{TConfigurationObject,TPropertyEnum}.GetValidatorsAsync(GetValidatorsParameters,System.Object)"/> operation.
        /// </summary>
        internal GetValidatorsCompletedEventArgs(IDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> validators, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion requires validators; an empty dictionary is accepted.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(validators, "validators");
            }

            // Stored as given, not copied, so the caller's dictionary is shared.
            _Validators = validators;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a collection of <see cref="Validator"/> objects.
        /// </summary>
        public IDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> Validators
        {
            get
            {
                // Throws the stored error, or signals cancellation, before the validators are
                // returned.
                RaiseExceptionIfNecessary();
                return _Validators;
            }
        }

        #endregion

        #region Private fields

        private readonly IDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> _Validators;

        #endregion
    }
}
