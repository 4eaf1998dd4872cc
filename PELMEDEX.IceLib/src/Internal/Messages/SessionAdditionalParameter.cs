using System.IO;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
    /// <summary>
    /// Represents an additional parameter used to create a session.
    /// </summary>
    internal class SessionAdditionalParameter : Message
    {
        /// <summary>
        /// Gets or sets the name of the additional parameter.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                // Flagging the field as set lets SendTo accept it, even when the value assigned is
                // null.
                this._InternalUseOnlyHasSetName = true;
            }
        }
        protected string _Name;
        protected bool _InternalUseOnlyHasSetName;

        /// <summary>
        /// Gets or sets the value of the additional parameter.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                this._InternalUseOnlyHasSetValue = true;
            }
        }
        protected string _Value;
        protected bool _InternalUseOnlyHasSetValue;

        /// <summary>
        /// Writes the message to the Network stream.
        /// </summary>
        /// <param name="session">The session to use when writing this message.</param>
        /// <param name="writer">Stream to write the message to.</param>
        /// <returns>True if the message was successfully sent, False if not. An exception 
        /// will be thrown if the message cannot be sent.</returns>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Name is written before Value, and ReadFrom reads them back in the same order, so
            // neither write may be reordered.
            this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
            writer.Write(Name);

            // Both fields are required; an unset Value fails the assertion instead of writing a
            // default.
            this.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
            writer.Write(Value);

            return true;
        }

        /// <summary>
        /// Reads the message from the network stream.
        /// </summary>
        /// <param name="session">The session to use when reading this message.</param>
        /// <param name="reader">Stream to read the message from.</param>
        /// <returns>The parsed message.</returns>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Reading goes through the property setters, so a parsed parameter counts as fully set
            // and can be sent again unchanged.
            Name = reader.ReadString();

            Value = reader.ReadString();

            return this;
        }
    }
}
