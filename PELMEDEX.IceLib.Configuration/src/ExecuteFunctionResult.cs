using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The result of executing a function.  The results are string values
    /// where each value is a collection of results.  Additionally
    /// each <see cref="ExecuteFunctionResult"/> can have attributes
    /// that correlate to the function.
    /// </summary>
    internal class ExecuteFunctionResult
    {

        #region Local data

        private ICollection<string> _Values;
        private IDictionary<string, string> _Attributes;

        #endregion

        #region Public properties

        public ICollection<string> Values
        {
            get
            {
                // Each read returns a read-only snapshot, so later additions to the backing list
                // do not show up in it.
                var copyOfValues = new Collection<string>();
                foreach (var value in _Values)
                {
                    copyOfValues.Add(value);
                }

                return new ReadOnlyCollection<string>(copyOfValues);
            }
            set { _Values = value; }
        }

        public IDictionary<string, string> Attributes
        {
            get
            {
                // Wraps the live attributes, so AddAttribute changes are visible through views
                // obtained earlier.
                return new PELMEDEX.IceLib.Internal.ReadOnlyDictionary<string, string>(_Attributes);
            }
            set
            {
                _Attributes = value;
            }
        }

        #endregion

        #region Internal methods

        internal void AddAttribute(KeyValuePair<string, string> attribute)
        {
            Guard.ArgumentNotNull(attribute, "attribute");
            // An empty key is refused; a null value is allowed.
            Guard.ArgumentNotNullOrEmptyString(attribute.Key, "attribute");

            // Needs Attributes to have been set first; an existing key is overwritten.
            _Attributes[attribute.Key] = attribute.Value;
        }

        #endregion
    }
}
