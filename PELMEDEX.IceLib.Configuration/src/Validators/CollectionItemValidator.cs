/*
 * Applies a fixed list of item validators to each value in a collection of wire protocol values,
 * and reports failure if any value is rejected by any of them. It only works on collections: a
 * single value is always rejected. The item validators are supplied by the caller and held as
 * given, and ToString nests their own descriptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates individual item values based on rules declared by another collection of validators.
    /// </summary>
    public class CollectionItemValidator : Validator
    {
        /// <summary>
        /// Non-null, as guarded in the constructor; it may be empty, in which case every collection
        /// passes.
        /// </summary>
        private readonly ReadOnlyCollection<Validator> _ItemValidators;

        internal CollectionItemValidator(string id, ReadOnlyCollection<Validator> itemValidators) : base (id)
        {
            PELMEDEX.Guard.ArgumentNotNull(itemValidators, "itemValidators");

            _ItemValidators = itemValidators;
        }

        /// <summary>
        /// Gets the item validators managed by this validator.
        /// </summary>
        public ReadOnlyCollection<Validator> ItemValidators
        {
            get { return _ItemValidators; }
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "COLLECTION_ITEM_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_ITEM_VALIDATOR_ERROR_WITH_OBJECT_TYPE"), objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// A single value cannot be checked item by item, so it is rejected.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return false;
        }

        /// <summary>
        /// For each value, the inner loop stops at the first item validator that rejects it, but
        /// the outer loop still visits the remaining values; the result is false if any value
        /// failed. An empty collection returns true.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
        {
            bool valid = true;

            foreach (string value in wireProtocolValueCollection)
            {
                foreach (Validator validator in _ItemValidators)
                {
                    if (!validator.ValidateWireProtocolValue(value))
                    {
                        valid = false;
                        break;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Gets the instance data of the <see cref="CollectionItemValidator"/> in a string format.
        /// </summary>
        /// <returns>The string representation of the instance data.</returns>
        public override string ToString()
        {
            // Example with validators A and B: "[CollectionItem: Id='x', Validators='A','B']";
            // with none, the list part is empty, giving "Validators=]".
            System.Text.StringBuilder sb = new StringBuilder("[CollectionItem: Id='");
            sb.Append(Id).Append("', Validators=");

            bool wroteComma = false;
            foreach (Validator validator in _ItemValidators)
            {
                if (wroteComma)
                    sb.Append(",'");
                else
                    sb.Append("'");
                
                sb.Append(validator.ToString());
                sb.Append("'");

                wroteComma = true;
            }
            sb.Append("]");

            return sb.ToString();
        }
    }
}
