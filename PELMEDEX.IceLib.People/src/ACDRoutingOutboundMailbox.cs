using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Represents an outbox mailbox that agents can use as the from mailbox
    /// for ACD email reply messages
    /// </summary>
    public class ACDRoutingOutboundMailbox
    {
        private string _DisplayName;
        private string _Address;
        private string _Name;

        /// <summary>
        /// Gets the display name of the mailbox
        /// </summary>
        public string DisplayName { 
            get
            {
                return _DisplayName;
            }
            set
            {
                _DisplayName = value;
            }
        }

        /// <summary>
        /// Gets the base e-mail address of the mailbox
        /// </summary>
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        /// <summary>
        /// Gets the name of the mailbox
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Creates an instance of an ACD Outbound Routing Mailbox
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="displayName">The display name</param>
        /// <param name="address">The address</param>
        public ACDRoutingOutboundMailbox(string name, string displayName, string address)
        {
            // All three values are required; none of the checks touches the public setters, which
            // accept any value.
            Guard.ArgumentNotNull(name, "name");
            Guard.ArgumentNotNull(address, "address");
            Guard.ArgumentNotNull(displayName, "displayName");
            _Name = name;
            _DisplayName = displayName;
            _Address = address;
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <returns>A string that represents the value of this instance.</returns>
        public override string ToString()
        {
            // Parentheses and commas are added as-is, so a comma inside a name or address makes
            // the output ambiguous.
            string result = string.Empty;

            result += "(";
            result += _Name;
            result += ",";
            result += _DisplayName;
            result += ",";
            result += _Address;
            result += ")";

            return result;
        }
    }
}
