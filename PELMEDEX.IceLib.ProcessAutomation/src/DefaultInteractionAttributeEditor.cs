using System;

using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Provides an interaction attribute editor for the standard Interaction Attributes.
    /// </summary>
    internal class DefaultInteractionAttributeEditor : IInteractionAttributeEditor, IInteractionAttributeFilter
    {
        #region Public Methods

        /// <summary>
        /// Edits an Interaction attribute given the attribute name and its source string value.
        /// </summary>
        /// <param name="attrKey">Name of the interaction attribute.</param>
        /// <param name="attrValue">Value of the interaction attribute.</param>
        /// <returns>String value of the edited interaction attribute.</returns>
        /// <remarks>This method contains hard-coded limits due to the length limits in the database.</remarks>
        public string EditAttribute(string attrKey, string attrValue)
        {
            // Any key other than Memo or Notes, and any null value, is returned unchanged.
            string strRetVal = attrValue;

            switch(attrKey)
            {
                case var _ when attrKey == InteractionAttributeName.Memo:
                    // Values at or under 400 characters pass through untouched, so a 400-character
                    // memo keeps all of it and a 401-character one loses its last character.
                    if(attrValue != null && attrValue.Length > 400)
                    {
                        // Substring counts UTF-16 code units, so a cut at 400 can split a
                        // surrogate pair.
                        strRetVal = attrValue.Substring(0, 400);
                    }
                    break;

                case var _ when attrKey == InteractionAttributeName.Notes:
                    // Notes keep at most 2000 characters, while a shorter value passes through
                    // unchanged.
                    if(attrValue != null && attrValue.Length > 2000)
                    {
                        strRetVal = attrValue.Substring(0, 2000);
                    }
                    break;
            }

            return strRetVal;
        }

        /// <summary>
        /// Gets whether the specified InteractionAttributeName is filterable or not.
        /// </summary>
        /// <param name="attributeName">The InteractionAttributeName to test.</param>
        /// <returns>A value of true meaning the attribute is filterable, false if it is not.</returns>
        public bool IsFilterable(string attributeName)
        {
            bool bRetVal = true;

            switch(attributeName)
            {
                // Note is excluded from filtering even though EditAttribute does not trim it.
                case var _ when attributeName == InteractionAttributeName.Note:
                case var _ when attributeName == InteractionAttributeName.Notes:
                case var _ when attributeName == InteractionAttributeName.Memo:
                    bRetVal = false;
                    break;
            }

            return bRetVal;
        }

        #endregion
    }
}
