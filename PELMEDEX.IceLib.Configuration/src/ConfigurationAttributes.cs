using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    // Attributes with which the configuration classes describe their properties: the wire name,
    // the conversion, the defaults and the limits of each. They carry the description only;
    // the cache data and the converters registered for each type do the work at run time.

    /// <summary>
    /// How a property is filled when an object is created.
    /// </summary>
    internal enum PropertyType
    {
        Optional,
        Required,
        Default
    }

    /// <summary>
    /// How a property's changes are written to the configuration XML.
    /// </summary>
    internal enum XmlConverterLookup
    {
        /// <summary>Each value written as it is.</summary>
        Normal,
        /// <summary>The value "N" written as "NC" and "NC" as "N".</summary>
        NormalForNCAndNCForN,
        /// <summary>A changed collection replaces the whole stored collection.</summary>
        ReplaceWholeCollection
    }

    /// <summary>
    /// Names the converter between a property's value and its wire form, and the type the
    /// value has on the wire before conversion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class PropertyConverterAttribute : Attribute
    {
        public Type PropertyConverterType { get; set; }
        public Type UnconvertedType { get; set; }
    }

    /// <summary>
    /// The value a new object's property gets and whether the property must be filled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class DefaultValueAttribute : Attribute
    {
        public string DefaultValue1 { get; set; }
        public string DefaultValue2 { get; set; }
        public string DefaultValue3 { get; set; }
        public PropertyType PropertyType { get; set; }
    }

    /// <summary>
    /// The name under which the server knows the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class ConfigurationPropertyNameAttribute : Attribute
    {
        public ConfigurationPropertyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The property id on the wire, where it differs from the property's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class ConfigurationPropertyIdAttribute : Attribute
    {
        public ConfigurationPropertyIdAttribute(string propertyId)
        {
            PropertyId = propertyId;
        }

        public string PropertyId { get; private set; }
    }

    /// <summary>
    /// Marks a property whose value is kept in the object's configuration XML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class BackedByXmlConfigurationAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a property written to the XML as a CDATA section.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlCDataAttribute : Attribute
    {
    }

    /// <summary>
    /// The XML element a property is written to, the object it belongs to and the converter
    /// that writes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlNameSpecifiedAttribute : Attribute
    {
        public string XmlToken { get; set; }
        public string ObjectName { get; set; }
        public Type ConverterType { get; set; }
    }

    /// <summary>
    /// The XML group (for example the summary) a property is written in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlGroupingSpecifiedAttribute : Attribute
    {
        public string XmlToken { get; set; }
        public string Grouping { get; set; }
        public bool DoesGroupingRequireKey { get; set; }
    }

    /// <summary>
    /// Whether the property may hold no value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public bool Nullable { get; set; }
    }

    /// <summary>
    /// Marks a sub-object property that may be set to null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class InternalConfigurationObjectPropertyAllowNullAttribute : Attribute
    {
    }

    /// <summary>
    /// The admin object type of a configuration class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class ConfigurationTypeAttribute : Attribute
    {
        public ConfigurationTypeAttribute(InternalAdminObjectType adminObjectType)
        {
            AdminObjectType = adminObjectType;
        }

        public InternalAdminObjectType AdminObjectType { get; private set; }
    }

    /// <summary>
    /// How the property's changes are written to the XML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlConverterAttribute : Attribute
    {
        public XmlConverterLookup Converter { get; set; }
    }

    /// <summary>
    /// Marks a property the client may not change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class ReadOnlyAttribute : Attribute
    {
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// The smallest and largest value of a numeric property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class NumericPropertyRangeAttribute : Attribute
    {
        public long MinimumValue { get; set; }
        public long MaximumValue { get; set; }
    }

    /// <summary>
    /// The longest value of a string property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class StringPropertyLengthAttribute : Attribute
    {
        public int MaximumLength { get; set; }
    }

    /// <summary>
    /// The class that turns the property's value into its XML text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlCustomToStringAttribute : Attribute
    {
        public Type CustomToStringClassType { get; set; }
    }

    /// <summary>
    /// The class that gives the property's value when the XML holds none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlDefaultValueAttribute : Attribute
    {
        public Type XmlDefaultValueType { get; set; }
    }

    /// <summary>
    /// Marks the property that holds the object's custom attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlCustomAttributePropertyNameAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the sub-object that a property of the parent object holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class ConfigurationSubObjectMapAttribute : Attribute
    {
        public ConfigurationSubObjectMapAttribute(string subObjectName)
        {
            SubObjectName = subObjectName;
        }

        public string SubObjectName { get; private set; }
    }

    /// <summary>
    /// Marks a property that must hold a value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class RequiresNotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a string property that must not be empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class RequiresStringNonEmptyAttribute : Attribute
    {
    }

    /// <summary>
    /// The XML path of a property's value below the object's element.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class XmlPropertyElementPathAttribute : Attribute
    {
        public XmlPropertyElementPathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
        public bool IsList { get; set; }
    }

    /// <summary>
    /// A list property whose items are kept in order and unique by one of their properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class SortablePropertyListAttribute : Attribute
    {
        public string SingularItemPropertyName { get; set; }
        public string UniquenessIsBasedOnProperty { get; set; }
    }

    /// <summary>
    /// Marks the property that identifies an object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class KeyAttribute : Attribute
    {
    }

    /// <summary>
    /// The place of a key property among the object's keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class KeyIndexAttribute : Attribute
    {
        public KeyIndexAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    /// <summary>
    /// Another name under which the property is known.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; private set; }
    }

    /// <summary>
    /// What the server knows of a configuration class: its XML template and root element, the
    /// admin info it is listed under and the name of its list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class ObjectPropertiesAttribute : Attribute
    {
        public string XmlTemplate { get; set; }
        public string XmlRootElement { get; set; }
        public string AdminInfoProperties { get; set; }
        public string ConfigurationListName { get; set; }
    }

    /// <summary>
    /// Two values taken together, as some properties have them on the wire.
    /// </summary>
    internal sealed class ObjectPair<TFirst, TSecond>
    {
        public ObjectPair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }
    }

    // The conversions that the attributes above name. Each class stands for one conversion of
    // the property's value to and from its XML text.

    /// <summary>The value is taken as the wire gives it.</summary>
    internal sealed class UnconvertedConverter { }

    /// <summary>The property has no wire conversion.</summary>
    internal sealed class NoConverter { }

    /// <summary>A simple value written with its invariant ToString.</summary>
    internal sealed class SimpleTypeToStringConverter { }

    /// <summary>A configuration id written as its id.</summary>
    internal sealed class ConfigurationIdConverter { }

    /// <summary>A collection of configuration ids written as their ids.</summary>
    internal sealed class ConfigurationIdCollectionToXmlConverter { }

    /// <summary>A pair of Y/N/NC flags read as one bool.</summary>
    internal sealed class DoubleYesNCBoolConverter { }

    /// <summary>A ring set id written as its id.</summary>
    internal sealed class RingSetIdPropertyConverter { }

    /// <summary>A collection written as its items separated by pipes.</summary>
    internal sealed class CollectionSeperatedByPipeConverter { }

    /// <summary>Custom attributes written as name/value elements.</summary>
    internal sealed class CustomAttributesToStringConverter { }

    /// <summary>An enum written with its name only.</summary>
    internal sealed class NameOnlyConverter { }

    /// <summary>A set of media types written as their names.</summary>
    internal sealed class MediaTypesConverter { }

    /// <summary>Gives the standard properties' values when the XML holds none.</summary>
    internal sealed class StandardPropertyDefaultValueGetter { }
}
