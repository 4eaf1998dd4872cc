/*
 * Turns a validator element from the server into a Validator. ConvertValueFromWire reads the id
 * attribute and hands it, with the node, to the subclass's WireProtocolToItem, tracing the result.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal abstract class ValidatorConverter : IValidatorConverter
    {
        protected abstract Validator WireProtocolToItem(string validatorId, XPathNavigator validatorNode);

        public Validator ConvertValueFromWire(string validatorType, XPathNavigator validatorNode)
        {
            Validator value = null;

            // A null node yields null.
            if (validatorNode != null)
            {
                try
                {
                    using (TraceTopics.Configuration.scope(I3Trace.TraceLevel_Note, "Populating Validator from XML type='{}'", validatorType))
                    {
                        // A missing id attribute gives an empty string, which the Validator
                        // constructor accepts.
                        string id = validatorNode.GetAttribute("id", string.Empty);
                        value = WireProtocolToItem(id, validatorNode);
                        TraceTopics.Configuration.verbose("{} Validator. {}", validatorType, value);
                    }
                }
                catch (Exception e)
                {
                    // Any exception while building is logged with the node's XML, and the method
                    // returns null instead of throwing.
                    TraceTopics.Configuration.exception(e, @"Could not parse {} validator from server. Value: {}", validatorType, validatorNode.OuterXml);
                }
            }

            return value;
        }
    }
}
