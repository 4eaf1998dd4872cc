using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides data for the PerformingAction event due to the need of permission from the user to proceed with an action on an interaction.
    /// </summary>
    public class PerformingActionEventArgs : CancelEventArgs
    {
        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the <see cref="T:PerformingActionEventArgs"/> class.
        /// </overloads>
        public PerformingActionEventArgs(InteractionCapabilities action, Interaction interaction) : 
            this(action, interaction, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>()))
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="T:PerformingActionEventArgs"/> class.
        ///</summary>
        public PerformingActionEventArgs(InteractionCapabilities action, Interaction interaction, IDictionary<string, object> actionParameters)
        {
            // The interaction is required; action parameters are not checked and may be null on
            // this overload.
            PELMEDEX.Guard.ArgumentNotNull(interaction, "interaction");

            Action = action;
            Interaction = interaction;
            // Stored as given, not copied.
            ActionParameters = actionParameters;
        }

        #endregion

        #region Properties

        public InteractionCapabilities Action { get; private set; }

        public Interaction Interaction { get; private set; }

        public IDictionary<string, object> ActionParameters { get; private set; }

        #endregion
    }
}
