namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by the last user that handled the interaction.
    /// </remarks>
    public class LastICUserNameFilter : SingleValueFilter<string>
    {
        /// <summary>
        /// The key is ICUSERID even though the class refers to a user name.
        /// </summary>
        private const string _FilterName = "ICUSERID";

        /// <summary>
        /// Creates a new instance of the LastICUserNameFilter class.
        /// </summary>
        /// <param name="icUserName">IC user name value to filter by.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public LastICUserNameFilter(string icUserName) : base(_FilterName, icUserName) { }
    }
}
