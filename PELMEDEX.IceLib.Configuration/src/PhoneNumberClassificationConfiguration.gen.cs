using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    public partial class PhoneNumberClassificationConfiguration
    {
        /// <summary>
        /// Properties that are on this object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The implicit values are DisplayName 0 and Id 1, so member order fixes the numbers.
            /// </summary>
            DisplayName,
            Id,
        }
    }
}
