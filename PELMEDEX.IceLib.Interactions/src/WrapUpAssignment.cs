using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Globalization;

using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Contains details about a wrap-up assignment.
    /// </summary>
    public sealed class WrapUpAssignment : ICompoundAttributeValue
    {
        /// <summary>
        /// All state lives in this key/value map, so the map is exactly what is formatted and
        /// exposed through ICompoundAttributeValue; the properties below only read and write its
        /// entries.
        /// </summary>
        private readonly CompoundAttributeValue _Elements = new CompoundAttributeValue();
        /// <summary>
        /// The short keys are the names stored in the formatted value, so renaming one breaks
        /// reading values written earlier.
        /// </summary>
        private const string _InteractionIdKey = "IID" ;
        private const string _SourceInteractionIdKey = "SIID" ;
        private const string _SegmentIdKey = "SID" ;
        private const string _UserIdKey = "UID" ;
        private const string _WrapUpCodeKey = "WCO" ;
        private const string _TimeStampKey = "TMS" ;

        // the format used to store the wrap up date/time.
        private const string _TimeStampFormat = @"yyyyMMddHHmmss\Z";

        /// <summary>
        /// Leaves the map empty, so every getter returns its fallback (null ids, segment 0, empty
        /// strings, default DateTime) until the internal setters fill it.
        /// </summary>
        internal WrapUpAssignment()
        {
        }

        /// <summary>
        /// Constructs a new wrap-up assignment instance.
        /// </summary>
        /// <param name="interactionId">The active interaction id.</param>
        /// <param name="sourceInteractionId">The source interaction id.</param>
        /// <param name="segmentId">The current segment id.</param>
        /// <param name="wrapUpCode">The wrap-up code.</param>
        /// <param name="timeStamp">The wrap-up assignment date/time.</param>

        public WrapUpAssignment(InteractionId interactionId, InteractionId sourceInteractionId, int segmentId, string wrapUpCode, DateTime timeStamp)
        {
            Guard.ArgumentNotNull(interactionId, "interactionId");
            Guard.ArgumentNotNull(sourceInteractionId, "sourceInteractionId");
            Guard.ArgumentNotNullOrEmptyString(wrapUpCode, "wrapUpCode");

            // Each setter writes a map entry, so after construction all six keys are present; User
            // is stored as an empty string rather than left out.
            InteractionId = interactionId;
            SegmentId = segmentId;
            User = string.Empty;
            WrapUpCode = wrapUpCode;
            Timestamp = timeStamp;
            SourceInteractionId = sourceInteractionId;
        }

        /// <summary>
        /// Gets the id of the interaction contextual to the wrap-up assignment.
        /// </summary>
        public InteractionId InteractionId
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_InteractionIdKey, out value))
                {
                    return new InteractionId(value);
                }

                return null;
            }

            // Hide this property.  Only internal use.
            internal set
            {
                // A null value throws here, because ToString is called on it; the public
                // constructor guards both ids before reaching this setter.
                _Elements._AttributeValueElements[_InteractionIdKey] = value.ToString();
            }
        }
        /// <summary>
        /// Gets the id of the root interaction for the interaction that this wrap-up assignment is contextual to.
        /// </summary>
        public InteractionId SourceInteractionId
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_SourceInteractionIdKey, out value))
                {
                    return new InteractionId(value);
                }

                return null;
            }

            // Hide this property.  Only internal use.
            internal set
            {
                _Elements._AttributeValueElements[_SourceInteractionIdKey] = value.ToString();
            }
        }

        /// <summary>
        /// Gets the interaction segment id.
        /// </summary>
        public int SegmentId
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_SegmentIdKey, out value))
                {
                    // Parsed with the current culture while the setter writes with the current
                    // culture; a stored value that is not an integer makes this getter throw.
                    return int.Parse(value);
                }

                // A missing entry reads as segment 0, which cannot be told apart from a real
                // segment 0.
                return 0;
            }

            // Hide this property.  Only internal use.
            internal set
            {
                _Elements._AttributeValueElements[_SegmentIdKey] = value.ToString();
            }
        }

        /// <summary>
        /// Gets the user id.
        /// </summary>
        public string User
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_UserIdKey, out value))
                {
                    return value;
                }

                return string.Empty;
            }

            // Hide this property.  Only internal use.
            internal set
            {
                _Elements._AttributeValueElements[_UserIdKey] = value;
            }

        }

        /// <summary>
        /// Gets the wrap-up code.
        /// </summary>
        public string WrapUpCode
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_WrapUpCodeKey, out value))
                {
                    return value;
                }

                return string.Empty;
            }

            // Hide this property.  Only internal use.
            internal set
            {
                _Elements._AttributeValueElements[_WrapUpCodeKey] = value;
            }

        }

        /// <summary>
        /// Gets the wrap-up assignment date/time.
        /// </summary>
        public DateTime Timestamp
        {
            get
            {
                string value;

                if (_Elements._AttributeValueElements.TryGetValue(_TimeStampKey, out value))
                {
                    // AssumeUniversal marks the trailing Z as UTC, but without AdjustToUniversal
                    // the result comes back in local time; a stored "20240102030405Z" reads as
                    // 03:04:05 UTC shown in the local zone.
                    return DateTime.ParseExact(value, _TimeStampFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                }

                // With no entry this returns DateTime.MinValue with Kind Unspecified.
                return new DateTime();
            }

            // Hide this property.  Only internal use.
            internal set
            {
                // Converted to UTC before formatting, so the literal Z suffix is accurate; an
                // Unspecified input is treated as local time. Sub-second precision is dropped by
                // the format.
                string timestampString = value.ToUniversalTime().ToString(_TimeStampFormat, CultureInfo.InvariantCulture);

                _Elements._AttributeValueElements[_TimeStampKey] = timestampString;
            }
        }

        #region ICompoundAttributeValue Members

        // Explicit implementation forwarding to the contained CompoundAttributeValue.

        string ICompoundAttributeValue.FormatAsAttributeValue()
        {
            // Formatting is delegated so the wrapper and the contained value always produce the
            // same text from the same map.
            return ((ICompoundAttributeValue)_Elements).FormatAsAttributeValue();
        }

        Dictionary<string,string> ICompoundAttributeValue.AttributeValueElements
        {
            get
            {
                // Returns the live map rather than a copy, so callers through the interface can
                // change this assignment's entries directly.
                return _Elements._AttributeValueElements;
            }
        }

        #endregion ICompoundAttributeValue Members
    }
}
