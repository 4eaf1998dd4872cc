using System;

namespace PELMEDEX.ComponentModel
{
    /// <summary>
    /// Specifies the display index of a property in the <see cref="PropertySorter"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PropertyIndexAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the display index of the property.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        /// <summary>
        /// -1 is the default index. PropertySorter places it ahead of index 0 and of properties
        /// without the attribute.
        /// </summary>
        private int _Index = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyIndexAttribute"/> class.
        /// </summary>
        public PropertyIndexAttribute()
        {
            _Index = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyIndexAttribute"/> class.
        /// </summary>
        /// <param name="index">The display index.</param>
        public PropertyIndexAttribute(int index)
        {
            // Any int is accepted, including negative values, which sort earlier.
            _Index = index;
        }
    }
}
