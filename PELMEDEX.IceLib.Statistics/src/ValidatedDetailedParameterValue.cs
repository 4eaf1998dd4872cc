namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    ///  Represents a validated <c>DetailedParameterValue</c>.
    /// </summary>
    public class ValidatedDetailedParameterValue : DetailedParameterValue
    {
        /// <summary>
        /// The validation flag and match count are fixed at construction; the parameter data itself
        /// comes from copying the given value through the base constructor.
        /// </summary>
        internal ValidatedDetailedParameterValue(bool isValid, int matchCount, DetailedParameterValue detailedParameterValue) 
            : base(detailedParameterValue)
        {
            IsValid = isValid;
            // Number of parameters in the definition that matched this value; zero is a legal
            // value and is stored as given.
            MatchCount = matchCount;
        }

        /// <summary>
        /// Gets a value indicating whether or not the <c>DetailedParameterValue</c> is valid.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Gets a value indicating the number of matching parameters in the definition.
        /// </summary>
        public int MatchCount { get; private set; }
    }
}
