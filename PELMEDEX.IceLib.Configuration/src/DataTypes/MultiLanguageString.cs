using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Represents the multi-language string complex configuration data type.
    /// </summary>
    /// <seealso cref="ComplexConfigurationDataType"/>
    public class MultiLanguageString : ComplexConfigurationDataType, IDeepCloneable, IEditable, IEditableViaProxy,
        IValueDefinedProvider
    {
        private string _DefaultValue;
        private readonly PropertyValueCollection<KeyValuePair<string, string>> _ContainedCollection;
        private IValueDefinedListener _ValueDefinedListener;
        private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();

        /// <summary>
        /// Gets or sets the default value. The default value unless overridden per language is the value
        /// that is used as the value, for the language matching the culture the server is currently
        /// running at.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                // Never returns null; null and "" are therefore treated the same by Equals and
                // GetHashCode.
                return _DefaultValue ?? string.Empty;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                // The listener is notified before the new value is stored, so it cannot read the
                // new value during the callback.
                SignalValueChanged();
                _DefaultValue = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal MultiLanguageString()
        {
            // Marks this value as a collection type for the base class.
            ValueIsCollectionType = true;
            _ContainedCollection = new PropertyValueCollection<KeyValuePair<string, string>>();
        }

        internal MultiLanguageString(string defaultValue, IEnumerable<KeyValuePair<string, string>> items)
        {
            ValueIsCollectionType = true;
            _DefaultValue = defaultValue;
            _ContainedCollection = new PropertyValueCollection<KeyValuePair<string, string>>();
            foreach (var item in items)
            {
                // Initial items are added untracked, so they are not recorded as changes.
                _ContainedCollection.AddUntracked(item);
            }
            SignalValueChanged();
        }

        /// <summary>
        /// The collection of items, keyed by language id.
        /// </summary>
        /// <example>
        /// en-US.
        /// </example>
        public IDictionary<string, string> Items
        {
            get
            {
                // A later duplicate key overwrites an earlier one in this snapshot instead of
                // throwing.
                var newContainedCollection = new Dictionary<string, string>(_ContainedCollection.Count);
                foreach (var kvp in _ContainedCollection)
                {
                    newContainedCollection[kvp.Key] = kvp.Value;
                }
                return new ReadOnlyDictionary<string, string> (newContainedCollection);
            }
        }
        
        /// <summary>
        /// Items removed through the tracked Remove, taken from the collection's RemovedItems.
        /// </summary>
        internal IDictionary<string, string> RemovedItems
        {
            get
            {
                var newRemovedItems = new Dictionary<string, string>(_ContainedCollection.RemovedItems.Count);
                foreach (var kvp in _ContainedCollection.RemovedItems)
                {
                    newRemovedItems[kvp.Key] = kvp.Value;
                }
                return new ReadOnlyDictionary<string, string>(newRemovedItems);
            }
        }

        private MultiLanguageString(MultiLanguageString copy)
        {
            // Copies DefaultValue through the property, so a null default becomes "" in the clone.
            _DefaultValue = copy.DefaultValue;
            var cloneable = copy._ContainedCollection as IDeepCloneable;
            if (cloneable != null)
            {
                _ContainedCollection = (PropertyValueCollection<KeyValuePair<string, string>>) cloneable.Clone();
            }
            else
            {
                // If cloning is not available, _ContainedCollection is still null here, so
                // AddUntracked would throw.
                foreach (var kvp in copy._ContainedCollection)
                {
                    _ContainedCollection.AddUntracked(kvp);
                }
            }
            SignalValueChanged();
        }

        /// <summary>
        /// Sets the value for the specified language, replacing any value
        /// already in the Items collection for that language.
        /// </summary>
        /// <param name="language">The language-id to which to map (Example: en-US).</param>
        /// <param name="value">The multi-language value of the string.</param>
        public void AddMultiLanguageValue(string language, string value)
        {
            Guard.ArgumentNotNullOrEmptyString(language, "language");
            _EditableViaProxy.ThrowIfNotEditable();

            var kvp = new KeyValuePair<string, string>(language, value);
            // Ordinal, case-sensitive match: "en-US" and "en-us" are different languages.
            for (var i = 0; i < _ContainedCollection.Count; ++i)
            {
                if (string.Compare(_ContainedCollection[i].Key, language, StringComparison.Ordinal) == 0)
                {
                    // The old entry is removed untracked and the new one added tracked, so a
                    // replacement is recorded as an addition, not a removal.
                    _ContainedCollection.RemoveUntracked(i);
                    break;
                }
            }
            _ContainedCollection.Add(kvp);
            SignalValueChanged();
        }

        /// <summary>
        /// Removes the specified language from the Items collection.
        /// </summary>
        /// <param name="language">The language-id to which to map (Example: en-US).</param>
        public void RemoveMultiLanguageValue(string language)
        {
            Guard.ArgumentNotNullOrEmptyString(language, "language");
            _EditableViaProxy.ThrowIfNotEditable();

            for (var i = 0; i < _ContainedCollection.Count; ++i)
            {
                var kvp = _ContainedCollection[i];
                if (string.Compare(kvp.Key, language, StringComparison.Ordinal) == 0)
                {
                    // Tracked removal, so the item appears in RemovedItems; only the first match
                    // is removed.
                    _ContainedCollection.Remove(kvp);
                    SignalValueChanged();
                    // A language that is not present does nothing and sends no change signal.
                    return;
                }
            }
        }

        /// <summary>
        /// Checks if two MultiLanguageStrings are equal.
        /// </summary>
        /// <param name="obj">Object to compare with this MultiLanguageString.</param>
        /// <returns>True if equals, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var castObj = obj as MultiLanguageString;
            if (castObj == null)
            {
                return false;
            }

            // Culture-sensitive string Equals is ordinal here; DefaultValue is never null, so this
            // cannot throw.
            if (!DefaultValue.Equals(castObj.DefaultValue))
            {
                return false;
            }
            // Item equality depends on PropertyValueCollection's own Equals, including whether
            // order matters.
            return _ContainedCollection.Equals(castObj._ContainedCollection);
        }

        /// <summary>
        /// GetsHashCode for this MultiLanguageString.
        /// </summary>
        /// <returns>The hash code value.</returns>
        public override int GetHashCode()
        {
            return DefaultValue.GetHashCode() ^ _ContainedCollection.GetHashCode();
        }

        object IDeepCloneable.Clone()
        {
            return new MultiLanguageString(this);
        }

        /// <summary>
        /// ToString for debugging purposes.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "DefaultValue={0}; Items=[{1}]", DefaultValue, StreamHelpers.TraceDictionary(string.Empty, string.Empty,
                    Items, string.Empty));
        }

        #region Implementation of IEditable

        /// <summary>
        /// Returns a boolean indicating whether or not this object is editable
        /// </summary>
        public bool IsEditable
        {
            get { return _EditableViaProxy.IsEditable; }
        }

        #endregion

        #region Implementation of IEditableViaProxy

        IEditable IEditableViaProxy.EditableProxy
        {
            get { return _EditableViaProxy.EditableProxy; }
            set { _EditableViaProxy.EditableProxy = value; }
        }

        #endregion

        #region Implementation of IValueDefinedProvider

        void IValueDefinedProvider.Register(IValueDefinedListener listener)
        {
            // Only one listener is kept; registering again replaces the previous one.
            _ValueDefinedListener = listener;
        }

        #endregion

        private void SignalValueChanged()
        {
            if (_ValueDefinedListener != null)
            {
                _ValueDefinedListener.ValueChanged();
            }
        }
    }
}
