using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides storage for a list of typed reference values.
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class InheritedValueDetails<TValue>
    {
        private readonly List<TypedReferenceValue<TValue>> _ReferenceList = new List<TypedReferenceValue<TValue>>();
        
        public ReadOnlyCollection<TypedReferenceValue<TValue>> ReferenceList
        {
            // Each call wraps the list again; callers cannot change the stored references.
            get { return _ReferenceList.AsReadOnly(); }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal InheritedValueDetails()
        {
        }

        /// <summary>
        /// Constructor that takes an initial set of <see cref="TypedReferenceValue{TValue}"/> objects.
        /// </summary>
        internal InheritedValueDetails(IEnumerable<TypedReferenceValue<TValue>> referencesList)
        {
            // A null input gives an empty list instead of throwing.
            if (referencesList != null)
            {
                _ReferenceList.AddRange(referencesList);
            }
        }
    }
}
