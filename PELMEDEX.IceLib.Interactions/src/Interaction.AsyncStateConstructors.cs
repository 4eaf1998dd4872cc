using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an Interaction configuration object.  Interactions are the most basic constructs that represent live communications.  IceLib
    /// in general and Interactions in specific provide multiple ways to interact with these objects.  By accessing these properties, invoking
    /// basic methods or attaching to events, communications solutions may control their interactions and provide insight to their potential states.
    /// 
    /// Each interaction has a basic set of methods and properties that are available for any type considered an interaction.  In addition, each
    /// specific type of interaction (Call, Chat, Mail, or Callback), has its own set of properties and methods.  These, too, may be used to control
    /// or examine the interaction according to the current state.
    /// 
    /// To get access to Interactions, get an InteractionsManager.  Retrieval of Interactions can then be accomplished via methods on the manager that
    /// may be used to specify certain Interactions specified by a Remote PC, a User, a Queue or (in the case of Calls) by answering or placing a call.
    /// Different types of interactions can be returned in this manner with the appropriate method.
    /// </summary>
    public abstract partial class Interaction
    {

        /// <summary>
        /// Keeps track of all the asynchronous state for any async methods that act on an interaction.
        /// </summary>
        internal partial class AsyncInteractionState : AsyncTaskState
        {
            /// <summary>
            /// Each constructor fills only the fields its operation needs; every other field keeps
            /// its default, so a completion handler must read the same fields its constructor set.
            /// This overload pairs one string with a DateTime attribute callback.
            /// </summary>
            public AsyncInteractionState(string stringValue, long taskId, EventHandler<GetAttributeCompletedEventArgs<DateTime>> completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringValue = stringValue;
                _GetDateTimeAttributeCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Same shape as the DateTime overload, but the callback carries a bool result, so only
            /// _GetBooleanAttributeCompletedCallback is set.
            /// </summary>
            public AsyncInteractionState(string stringValue, long taskId, EventHandler<GetAttributeCompletedEventArgs<bool>> completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringValue = stringValue;
                _GetBooleanAttributeCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Integer attribute variant. The overloads differ only in the generic argument of the
            /// callback, which is what picks the constructor at the call site.
            /// </summary>
            public AsyncInteractionState(string stringValue, long taskId, EventHandler<GetAttributeCompletedEventArgs<int>> completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringValue = stringValue;
                _GetIntegerAttributeCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Takes an array of strings with a callback that returns several string attributes in
            /// one completion.
            /// </summary>
            public AsyncInteractionState(string[] stringsValue, long taskId, EventHandler<GetStringAttributesCompletedEventArgs> completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _GetStringAttributesCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Two-string form with a plain AsyncCompletedEventHandler, for operations that report
            /// only success, failure or cancellation and return no value.
            /// </summary>
            public AsyncInteractionState(string stringValue, string stringValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringValue = stringValue;
                _StringValue2 = stringValue2;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Three-string form. The order of the arguments fixes which of _StringValue,
            /// _StringValue2 and _StringValue3 each ends up in, so the callers and the worker must
            /// agree on it.
            /// </summary>
            public AsyncInteractionState(string stringValue, string stringValue2, string stringValue3, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringValue = stringValue;
                _StringValue2 = stringValue2;
                _StringValue3 = stringValue3;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Pairs a string with a DateTime for operations that send a timestamp and return no
            /// value.
            /// </summary>
            public AsyncInteractionState(string stringValue, DateTime dateTimeValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _StringValue = stringValue;
                _DateTimeValue = dateTimeValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Carries another interaction's id for operations that act on a second interaction.
            /// </summary>
            public AsyncInteractionState(InteractionId interactionIdValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _InteractionIdValue = interactionIdValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Single-flag form. _BooleanValue2 keeps its default of false here.
            /// </summary>
            public AsyncInteractionState(bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Two-flag form. The first argument goes to _BooleanValue and the second to
            /// _BooleanValue2.
            /// </summary>
            public AsyncInteractionState(bool booleanValue, bool booleanValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _BooleanValue = booleanValue;
                _BooleanValue2 = booleanValue2;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// String-array form with a plain completion handler. Unlike the overload above, no
            /// attribute values are returned.
            /// </summary>
            public AsyncInteractionState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Two arrays plus a flag. _StringsValue and _StringsValue2 are kept separate so the
            /// worker can treat the two lists differently.
            /// </summary>
            public AsyncInteractionState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _StringsValue2 = stringsValue2;
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// The secure-input start has its own typed completion callback, so it does not share
            /// _CompletedCallback with the other operations.
            /// </summary>
            public AsyncInteractionState(SecureInputParameters secureInputParameters, long taskId, EventHandler<InitiateSecureInputCompletedEventArgs> completedCallback, object userState) :
                base(taskId, userState)
            {
                _InitiateSecureInputParameters = secureInputParameters;
                _InitiateSecureInputCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The secure recording pause reports through the general _CompletedCallback, so its
            /// handler is raised the same way as the other no-result operations.
            /// </summary>
            public AsyncInteractionState(SecureRecordingPauseParameters parameters, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _SecureRecordingPauseParameters = parameters;
                _CompletedCallback = completedCallback;
            }

        }

    }
}
