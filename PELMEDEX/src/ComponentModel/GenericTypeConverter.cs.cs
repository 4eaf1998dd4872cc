using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace PELMEDEX.ComponentModel
{
    /// <summary>
    /// Represents a default type converter.
    /// </summary>
    public class GenericTypeConverter : TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericTypeConverter"/> class.
        /// </summary>
        public GenericTypeConverter()
            : base()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="GenericTypeConverter"/> can convert an object to the given type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to which the value should be converted.</param>
        /// <returns>
        /// true if this <see cref="GenericTypeConverter"/> can convert the object to the specified type, otherwise false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting InstanceDescriptor support is what lets designer serialization call
            // ConvertTo below to ask for one.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value to the specified type, describing it by its parameterless constructor
        /// when an <see cref="InstanceDescriptor"/> is requested.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The culture to use in the conversion.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to which the value should be converted.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // value must be non-null here, because GetType is called on it without a check.
                Type valueType = value.GetType();
                // GetConstructor returns null unless the value's type has a public parameterless
                // constructor, so this converter relies on types that provide one.
                ConstructorInfo constructor = valueType.GetConstructor(Type.EmptyTypes);
                // No arguments and isComplete false: the descriptor only recreates a default
                // instance, and the serializer must still write property values separately.
                return new InstanceDescriptor(constructor, null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
