using System;
using System.Xml.XPath;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.MediaType" /> element of a collection.
    /// </summary>
    internal class MediaTypeCollectionPropertyConverter : CollectionPropertyConverter<MediaType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.Call" />.
        /// </summary>
        private const string CallWireValue = "Call";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.Chat" />.
        /// </summary>
        private const string ChatWireValue = "Chat";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.Email" />.
        /// </summary>
        private const string EmailWireValue = "EMail";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.Generic" />.
        /// </summary>
        private const string GenericWireValue = "Generic";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.Callback" />.
        /// </summary>
        private const string CallbackWireValue = "IWebCallback";
        
        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.WorkItem" />.
        /// </summary>
        private const string WorkItemWireValue = "WorkItem";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.SocialConversation" />.
        /// </summary>
        private const string SocialConversationWireValue = "SocialConversation";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaType.SocialDirectMessage" />.
        /// </summary>
        private const string SocialDirectMessageWireValue = "SocialDirectMessage";

        /// <summary>
        /// Converts the wire protocol value to an item of type <c>TItem</c>.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert. For simple types just the value is given
        /// 	 for complex or objects the view navigator is given.</param>
        /// <param name="valueNodeForAttributes">If complex attributes may need to be parsed out of the current element then the
        /// 	 current node is given through this parameter. The current node of the XmlReader for complex types will be <c>Element</c>.
        /// 	 The element name will be converted to <paramref name="wireProtocolValue" />.</param>
        /// <param name="item">The converted item if <code>true</code> is returned.</param>
        /// <returns><code>true</code> if conversion result is an item; <code>false</code> if the conversion result should be skipped.</returns>
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out MediaType item)
        {
            // When this returns false the base class skips the element, so unknown media types are
            // dropped from the collection rather than kept as Invalid.
            return WireToMediaType(wireProtocolValue, out item);
        }

        /// <summary>
        /// Converts from the enum value to the wire protocol value.
        /// </summary>
        /// <param name="item">The enum value to convert from.</param>
        /// <returns>A string representing the wire value of the enum.</returns>
        protected override string ItemToWireProtocol(MediaType item)
        {
            // Out-of-range items become empty text on the wire.
            return MediaTypeToWire(item);
        }
        
        /// <summary>
        /// Translates an Interaction Center wire protocol value to the
        /// appropriate instance of the <see cref="MediaType"/> enumeration.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value.</param>
        /// <param name="enumValue">The translated <see cref="MediaType"/> enumeration value.</param>
        /// <returns>A value indicating whether all conversion passed.</returns>
        internal bool WireToMediaType(string wireProtocolValue, out MediaType enumValue)
        {
            // Starts as true and is cleared only in the unknown branch, so the return value tells
            // the caller whether the element should be kept.
            bool conversionPassed = true;
            if (String.Compare(wireProtocolValue, CallWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.Call;
            }
            else if (String.Compare(wireProtocolValue, ChatWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.Chat;
            }
            else if (String.Compare(wireProtocolValue, EmailWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.Email;
            }
            else if (String.Compare(wireProtocolValue, GenericWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.Generic;
            }
            else if (String.Compare(wireProtocolValue, CallbackWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.Callback;
            }
            else if (String.Compare(wireProtocolValue, WorkItemWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.WorkItem;
            }
            else if (String.Compare(wireProtocolValue, SocialConversationWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.SocialConversation;
            }
            else if (String.Compare(wireProtocolValue, SocialDirectMessageWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaType.SocialDirectMessage;
            }
            else
            {
                // Invalid is assigned only so the out parameter is set; callers must check the
                // return value before using it.
                TraceTopics.Configuration.warning("Read unknown value for MediaType. Using MediaType.Invalid. Value:{}",
                                                  wireProtocolValue);
                enumValue = MediaType.Invalid;
                conversionPassed = false;
            }

            return conversionPassed;
        }

        /// <summary>
        /// Translates an instance of the <see cref="MediaType"/> enumeration to the
        /// appropriate Interaction Center wire protocol value.
        /// </summary>
        /// <param name="enumValue">The <see cref="MediaType"/> enumeration value to translate.</param>
        /// <returns>The Interaction Center wire protocol name.</returns>
        internal string MediaTypeToWire(MediaType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case MediaType.Call:
                    wireProtocolValue = CallWireValue;
                    break;
                case MediaType.Chat:
                    wireProtocolValue = ChatWireValue;
                    break;
                case MediaType.Email:
                    wireProtocolValue = EmailWireValue;
                    break;
                case MediaType.Generic:
                    wireProtocolValue = GenericWireValue;
                    break;
                case MediaType.Callback:
                    wireProtocolValue = CallbackWireValue;
                    break;
                case MediaType.WorkItem:
                    wireProtocolValue = WorkItemWireValue;
                    break;
                case MediaType.SocialConversation:
                    wireProtocolValue = SocialConversationWireValue;
                    break;
                case MediaType.SocialDirectMessage:
                    wireProtocolValue = SocialDirectMessageWireValue;
                    break;
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for MediaType. Using '{}'. Value:{}",
                                                       DefaultWireValue, enumValue);
                    // No case maps Invalid, so it is written as empty text through this branch.
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
