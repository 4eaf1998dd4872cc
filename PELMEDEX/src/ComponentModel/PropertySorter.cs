using System;
using System.ComponentModel;
using System.Collections;

namespace PELMEDEX.ComponentModel
{
    /// <summary>
    /// Sorts properties using the <see cref="PropertyIndexAttribute"/>.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter 
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertySorter"/> 
        /// instance supports <see cref="System.ComponentModel.PropertyDescriptorCollection"/> for
        /// a specific value.
        /// </summary>
        /// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>.</param>
        /// <returns>
        /// <b>true</b> if <see cref="GetProperties"/> should be called
        /// to find the properties of this <see cref="PropertySorter"/>, otherwise <b>false</b>.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Always true, so property grids call GetProperties below and show the properties in
            // sorted order.
            return true;
        }

        /// <summary>
        /// Returns a <see cref="System.ComponentModel.PropertyDescriptorCollection"/> over the properties that this
        /// object exposes.
        /// </summary>
        /// <param name="context">The <see cref="System.ComponentModel.ITypeDescriptorContext"/>.</param>
        /// <param name="value">The value.</param>
        /// <param name="attributes">An array of custom attributes.</param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The caller's attribute filter is passed on, so only properties that match it are
            // ordered and returned.
            PropertyDescriptorCollection propCol = TypeDescriptor.GetProperties(value, attributes);
            ArrayList list = new ArrayList();
            foreach (PropertyDescriptor prop in propCol)
            {
                Attribute attr = prop.Attributes[typeof(PropertyIndexAttribute)];
                if (attr != null)
                {
                    // Found the attribute, add it to the list as is
                    PropertyIndexAttribute index = attr as PropertyIndexAttribute;
                    // Properties without the attribute get propCol.Count. For example, with 5
                    // properties they get 5 and follow indexes 0 to 4, with ties ordered by name.
                    // An explicit index of Count or more lands among or after them.
                    list.Add(new PropertyOrderPair(prop.Name, index.Index));
                }
                else
                {
                    // No attribute found, add it to the end of the stack
                    list.Add(new PropertyOrderPair(prop.Name, propCol.Count));
                }
            }
            // Sort the list according to the order
            list.Sort();

            // Pass the sorted list to the sort method to give the properties in the right order.
            ArrayList propertyList = new ArrayList();
            foreach (PropertyOrderPair pair in list)
            {
                propertyList.Add(pair.Name);
            }

            // Every property name is listed, so the sorted names alone fix the full order of the
            // returned collection.
            return propCol.Sort((string[])propertyList.ToArray(typeof(string)));
        }

        /// <summary>
        /// Implements a swapper for the values to work with <see cref="System.IComparable"/>.
        /// </summary>
        private class PropertyOrderPair : IComparable
        {
            private int _Order;
            private string _Name;

            /// <summary>
            /// Gets the property name.
            /// </summary>
            /// <value>The name.</value>
            public string Name
            {
                get { return _Name; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PropertyOrderPair"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <param name="order">The order.</param>
            public PropertyOrderPair(string name, int order)
            {
                _Order = order;
                _Name = name;
            }

            /// <summary>
            /// Compares to the specified obj.
            /// </summary>
            /// <param name="obj">The object.</param>
            /// <returns></returns>
            public int CompareTo(object obj)
            {
                // Only PropertyOrderPair instances from the same list are compared, so obj is
                // assumed to be one.
                PropertyOrderPair item = obj as PropertyOrderPair;
                int otherOrder = item._Order;

                // Same order, so compare by name.
                if (otherOrder == _Order)
                {
                    string otherName = item._Name;
                    // Equal orders fall back to a current-culture name comparison. For example,
                    // two entries at 5 put "Alpha" before "Beta".
                    return String.Compare(_Name, otherName);
                }
                // Lower order comes first, so -1 precedes 0, which precedes the properties without
                // the attribute.
                if (otherOrder > _Order)
                {
                    return -1;
                }
                return 1;
            }
        }
    }
}
