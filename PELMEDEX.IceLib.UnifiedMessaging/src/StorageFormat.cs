namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Specifies the file type to use when recording or playing a message.
    /// </summary>
    public enum StorageFormat
    {
        /// <summary>
        /// Determines the file type based on the file extension.
        /// </summary>
        ByExtension = 0,
        
        /// <summary>
        /// Internal lightweight file format.
        /// </summary>
        I3F = 1,
        
        /// <summary>
        /// Tagged Image File Format.
        /// </summary>
        Tiff = 2
    }
}
