using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The AccountCode object represents an account code that the current login session can use.
    /// </summary>
    public class AccountCode
    {
        private readonly string _Id;
        private readonly string _Description;

        /// <summary>
        /// Parses "id|description". Without a '|' the whole value is the id and the description is
        /// empty; with one, "A12|Travel" gives Id "A12" and Description "Travel".
        /// </summary>
        internal AccountCode(string attributeValue)
        {
            if (attributeValue.IndexOf("|", 0) == -1)
            {
                _Id = attributeValue;
                _Description = "";
                return;
            }
            string[] codes = attributeValue.Split('|');
            // Parts after the second are only logged and dropped, so "A|B|C" keeps Id "A" and
            // Description "B".
            if (codes.Length > 2)
            {
                TraceTopics.People.warning("AccountCode.AccountCode - extra values count={} attributeValue={}", codes.Length, attributeValue);
            }
            _Id = codes[0];
            _Description = codes[1];
        }

        /// <summary>
        /// Identification of the account code.
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
        }

        /// <summary>
        /// Description of the account code.
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation.
        /// </summary>
        /// <returns>A string that represents the value of this instance.</returns>
        public override string ToString()
        {
            // Empty parts still print, so an id with no description gives "{A12,}".
            string result = "";

            result += "{";
            result += _Id;
            result += ",";
            result += _Description;
            result += "}";

            return result;
        }
    }
}
