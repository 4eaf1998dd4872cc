namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Edits the value of an interaction attribute before it is stored.
    /// </summary>
    internal interface IInteractionAttributeEditor
    {
        /// <summary>
        /// Edits an interaction attribute given the attribute name and its source string value.
        /// </summary>
        /// <param name="attrKey">Name of the interaction attribute.</param>
        /// <param name="attrValue">Value of the interaction attribute.</param>
        /// <returns>String value of the edited interaction attribute.</returns>
        string EditAttribute(string attrKey, string attrValue);
    }
}
