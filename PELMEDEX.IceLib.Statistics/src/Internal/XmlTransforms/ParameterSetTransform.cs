using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    ///<summary>
    /// Contains property information.
    ///</summary>
    public class ParameterSetTransform
    {
        /// <summary>
        /// Modifier value that marks a parameter set as one that should be suppressed.
        /// </summary>
        const int _XmlShouldBeSuppressedModifier = 0x0001;

        /// <summary>
        /// The parameter type is the Id of a <see cref="ParameterTypeDefinitionTransform"/>.
        /// </summary>
        [XmlElement("ParameterType", typeof(string))]
        public string[] ParameterTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Modifier values. If there are no modifiers, the array won't exist.
        /// </summary>
        [XmlArray("Mod")]
        [XmlArrayItem("modType", typeof(int))]
        public int[] Modifiers
        {
            get;
            set;
        }

        ///<summary>
        /// Return our modifier value(s) in type-safe terms.
        ///</summary>
        public ParameterSetModifiers ConvertModifiers()
        {
            // The flags start empty, so a missing Mod array yields None.
            var mods = ParameterSetModifiers.None;

            if (this.Modifiers != null)
            {
                foreach (var modifier in this.Modifiers)
                {
                    switch (modifier)
                    {
                    // Only the value 0x0001 is recognized. Any other value is traced and ignored,
                    // and does not fail the conversion.
                    case _XmlShouldBeSuppressedModifier:
                        mods |= ParameterSetModifiers.ShouldBeSuppressed;
                        break;
                    default:
                        PELMEDEX.IceLib.Internal.TraceTopics.Statistics.error("Invalid ParameterSetModifier '{}' found, skipping.", modifier);
                        break;
                    }
                }
            }

            return mods;
        }
    }
}
