using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides a return value from the <see cref="Server.CallMade">CallMade</see> event that can be used to cancel the call being made.
    /// </summary>
    public class CallMadeEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Set once in the constructor and never null, since the constructor rejects a null
        /// interaction.
        /// </summary>
        private readonly Interaction _Interaction;

        /// <summary>
        /// Creates a new instance of the <see cref="CallMadeEventArgs">CallMadeEventArgs</see> class.
        /// </summary>
        /// <param name="interaction">The <see cref="Interaction">Interaction</see> object for the interaction that was created by a call.</param> 
        public CallMadeEventArgs(Interaction interaction)
        {
            // A handler can rely on Interaction being present; CancelEventArgs starts with Cancel
            // false, so the call goes ahead unless a handler sets it.
            Guard.ArgumentNotNull(interaction, "interaction");
            _Interaction = interaction;
        }

        /// <summary>
        /// Gets the <see cref="Interaction"/> object for the interaction that was created by a call.
        /// </summary>
        public Interaction Interaction
        {
            get { return _Interaction; }
        }
    }
}
