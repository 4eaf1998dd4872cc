namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Immutable holder for the page data a workflow sends; all values are set once in the
    /// constructor.
    /// </summary>
    internal class PageInstance
    {
        private readonly string _PageDefinitionId = string.Empty;
        private readonly string _PageInstanceId = string.Empty;
        private readonly string _PageName = string.Empty;
        private readonly string _PageDescription = string.Empty;
        private readonly string _PageContents = string.Empty;
        private readonly string _PageDataDefinition = string.Empty;
        private readonly string _PageData = string.Empty;
        private readonly string _PageDataDefinitionVersion = string.Empty;
        private readonly string _PageDataValuesVersion = string.Empty;

        /// <summary>
        /// Constructs a <see cref="PageInstance"/>. For internal use only.
        /// </summary>
        /// <param name="pageDefinitionId">The definition id.</param>
        /// <param name="pageInstanceId">The instance id.</param>
        /// <param name="pageName">The instance name.</param>
        /// <param name="pageDescription">The description.</param>
        /// <param name="pageContents">The page contents.</param>
        /// <param name="pageDataDefinition">The data definition URL.</param>
        /// <param name="pageData">The data values, if any</param>
        /// <param name="pageDataDefinitionVersion">The data definition version.</param>
        /// <param name="pageDataValuesVersion">The data values version.</param>
        internal PageInstance(string pageDefinitionId, string pageInstanceId, string pageName, string pageDescription, string pageContents, string pageDataDefinition, string pageData, string pageDataDefinitionVersion, string pageDataValuesVersion)
        {
            // The arguments are stored as given, with no null check, so a null argument replaces
            // the empty-string default and the getter returns null.
            _PageDefinitionId = pageDefinitionId;
            _PageInstanceId = pageInstanceId;
            _PageName = pageName;
            _PageDescription = pageDescription;
            _PageContents = pageContents;
            _PageDataDefinition = pageDataDefinition;
            _PageData = pageData;
            _PageDataDefinitionVersion = pageDataDefinitionVersion;
            _PageDataValuesVersion = pageDataValuesVersion;
        }

        /// <summary>
        /// Gets the PageDefinition ID that this PageInstance was derived from.
        /// </summary>
        public string PageDefinitionId
        {
            get { return _PageDefinitionId; }
        }

        /// <summary>
        /// Gets the PageInstance ID for this PageInstance.
        /// </summary>
        public string PageInstanceId
        {
            get { return _PageInstanceId; }
        }

        /// <summary>
        /// Gets the PageInstance name for this PageInstance.
        /// </summary>
        public string PageInstanceName
        {
            get { return _PageName; }
        }

        /// <summary>
        /// Gets the PageInstance description for this PageInstance.
        /// </summary>
        public string PageInstanceDescription
        {
            get { return _PageDescription; }
        }

        /// <summary>
        /// Get the PageContents for this PageInstance.
        /// </summary>
        public string PageContents
        {
            get { return _PageContents; }
        }

        /// <summary>
        /// Gets the PageInstance PageDataDefinition for this PageInstance.
        /// </summary>
        public string PageDataDefinition
        {
            get { return _PageDataDefinition; }
        }

        /// <summary>
        /// Gets the PageInstance data idenified by the PageDataDefinition.
        /// </summary>
        public string PageData
        {
            get { return _PageData; }
        }

        /// <summary>
        /// Gets the PageDataDefinitionVersion.
        /// </summary>
        public string PageDataDefinitionVersion
        {
            get { return _PageDataDefinitionVersion; }
        }

        /// <summary>
        /// Gets the PageDataValuesVersion.
        /// </summary>
        public string PageDataValuesVersion
        {
            get { return _PageDataValuesVersion; }
        }

        /// <summary>
        /// Outputs PageInstance properties as a string.
        /// </summary>
        public override string ToString()
        {
            // The page contents and page data are left out of this text, only ids, name,
            // description and versions appear.
            return string.Format("PageInstance:: DefinitionId={0}, InstanceId={1}, InstanceName: '{2}', Description='{3}', data definition version='{4}', data values version='{5}'", _PageDefinitionId, _PageInstanceId, _PageName, _PageDescription, _PageDataDefinitionVersion, _PageDataValuesVersion);
        }
    }
}
