/*
 * Reads and writes one keyword set relationship per value element. The text is split at the pipe.
 * The first field becomes the keyword set reference through ConfigurationIdPropertyConverter, and
 * the second is parsed as the channel. Writing joins the reference id and the channel's enum name
 * with the same pipe, so a written value reads back to the same pair.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts the keyword sets an object listens with, one value element each written
    /// "keywordSetId|channel" with the channel as its name (Customer, Agent, Both); the
    /// display_name attribute gives the keyword set's display name.
    /// </summary>
    internal class AnalyzerKeywordSetChannelRelationshipCollectionPropertyConverter :
        CollectionPropertyConverter<AnalyzerKeywordSetChannelRelationship>
    {
        private const string _DelimiterWireValue = "|";

        /// <summary>
        /// Returns false, with a null item, only when fewer than two fields come back. Fields after
        /// the second are ignored.
        /// </summary>
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out AnalyzerKeywordSetChannelRelationship item)
        {
            item = null;
            string[] parts = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, _DelimiterWireValue);
            if (parts.Length < 2)
            {
                TraceTopics.Configuration.warning("A keyword set relationship must have two values, the keyword set id and the channel. Count='{}'", parts.Length);
                return false;
            }

            AnalyzerKeywordSetChannelType channel;
            // Case is ignored, so "agent" reads as Agent. An unrecognised name still yields an
            // item with channel None rather than dropping the value.
            if (!Enum.TryParse(parts[1].Trim(), true, out channel))
            {
                TraceTopics.Configuration.warning("Read unknown channel for keyword set relationship. Using None. Value:{}", parts[1]);
                channel = AnalyzerKeywordSetChannelType.None;
            }

            ConfigurationId keywordSetId;
            // The display_name attribute on this same value node supplies the reference's display
            // name. An empty id field gives ConfigurationId.None.
            ConfigurationIdPropertyConverter.WireProtocolToItemImpl(parts[0].Trim(), valueNodeForAttributes, out keywordSetId);
            item = new AnalyzerKeywordSetChannelRelationship(channel, keywordSetId);
            return true;
        }

        protected override string ItemToWireProtocol(AnalyzerKeywordSetChannelRelationship item)
        {
            return ConfigurationIdPropertyConverter.ItemToWireProtocolImpl(item.KeywordSetId) + _DelimiterWireValue + item.Channel;
        }
    }
}
