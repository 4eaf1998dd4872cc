/*
 * Extends the general property with two more values supplied by the server: the value inherited
 * from elsewhere and the effective value that results. GetValueFromWire reads the property's own
 * value through the base class first, then the effective_inheritance node, the effective_value
 * node and each inherited_values/values entry, in that order. Inherited values are given a
 * read-only proxy through EditableViaProxy. GetInheritedDetails builds an admin search for one
 * object, sends it to whichever configuration provider the manager has, and parses the result
 * through the registry's instance of this property. Equality also compares effective and inherited
 * values, and HasChanged relies on it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Inheritable configuration property.
    /// </summary>
    /// <typeparam name="TPropertyEnum">Property enum type.</typeparam>
    /// <typeparam name="TValue">Value type.</typeparam>
    /// <threadsafety static="true" instance="false" />
    public class InheritableConfigurationProperty<TPropertyEnum, TValue> :
        GeneralConfigurationProperty<TPropertyEnum, TValue>
        where TPropertyEnum : struct
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InheritableConfigurationProperty{TConfigurationObject, TValue}"/> class.
        /// </summary>
        internal InheritableConfigurationProperty(TPropertyEnum propertyEnum, string propertyId)
            : base(propertyEnum, propertyId)
        {
            // The inherited value starts from the converter default and gets its read-only proxy
            // before anything else can hold it; the effective value also starts from the converter
            // default.
            _InheritedValue = PropertyConverter.GetDefaultValue();
            EditableViaProxy.SetReadOnlyProxyOnObject(_InheritedValue);
            EffectiveValue = PropertyConverter.GetDefaultValue();

            // This class has its own private registration that reads the Value property, so it
            // runs here as well as in the base constructor.
            RegisterConfigurationPropertyProvider();
        }

        /// <summary>
        /// Registers the IConfigurationPropertyListener with the current instance of "Value" if it is of type IConfigurationPropertyListener
        /// </summary>
        private void RegisterConfigurationPropertyProvider()
        {
            IConfigurationPropertyListener listener = Value as IConfigurationPropertyListener;

            if (listener != null)
            {
                listener.RegisterProvider(this);
            }
        }

        /// <summary>
        /// Copy-constructor
        /// </summary>
        /// <param name="copy">The copy.</param>
        protected InheritableConfigurationProperty(InheritableConfigurationProperty<TPropertyEnum, TValue> copy)
            : base(copy)
        {
            // The inherited value, effective value and details are assigned directly, whereas the
            // base constructor deep-clones the own value when it can.
            _InheritedValue = copy._InheritedValue;
            EffectiveValue = copy.EffectiveValue;
            InheritedDetails = copy.InheritedDetails;

            RegisterConfigurationPropertyProvider();
        }

        internal InheritableConfigurationProperty(TPropertyEnum propertyEnum, string propertyId,
          IPropertyConverter<TValue> propertyConverter)
            : base(propertyEnum, propertyId, propertyConverter)
        {
            // Unlike the other constructor, this one leaves the inherited and effective values at
            // default(TValue) until they are read from the wire.
            RegisterConfigurationPropertyProvider();
        }

        /// <summary>
        /// Clone method
        /// </summary>
        internal override object CloneImpl()
        {
            // Cloning constructs this exact type, so a derived property keeps its own type only by
            // overriding CloneImpl, as the detailed variant does.
            return new InheritableConfigurationProperty<TPropertyEnum, TValue>(this);
        }

        #endregion

        #region Value / Effective Value / Inherited Value
        /// <summary>
        /// Gets the inherited value.
        /// </summary>
        /// <value>The inherited value.</value>
        public TValue InheritedValue
        {
            get
            {
                return _InheritedValue;
            }
            internal set
            {
                // Every assignment re-applies the read-only proxy, so values stored through this
                // setter cannot be edited through InheritedValue.
                _InheritedValue = value;
                EditableViaProxy.SetReadOnlyProxyOnObject(_InheritedValue);
            }
        }

        /// <summary>
        /// Gets the effective value.
        /// </summary>
        /// <value>The effective value.</value>
        public TValue EffectiveValue { get; internal set; }

        /// <summary>
        /// Determines whether this instance is value defined.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is value defined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValueDefined()
        {
            // Public wrapper around the base state check, so code outside the assembly can test
            // whether the own value is defined.
            return IsValueDefinedInternal();
        }

        public void ClearPropertyValue()
        {
            // Resets the own value to the converter default and marks it NotDefined; the inherited
            // and effective values are left as they were.
            ClearPropertyValueImpl();
        }
        #endregion

        #region GetValueFromWire

        internal override void GetValueFromWire(XPathNavigator propertyNode)
        {
            // Order matters: the base read sets Value first, and GetEffectiveValueFromWire falls
            // back to that Value when there is no effective_value node.
            base.GetValueFromWire(propertyNode);
            GetInheritedValueFromWire(propertyNode);
            GetEffectiveValueFromWire(propertyNode);
            GetInheritedDetailsFromWire(propertyNode);
        }

        private void GetInheritedValueFromWire(XPathNavigator propertyNode)
        {
            //checking if inherited_values/effective_inheritance is present
            XPathNavigator inheritedValueNode = propertyNode.SelectSingleNode("./inherited_values/effective_inheritance");

            TValue returnValue;

            if (PropertyConverter != null)
            {
                bool hasValue;

                // The hasValue flag is not checked here, so whatever the converter returns for
                // this node, present or not, becomes the inherited value.
                returnValue = PropertyConverter.ConvertValueFromWire(inheritedValueNode, out hasValue);
            }
            else
            {
                returnValue = default(TValue);
            }

            // Assigned through the property setter so that the read-only proxy is applied.
            InheritedValue = returnValue;
        }

        private void GetEffectiveValueFromWire(XPathNavigator propertyNode)
        {
            XPathNavigator effectiveValueNode = propertyNode.SelectSingleNode("./effective_value");

            bool hasValue = false;

            TValue returnValue = default(TValue);

            if (PropertyConverter != null)
            {
                returnValue = PropertyConverter.ConvertValueFromWire(effectiveValueNode, out hasValue);
            }

            EffectiveValue = returnValue;

            // Without an effective value from the server the own value stands in; for example, a
            // property sent with only actual_value gets that same value as its effective value.
            if (!hasValue)
                EffectiveValue = this.Value;
        }
        #endregion

        #region GetInheritedDetails

        /// <summary>
        /// Gets the inherited details.
        /// </summary>
        /// <param name="configurationId">The config id of the object being requested</param>
        public InheritedValueDetails<TValue> GetInheritedDetails<TConfigurationObject>(
            ConfigurationManager configurationManager, ConfigurationId configurationId)
            where TConfigurationObject : ListConfigurationObject
        {
            // Fetches inherited details for one object by asking the server again, instead of
            // reading them from this instance's last wire read.
            TraceTopics.Configuration.note("ObjectType={}; PropertyEnum={}; ConfigurationId={}",
                typeof(TConfigurationObject).Name, PropertyEnum, configurationId);

            // Wire details supply the admin object type used for the request and the XPath used to
            // find the object in the result.
            ConfigurationObjectWireDetails configurationWireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TConfigurationObject>();

            QuerySettings<TConfigurationObject, TPropertyEnum> querySettings = new QuerySettings<TConfigurationObject, TPropertyEnum>();

            TPropertyEnum idPropertyEnum, idPropertyBEnum;
            ConfigurationMetadataRegistry.GetIdForProperty<TPropertyEnum>(out idPropertyEnum, out idPropertyBEnum);
            // Filters on the registry's id property with an exact match on the requested id.
            querySettings.SetFilterDefinition(idPropertyEnum, configurationId.Id, FilterMatchType.Exact);

            // Admin rights, only this property, and the inherited-details flag together ask the
            // server for the values of this one property from each source.
            querySettings.SetRightsFilterToAdmin();
            querySettings.SetPropertiesToRetrieve(new[] { PropertyEnum });
            querySettings.SetInheritedDetailsFlag(true);

            string searchDefinitions = SearchDefinitionsToXmlString(configurationManager, configurationWireDetails, querySettings);

            // If the manager has neither provider, the empty string is passed on and empty details
            // are returned.
            var resultSetXml = string.Empty;

            // A session provider takes precedence over a parameterized one when both are present.
            if (configurationManager.SessionConfigurationProvider != null)
            {
                resultSetXml = configurationManager.SessionConfigurationProvider.GetObjects<TPropertyEnum>(configurationWireDetails.AdminObjectType, searchDefinitions);
            }
            else if (configurationManager.ParameterizedConfigurationProvider != null)
            {
                resultSetXml = configurationManager.ParameterizedConfigurationProvider.GetObjects<TPropertyEnum>(new GetObjectsConfigurationParameters(configurationManager, configurationWireDetails.AdminObjectType, searchDefinitions)).Result;
            }

            return GetInheritedDetailsImpl(configurationWireDetails, resultSetXml);
        }

        private void GetInheritedDetailsFromWire(XPathNavigator propertyNode)
        {
            // Each values element under inherited_values becomes one entry, with its class and
            // from attributes as type name and id along with the converted value; with no such
            // elements the details list is empty.
            var htmlNode = propertyNode.Select("./inherited_values/values");
            var allInheritedDetails = new List<TypedReferenceValue<TValue>>();

            foreach (XPathNavigator xmlNode in htmlNode)
            {
                string typeName = xmlNode.GetAttribute("class", string.Empty);
                string typeId = xmlNode.GetAttribute("from", string.Empty);

                TValue typeValue = default(TValue);
                if (PropertyConverter != null)
                {
                    bool hasValue;
                    typeValue = PropertyConverter.ConvertValueFromWire(xmlNode, out hasValue);
                    // Each inherited entry gets a read-only proxy before it is stored.
                    EditableViaProxy.SetReadOnlyProxyOnObject(typeValue);
                }

                allInheritedDetails.Add(new TypedReferenceValue<TValue>(typeName, typeId, typeValue));
            }

            InheritedDetails = new InheritedValueDetails<TValue>(allInheritedDetails);
        }

        #region Equals /HashCode /InternalHasChanged

        public override bool Equals(object obj)
        {
            // Starts from the base comparison, and only if that passes compares the effective and
            // inherited values, where two nulls count as equal and one null as unequal.
            bool returnResult = base.Equals(obj);

            if (returnResult)
            {
                InheritableConfigurationProperty<TPropertyEnum, TValue> designationObj =
                                obj as InheritableConfigurationProperty<TPropertyEnum, TValue>;

                if (designationObj != null)
                {
                    bool bEffectiveValue = false;
                    if (EffectiveValue != null && designationObj.EffectiveValue != null)
                    {
                        bEffectiveValue = EffectiveValue.Equals(designationObj.EffectiveValue);
                    }
                    else if (EffectiveValue == null && designationObj.EffectiveValue == null)
                    {
                        bEffectiveValue = true;
                    }

                    bool bInheritedValue = false;
                    if (InheritedValue != null && designationObj.InheritedValue != null)
                    {
                        bInheritedValue = InheritedValue.Equals(designationObj.InheritedValue);
                    }
                    else if (InheritedValue == null && designationObj.InheritedValue == null)
                    {
                        bInheritedValue = true;
                    }

                    returnResult = bEffectiveValue && bInheritedValue;
                }
                else
                {
                    // An object that passes the base check but is not an
                    // InheritableConfigurationProperty with the same type arguments compares
                    // unequal.
                    returnResult = false;
                }

            }

            return returnResult;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Internals the has changed.
        /// </summary>
        /// <param name="originalVersion">The original version.</param>
        internal override bool HasChanged(object originalVersion)
        {
            // HasChanged is true whenever Equals fails, so a different effective or inherited
            // value also counts as a change.
            return !Equals(originalVersion);
        }

        #endregion
        #region Helpers
        private static string SearchDefinitionsToXmlString<TConfigurationObject>(ConfigurationManager configurationManager, ConfigurationObjectWireDetails configurationWireDetails, QuerySettings<TConfigurationObject, TPropertyEnum> querySettings)
            where TConfigurationObject : ListConfigurationObject
        {
            try
            {
                // Invariant culture keeps the writer's own formatting stable, while the language
                // attribute carries the session culture.
                using (StringWriter stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
                {
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    // The declaration is omitted so that the returned string starts directly with
                    // the search element.
                    xmlWriterSettings.OmitXmlDeclaration = true;

                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings))
                    {
                        // Produces search (version 1, session language) wrapping one element named
                        // after the wire object type, which holds the where, select and rights
                        // sections.
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("search");
                        xmlWriter.WriteAttributeString("version", "1");
                        xmlWriter.WriteAttributeString("language", configurationManager.Session.CultureInfo.Name);
                        xmlWriter.WriteStartElement(configurationWireDetails.ObjectTypeForWire);

                        ConstructSearchDefinitionsXmlWriterBody(querySettings, xmlWriter);

                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                    }

                    return stringWriter.ToString();
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "Exception while generating search XML.");
                throw;
            }
        }

        private static void ConstructSearchDefinitionsXmlWriterBody<TConfigurationObject>(QuerySettings<TConfigurationObject, TPropertyEnum> querySettings, XmlWriter xmlWriter)
            where TConfigurationObject : ListConfigurationObject
        {
            xmlWriter.WriteStartElement("where");

            TPropertyEnum sortDefinitionProperty = querySettings.SortDefinition.SortProperty;
            ListSortDirection sortDirection = querySettings.SortDefinition.SortDirection;
            // The sort direction becomes the text ascending or descending.
            string sortDirectionAsXml = sortDirection == ListSortDirection.Ascending ? "ascending" : "descending";

            // The filter definition writes its own element for the sort property when it can; when
            // it returns false, an element carrying only the sortable attribute is written
            // instead.
            bool convertedValue = querySettings.FilterDefinition.ConvertValueToWire(xmlWriter, sortDefinitionProperty, sortDirectionAsXml);
            if (!convertedValue)
            {
                xmlWriter.WriteStartElement(ConfigurationMetadataRegistry.GetPropertyId(sortDefinitionProperty));
                xmlWriter.WriteAttributeString("sortable", sortDirectionAsXml);
                xmlWriter.WriteEndElement(); //" sortable" 
            }

            xmlWriter.WriteEndElement();//"where"

            xmlWriter.WriteStartElement("select");
            // The select section always asks for inherited details and lists one empty element per
            // property to retrieve; GetInheritedDetails limits that list to this property.
            xmlWriter.WriteAttributeString("get_inherited_details", "true");
            List<TPropertyEnum> xmlWirePropertiesToQuery = new List<TPropertyEnum>(querySettings.XmlWirePropertiesToQuery);

            foreach (TPropertyEnum property in xmlWirePropertiesToQuery)
            {
                string propertyId = ConfigurationMetadataRegistry.GetPropertyId(property);
                // Use WriteElementString instead of WriteStartElement to get an element with no namespace.
                xmlWriter.WriteElementString(propertyId, string.Empty);
            }
            xmlWriter.WriteEndElement();//"select"

            xmlWriter.WriteStartElement("rights");
            foreach (RightsQueryFilter<TConfigurationObject> rightsFilter in querySettings.RightsFilters)
            {
                // Each rights filter becomes an empty element named by its Xml text;
                // GetInheritedDetails sets the admin filter.
                xmlWriter.WriteElementString(rightsFilter.Xml, String.Empty);
            }
            xmlWriter.WriteEndElement();//"rights"
        }

        private InheritedValueDetails<TValue> GetInheritedDetailsImpl(ConfigurationObjectWireDetails configurationWireDetails, string resultSetXml)
        {
            InheritedValueDetails<TValue> returnObj = new InheritedValueDetails<TValue>();

            // A null or empty result skips parsing and yields empty details.
            if (!string.IsNullOrEmpty(resultSetXml))
            {
                using (StringReader inheritedValuesStringReader = new StringReader(resultSetXml))
                {
                    XPathDocument inheritedValuesXPathDoc = new XPathDocument(inheritedValuesStringReader);
                    XPathNavigator inheritedValuesNavigator = inheritedValuesXPathDoc.CreateNavigator();

                    // Both the object-type node and a system child under it must be present; if
                    // either is missing, the empty details are returned.
                    XPathNavigator objectTypeXmlResultNode = inheritedValuesNavigator.SelectSingleNode(configurationWireDetails.ObjectTypeXPathForWire);
                    if (objectTypeXmlResultNode != null)
                    {
                        XPathNavigator systemNode = objectTypeXmlResultNode.SelectSingleNode("system");
                        if (systemNode != null)
                        {
                            // Parsing goes through a static helper, so the values are read into
                            // the registry's property instance rather than into this one.
                            returnObj = GetInheritedDetailsFromXmlNode(systemNode, this.PropertyEnum);
                        }
                    }
                }
            }

            return returnObj;
        }
        private static InheritedValueDetails<TValue> GetInheritedDetailsFromXmlNode(XPathNavigator xmlNode, TPropertyEnum propertyEnum)
        {
            InheritedValueDetails<TValue> returnObj = new InheritedValueDetails<TValue>();
            // Only if the registered property for this enum is an InheritableConfigurationProperty
            // with the same TValue are the child nodes scanned; otherwise empty details are
            // returned.
            Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>> allFields = ConfigurationMetadataRegistry.GetMetadataFieldsAsDictionary<TPropertyEnum>();

            ConfigurationPropertyDefinition<TPropertyEnum> property;

            if (allFields.TryGetValue(propertyEnum, out property))
            {
                InheritableConfigurationProperty<TPropertyEnum, TValue> inheritableConfigurationProperty = property.ConfigurationProperty as InheritableConfigurationProperty<TPropertyEnum, TValue>;

                if (inheritableConfigurationProperty != null)
                {
                    foreach (XPathNavigator propertyNode in xmlNode.SelectChildren(XPathNodeType.All))
                    {
                        string nodeName = propertyNode.LocalName;
                        // Children are matched by exact ordinal comparison of their local name
                        // with the property id, and only the first match is read.
                        if (string.CompareOrdinal(nodeName, inheritableConfigurationProperty.PropertyID) == 0)
                        {
                            try
                            {
                                // Reading the node overwrites the registry instance's own values
                                // and details as a side effect, and its InheritedDetails are what
                                // is returned.
                                inheritableConfigurationProperty.GetValueFromWire(propertyNode);
                                returnObj = inheritableConfigurationProperty.InheritedDetails;
                            }
                            catch (Exception ex)
                            {
                                // A read failure is traced and not rethrown, so the caller gets
                                // empty details instead of an exception.
                                TraceTopics.Configuration.exception(ex);
                            }
                            break;
                        }
                    }
                }
            }

            return returnObj;
        }


        #endregion

        #region Data Members

        /// <summary>
        /// The inherited value.
        /// </summary>
        private TValue _InheritedValue;

        /// <summary>
        /// The inherited value details
        /// </summary>
        internal InheritedValueDetails<TValue> InheritedDetails { get; private set; }
        #endregion
        #endregion
    }
}
