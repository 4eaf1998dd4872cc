using System;
using System.Collections.Generic;
using System.Text;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Reads a list of objects stored in one string value, each object a list of fields: objects are
    /// separated by ';', fields by ',', and a '\' takes the character after it as it is.
    /// </summary>
    internal static class ObjectListHelper
    {
        private const char _ObjectSeparator = ';';
        private const char _FieldSeparator = ',';
        private const char _Escape = '\\';

        /// <summary>
        /// Splits <paramref name="value"/> into its objects, each given as the array of its fields.
        /// An empty object (two separators in a row) is skipped.
        /// </summary>
        /// <param name="value">The serialized list.</param>
        /// <returns>The objects, in the order they stand.</returns>
        internal static List<string[]> Deserialize(string value)
        {
            Guard.ArgumentNotNull(value, "value");

            var objects = new List<string[]>();
            var fields = new List<string>();
            var field = new StringBuilder();
            bool objectHasText = false;

            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == _Escape && i + 1 < value.Length)
                {
                    field.Append(value[++i]);
                    objectHasText = true;
                }
                else if (c == _FieldSeparator)
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                    objectHasText = true;
                }
                else if (c == _ObjectSeparator)
                {
                    AddObject(objects, fields, field, objectHasText);
                    objectHasText = false;
                }
                else
                {
                    field.Append(c);
                    objectHasText = true;
                }
            }

            AddObject(objects, fields, field, objectHasText);
            return objects;
        }

        private static void AddObject(List<string[]> objects, List<string> fields, StringBuilder field, bool objectHasText)
        {
            if (objectHasText)
            {
                fields.Add(field.ToString());
                objects.Add(fields.ToArray());
            }

            fields.Clear();
            field.Length = 0;
        }
    }
}
