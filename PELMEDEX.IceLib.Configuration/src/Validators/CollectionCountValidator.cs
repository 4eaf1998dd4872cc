/*
 * Checks how many items a collection of wire protocol values holds against an optional lower and
 * an optional upper bound, both inclusive. The constructor requires at least one bound, so every
 * later method can rely on one of them being set. Single values always fail, since only a
 * collection has a count. The error text comes from one of three resource strings, chosen by which
 * bounds exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates the number of items in a wire protocol value against a minimum and/or maximum value.
    /// </summary>
    public class CollectionCountValidator : Validator
    {
        /// <summary>
        /// Null means no lower limit; after construction at least one of this and _MaximumValue is
        /// non-null.
        /// </summary>
        private readonly int? _MinimumValue;
        private readonly int? _MaximumValue;

        /// <summary>
        /// Throws ArgumentNullException, naming minimumValue, when both bounds are null; either
        /// bound alone is accepted.
        /// </summary>
        internal CollectionCountValidator(string id, int? minimumValue, int? maximumValue) : base(id)
        {
            // It doesn't do any good to have a validator with no minimum and no maximum.
            if (!minimumValue.HasValue && !maximumValue.HasValue)
                throw new ArgumentNullException("minimumValue");

            _MinimumValue = minimumValue;
            _MaximumValue = maximumValue;
        }

        /// <summary>
        /// Gets the minimum number of items allowed within a collection.
        /// </summary>
        public int? MinimumValue
        {
            get { return _MinimumValue; }
        }

        /// <summary>
        /// Gets the maximum number of items allowed within a collection.
        /// </summary>
        public int? MaximumValue
        {
            get { return _MaximumValue; }
        }

        /// <summary>
        /// Because the constructor guarantees one bound, reading _MaximumValue.Value when the
        /// minimum is missing cannot throw. Placeholders run min then max, so min 2 and max 5 fill
        /// {0} with 2 and {1} with 5.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            if (!_MinimumValue.HasValue)
                return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MAX"), _MaximumValue.Value);

            if (!_MaximumValue.HasValue)
                return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MIN"), _MinimumValue.Value);

            return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MIN_MAX"), _MinimumValue.Value, _MaximumValue.Value);
        }

        /// <summary>
        /// Same choice of resource as the culture-only overload, with objectType passed as the last
        /// format argument; a null or empty objectType defers to that overload.
        /// </summary>
        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            if (!_MinimumValue.HasValue)
                return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MAX_WITH_OBJECT_TYPE"), _MaximumValue.Value, objectType);

            if (!_MaximumValue.HasValue)
                return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MIN_WITH_OBJECT_TYPE"), _MinimumValue.Value, objectType);

            return string.Format(Localization.LoadString(cultureInfo, "COLLECTION_COUNT_VALIDATOR_ERROR_FORMAT_MIN_MAX_WITH_OBJECT_TYPE"), _MinimumValue.Value, _MaximumValue.Value, objectType);
        }

        internal override bool ValidateNotDefined()
        {
            return true;
        }

        /// <summary>
        /// A lone value has no item count, so it is always rejected.
        /// </summary>
        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            return false;
        }

        /// <summary>
        /// Example with Min 2 and Max 5: a count of 1 fails the first test, 3 passes both, and 6
        /// fails the upper test. With only Max 5 set, an empty collection passes.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(ICollection<string> wireProtocolValueCollection)
        {
            // Let's make sure we have a valid configuration.
            if (_MinimumValue.HasValue && _MinimumValue != null && wireProtocolValueCollection.Count < _MinimumValue.Value)
                return false;
            if (_MaximumValue.HasValue)
            {
                if (_MaximumValue != null)
                    return wireProtocolValueCollection.Count <= _MaximumValue.Value;
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // An unset bound prints as empty text, for example "[CollectionCount: Id='x', Min='',
            // Max='5']".
            return "[CollectionCount: Id='" + Id + "', Min='" + _MinimumValue + "', Max='" + _MaximumValue + "']";
        }
    }
}
