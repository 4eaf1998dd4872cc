namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Used internally to define a property defined type for delayed initialization until cached metadata for an object/property name couple is 
    /// found and used.
    /// </summary>
    internal enum ConfigurationPropertyDefinedType : int
    {
        /// <summary>
        /// Not initialized, just created to define this enum: <c>ConfigurationPropertyDefinedType</c>. This is not to be used.
        /// </summary>
        NotIntitialized = 0,
        /// <summary>
        /// Property is not defined for this object type. No need to try and cache it.
        /// </summary>
        NotDefined = 1,
        /// <summary>
        /// Property is defined for this object type. So this is worth caching.
        /// </summary>
        Defined = 2
    }
}
