using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    internal class CompoundAttributeValue : ICompoundAttributeValue
    {
        #region Methods
        #region ICompoundAttributeValue Members

        string ICompoundAttributeValue.FormatAsAttributeValue()
        {
            return FormatAsAttributeValue(this);
        }
        #endregion

        /// <summary>
		/// Format a AttributeValueElement for inclusion as an Attribute String.
		/// </summary>
        internal static string FormatAsAttributeValue(ICompoundAttributeValue attributeValue)
		{
            StringBuilder formatedAttributeValue = new StringBuilder();
			
            if (attributeValue != null)
            {
                foreach (string key in attributeValue.AttributeValueElements.Keys)
                {
                    // Each pair becomes key="value" with inner quotes escaped as \". Example: {a:
                    // x"y, b: 1} gives a="x\"y",b="1". Keys are not escaped, so a key holding =,
                    // comma or | will not parse back.
                    formatedAttributeValue.Append(string.Format("{0}=\"{1}\",", key, EscapeQuotes(attributeValue.AttributeValueElements[key])));
                }

                if (formatedAttributeValue.Length > 0)
                {
                    // Dropped only when something was written; no elements gives "".
                    formatedAttributeValue.Remove(formatedAttributeValue.Length - 1, 1); // Remove the last ','
                }
            }
            
			return formatedAttributeValue.ToString();
		}

		/// <summary>
		/// Format a collection of AttributeValueElements for inclusion as an Attribute String.
		/// </summary>
		internal static string FormatAsAttributeValue<T>(IEnumerable<T> attributeValues) where T : ICompoundAttributeValue
		{
			StringBuilder formatedAttributeValue = new StringBuilder();
			
            if (attributeValues != null)
            {
                foreach (T attributeValue in attributeValues)
                {
                    // Elements are joined with '|'. A null entry in the collection formats as ""
                    // and so adds an empty segment.
                    formatedAttributeValue.Append(FormatAsAttributeValue(attributeValue) + "|");
                }
                if (formatedAttributeValue.Length > 0)
                {
                    formatedAttributeValue.Remove(formatedAttributeValue.Length - 1, 1); // Remove the last '|'
                }
            }
			
			return formatedAttributeValue.ToString();
		}

		/// <summary>
		/// Parse AttributeValues to a list of AttributeValueElements.
		/// </summary>
		/// <returns>Returns a collection of AttributeValueElements representing 
		/// the parsed list.</returns>
		internal static Collection<T> ParseFromAttributeValue<T>(string attributeValue, Func<T> factory) where T : ICompoundAttributeValue
		{
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(attributeValue, "attributeValue");
            PELMEDEX.Guard.ArgumentNotNull(factory, "factory");

            // Elements are split at each '|' outside a quoted value; a '|' inside one (read past
            // \" as ParseValue does) is part of the value.
            List<string> attributeValues = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < attributeValue.Length; i++)
            {
                if (quoted && attributeValue[i] == '\\' && i + 1 < attributeValue.Length && attributeValue[i + 1] == '"')
                {
                    i++;
                }
                else if (attributeValue[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (attributeValue[i] == '|' && !quoted)
                {
                    attributeValues.Add(attributeValue.Substring(start, i - start));
                    start = i + 1;
                }
            }
            attributeValues.Add(attributeValue.Substring(start));

            Collection<T> attributeValueElements = new Collection<T>();
            for (int i = 0; i < attributeValues.Count; i++)
            {
                string encoding = attributeValues[i];
                string name;
                string value;

                // One element is created per segment even if it holds no pairs, so "a=\"1\"|"
                // yields two elements, the second empty.
                var compoundAttributeValueElement = factory();
                while (ParseNextNameValuePair(ref encoding, out name, out value))
                {
                    // A repeated name overwrites, so the last occurrence wins.
                    compoundAttributeValueElement.AttributeValueElements[name]= value;
                }
                attributeValueElements.Add(compoundAttributeValueElement);
            }

            return attributeValueElements;
        }

        private static bool ParseNextNameValuePair(ref string encoding, out string name, out string value)
            {
                value = String.Empty;
                if (ParseName(ref encoding, out name))
                {
                    ParseValue(ref encoding, out value);
                    return true;
                }
                return false;
            }

        /// <summary>
        /// Reads up to '=', skipping commas, which swallows the separator left by the previous
        /// pair.
        /// </summary>
        private static bool ParseName(ref string encoding, out string name)
        {
            int index = 0;
            name = String.Empty;
            while (index < encoding.Length)
            {
                char character = encoding[index++];

                // Stop processing if we've got a name and run into either the end of the name or
                // the start of a new pair
                if (character == '=')
                {
                    break;
                }
                if (character != ',')
                {
                    name += character;
                }
            }

            // Skip the opening quote if there is one
            if (index < encoding.Length - 1)
            {
                index++;
            }

            encoding = encoding.Substring(index);
            // An empty name ends parsing of the segment.
            return (!String.IsNullOrEmpty(name));
        }

        private static void ParseValue(ref string encoding, out string value)
        {
            int index = 0;
            value = String.Empty;
            while (index < encoding.Length)
            {
                char character = encoding[index++];

                // A quote is the end of the value
                if (character == '"')
                {
                    break;
                }

                // A backslash before a quote is how we escape a quote inside the value
                else if ((character == '\\') && encoding.Length > index && encoding[index] == '"')
                {
                    value += '"';
                    index++;
                }
                else
                {
                    value += character;
                }
            }

            encoding = encoding.Substring(index);
        }

        /// <summary>
        /// A null raw value throws here.
        /// </summary>
        private static string EscapeQuotes(string raw)
        {
            // Assumes all quotes are being escaped
            return raw.Replace("\"", "\\\"");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Dictionary containing attribute encoded values.
        /// </summary>
        #region ICompoundAttributeValue Members

        Dictionary<string, string> ICompoundAttributeValue.AttributeValueElements
        {
            get
            {
                return _AttributeValueElements;
            }
        }
        #endregion

        /// <summary>
        /// Dictionary containing attribute elements.
        /// </summary>
        internal Dictionary<string, string> _AttributeValueElements = new Dictionary<string, string>();
        #endregion
    }
}
