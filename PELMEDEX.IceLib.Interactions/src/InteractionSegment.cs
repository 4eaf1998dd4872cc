/*
 * Stores an interaction segment's five values as strings in one CompoundAttributeValue dictionary,
 * each under a short key. Each property getter parses its value back and falls back to null, 0 or
 * false when the key is missing or the text does not parse. Setters are internal and overwrite the
 * entry. The parameterless constructor leaves the dictionary empty, so every getter returns its
 * default until values are set. The ICompoundAttributeValue members expose and format that same
 * dictionary.
 */
using PELMEDEX.IceLib.Interactions.Internal;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// A segment of interaction between multiple endpoints.
    /// </summary>
    public sealed class InteractionSegment : ICompoundAttributeValue
    {
        /// <summary>
        /// Backing store for every property; AttributeValueElements hands out this same dictionary,
        /// so changes made through it are seen by the properties and the other way round.
        /// </summary>
        internal readonly CompoundAttributeValue _Elements = new CompoundAttributeValue();

        #region Attribute Keys
        /// <summary>
        /// Dictionary keys for each value; a getter and its setter must use the same constant or
        /// the value is never read back.
        /// </summary>
        private const string _InteractionIdKey = "IID";
        private const string _SegmentIdKey = "SID";
        private const string _WrapUpRequiredKey = "WUR";
        private const string _UserIdKey = "UID";
        private const string _QueueIdKey = "DQU";
        #endregion

        internal InteractionSegment()
        {
        }

        /// <summary>
        /// Constructor for an InteractionSegment.
        /// </summary>
        /// <param name="interactionId">InteractionId.</param>
        /// <param name="segmentId">Segment ID</param>
        /// <param name="wrapUpRequired">Whether or not wrap up is required</param>
        /// <param name="userId">The user interacted with</param>
        /// <param name="queueId">The queue interacted with</param>
        internal InteractionSegment(InteractionId interactionId, int segmentId, bool wrapUpRequired, string userId, string queueId)
        {
            // Only this constructor rejects a null interactionId and a null or empty userId or
            // queueId; the internal setters do not check.
            Guard.ArgumentNotNull(interactionId, "interactionId");
            Guard.ArgumentNotNullOrEmptyString(userId, "userId");
            Guard.ArgumentNotNullOrEmptyString(queueId, "queueId");
            InteractionId = interactionId;
            SegmentId = segmentId;
            WrapUpRequired = wrapUpRequired;
            UserId = userId;
            QueueId = queueId;
        }

        /// <summary>
        /// InteractionId 
        /// </summary>
        public InteractionId InteractionId
        {
            get
            {
                string value;
                if (_Elements._AttributeValueElements.TryGetValue(_InteractionIdKey, out value))
                {
                    // Each read builds a new InteractionId from the stored text.
                    return new InteractionId(value);
                }
                return null;
            }
            // Stored as the text from ToString, which the getter passes back to the InteractionId
            // constructor.
            internal set { _Elements._AttributeValueElements[_InteractionIdKey] = value.ToString(); }
        }

        /// <summary>
        /// SegmentId
        /// </summary>
        public int SegmentId
        {
            get
            {
                string tempValue;
                int value;
                // For example "12" gives 12, while a missing key or "abc" gives 0, the same as a
                // stored 0.
                if (_Elements._AttributeValueElements.TryGetValue(_SegmentIdKey, out tempValue)
                    && int.TryParse(tempValue, out value))
                {
                    return value;
                }
                return 0;
            }
            internal set { _Elements._AttributeValueElements[_SegmentIdKey] = value.ToString(); }
        }

        /// <summary>
        /// Wrap up required
        /// </summary>
        public bool WrapUpRequired
        {
            get
            {
                string tempValue;
                int value;
                // Only text that parses to 1 gives true; "0", "2", unparsable text or a missing
                // key give false.
                return _Elements._AttributeValueElements.TryGetValue(_WrapUpRequiredKey, out tempValue)
                    && int.TryParse(tempValue, out value)
                    && value == 1;
            }
            // Writes "1" or "0", the form the getter expects.
            internal set { _Elements._AttributeValueElements[_WrapUpRequiredKey] = value ? "1" : "0"; }
        }

        /// <summary>
        /// UserId.
        /// </summary>
        public string UserId
        {
            get
            {
                string value;
                if (_Elements._AttributeValueElements.TryGetValue(_UserIdKey, out value))
                {
                    return value;
                }
                return null;
            }
            // Stored without conversion, so a null value is kept and read back as null.
            internal set { _Elements._AttributeValueElements[_UserIdKey] = value; }
        }

        /// <summary>
        /// QueueId.
        /// </summary>
        public string QueueId
        {
            get
            {
                string value;
                if (_Elements._AttributeValueElements.TryGetValue(_QueueIdKey, out value))
                {
                    return value;
                }
                return null;
            }
            internal set { _Elements._AttributeValueElements[_QueueIdKey] = value; }
        }

        #region ICompoundAttributeValue Members

        /// <summary>
        /// Formatting is handed to _Elements, so the output reflects whatever the dictionary holds
        /// at that moment.
        /// </summary>
        string ICompoundAttributeValue.FormatAsAttributeValue()
        {
            return ((ICompoundAttributeValue)_Elements).FormatAsAttributeValue();
        }

        Dictionary<string, string> ICompoundAttributeValue.AttributeValueElements
        {
            get { return _Elements._AttributeValueElements; }
        }

        #endregion
    }
}
