using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Class for declaring the configuration ID of a keyword set and the channel of analyzing it.
    /// </summary>
    public class AnalyzerKeywordSetChannelRelationship : IEditable, IEditableViaProxy, IDeepCloneable
    {
        #region Private Fields
        /// <summary>
        /// Channel and keyword set id can be changed only while the edit proxy allows it.
        /// </summary>
        private AnalyzerKeywordSetChannelType _Channel;
        private readonly EditableViaProxy _EditableViaProxy = new EditableViaProxy();
        private ConfigurationId _KeywordSetId;
        #endregion
        #region Constructors

        /// <summary>
        /// Creates a new relationship between an analysis channel and a keyword set
        /// </summary>
        /// <param name="channel">
        /// The channel through which the keywords in the keyword set will be analyzed
        /// </param>
        /// <param name="cid">
        /// The configuration ID of the keyword set to be analyzed
        /// </param>
        public AnalyzerKeywordSetChannelRelationship(AnalyzerKeywordSetChannelType channel, ConfigurationId cid)
        {
            Guard.ArgumentIsValidEnumValue<AnalyzerKeywordSetChannelType>(channel, "channel");
            Guard.ArgumentNotNull(cid, "cid");
            _Channel = channel;
            _KeywordSetId = cid;
        }

        private AnalyzerKeywordSetChannelRelationship(AnalyzerKeywordSetChannelRelationship copy)
        {
            _Channel = copy._Channel;
            // The clone gets a new ConfigurationId, so changing the clone's id does not affect the
            // original.
            _KeywordSetId = new ConfigurationId(copy.KeywordSetId.Id, copy.KeywordSetId.DisplayName);
        }
        #endregion
        #region Public Methods

        public AnalyzerKeywordSetChannelType Channel
        {
            get
            {
                return _Channel;
            }
            set
            {
                // Throws when the owning proxy is not editable, so the value only changes during
                // an edit.
                _EditableViaProxy.ThrowIfNotEditable();
                _Channel = value;
            }
        }

        public ConfigurationId KeywordSetId
        {
            get
            {
                return _KeywordSetId;
            }
            set
            {
                _EditableViaProxy.ThrowIfNotEditable();
                _KeywordSetId = value;
            }
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Used to equate other AnalyzerKeywordSetChannelRelationship objects for equivalence
        /// </summary>
        /// <param name="obj">
        /// The object to equate to this one
        /// </param>
        /// <returns>
        /// True if obj is deemed equal to this object and False otherwise
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var castObj = obj as AnalyzerKeywordSetChannelRelationship;
            if (castObj == null)
            {
                return false;
            }
            // Display names are compared ordinally here, while GetHashCode uses the
            // ConfigurationId's own hash; equal objects hash alike only if that hash agrees with
            // this comparison.
            return _Channel.Equals(castObj._Channel) &&
                _KeywordSetId.Id.Equals(castObj._KeywordSetId.Id) &&
                _KeywordSetId.DisplayName.Equals(castObj._KeywordSetId.DisplayName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns the hash for an AnalyzerRelationship object
        /// </summary>
        /// <returns>
        /// The hash for an AnalyzerKeywordSetChannelRelationship object
        /// </returns>
        public override int GetHashCode()
        {
            // XOR of the two hashes; the object is mutable, so changing either property while it
            // is a key in a hash set or dictionary loses it.
            return _Channel.GetHashCode() ^
                _KeywordSetId.GetHashCode();
        }

        #endregion

        #region Implementation of IDeepCloneable

        /// <summary>
        /// Only reachable through the IDeepCloneable interface; the clone gets its own edit proxy,
        /// not the source's.
        /// </summary>
        object IDeepCloneable.Clone()
        {
            return new AnalyzerKeywordSetChannelRelationship(this);
        }

        #endregion

        #region Implementation of IEditable

        /// <summary>
        /// Returns a boolean indicating whether or not this object is editable
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _EditableViaProxy.IsEditable;
            }
        }

        #endregion

        #region Implementation of IEditableViaProxy

        IEditable IEditableViaProxy.EditableProxy
        {
            get
            {
                return _EditableViaProxy.EditableProxy;
            }
            set
            {
                _EditableViaProxy.EditableProxy = value;
            }
        }

        #endregion

        /// <summary>
        /// Formats this instance to a string of the form:
        /// [Channel='Chat', Keyword Set='news']
        /// </summary>
        /// <returns>
        /// A formatted representation of this instance
        /// </returns>
        public override string ToString()
        {
            // The id is formatted through ConfigurationId's own ToString.
            return "[Channel='" + _Channel + "', Keyword Set='" + _KeywordSetId + "']";
        }
    }
}
