using System;

namespace PELMEDEX.IceLib.Interactions
{

    /// <summary>
    ///     The InteractionEventArgs exposes the state of an event that was
    ///     made from the Interaction class to its client.
    /// </summary>
    ///
    /// <threadsafety static="true" instance="false" />
    /// 
    /// <seealso cref="Interaction" />
    public class InteractionEventArgs : EventArgs
    {
        private readonly Interaction _Interaction;

        /// <summary>
        ///     Initializes a new instance of the InteractionEventArgs class.
        /// </summary>
        /// <param name="interaction">The interaction from the event.</param>
        public InteractionEventArgs(Interaction interaction)
            : base()
        {
            // Unlike the completed-event arguments, an interaction is always required here because
            // an event always concerns one.
            Guard.ArgumentNotNull(interaction, "interaction");
            _Interaction = interaction;
        }

        /// <summary>
        ///     The interaction from the event.
        /// </summary>
        public Interaction Interaction
        {
            get
            {
                return _Interaction;
            }
        }
    }
}
