using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{

    /// <summary>
    ///     The InteractionCompletedEventArgs exposes the state of an asynchronous operation that was
    ///     made from the Interaction class to its client.
    /// </summary>
    ///
    /// <threadsafety static="true" instance="false" />
    /// 
    /// <seealso cref="Interaction" />
    public class InteractionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly Interaction _Interaction;

        /// <summary>
        ///     Initializes a new instance of the InteractionCompletedEventArgs class.
        /// </summary>
        /// <param name="interaction">The interaction from the asynchronous operation.</param>
        /// <param name="error">The error from the asynchronous operation.</param>
        /// <param name="cancelled">The value indicating whether the asynchronous operation was cancelled.</param>
        /// <param name="userState">A Guid that uniquely identifies the asynchronous operation.</param>
        public InteractionCompletedEventArgs(Interaction interaction, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The interaction is only required when the operation succeeded; a cancelled or failed
            // operation may carry no interaction.
            if (cancelled == false && error == null)
            {
                Guard.ArgumentNotNull(interaction, "interaction");
            }

            _Interaction = interaction;
        }

        /// <summary>
        ///     The interaction from the asynchronous operation.
        /// </summary>
        public Interaction Interaction
        {
            get
            {
                // Reading the result of a failed or cancelled operation throws here, as
                // AsyncCompletedEventArgs does, instead of returning a missing interaction.
                RaiseExceptionIfNecessary();
                return _Interaction;
            }
        }
    }
}
