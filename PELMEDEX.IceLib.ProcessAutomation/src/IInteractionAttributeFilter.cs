namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Tells which interaction attributes may be used to filter interactions.
    /// </summary>
    internal interface IInteractionAttributeFilter
    {
        /// <summary>
        /// Gets whether the specified interaction attribute is filterable or not.
        /// </summary>
        /// <param name="attributeName">The interaction attribute name to test.</param>
        /// <returns>A value of true meaning the attribute is filterable, false if it is not.</returns>
        bool IsFilterable(string attributeName);
    }
}
