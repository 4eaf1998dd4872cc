using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Event arguments for a change of the session manager's busy state, this is internal because we do not want anyone to use this unless they're extremely IC comfortable.
    /// </summary>
    internal class InternalSessionManagerTooBusyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the event id.
        /// </summary>
        public InternalSessionManagerTooBusyEvent EventId { get; private set; }

        /// <summary>
        /// Gets or sets whether this session manager is in busy mode or not.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public ReadOnlyDictionary<string, string> Parameters { get; private set; }

        /// <summary>
        /// Gets the reader.
        /// </summary>
        public BinaryReader Reader { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalSessionManagerTooBusyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="isBusy">Boolean indicating whether the input or output queue is overloaded.</param>
        /// <param name="parameters">Extra event parameters.</param>
        /// <param name="reader">The binary reader to read.</param>
        public InternalSessionManagerTooBusyChangedEventArgs(
            InternalSessionManagerTooBusyEvent eventId,
            bool isBusy,
            IDictionary<string, string> parameters,
            BinaryReader reader)
        {
            Guard.ArgumentIsValidNonFlagsEnumValue<InternalSessionManagerTooBusyEvent>(eventId, "eventId");
            // The default enum value is valid but is rejected as a real event.
            if (eventId == default(InternalSessionManagerTooBusyEvent))
            {
                throw new ArgumentOutOfRangeException("eventId");
            }

            Guard.ArgumentNotNull(reader, "reader");

            EventId = eventId;
            IsBusy = isBusy;
            // A null dictionary becomes an empty read-only one, so Parameters is never null. The
            // wrapper is a view, so later changes to the source still show through.
            Parameters = parameters != null ? new ReadOnlyDictionary<string, string>(parameters) : new ReadOnlyDictionary<string,string>(new Dictionary<string, string>());
            // The reader is stored as is; listeners read from the shared stream position.
            Reader = reader;
        }
    }
}
