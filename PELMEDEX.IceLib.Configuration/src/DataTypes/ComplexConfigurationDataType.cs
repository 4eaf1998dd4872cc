namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Base class for all the Configuration data types that map to complex XSD
    /// (<a href="http://www.w3.org/2000/10/XMLSchema.html">http://www.w3.org/2000/10/XMLSchema.html</a>)
    /// types.
    /// </summary>
    /// <remarks>
    /// Examples of these Flux types are MultiLanguageString, MetricThreshold, the Properties of a Configuration
    /// etc.
    /// Each subclass of ComplexConfigurationDataType should expose a set of public fields, if any, and have
    /// a constructor used to create new instances and (optionally) a Clone() method to support deep cloning.
    /// <para />
    /// Fields used internally by IceLib, such as the XmlElement, should be exposed as internal fields.
    /// </remarks>
    public abstract class ComplexConfigurationDataType
    {
        #region Public Properties

        /// <summary>
        /// If this value is contained in a collection of items, this property will be set to
        /// <c>true</c>.
        /// </summary>
        /// <remarks>
        /// Will get initialized to false unless constructed and ValueIsCollectionType explicitly set.
        /// </remarks>
        /// <summary>
        /// Set this property to true if you are collection type.
        /// </summary>
        internal bool ValueIsCollectionType { get; set; }
        #endregion
        #region Constructors

        /// <summary>
        /// Protected default constructor for subclasses to take advantage of.
        /// </summary>
        protected ComplexConfigurationDataType()
        {
        }
        #endregion
    }
}
