using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// One clause of a list filter, such as "Age &gt;= 30", "Name = 'Smith'" or "Name LIKE 'Sm%'"
    /// (operators =, &lt;&gt;, !=, &lt;, &gt;, &lt;=, &gt;=, LIKE). A clause without an operator is a
    /// plain term that is looked for in the items' ToString text.
    /// </summary>
    public class Expression
    {
        private static readonly string[] _Operators = { "<>", "!=", "<=", ">=", "=", "<", ">" };
        private const string _LikeOperator = " LIKE ";

        public Expression(string text)
        {
            Guard.ArgumentNotNull(text, "text");

            Text = text;
            Parse(text.Trim());
        }

        /// <summary>
        /// The clause as it stood in the filter.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The property the clause tests, or null for a plain term.
        /// </summary>
        public string PropertyName { get; private set; }

        public string Operator { get; private set; }

        /// <summary>
        /// The value compared against, without its quotes; null for an unquoted NULL.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Tells whether the item satisfies the clause. A plain term matches only when ToString
        /// filtering is allowed and the item's text contains it (ignoring case).
        /// </summary>
        public bool IsMatch(object item, Type itemType, bool allowToStringFiltering)
        {
            if (PropertyName == null)
            {
                return allowToStringFiltering && item != null && Value != null
                    && item.ToString().IndexOf(Value, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            PropertyDescriptor property = TypeDescriptor.GetProperties(itemType).Find(PropertyName, true);
            if (property == null)
            {
                throw new ArgumentException(string.Format("'{0}' is not a property of {1}.", PropertyName, itemType.Name));
            }

            object propertyValue = item == null ? null : property.GetValue(item);
            if (propertyValue == null || Value == null)
            {
                bool bothNull = propertyValue == null && Value == null;
                return Operator == "=" ? bothNull : (Operator == "<>" || Operator == "!=") && !bothNull;
            }

            if (Operator == "LIKE")
            {
                string pattern = "^" + Regex.Escape(Value).Replace("%", ".*").Replace("\\*", ".*") + "$";
                return Regex.IsMatch(propertyValue.ToString(), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            int comparison = Compare(propertyValue, Value);
            switch (Operator)
            {
                case "=": return comparison == 0;
                case "<>":
                case "!=": return comparison != 0;
                case "<": return comparison < 0;
                case ">": return comparison > 0;
                case "<=": return comparison <= 0;
                default: return comparison >= 0;
            }
        }

        private static int Compare(object propertyValue, string value)
        {
            if (propertyValue is string)
            {
                return string.Compare((string)propertyValue, value, StringComparison.OrdinalIgnoreCase);
            }

            object converted = TypeDescriptor.GetConverter(propertyValue.GetType()).ConvertFromInvariantString(value);
            var comparable = propertyValue as IComparable;
            if (comparable != null)
            {
                return comparable.CompareTo(converted);
            }

            return Equals(propertyValue, converted) ? 0 : 1;
        }

        private void Parse(string text)
        {
            bool inQuotes = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\'')
                {
                    inQuotes = !inQuotes;
                    continue;
                }
                if (inQuotes)
                {
                    continue;
                }

                if (string.Compare(text, i, _LikeOperator, 0, _LikeOperator.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    SetParts(text.Substring(0, i), "LIKE", text.Substring(i + _LikeOperator.Length));
                    return;
                }

                foreach (string op in _Operators)
                {
                    if (string.CompareOrdinal(text, i, op, 0, op.Length) == 0)
                    {
                        SetParts(text.Substring(0, i), op, text.Substring(i + op.Length));
                        return;
                    }
                }
            }

            Value = Unquote(text);
        }

        private void SetParts(string propertyName, string op, string value)
        {
            PropertyName = propertyName.Trim().Trim('[', ']');
            Operator = op;
            Value = Unquote(value.Trim());
        }

        private static string Unquote(string value)
        {
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            }

            return string.Equals(value, "NULL", StringComparison.OrdinalIgnoreCase) ? null : value;
        }
    }
}
