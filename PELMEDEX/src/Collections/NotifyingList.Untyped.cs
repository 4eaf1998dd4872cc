using System;

namespace PELMEDEX.Collections
{
    /// <summary>
    /// A notifying <see cref="System.Collections.Generic.IList{T}"/>.
    /// </summary>
    [Serializable()]
    public class NotifyingList : NotifyingList<object>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="NotifyingList"/>.
        /// </summary>
        public NotifyingList() : base()
        {
        }
    }
}
