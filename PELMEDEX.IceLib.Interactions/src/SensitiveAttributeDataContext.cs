/*
 * Decides whether an interaction attribute value is shown or replaced by
 * SensitiveDataContext.SuppressedValueIndicator. It keeps a set of AttributeKey objects built from
 * the context's sensitive key names. The set is rebuilt once in the constructor and again each
 * time the context raises SensitiveInteractionAttributeKeysChanged. A value is suppressed only
 * when the context says tracing should be suppressed and the attribute's key is in the set; any
 * other attribute value is returned unchanged.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Contains information relevant to the scope of sensitive data restrictions.
    /// </summary>
    public class SensitiveAttributeDataContext
    {
        private readonly object _LockObject = new object();
        private SensitiveDataContext _SensitiveDataContext;
        /// <summary>
        /// Replaced with a whole new set on each change and never modified in place, so lookups
        /// made without the lock see either the old set or the new one.
        /// </summary>
        private HashSet<AttributeKey> _SensitiveInteractionAttributeKeysHashSet = new HashSet<AttributeKey>();

        internal SensitiveAttributeDataContext(SensitiveDataContext sensitiveDataContext)
        {
            _SensitiveDataContext = sensitiveDataContext;
            // Subscribing before the first build means a key change made after construction is not
            // lost.
            _SensitiveDataContext.SensitiveInteractionAttributeKeysChanged += HandleSensitiveInteractionAttributeKeysChanged;

            UpdateAttributeKeys();
        }

        /// <summary>
        /// Collection of interaction attribute values that are considered sensitive.
        /// </summary>
        public ReadOnlyCollection<string> SensitiveInteractionAttributeKeys
        {
            get
            {
                lock (_LockObject)
                {
                    // Returns the context's own name list, not this class's key set.
                    return _SensitiveDataContext.SensitiveInteractionAttributeKeys;
                }
            }
        }

        /// <summary>
        /// Converts to sensitive data value or suppressed indicator based upon context.
        /// </summary>
        /// <param name="attributeName">Name of the interaction attribute.</param>
        /// <param name="attributeValue">Value of the interaction attribute.</param>
        /// <returns>Associated data value or suppressed indicator based upon context.</returns>
        public string ToSensitiveInteractionAttributeValue(string attributeName, string attributeValue)
        {
            // Both conditions are needed: with suppression off, even a sensitive attribute's value
            // is returned unchanged.
            if (_SensitiveDataContext.ShouldSuppressSensitiveDataTracing
                && _SensitiveInteractionAttributeKeysHashSet.Contains(AttributeKey.GetKey(attributeName)))
            {
                return SensitiveDataContext.SuppressedValueIndicator;
            }
            return attributeValue;
        }

        /// <summary>
        /// Same check as the string overload, but it takes an existing AttributeKey instead of
        /// looking up a name.
        /// </summary>
        internal string ToSensitiveInteractionAttributeValue(AttributeKey attributeKey, string attributeValue)
        {
            if (_SensitiveDataContext.ShouldSuppressSensitiveDataTracing
                && _SensitiveInteractionAttributeKeysHashSet.Contains(attributeKey))
            {
                return SensitiveDataContext.SuppressedValueIndicator;
            }
            return attributeValue;
        }

        /// <summary>
        /// Raised when the sensitive data context changes.
        /// </summary>
        public event EventHandler<EventArgs> SensitiveDataContextChanged;

        private void HandleSensitiveInteractionAttributeKeysChanged(object sender, EventArgs e)
        {
            UpdateAttributeKeys();
        }

        private void UpdateAttributeKeys()
        {
            bool raiseChangedEvent = false;
            lock (_LockObject)
            {
                HashSet<AttributeKey> newKeyHashSet = new HashSet<AttributeKey>();
                // Name strings are turned into AttributeKey objects so that lookups compare keys
                // rather than raw text.
                foreach (string key in _SensitiveDataContext.SensitiveInteractionAttributeKeys)
                {
                    newKeyHashSet.Add(AttributeKey.GetKey(key));
                }

                // Compares in enumeration order. With no keys before and none after, the sets
                // match, so nothing is replaced and no event is raised.
                if (!_SensitiveInteractionAttributeKeysHashSet.SequenceEqual(newKeyHashSet))
                {
                    _SensitiveInteractionAttributeKeysHashSet = newKeyHashSet;
                    raiseChangedEvent = true;
                }
            }

            // Raised after the lock is released, so handlers run without holding it and can read
            // SensitiveInteractionAttributeKeys.
            if (raiseChangedEvent)
            {
                EventHelper.SafeRaise(SensitiveDataContextChanged, this, new EventArgs(), TraceTopics.Session);
            }
        }
    }
}
