using System;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Specifies a set of attributes for a statistic for which the result should be filtered.
    /// </summary>
    public class ParameterQuery
    {
        /// <summary>
        /// Constructor for ParameterQuery.
        /// </summary>
        /// <param name="parameterType">Specifies the <see cref="ParameterType"/> of this <see cref="ParameterQuery"/>.</param>
        public ParameterQuery(ParameterTypeId parameterType)
        {
            // No null check is made, so the type may be null if ParameterTypeId is a reference
            // type.
            _ParameterType = parameterType;
        }

        /// <summary>
        /// Gets or sets the <see cref="ParameterTypeId"/> of this <see cref="ParameterQuery"/>.
        /// </summary>
        public ParameterTypeId ParameterType
        {
            get { return _ParameterType; }
        }

        /// <summary>
        /// Display for debugging.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Format("ParameterQuery: Parameter Type={0}", ParameterType);
        }

        readonly ParameterTypeId _ParameterType;
    }
}
