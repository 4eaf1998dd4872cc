using System;
using System.ComponentModel;

namespace PELMEDEX
{
    /// <summary>
    /// Used as a mechanism to mark support for fluent style interfaces.
    /// </summary>
    public interface IFluentInterface
    {
        /// <summary>
        /// EditorBrowsable Never hides GetType from member lists when chaining fluent calls.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();
    }
}
