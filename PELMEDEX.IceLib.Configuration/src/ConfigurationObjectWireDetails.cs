/*
 * Holds wire details for one configuration object type: its admin object type, its type name and
 * its XPath. The registry keeps one per object type and can look it up by object type or by the
 * first match on admin object type.
 */
#region Using Directives


using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;

#endregion

namespace PELMEDEX.IceLib.Configuration
{
    internal class ConfigurationObjectWireDetails
    {
        public InternalAdminObjectType AdminObjectType { get; private set; }

        public string ObjectTypeForWire { get; private set; }

        public string ObjectTypeXPathForWire { get; private set; }

        /// <summary>
        /// The setters are private, so the values are fixed once built.
        /// </summary>
        public ConfigurationObjectWireDetails(
            InternalAdminObjectType adminObjectType, string objectTypeForWire, string objectTypeXPathForWire)
        {
            AdminObjectType = adminObjectType;
            ObjectTypeForWire = objectTypeForWire;
            ObjectTypeXPathForWire = objectTypeXPathForWire;
        }
    }
}
