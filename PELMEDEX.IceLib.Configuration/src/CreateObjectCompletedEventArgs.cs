using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides data for the CreateValidatorCompleted event of the <see cref="ValidatorsConfigurationList"/> class
    /// </summary>
    /// <typeparam name="TConfigurationObject">The type of configuration object which was created</typeparam>
    /// <typeparam name="TPropertyEnum">Enum for the valid properties for the specified object type</typeparam>
    public class CreateObjectCompletedEventArgs<TConfigurationObject, TPropertyEnum> : AsyncCompletedEventArgs
        where TConfigurationObject : EditableListConfigurationObject<TPropertyEnum>
        where TPropertyEnum : struct
    {
        private readonly TConfigurationObject _ConfigurationObject;


        internal CreateObjectCompletedEventArgs(TConfigurationObject configurationObject, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A null object is only allowed when the operation failed or was cancelled. A
            // successful completion must carry the created object.
            if (!cancelled && error == null)
            {
                PELMEDEX.Guard.ArgumentNotNull(configurationObject, "configurationObject");
            }

            _ConfigurationObject = configurationObject;
        }


        /// <summary>
        /// Gets the newly created object if the Cancelled is false and Error is null, otherwise
        /// raises an <see cref="InvalidAsyncOperationException"/>.
        /// </summary>
        public TConfigurationObject Validators
        {
            get
            {
                // Throws when the operation failed or was cancelled, so callers never receive a
                // null object from a failed create.
                RaiseExceptionIfNecessary();
                return _ConfigurationObject;
            }
        }
    }
}
