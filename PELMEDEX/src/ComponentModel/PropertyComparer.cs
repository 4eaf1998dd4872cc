using System.Collections.Generic;

using PELMEDEX;
using PELMEDEX.Properties;
using PELMEDEX.Reflection;

namespace PELMEDEX.ComponentModel
{
    /// <summary>
    /// A simple comparer (sorter) using the value of a property, typically for an IComparable type.
    /// </summary>
    /// <remarks>
    /// <para><b>PropertyComparer</b> is a simple and easy to use comparer that accesses materialized properties (at least
    /// their getter methods) from the class it is assigned to sort. The main reason for this is to
    /// be able to use the standard .NET generic list <see cref="System.Collections.Generic.List{T}"/> and its
    /// <see cref="System.Collections.Generic.List{T}.Sort(IComparer{T})"/> methods to sort a list of <typeparamref name="T"/>.
    /// However the class can also be used with anywhere else the .NET <see cref="System.Collections.Generic.IComparer{T}"/>
    /// interface is support such as arrays, collections, etc.</para>
    /// <para>To use, simply assign the generic type that this comparer will operate on (T) and specify the
    /// property name to use the value of in the comparison operations. For example if you wanted to sort a list of
    /// class type MyClass which has a string property named Value, you would use the comparer like:</para>
    /// <para>PropertyComparer&lt;MyClass&gt; comparer = new PropertyComparer&lt;MyClass&gt;("Value");</para>
    /// <para>This assumes the generic type MyClass will use an IComparable value for its Value property and that property
    /// will be materialized (a method not just a field). Then you would call a sort operation on the list\object
    /// to sort it, such as:</para>
    /// <para>MyClassInstanceList.Sort(comparer);</para> 
    /// <para>This will invoke this comparer class and ultimately the .NET types.CompareTo(value) operation for the value type
    /// you are using, this example being System.String.</para>
    /// </remarks>
    public class PropertyComparer<T> : IComparer<T>
    {
        private string m_PropertyName;

        /// <summary>
        /// Gets or sets the name of the property to use in the comparison operations.
        /// </summary>
        /// <remarks>Note: the value of the property must support the <see cref="System.IComparable{T}"/> interface.</remarks>
        public string PropertyName
        {
            get { return m_PropertyName; }
            set
            {
                // The constructor goes through this setter, so every instance has a non-empty
                // property name.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentException(Resources.PropertyNameCannotBeNull);
                }
                m_PropertyName = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyComparer{T}"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property to use in the comparison operations.</param>
        /// <remarks>Note: the value of the property must support the <see cref="System.IComparable{T}"/> interface.</remarks>
        public PropertyComparer(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>
        /// Implements the <see cref="System.Collections.Generic.IComparer{T}"/> interface.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns></returns>
        public int Compare(T x, T y)
        {
            // Null elements throw rather than sorting first. List.Sort reports a comparer
            // exception wrapped in InvalidOperationException.
            if (x == null)
            {
                throw new System.ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new System.ArgumentNullException("y");
            }
            // Reflect for the named property (by using .Net class)
            object xValue = x.GetType().GetProperty(m_PropertyName).GetValue(x, null);
            // The property is looked up on each element's runtime type, so every element must
            // expose a public property with this name; x and y may be different derived types.
            object yValue = y.GetType().GetProperty(m_PropertyName).GetValue(y, null);
            // Null property values sort before non-null ones. For example, the values null, "b",
            // "a" sort as null, "a", "b".
            if (xValue != null && yValue == null)
            {
                return 1;
            }
            if (xValue == null && yValue != null)
            {
                return -1;
            }
            if (xValue == null && yValue == null)
            {
                return 0;
            }
            // The non-generic CompareTo of x's value receives y's value. Both values need the same
            // comparable type: for example, an int compared with a long throws ArgumentException.
            return ((System.IComparable)xValue).CompareTo(yValue);
        }
    }
}
