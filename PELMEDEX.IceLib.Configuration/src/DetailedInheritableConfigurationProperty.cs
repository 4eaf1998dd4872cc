/*
 * Makes the inherited-value details of an inheritable configuration property public. Everything
 * else, including reading values from the wire, comes from the base class, and the constructors
 * only forward to the base ones.
 */
using PELMEDEX.IceLib.Configuration.PropertyConverters;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// <seealso cref="InheritableConfigurationProperty&lt;TPropertyEnum, TValue&gt;"/>
    /// </summary>
    /// <typeparam name="TPropertyEnum">Property Enum</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    /// <threadsafety static="true" instance="false" />
    public class DetailedInheritableConfigurationProperty<TPropertyEnum, TValue> :
        InheritableConfigurationProperty<TPropertyEnum, TValue>
        where TPropertyEnum : struct
    {
        #region Constructor

        internal DetailedInheritableConfigurationProperty(TPropertyEnum propertyEnum, string propertyId) : base(propertyEnum, propertyId)
        {
        }

        /// <summary>
        /// Copy constructor used by CloneImpl; all copying of values and details happens in the
        /// base constructors.
        /// </summary>
        protected DetailedInheritableConfigurationProperty(DetailedInheritableConfigurationProperty<TPropertyEnum, TValue> copy)
            : base(copy)
        {

        }

        internal DetailedInheritableConfigurationProperty(TPropertyEnum propertyEnum, string propertyId,
            IPropertyConverter<TValue> propertyConverter)
            : base(propertyEnum, propertyId, propertyConverter)
        {
        }

        internal override object CloneImpl()
        {
            // Cloning must construct this type so that the copy keeps the public
            // InheritedValueDetails accessor.
            return new DetailedInheritableConfigurationProperty<TPropertyEnum, TValue>(this);
        }
        #endregion

        public InheritedValueDetails<TValue> InheritedValueDetails
        {
            // Returns the details set by the most recent GetValueFromWire on this instance, or the
            // details carried over when it was cloned.
            get { return InheritedDetails; }
        }
    }
}
