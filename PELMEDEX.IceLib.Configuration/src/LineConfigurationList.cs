namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
	/// The <see cref="LineConfigurationList"/> class represents a list of <see cref="LineConfiguration"/> objects.
    /// </summary>
    public class LineConfigurationList : EditableConfigurationList<LineConfiguration, LineConfiguration.Property>
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="configurationManager">Manager object used to dispatch requests.</param>
        public LineConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>Creates a new <see cref="LineConfiguration"/> that can be added to the <see cref="LineConfigurationList"/>.</summary>
        /// <returns>A new <see cref="LineConfiguration"/>, or null if the CacheType is CacheType.Static.</returns>
        internal override LineConfiguration CreateObjectImpl()
        {
            // Per the doc comment, this yields null when the list's CacheType is Static, so
            // callers must check for null.
            return Create<LineConfigurationCacheData>();
        }
    }
}
