using System.Globalization;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    /// <summary>
    /// Validates whether or not the wire protocol value is a multiple of an integer.
    /// </summary>
    public class MultipleOfValidator : Validator
    {
        private readonly int? _MultipleOf;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleOfValidator"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="multipleOf">The multiple of.</param>
        public MultipleOfValidator(string id, int? multipleOf) : base(id)
        {
            // Guard receives the boxed nullable, so a null multiple is rejected at construction.
            PELMEDEX.Guard.ArgumentNotNull(multipleOf, "multipleOf");

            _MultipleOf = multipleOf;
        }

        /// <summary>
        /// Gets what wire protocol values must be a multiple of..
        /// </summary>
        public int? MultipleOf
        {
            get { return _MultipleOf; }
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo)
        {
            return Localization.LoadString(cultureInfo, "MULTIPLE_OF_VALIDATOR_ERROR");
        }

        internal override string GetValidationIssueDisplayMessage(CultureInfo cultureInfo, string objectType)
        {
            if (string.IsNullOrEmpty(objectType))
                return GetValidationIssueDisplayMessage(cultureInfo);

            // Reuses the same key as the plain message, so objectType fills a placeholder only if
            // that string has one.
            return string.Format(Localization.LoadString(cultureInfo, "MULTIPLE_OF_VALIDATOR_ERROR"), objectType); 
        }
        
        internal override bool ValidateNotDefined()
        {
            return true;
        }

        internal override bool ValidateWireProtocolValue(string wireProtocolValue)
        {
            // Empty values pass; no configured multiple means no rule.
            if (!_MultipleOf.HasValue || string.IsNullOrEmpty(wireProtocolValue))
                return true;

            int parsedValue;
            // With a multiple of 15, "45" passes, "50" fails and "abc" fails on parsing. A
            // multiple of 0 throws DivideByZeroException.
            if (int.TryParse(wireProtocolValue, out parsedValue))
                return parsedValue % _MultipleOf.Value == 0;

            return false;
        }

        /// <summary>
        /// Collections are always rejected.
        /// </summary>
        internal override bool ValidateWireProtocolValueCollection(System.Collections.Generic.ICollection<string> wireProtocolValueCollection)
        {
            return false;
        }

        public override string ToString()
        {
            return "[MultipleOf: Id='" + Id + "']";
        }
    }
}
