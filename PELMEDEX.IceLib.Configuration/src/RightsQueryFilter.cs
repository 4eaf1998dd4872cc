namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains the Xml to be used when doing a rights query via GetObjects.
    /// </summary>
    /// <typeparam name="TConfigurationObject">Type of configuration object the rights query is for</typeparam>
    /// <example>
    /// <![CDATA[
    /// namespace IceLibExamples
    /// {
    ///     using System;
    ///     using PELMEDEX.IceLib.Configuration;
    ///     using PELMEDEX.IceLib.Connection;
    ///
    ///     public class Example
    ///     {
    ///         [DocExampleMethod(DisplayName="Gets the view rights")]
    ///         public static ConfigurationObjectCollection<ResponseManagementDocumentConfiguration> GetResponseManagementDocumentViewRights(Session remoteSession)
    ///         {
    ///             var cfgMgr = new ConfigurationManager(remoteSession);
    ///             return cfgMgr.GetObjects(ResponseManagementDocumentConfiguration.Rights.View);
    ///         }
    ///     }
    /// }
    /// ]]>
    /// </example>
    public class RightsQueryFilter<TConfigurationObject>
    {
        /// <summary>
        /// Provides the Xml to be used when doing a rights query.
        /// </summary>
        internal string Xml { get; set; }

        /// <summary>
        /// The constructor is internal, so filters can only come from predefined sets such as
        /// ResponseManagementDocumentConfiguration.Rights. Callers cannot supply their own Xml.
        /// </summary>
        internal RightsQueryFilter()
        {
        }

        /// <summary>
        /// Returns the XML in the QueryFilter.
        /// </summary>
        /// <returns>XML contained in the filter.</returns>
        public override string ToString()
        {
            // This returns the raw query XML, which is null if Xml was never set.
            return Xml;
        }
    }
}
