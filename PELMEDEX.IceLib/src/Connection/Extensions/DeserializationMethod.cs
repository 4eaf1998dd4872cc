namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// How a profile item's value was read from its serialized strings.
    /// </summary>
    internal enum DeserializationMethod
    {
        Unknown = 0,
        XmlDeserialization,
        SingleStringValue,
        MultiStringValue
    }
}
