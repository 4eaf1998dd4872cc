/*
 * Base for configuration validators. Each holds an id and says whether a missing value, one wire
 * value or a collection of wire values is acceptable, and supplies a localized message for a
 * failed check.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// ConfigurationPersist validators
    /// </summary>
    public abstract class Validator
    {
        private readonly string _Id;

        internal abstract string GetValidationIssueDisplayMessage(CultureInfo cultureInfo);
        internal abstract bool ValidateNotDefined();
        internal abstract bool ValidateWireProtocolValue(string wireProtocolValue);

        internal Validator(string id)
        {
            // An empty id is allowed; only null is rejected.
            Guard.ArgumentNotNull(id, "id");
            _Id = id;
        }

        public string Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// The objectType argument is ignored here; an override can use it.
        /// </summary>
        internal virtual string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            return GetValidationIssueDisplayMessage(cultureInfo);
        }

        /// <summary>
        /// Passes only when every value passes ValidateWireProtocolValue. An empty collection
        /// passes, and a null one makes LINQ throw ArgumentNullException.
        /// </summary>
        internal virtual bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
        {
            return wireProtocolValueCollection.All(ValidateWireProtocolValue);
        }
    }
}
