namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains a list of ResponseManagementDocumentConfiguration objects.
    /// </summary>
    public class ResponseManagementDocumentConfigurationList : EditableConfigurationList<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property>
    {
        /// <summary>
        /// Default constructor for a ResponseManagementDocumentConfigurationList.  This constructor assumes the results
        /// are already in the cache.
        /// </summary>
        /// <param name="configurationManager">ConfigurationManager</param>
        public ResponseManagementDocumentConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// The new object gets fresh cache data of the response-document type. How it is wired into
        /// the list is left to the base Create.
        /// </summary>
        internal override ResponseManagementDocumentConfiguration CreateObjectImpl()
        {
            return Create<ResponseManagementDocumentConfigurationCacheData>();
        }
    }
}
