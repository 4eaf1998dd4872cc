using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    // A legacy report is one of the built-in pre-defined reports
    internal class LegacyReport
    {
        private ConfigurationId _Id;
        private string _Description;
        private string _Category;

        /// <summary>
        /// Values are stored as given; null description or category is kept, and the object never
        /// changes after construction.
        /// </summary>
        internal LegacyReport(ConfigurationId id, string description, string category)
        {
            _Id = id;
            _Description = description;
            _Category = category;
        }

        #region Properties
        /// <summary>
        /// The category of the report.
        /// </summary>
        public string Category
        {
            get { return _Category; }
        }

        /// <summary>
        /// The description of the report data format.
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// The identity of a configuration object
        /// </summary>
        public ConfigurationId Id
        {
            get { return _Id; }
        }
        #endregion
    }
}
