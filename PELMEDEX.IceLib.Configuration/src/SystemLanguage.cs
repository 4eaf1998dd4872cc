namespace PELMEDEX.IceLib.Configuration
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;

    /// <summary>
    /// Represents a system language with all of its supported languages.
    /// </summary>
    public class SystemLanguage
    {
        #region Private Fields

        /// <summary>
        /// Duplicates are not filtered. Languages keep the order in which they were added.
        /// </summary>
        private readonly List<CultureInfo> _Languages;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the default language for the system.
        /// </summary>
        public CultureInfo DefaultLanguage { get; private set; }

        /// <summary>
        /// Gets a list of the supported languages.
        /// </summary>
        public ReadOnlyCollection<CultureInfo> Languages { get { return _Languages.AsReadOnly(); } }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemLanguage"/> class.
        /// </summary>
        /// <param name="defaultLanguage">The <see cref="CultureInfo"/> of the default language.</param>
        internal SystemLanguage(CultureInfo defaultLanguage)
        {
            DefaultLanguage = defaultLanguage;
            _Languages = new List<CultureInfo>();
        }

        #endregion

        #region Internal Methods
        
        /// <summary>
        /// Adds a language to the system.
        /// </summary>
        /// <param name="language">The <see cref="CultureInfo"/> of the language to add.</param>
        internal void AddLanguage(CultureInfo language)
        {
            // This method is internal, so only this library can add to the list after the object
            // is built.
            _Languages.Add(language);
        }

        #endregion
    }
}
