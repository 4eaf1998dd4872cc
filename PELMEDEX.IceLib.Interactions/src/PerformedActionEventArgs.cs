using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides data about an action that was performed on an interaction.
    /// </summary>
    public class PerformedActionEventArgs : EventArgs
    {
        /// <overloads>
        /// Initializes a new instance of the <see cref="T:PerformedActionEventArgs"/> class.
        /// </overloads>
        public PerformedActionEventArgs(InteractionCapabilities action, Interaction interaction) :
            this(action, interaction, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>()))
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="T:PerformedActionEventArgs"/> class.
        ///</summary>
        public PerformedActionEventArgs(InteractionCapabilities action, Interaction interaction, IDictionary<string, object> actionParameters)
        {
            // The interaction is required; action parameters are not checked and may be null on
            // this overload.
            PELMEDEX.Guard.ArgumentNotNull(interaction, "interaction");

            Action = action;
            Interaction = interaction;
            // Stored as given, so changes the caller makes to the dictionary are seen through this
            // property.
            ActionParameters = actionParameters;
        }

        public InteractionCapabilities Action { get; private set; }

        public Interaction Interaction { get; private set; }

        public IDictionary<string, object> ActionParameters { get; private set; }
    }
}
