using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Statistics
{
#pragma warning disable 1591
    /// <summary>
    /// An associated parameter set definition that also carries a suppression flag, which takes
    /// part in equality.
    /// </summary>
    public class RequiredParametersDefinition : AssociatedParameterSetDefinition
#pragma warning restore 1591
    {
        private readonly bool _ShouldBeSuppressed;

        internal RequiredParametersDefinition(IEnumerable<ParameterTypeId> orderedTypes, bool shouldBeSuppressed)
            : base(orderedTypes)
        {
            // This check runs after the base constructor has already used orderedTypes.
            Guard.ArgumentNotNull(orderedTypes, "orderedTypes");

            _ShouldBeSuppressed = shouldBeSuppressed;
        }

#pragma warning disable 1591
        public bool ShouldBeSuppressed
        {
            get { return _ShouldBeSuppressed; }
        }
#pragma warning restore 1591

#pragma warning disable 1591
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact base-type object is compared by the base rules only, ignoring the flag.
            // This lets a plain definition equal this one when their types match.
            if (Type.ReferenceEquals(obj.GetType(), typeof(AssociatedParameterSetDefinition)))
                return base.Equals(obj);

            var other = obj as RequiredParametersDefinition;
            if (other == null)
                return false;

            // Two required-parameter definitions are equal only when both their flags and their
            // base contents agree.
            return _ShouldBeSuppressed == other._ShouldBeSuppressed
                && base.Equals(obj);
        }
#pragma warning restore 1591

#pragma warning disable 1591
        public override int GetHashCode()
        {
            // The flag is left out so that objects equal under the base-type branch share a hash.
            return base.GetHashCode();
        }
#pragma warning restore 1591
    }
}
