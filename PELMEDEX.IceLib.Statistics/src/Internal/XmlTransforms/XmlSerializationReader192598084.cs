/*
 * Turns XML from an XmlReader into statistic catalog objects (schemas, categories, definitions,
 * drill-downs, parameter sets) and alert objects (alert sets, definitions, rules, conditions,
 * actions, subscribers). Each public Read30 to Read43 method checks that the first content node is
 * the expected root element and passes it to one private per-type reader. That reader calls the
 * readers for its nested elements and the string-to-enum helpers for its enumerated attributes.
 * Every per-type reader follows the same sequence: read xsi:type and xsi:nil, reject a wrong type,
 * return null for nil, create the object, walk the attributes, then loop over the children until
 * the end tag and consume it. All of them share the base class's Reader and the name fields that
 * InitIDs fills from that reader's NameTable, so InitIDs must have run before any Read method is
 * called.
 */
namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms {
    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using System;
    using PELMEDEX.IceLib.Statistics.Alerts;
    
    
    /// <remarks/>
    internal class XmlSerializationReader192598084 : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// These name fields are filled once in InitIDs from the reader's NameTable. Every name
        /// test below compares by reference, not by string content. That works only because the
        /// reader hands back LocalName and NamespaceURI as strings from the same table. A name that
        /// is compared here but never added in InitIDs would never match, so its element would fall
        /// through to UnknownNode.
        /// </summary>
        private string id56_AccessControlRights;
        /// <summary>
        /// Description is matched as a child element in statistic definitions, categories,
        /// parameter type definitions and their localizations. The alert readers use the separate
        /// lowercase id74_description atom, as an attribute. Matching is by reference, so neither
        /// spelling is accepted where the other is expected, and a Description attribute on an
        /// alert set is reported as unknown.
        /// </summary>
        private string id17_Description;
        /// <summary>
        /// UnitString is taken only as a child of a statistic definition. ReadElementString stores
        /// its text unchanged, including any surrounding whitespace.
        /// </summary>
        private string id19_UnitString;
        /// <summary>
        /// Expanded is a child element of a statistic definition, and its text must be one of the
        /// XML boolean forms.
        /// </summary>
        private string id31_Expanded;
        /// <summary>
        /// Holds the type name ParameterTypeDefinitionLocalizationTransform. Read39_Item compares
        /// the root element name with it, and Read18_Item compares any xsi:type with it. No nested
        /// element uses this atom, so that type can only be read as a document root.
        /// </summary>
        private string id11_Item;
        /// <summary>
        /// AdditionalFlag names each entry inside the AdditionalFlags wrapper. The text of each
        /// entry is mapped to an enum value by Read26_Item.
        /// </summary>
        private string id28_AdditionalFlag;
        private string id93_Action;
        private string id76_subscribedByUser;
        /// <summary>
        /// ValueStringMappings is the wrapper element. The entries inside it must be named Mapping
        /// (id23_Mapping), not ValueStringMapping, which is only the xsi:type name held in
        /// id43_ValueStringMapping.
        /// </summary>
        private string id22_ValueStringMappings;
        /// <summary>
        /// Rule names each entry inside an alert definition's Rules wrapper. The same type read as
        /// a document root is expected under the name AlertRuleTransform instead.
        /// </summary>
        private string id89_Rule;
        private string id88_Rules;
        /// <summary>
        /// Capitalized Id is the identifier attribute for statistic definitions, drill-downs,
        /// categories and parameter type definitions. The alert readers compare against lowercase
        /// id (id67_id). An alert element written with Id is therefore reported as unknown, and its
        /// Id property stays unset.
        /// </summary>
        private string id16_Id;
        private string id48_LowerBoundType;
        private string id40_ParameterType;
        /// <summary>
        /// type is an attribute of a subscriber entry inside targets. Its text is mapped through
        /// Read11_AlertSetSubscriberType.
        /// </summary>
        private string id83_type;
        private string id65_Name;
        /// <summary>
        /// AlertSetSubscriberTransform is used only as an xsi:type name. The subscriber elements
        /// themselves are named entry (id81_entry).
        /// </summary>
        private string id82_AlertSetSubscriberTransform;
        private string id7_DrillDownHintStringTransform;
        /// <summary>
        /// Value is an attribute on both Mapping entries and NamedValue entries. Each of those
        /// readers keeps its own first-occurrence flag for it, so the two uses do not interact.
        /// </summary>
        private string id44_Value;
        private string id46_Precision;
        private string id62_Item;
        private string id66_AlertSetTransform;
        private string id3_AlertConditionTransform;
        private string id13_StatisticSchema;
        private string id25_Parameters;
        /// <summary>
        /// ParameterTypeDefinition is the entry name inside a category's ParameterTypeDefinitions
        /// wrapper. The root entry point for the same type expects ParameterTypeDefinitionTransform
        /// (id12_Item) instead.
        /// </summary>
        private string id55_ParameterTypeDefinition;
        private string id5_AlertRuleTransform;
        private string id37_StatId;
        private string id53_StatisticDefinition;
        private string id74_description;
        private string id70_created;
        /// <summary>
        /// Lowercase id is the identifier attribute shared by alert sets, subscriber entries, alert
        /// definitions and rules. All of them compare against this one atom.
        /// </summary>
        private string id67_id;
        private string id75_subscribedByOther;
        private string id27_AdditionalFlags;
        private string id47_Units;
        private string id84_action;
        /// <summary>
        /// Data serves two roles. It is the child element name inside a statistic definition, and
        /// it is also the only xsi:type name Read23_Data accepts for that element.
        /// </summary>
        private string id20_Data;
        private string id1_AlertActionTransform;
        private string id92_Actions;
        private string id95_targetId;
        private string id64_Locale;
        private string id12_Item;
        private string id45_ValueType;
        private string id71_modified;
        /// <summary>
        /// DrillDownTransform is the root element name for Read36 and the xsi:type name Read16
        /// checks. Entries inside a DrillDowns wrapper are named DrillDown (id30_DrillDown)
        /// instead.
        /// </summary>
        private string id8_DrillDownTransform;
        private string id30_DrillDown;
        private string id72_modifiedBy;
        private string id90_severity;
        private string id32_TypeHint;
        private string id54_ParameterTypeDefinitions;
        private string id23_Mapping;
        private string id49_LowerBoundValue;
        private string id21_SortIndex;
        /// <summary>
        /// ConditionType is an attribute of a condition. It must hold one of the six names
        /// Read4_AlertConditionType maps.
        /// </summary>
        private string id98_ConditionType;
        private string id51_UpperBoundValue;
        private string id15_StatisticDefinitionTransform;
        private string id60_AccessControlLists;
        /// <summary>
        /// Lowercase displayString is an attribute on alert sets and alert definitions. The
        /// statistic types use DisplayString (id18_DisplayString) instead, either as a child
        /// element or, on a Mapping entry, as an attribute.
        /// </summary>
        private string id73_displayString;
        private string id96_NamedValues;
        private string id63_Group;
        private string id52_StatisticDefinitions;
        /// <summary>
        /// ParametersVector is the wrapper element in a statistic definition. Its entries are named
        /// Parameters, and each one is read as a full ParameterSetTransform.
        /// </summary>
        private string id24_ParametersVector;
        private string id94_ActionId;
        private string id87_statisticKey;
        private string id101_Comparison;
        private string id68_ownerId;
        private string id29_DrillDowns;
        /// <summary>
        /// License is the entry name inside a category's Licenses wrapper. Each entry becomes one
        /// string, or null when the entry is marked xsi:nil.
        /// </summary>
        private string id58_License;
        private string id50_UpperBoundType;
        private string id42_modType;
        private string id4_AlertDefinitionTransform;
        private string id14_StatisticCategoryTransform;
        private string id81_entry;
        private string id85_subscribed;
        private string id86_force;
        private string id34_HintString;
        private string id79_AlertDefinition;
        private string id43_ValueStringMapping;
        /// <summary>
        /// targets is the wrapper element on an alert set. Its entry children fill the Subscribers
        /// property; no property is named targets.
        /// </summary>
        private string id80_targets;
        private string id99_Minimum;
        private string id100_Maximum;
        private string id78_Definitions;
        private string id97_NamedValue;
        private string id9_NamedValuePairTransform;
        private string id39_StatSubCat;
        private string id10_ParameterSetTransform;
        /// <summary>
        /// SWCompatible is the element name inside a statistic definition. An xsi:type on that
        /// element must instead name SoftwareCompatible (id36_SoftwareCompatible), or Read25
        /// throws.
        /// </summary>
        private string id26_SWCompatible;
        /// <summary>
        /// AlertSet is matched only as the root element name in Read34_AlertSet. Nothing nested
        /// uses it.
        /// </summary>
        private string id6_AlertSet;
        private string id59_PreserveOrder;
        /// <summary>
        /// DisplayString is matched as a child element in statistic definitions, categories,
        /// parameter type definitions and localizations, and as an attribute on Mapping entries.
        /// One atom serves both uses because element and attribute names come from the same
        /// NameTable.
        /// </summary>
        private string id18_DisplayString;
        private string id35_Lang;
        private string id38_StatCat;
        private string id36_SoftwareCompatible;
        private string id2_Item;
        private string id57_Licenses;
        private string id61_AccessControlList;
        private string id69_ownerDisplayName;
        private string id41_Mod;
        /// <summary>
        /// HintStrings is the wrapper inside a DrillDown. Its entries are named HintString
        /// (id34_HintString), while a root element of the same type must be named
        /// DrillDownHintStringTransform.
        /// </summary>
        private string id33_HintStrings;
        /// <summary>
        /// accessMode is an alert set attribute. Its text is mapped by Read10_AlertSetAccessMode,
        /// and any unlisted name throws.
        /// </summary>
        private string id77_accessMode;
        /// <summary>
        /// Every element and attribute this reader accepts is matched against id2_Item as its
        /// namespace. A node carrying any other namespace URI fails the match even when its local
        /// name is right.
        /// </summary>
        private string id91_Condition;
        
        /// <remarks/>
        public object Read30_AlertActionTransform() {
            // Entry point for a document whose root is a single alert action, with ActionId and
            // targetId attributes and an optional NamedValues child. The result is returned as
            // object, so a caller must cast it to AlertActionTransform to use it.
            object o = null;
            // MoveToContent skips the XML declaration, comments, processing instructions and
            // whitespace, so the check below sees the first real node.
            this.Reader.MoveToContent();
            // When MoveToContent reaches the end of input, NodeType is None, and that also takes
            // the else branch below.
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // This test uses reference equality on atomized names. Compare the strings by
                // value here and atomization is bypassed, which changes nothing functionally but
                // costs a string compare for every node.
                if (((object)(this.Reader.LocalName) == (object)this.id1_AlertActionTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Both flags are true at the root. An xsi:nil root yields null, and an
                    // xsi:type other than AlertActionTransform throws.
                    o = this.Read3_AlertActionTransform(true, true);
                }
                else {
                    // A root element with a different name is an error here. Non-element content,
                    // by contrast, only reaches UnknownNode.
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                // UnknownNode raises the serializer's unknown-node event and skips the node. o
                // stays null, so the caller receives null rather than an exception.
                this.UnknownNode(null, ":AlertActionTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read31_AlertConditionTransform() {
            // Entry point for a lone alert condition. A condition holds all its data in the
            // attributes ConditionType, Minimum, Maximum and Comparison and has no element
            // children.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id3_AlertConditionTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The root element name and the expected xsi:type name are the same here, so
                    // one atom serves for both checks.
                    o = this.Read6_AlertConditionTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":AlertConditionTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read32_AlertDefinitionTransform() {
            // Entry point for one alert definition, with id, displayString, description and
            // statisticKey attributes and an optional Rules wrapper holding Rule entries.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id4_AlertDefinitionTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Alert definitions read through this entry point go through the same reader
                    // that is used for each AlertDefinition entry inside an alert set.
                    o = this.Read9_AlertDefinitionTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":AlertDefinitionTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read33_AlertRuleTransform() {
            // Entry point for one rule, with id and severity attributes, one Condition child and
            // an optional Actions wrapper.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id5_AlertRuleTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Rules are read with isNullable set to true, so a root marked xsi:nil returns
                    // null.
                    o = this.Read8_AlertRuleTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":AlertRuleTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read34_AlertSet() {
            // The root element here is AlertSet, but an xsi:type on it must name
            // AlertSetTransform. The two names are checked against different atoms.
            object o = null;
            // The AlertSet root can carry eleven recognized attributes and the Definitions and
            // targets wrappers. Read14_AlertSetTransform reads all of them.
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // This matches the element name AlertSet, not the type name AlertSetTransform that
                // Read14 checks.
                if (((object)(this.Reader.LocalName) == (object)this.id6_AlertSet) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Read14 checks any xsi:type against id66_AlertSetTransform, not against the
                    // element name matched above.
                    o = this.Read14_AlertSetTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":AlertSet");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read35_DrillDownHintStringTransform() {
            // The root element name here is DrillDownHintStringTransform. Inside a DrillDown, the
            // same type is read from elements named HintString.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id7_DrillDownHintStringTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The result is a single hint string whose text content becomes HintString.
                    o = this.Read15_DrillDownHintStringTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":DrillDownHintStringTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read36_DrillDownTransform() {
            // Entry point for a single drill-down, with Id and TypeHint attributes and an optional
            // HintStrings wrapper.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id8_DrillDownTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Drill-downs read from a root element share their reader with the DrillDown
                    // entries inside a statistic definition.
                    o = this.Read16_DrillDownTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":DrillDownTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read37_NamedValuePairTransform() {
            // Entry point for one name/value pair, whose data sits in its Name and Value
            // attributes.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id9_NamedValuePairTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Named value pairs carry only attributes. Any child content is passed to
                    // UnknownNode.
                    o = this.Read2_NamedValuePairTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":NamedValuePairTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read38_ParameterSetTransform() {
            // Entry point for one parameter set. Its root accepts no attributes, so every
            // attribute other than a namespace declaration is reported through UnknownNode.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id10_ParameterSetTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // ParameterSetTransform has no wrapper for its ParameterType list, so the
                    // entries sit directly under the root.
                    o = this.Read17_ParameterSetTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":ParameterSetTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read39_Item() {
            // Entry point for a parameter type localization: a Locale attribute with DisplayString
            // and Description children. Read18_Item is reached only from here.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // The root element name and the type name are both
                // ParameterTypeDefinitionLocalizationTransform, held in id11_Item.
                if (((object)(this.Reader.LocalName) == (object)this.id11_Item) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o = this.Read18_Item(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                // This label is used only in the unknown-node report. It is not matched against
                // anything.
                this.UnknownNode(null, ":ParameterTypeDefinitionLocalizationTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read40_Item() {
            // Entry point for one parameter type definition: Id and PreserveOrder attributes with
            // DisplayString, Description and AccessControlLists children.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // id12_Item holds ParameterTypeDefinitionTransform. Inside a category the same
                // reader is reached through the element name ParameterTypeDefinition.
                if (((object)(this.Reader.LocalName) == (object)this.id12_Item) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o = this.Read19_Item(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":ParameterTypeDefinitionTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read41_StatisticSchema() {
            // Entry point for a whole statistic schema. The nested Group becomes a category, and
            // that category holds the statistic definitions and parameter type definitions.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // The root element is StatisticSchema. Read29_Item, however, checks any xsi:type
                // against StatisticCatalogSchemaTransform.
                if (((object)(this.Reader.LocalName) == (object)this.id13_StatisticSchema) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The schema root holds at most one Group child, which becomes the Category.
                    o = this.Read29_Item(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":StatisticSchema");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read42_StatisticCategoryTransform() {
            // Entry point for one category read on its own, without the surrounding schema
            // element.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id14_StatisticCategoryTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // A category read from a root element returns null when xsi:nil is set. The
                    // same type nested as Group inside a schema is read non-nullable.
                    o = this.Read28_StatisticCategoryTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":StatisticCategoryTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        public object Read43_StatisticDefinitionTransform() {
            // Entry point for one statistic definition read on its own, outside any category
            // wrapper.
            object o = null;
            this.Reader.MoveToContent();
            if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                if (((object)(this.Reader.LocalName) == (object)this.id15_StatisticDefinitionTransform) 
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // A definition read from a root element is nullable. The StatisticDefinition
                    // entries inside a category are read the same way.
                    o = this.Read27_StatisticDefinitionTransform(true, true);
                }
                else {
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                this.UnknownNode(null, ":StatisticDefinitionTransform");
            }
            return ((object)(o));
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform Read27_StatisticDefinitionTransform(bool isNullable, bool checkType) {
            // The xsi:type is read before ReadNull. Both must be consumed while the reader still
            // sits on the element's attributes.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                // When isNullable is false, xsi:nil is never checked, so a nil-marked element is
                // read as an ordinary, possibly empty, object.
                isNull = this.ReadNull();
            }
            // A missing xsi:type is accepted. A present one must name exactly this type in this
            // namespace. Derived or unrelated type names are rejected rather than mapped.
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                // As with element names, this test compares string instances. A valid type passes
                // only if the name and namespace returned by GetXsiType are the NameTable's own
                // instances.
                if (((object)(xsiType.Name) != (object)this.id15_StatisticDefinitionTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    // The exception is thrown before any object is created. A wrong xsi:type on a
                    // nested entry therefore aborts the whole read rather than dropping that one
                    // entry.
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            // The nil check comes after the type check, so a nil element with a wrong xsi:type
            // still throws.
            if (isNull) {
                // Returning at once is enough, because ReadNull has already consumed the nil
                // element and left the reader past it, just as a normal read would.
                return null;
            }
            // The object is built only after the type and nil checks pass. Any member whose
            // attribute or child is absent keeps the value the StatisticDefinitionTransform
            // constructor gave it.
            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform o = new IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform();
            // paramsRead has one flag per member slot. Slots 6, 7, 9 and 10 belong to collections,
            // which are never flagged, so those entries stay false.
            bool[] paramsRead = new bool[12];
            // Attribute loop. Id is taken once. A repeated or unrecognized attribute goes to
            // UnknownNode, except namespace declarations, which are ignored.
            while (this.Reader.MoveToNextAttribute()) {
                // The paramsRead[0] guard means only the first matching attribute is stored. XML
                // forbids duplicate attributes anyway, so the guard matters only for prefixed
                // names that resolve to the same atom.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id16_Id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The attribute text is stored as it is. An Id written as an empty attribute
                    // gives an empty string, while a missing Id leaves the property at its
                    // default.
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    // The label lists the expected names for the unknown-node report. It does not
                    // affect parsing.
                    this.UnknownNode(((object)(o)), ":Id");
                }
            }
            // After walking the attributes the reader sits on the last attribute. It must return
            // to the element before IsEmptyElement and ReadStartElement can be used.
            this.Reader.MoveToElement();
            // A self-closing element has no end tag. Skip consumes it, and the object is returned
            // with only its attribute values set.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            // From here on the reader is inside the element. Each pass of the loop below either
            // consumes a child through a member reader or hands it to UnknownNode, which skips it,
            // so each pass moves the reader forward.
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            // whileIterations0 and readerCount0 feed CheckReaderCount. If an iteration fails to
            // advance the reader, CheckReaderCount stops the loop instead of letting it spin
            // forever.
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // The loop ends at this element's end tag. It also ends on NodeType None, which marks
            // end of input, so truncated XML ends the loop and ReadEndElement then fails.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // Children are matched by name on every pass rather than by position, so a
                // definition's child elements can appear in any order.
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Each scalar child is guarded by its paramsRead slot. A second Description
                    // does not overwrite the first; it goes to UnknownNode and is skipped.
                    if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id17_Description))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // ReadElementString returns the text of a text-only element and moves past
                        // its end tag. An empty Description element gives an empty string. A
                        // Description that contains a child element makes ReadElementString throw
                        // XmlException, which aborts the read.
                        o.Description = this.Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id18_DisplayString))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // DisplayString follows the same first-occurrence rule as Description,
                        // guarded by slot 2. Its text is kept exactly as written.
                        o.DisplayString = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id19_UnitString))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // UnitString is free text. It is separate from the Units enumeration,
                        // which Read23_Data reads from the Data element's attributes.
                        o.UnitString = this.Reader.ReadElementString();
                        paramsRead[3] = true;
                    }
                    else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)this.id20_Data))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // Data is read with isNullable false. xsi:nil on it is ignored, and its
                        // attributes are parsed as usual.
                        o.ValueDefinition = this.Read23_Data(false, true);
                        // The Data child fills ValueDefinition, not a property named Data. A
                        // second Data element fails the slot 4 guard and is reported rather than
                        // read.
                        paramsRead[4] = true;
                    }
                    else if ((!paramsRead[5] && ((object)(this.Reader.LocalName) == (object)this.id21_SortIndex))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // XmlConvert.ToInt32 accepts only the XML integer lexical form without
                        // culture formatting. A non-number throws FormatException, and a value
                        // outside Int32 throws OverflowException, which aborts the whole read.
                        o.SortIndex = System.Xml.XmlConvert.ToInt32(this.Reader.ReadElementString());
                        // Slot 5 is marked only after the text converts. For example, " 7 "
                        // becomes 7, because XmlConvert.ToInt32 allows surrounding whitespace and
                        // a leading sign, while "7.0" or "1,000" throws before this line is
                        // reached.
                        paramsRead[5] = true;
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id22_ValueStringMappings) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // An xsi:nil wrapper leaves ValueStringMappings untouched, usually null.
                        // An empty wrapper instead produces a zero-length array, see below.
                        if ((!this.ReadNull())) {
                            // a_1 starts null and is grown on demand. ca_1 counts the filled
                            // slots.
                            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping[] a_1 = null;
                            int ca_1 = 0;
                            // An empty wrapper is skipped. ShrinkArray below then turns the null
                            // buffer into a zero-length array, because isNullable is passed as
                            // false.
                            if (this.Reader.IsEmptyElement) {
                                // Skip moves past the self-closing wrapper, so the outer loop
                                // resumes at the following sibling.
                                this.Reader.Skip();
                            }
                            else {
                                // This enters the wrapper's content. The loop that follows reads
                                // Mapping children until the wrapper's end tag.
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Every Mapping is appended, and unlike the scalar members
                                        // there is no first-occurrence guard. Repeated or
                                        // identical entries are all kept, in document order.
                                        if (((object)(this.Reader.LocalName) == (object)this.id23_Mapping) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            // EnsureArrayIndex returns the same array while ca_1
                                            // fits, or a larger copy when it does not. The result
                                            // must be assigned back each time.
                                            a_1 = ((IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping[])(this.EnsureArrayIndex(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping))));
                                            // Entries are read nullable. An xsi:nil Mapping stores
                                            // a null element and still counts toward ca_1.
                                            a_1[ca_1++] = this.Read24_ValueStringMapping(true, true);
                                        }
                                        else {
                                            // A child element with another name is reported and
                                            // skipped. The remaining Mapping entries are still
                                            // collected.
                                            this.UnknownNode(null, ":Mapping");
                                        }
                                    }
                                    else {
                                        // Text directly inside the wrapper, between Mapping
                                        // entries, is reported here instead of being stored
                                        // anywhere.
                                        this.UnknownNode(null, ":Mapping");
                                    }
                                    // MoveToContent skips whitespace and comments between entries,
                                    // so the loop condition sees the next element or the end tag.
                                    this.Reader.MoveToContent();
                                    // Each nested loop keeps its own pair of iteration and
                                    // reader-count values, so the guard measures the progress of
                                    // this loop alone.
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // This closes the wrapper. The outer loop then continues with the
                                // next child of the definition.
                                this.ReadEndElement();
                            }
                            // ShrinkArray trims the buffer to exactly ca_1 entries. For example, a
                            // buffer of capacity 32 holding 3 mappings becomes a 3-element array.
                            // With no entries and isNullable false the result is an empty array,
                            // not null.
                            o.ValueStringMappings = ((IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping[])(this.ShrinkArray(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id24_ParametersVector) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        if ((!this.ReadNull())) {
                            // a_3 and ca_3 use the same grow-then-trim scheme as the mappings
                            // above, here for parameter sets.
                            ParameterSetTransform[] a_3 = null;
                            int ca_3 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries must be named Parameters. A child named
                                        // ParameterSetTransform inside the vector does not match
                                        // and is reported and skipped.
                                        if (((object)(this.Reader.LocalName) == (object)this.id25_Parameters) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_3 = ((ParameterSetTransform[])(this.EnsureArrayIndex(a_3, ca_3, typeof(ParameterSetTransform))));
                                            // Each Parameters entry is a full
                                            // ParameterSetTransform with its own ParameterType and
                                            // Mod children.
                                            a_3[ca_3++] = this.Read17_ParameterSetTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":Parameters");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":Parameters");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                this.ReadEndElement();
                            }
                            // Empty ParametersVector gives a zero-length ParameterSets array. An
                            // xsi:nil ParametersVector leaves the property as it was.
                            o.ParameterSets = ((ParameterSetTransform[])(this.ShrinkArray(a_3, ca_3, typeof(ParameterSetTransform), false)));
                        }
                    }
                    else if ((!paramsRead[8] && ((object)(this.Reader.LocalName) == (object)this.id26_SWCompatible))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // SWCompatible is read non-nullable, so xsi:nil on it has no effect.
                        o.CompatibleWith = this.Read25_SoftwareCompatible(false, true);
                        // A second SWCompatible element fails the slot 8 guard and is skipped, so
                        // CompatibleWith keeps the first one.
                        paramsRead[8] = true;
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id27_AdditionalFlags) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // When the AdditionalFlags wrapper is marked xsi:nil, ReadNull consumes it
                        // and Flags is left unchanged.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags[] a_7 = null;
                            int ca_7 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(this.Reader.LocalName) == (object)this.id28_AdditionalFlag) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_7 = ((IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags[])(this.EnsureArrayIndex(a_7, ca_7, typeof(IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags))));
                                            // ReadElementString requires text-only content.
                                            // Read26_Item throws on any string other than its
                                            // listed names, so one unknown flag aborts the whole
                                            // document rather than being skipped.
                                            a_7[ca_7++] = this.Read26_Item(this.Reader.ReadElementString());
                                        }
                                        else {
                                            // A child that is not named AdditionalFlag is skipped
                                            // without error. By contrast, an AdditionalFlag entry
                                            // with unrecognized text throws.
                                            this.UnknownNode(null, ":AdditionalFlag");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":AdditionalFlag");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                this.ReadEndElement();
                            }
                            // Flags ends up as an array of enum values in document order.
                            // Duplicates are kept as they appear.
                            o.Flags = ((IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags[])(this.ShrinkArray(a_7, ca_7, typeof(IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id29_DrillDowns) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // DrillDowns follows the same pattern as the other wrappers: a nil wrapper
                        // skips the assignment, an empty one gives a zero-length array, and
                        // entries are appended in order.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform[] a_9 = null;
                            int ca_9 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations4 = 0;
                                int readerCount4 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries must be named DrillDown. An xsi:type on an
                                        // entry, if present, must still name DrillDownTransform.
                                        if (((object)(this.Reader.LocalName) == (object)this.id30_DrillDown) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_9 = ((IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform[])(this.EnsureArrayIndex(a_9, ca_9, typeof(IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform))));
                                            // Read nullable, so an xsi:nil DrillDown becomes a
                                            // null array entry.
                                            a_9[ca_9++] = this.Read16_DrillDownTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":DrillDown");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":DrillDown");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations4, ref readerCount4);
                                }
                                this.ReadEndElement();
                            }
                            // With no DrillDown entries and a non-nil wrapper, DrillDowns is a
                            // zero-length array.
                            o.DrillDowns = ((IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform[])(this.ShrinkArray(a_9, ca_9, typeof(IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform), false)));
                        }
                    }
                    else if ((!paramsRead[11] && ((object)(this.Reader.LocalName) == (object)this.id31_Expanded))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", after
                        // trimming whitespace. Any other text, including "True", throws
                        // FormatException.
                        o.Expanded = System.Xml.XmlConvert.ToBoolean(this.Reader.ReadElementString());
                        paramsRead[11] = true;
                    }
                    else {
                        // Unrecognized or repeated child elements are reported and skipped, and
                        // reading continues with the next sibling.
                        this.UnknownNode(((object)(o)), ":Description, :DisplayString, :UnitString, :Data, :SortIndex, :ValueStringMappings, :ParametersVector, :SWCompatible, :AdditionalFlags, :DrillDowns, :Expanded");
                    }
                }
                else {
                    // Text directly inside the definition, outside any child, is reported the same
                    // way.
                    this.UnknownNode(((object)(o)), ":Description, :DisplayString, :UnitString, :Data, :SortIndex, :ValueStringMappings, :ParametersVector, :SWCompatible, :AdditionalFlags, :DrillDowns, :Expanded");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // ReadEndElement consumes this element's end tag, leaving the reader on the caller's
            // next sibling.
            this.ReadEndElement();
            // The returned object may be only partly filled. Any member that is not present in the
            // XML keeps its default, and nothing here checks that Id or Data was supplied.
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform Read16_DrillDownTransform(bool isNullable, bool checkType) {
            // Reached from Read36 and from each DrillDown entry in a statistic definition. Both
            // callers pass true for both flags.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id8_DrillDownTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform o = new IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform();
            // Slot 2 belongs to HintStrings and is never flagged, so repeated HintStrings wrappers
            // replace each other.
            bool[] paramsRead = new bool[3];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id16_Id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Id and TypeHint are both kept as raw attribute strings. TypeHint is not
                    // interpreted here.
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id32_TypeHint))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.TypeHint = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Id, :TypeHint");
                }
            }
            this.Reader.MoveToElement();
            // A self-closing DrillDown has attributes only, and HintStrings stays unset.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            // Among the children, only HintStrings is recognized. Any other element is reported
            // and skipped.
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(this.Reader.LocalName) == (object)this.id33_HintStrings) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // An xsi:nil HintStrings leaves HintStrings unset. An empty one sets a
                        // zero-length array.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform[] a_2 = null;
                            int ca_2 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries are named HintString. Read15 then checks any
                                        // xsi:type on each entry against
                                        // DrillDownHintStringTransform.
                                        if (((object)(this.Reader.LocalName) == (object)this.id34_HintString) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_2 = ((IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform[])(this.EnsureArrayIndex(a_2, ca_2, typeof(IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform))));
                                            // Each HintString entry carries a Lang attribute, and
                                            // its text becomes the hint.
                                            a_2[ca_2++] = this.Read15_DrillDownHintStringTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":HintString");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":HintString");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // Entries keep their document order. Two entries with the same Lang
                            // are both kept; nothing here removes duplicates.
                            o.HintStrings = ((IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform[])(this.ShrinkArray(a_2, ca_2, typeof(IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform), false)));
                        }
                    }
                    else {
                        // A child other than HintStrings is reported and skipped. That includes a
                        // HintString placed directly under DrillDown without the wrapper.
                        this.UnknownNode(((object)(o)), ":HintStrings");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":HintStrings");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            // For example, a DrillDown with Id d1 and a HintStrings wrapper holding two HintString
            // entries returns Id d1, TypeHint at its default and a two-element HintStrings array.
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform Read15_DrillDownHintStringTransform(bool isNullable, bool checkType) {
            // Reached from Read35 and from each HintString entry inside a HintStrings wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id7_DrillDownHintStringTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform o = new IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform();
            bool[] paramsRead = new bool[2];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id35_Lang))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Lang is kept as the raw attribute text. Nothing here checks that it is a
                    // valid language tag.
                    o.Lang = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Lang");
                }
            }
            this.Reader.MoveToElement();
            // A self-closing element such as <HintString Lang="en"/> returns with HintString at
            // its default, because there is no text to read.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // Text, CDATA and whitespace nodes are taken as the value. Any child element is
            // reported and skipped.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // s_0 is reset on each pass, so when text is split by a skipped child element,
                // only the last text run ends up in HintString.
                string s_0 = null;
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // A child element has no meaning inside a hint string, so it is reported and
                    // skipped. The loop then continues with any text that follows it.
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    // Whitespace-only content also counts as text here, so an element holding only
                    // spaces yields a whitespace HintString rather than null.
                    if (((((this.Reader.NodeType == System.Xml.XmlNodeType.Text) 
                                || (this.Reader.NodeType == System.Xml.XmlNodeType.CDATA)) 
                                || (this.Reader.NodeType == System.Xml.XmlNodeType.Whitespace)) 
                                || (this.Reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace))) {
                        // ReadString collects adjacent text, CDATA and whitespace nodes into one
                        // string.
                        s_0 = this.ReadString(s_0, false);
                        // For example, with content ab<x/>cd the element x is skipped between two
                        // text runs. The second assignment leaves HintString as cd.
                        o.HintString = s_0;
                    }
                    else {
                        // Comments and processing instructions that reach this point are reported
                        // as unknown.
                        this.UnknownNode(((object)(o)), "");
                    }
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // An element with attributes but no text still ends here. In that case HintString
            // keeps its default, because no text node was seen.
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags Read26_Item(string s) {
            // s is the full text of one AdditionalFlag element as returned by ReadElementString,
            // so any whitespace around the flag name is part of s.
            switch (s) {
                case "SuppressInUI":
                    return IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags.SuppressInUI;
                case "SuppressInAlerts":
                    return IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags.SuppressInAlerts;
            }
            // Any other text, including a different casing or surrounding whitespace, throws.
            throw this.CreateUnknownConstantException(s, typeof(IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags));
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.SoftwareCompatible Read25_SoftwareCompatible(bool isNullable, bool checkType) {
            // Reached only from the SWCompatible child of a statistic definition, so the object it
            // returns always ends up in CompatibleWith.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id36_SoftwareCompatible) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            // SoftwareCompatible is nested in StatisticDefinitionTransform, which is why it is
            // created through that type's name.
            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.SoftwareCompatible o = new IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.SoftwareCompatible();
            bool[] paramsRead = new bool[3];
            while (this.Reader.MoveToNextAttribute()) {
                // StatId, StatCat and StatSubCat are kept as raw strings. Nothing here checks that
                // they refer to anything.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id37_StatId))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.StatId = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id38_StatCat))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.StatCat = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id39_StatSubCat))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.StatSubCat = this.Reader.Value;
                    paramsRead[2] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":StatId, :StatCat, :StatSubCat");
                }
            }
            // For <SWCompatible StatId="a" StatCat="b"/>, the attribute loop sets StatId and
            // StatCat, StatSubCat keeps its default, and the empty-element branch below returns
            // the object.
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // This type has no element members, so every child node is passed to UnknownNode.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform Read17_ParameterSetTransform(bool isNullable, bool checkType) {
            // Reached from Read38 at the document root and from each Parameters entry inside a
            // ParametersVector.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id10_ParameterSetTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            // Read38 and each Parameters entry pass true for isNullable. A nil entry returns null
            // here and is stored as a null slot in ParameterSets.
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform o = new IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform();
            // a_0 collects ParameterType strings across the whole element, so entries interleaved
            // with a Mod element still end up in one array.
            string[] a_0 = null;
            // ca_0 counts the ParameterType strings stored so far, and it is also the next free
            // index in a_0.
            int ca_0 = 0;
            while (this.Reader.MoveToNextAttribute()) {
                // This type accepts no attributes. Every attribute except namespace declarations
                // is reported.
                if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    // This overload reports the attribute without a list of expected names,
                    // because the type has no attribute members.
                    this.UnknownNode(((object)(o)));
                }
            }
            this.Reader.MoveToElement();
            // For a self-closing element, ParameterTypes is still assigned. ShrinkArray is passed
            // true, so with no entries ParameterTypes becomes null rather than an empty array.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                // Passing true here means no ParameterType entries give null, while the
                // collections in the other readers use false and give an empty array. Callers must
                // handle null for this property.
                o.ParameterTypes = ((string[])(this.ShrinkArray(a_0, ca_0, typeof(string), true)));
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if (((object)(this.Reader.LocalName) == (object)this.id40_ParameterType) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // ParameterType has no paramsRead guard, and every occurrence is appended.
                        // For example, three ParameterType children give a three-element array in
                        // document order.
                        a_0 = ((string[])(this.EnsureArrayIndex(a_0, ca_0, typeof(string))));
                        // ReadElementString returns the element's text.
                        // <ParameterType>Queue</ParameterType> appends Queue, and an empty
                        // ParameterType appends an empty string rather than null.
                        a_0[ca_0++] = this.Reader.ReadElementString();
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id41_Mod) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // An xsi:nil Mod leaves Modifiers unset. An empty Mod yields a zero-length
                        // int array.
                        if ((!this.ReadNull())) {
                            // Mod holds its own list of modType integers, built in a buffer
                            // separate from the ParameterType strings.
                            int[] a_1_0 = null;
                            int ca_1_0 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Each entry inside Mod must be named modType, with a
                                        // lowercase m, for the reference test to match.
                                        if (((object)(this.Reader.LocalName) == (object)this.id42_modType) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_1_0 = ((int[])(this.EnsureArrayIndex(a_1_0, ca_1_0, typeof(int))));
                                            // Each modType must be a valid XML Int32. Malformed
                                            // text or a value beyond Int32 throws and aborts the
                                            // read.
                                            a_1_0[ca_1_0++] = System.Xml.XmlConvert.ToInt32(this.Reader.ReadElementString());
                                        }
                                        else {
                                            // A child of Mod that is not modType is reported. The
                                            // integers read before and after it are still
                                            // collected.
                                            this.UnknownNode(null, ":modType");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":modType");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // Modifiers is assigned once per Mod element. Unlike ParameterTypes, a
                            // second Mod therefore replaces the first one's values instead of
                            // adding to them. For example, a Mod holding 1 and 2 followed by a Mod
                            // holding 5 leaves Modifiers as a one-element array containing 5.
                            o.Modifiers = ((int[])(this.ShrinkArray(a_1_0, ca_1_0, typeof(int), false)));
                        }
                    }
                    else {
                        // Any other child element is reported. ParameterType entries read before
                        // and after it still go into the same array.
                        this.UnknownNode(((object)(o)), ":ParameterType, :Mod");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":ParameterType, :Mod");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // The array is trimmed only after the loop because entries can arrive at any point
            // among the children. It is assigned before ReadEndElement, so an exception while
            // closing the element leaves no partial assignment to worry about.
            o.ParameterTypes = ((string[])(this.ShrinkArray(a_0, ca_0, typeof(string), true)));
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping Read24_ValueStringMapping(bool isNullable, bool checkType) {
            // Reached only from Mapping entries inside a ValueStringMappings wrapper, with both
            // flags true.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id43_ValueStringMapping) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping o = new IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.ValueStringMapping();
            // Slot 0 guards Value and slot 1 guards DisplayString. Both are read here as
            // attributes, not as child elements.
            bool[] paramsRead = new bool[2];
            while (this.Reader.MoveToNextAttribute()) {
                // Value stays a raw string here. Nothing in this method ties it to the statistic's
                // ValueType.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id44_Value))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Value = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id18_DisplayString))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The statistic types read DisplayString as a child element, but a Mapping
                    // takes it as an attribute.
                    o.DisplayString = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Value, :DisplayString");
                }
            }
            this.Reader.MoveToElement();
            // For <Mapping Value="1" DisplayString="On"/>, Value is 1 and DisplayString is On,
            // both as strings, and the empty-element branch returns without entering the loop.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // Mapping has no element members, so any content between its tags is reported and
            // skipped.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.Data Read23_Data(bool isNullable, bool checkType) {
            // Reached only from the Data child of a statistic definition.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id20_Data) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.Data o = new IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform.Data();
            // There are seven slots, one per attribute, in the order ValueType, Precision, Units,
            // LowerBoundType, LowerBoundValue, UpperBoundType, UpperBoundValue.
            bool[] paramsRead = new bool[7];
            while (this.Reader.MoveToNextAttribute()) {
                // A ValueType text outside the Read20 list throws. The whole document is rejected
                // rather than the attribute being skipped.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id45_ValueType))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.ValueType = this.Read20_StatisticValueType(this.Reader.Value);
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id46_Precision))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Precision must be a valid XML Int32. Nothing here enforces a range, so a
                    // negative precision is accepted as written.
                    o.Precision = System.Xml.XmlConvert.ToInt32(this.Reader.Value);
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id47_Units))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Units must be one of the six names Read21_StatisticUnits maps. An unlisted
                    // unit name throws and aborts the read.
                    o.Units = this.Read21_StatisticUnits(this.Reader.Value);
                    paramsRead[2] = true;
                }
                else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id48_LowerBoundType))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Bound type and bound value are independent attributes. A Fixed bound with no
                    // value attribute leaves LowerBoundValue null, and nothing here cross-checks
                    // the pair.
                    o.LowerBoundType = this.Read22_BoundValueType(this.Reader.Value);
                    paramsRead[3] = true;
                }
                else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)this.id49_LowerBoundValue))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Bound values stay strings. Their interpretation depends on ValueType and
                    // happens outside this reader.
                    o.LowerBoundValue = this.Reader.Value;
                    paramsRead[4] = true;
                }
                else if ((!paramsRead[5] && ((object)(this.Reader.LocalName) == (object)this.id50_UpperBoundType))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // UpperBoundType accepts the same three names as LowerBoundType: None, Dynamic
                    // or Fixed.
                    o.UpperBoundType = this.Read22_BoundValueType(this.Reader.Value);
                    paramsRead[5] = true;
                }
                else if ((!paramsRead[6] && ((object)(this.Reader.LocalName) == (object)this.id51_UpperBoundValue))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // UpperBoundValue is stored as raw attribute text, the same way as
                    // LowerBoundValue.
                    o.UpperBoundValue = this.Reader.Value;
                    paramsRead[6] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":ValueType, :Precision, :Units, :LowerBoundType, :LowerBoundValue, :UpperBoundType, :UpperBoundValue");
                }
            }
            this.Reader.MoveToElement();
            // For example, <Data ValueType="Int" Precision="0" Units="Percent"
            // LowerBoundType="Fixed" LowerBoundValue="0"/> gives ValueType Int, Precision 0, Units
            // Percent, LowerBoundType Fixed and LowerBoundValue "0". Both upper-bound members keep
            // their defaults, and this branch returns without entering the loop.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // Data has no element members. Any child is reported and skipped.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.BoundValueType Read22_BoundValueType(string s) {
            // Maps the text of a LowerBoundType or UpperBoundType attribute. The whole attribute
            // value must equal one of the three names exactly, including case.
            switch (s) {
                case "None":
                    return IceLib.Statistics.BoundValueType.None;
                case "Dynamic":
                    return IceLib.Statistics.BoundValueType.Dynamic;
                case "Fixed":
                    return IceLib.Statistics.BoundValueType.Fixed;
            }
            throw this.CreateUnknownConstantException(s, typeof(IceLib.Statistics.BoundValueType));
        }
        
        /// <remarks/>
        private IceLib.Statistics.StatisticUnits Read21_StatisticUnits(string s) {
            // Maps the Units attribute. The recognized names are None, Milliseconds, Seconds,
            // Gigabytes, Kilobytes and Percent. Any other name, such as Megabytes, throws.
            switch (s) {
                case "None":
                    return IceLib.Statistics.StatisticUnits.None;
                case "Milliseconds":
                    return IceLib.Statistics.StatisticUnits.Milliseconds;
                case "Seconds":
                    return IceLib.Statistics.StatisticUnits.Seconds;
                case "Gigabytes":
                    return IceLib.Statistics.StatisticUnits.Gigabytes;
                case "Kilobytes":
                    return IceLib.Statistics.StatisticUnits.Kilobytes;
                case "Percent":
                    return IceLib.Statistics.StatisticUnits.Percent;
            }
            // The exception names the rejected text and the StatisticUnits type. It propagates out
            // of Read23_Data and out of every read that encloses it.
            throw this.CreateUnknownConstantException(s, typeof(IceLib.Statistics.StatisticUnits));
        }
        
        /// <remarks/>
        private IceLib.Statistics.StatisticValueType Read20_StatisticValueType(string s) {
            // Maps the ValueType attribute of a Data element. Every case returns the member of the
            // same name, except StatusMessage at the end.
            switch (s) {
                case "NotSupported":
                    return IceLib.Statistics.StatisticValueType.NotSupported;
                case "Null":
                    return IceLib.Statistics.StatisticValueType.Null;
                case "Error":
                    return IceLib.Statistics.StatisticValueType.Error;
                case "Int":
                    return IceLib.Statistics.StatisticValueType.Int;
                case "Double":
                    return IceLib.Statistics.StatisticValueType.Double;
                case "String":
                    return IceLib.Statistics.StatisticValueType.String;
                case "Bool":
                    return IceLib.Statistics.StatisticValueType.Bool;
                case "TimeStamp":
                    return IceLib.Statistics.StatisticValueType.TimeStamp;
                case "TimeDuration":
                    return IceLib.Statistics.StatisticValueType.TimeDuration;
                case "Duration":
                    return IceLib.Statistics.StatisticValueType.Duration;
                case "FutureDuration":
                    return IceLib.Statistics.StatisticValueType.FutureDuration;
                case "FiniteDuration":
                    return IceLib.Statistics.StatisticValueType.FiniteDuration;
                case "Percent":
                    return IceLib.Statistics.StatisticValueType.Percent;
                // The text "StatusMessage" maps to StatisticValueType.StatusMessageKey. The text
                // "StatusMessageKey" is not accepted and throws.
                case "StatusMessage":
                    return IceLib.Statistics.StatisticValueType.StatusMessageKey;
            }
            // Unrecognized text is not mapped to NotSupported or Null. It throws, like every other
            // enum helper here.
            throw this.CreateUnknownConstantException(s, typeof(IceLib.Statistics.StatisticValueType));
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform Read28_StatisticCategoryTransform(bool isNullable, bool checkType) {
            // Called by Read42 at the root and by Read29_Item for the Group child of a schema.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id14_StatisticCategoryTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform o = new IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform();
            // Slots 3 to 6 belong to collections and are never flagged. Only DisplayString and
            // Description are first-occurrence-only.
            bool[] paramsRead = new bool[7];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id16_Id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Id is the only attribute a category accepts. All of its other data sits in
                    // child elements.
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Id");
                }
            }
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id18_DisplayString))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // ReadElementString requires text-only content here too, so markup inside
                        // a category's DisplayString throws.
                        o.DisplayString = this.Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id17_Description))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        o.Description = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id52_StatisticDefinitions) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // When the StatisticDefinitions wrapper is marked xsi:nil, ReadNull
                        // consumes it and Definitions is left unchanged.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform[] a_3 = null;
                            int ca_3 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Each StatisticDefinition entry is read in full by
                                        // Read27_StatisticDefinitionTransform, including its own
                                        // nested wrappers, before the next entry is examined.
                                        if (((object)(this.Reader.LocalName) == (object)this.id53_StatisticDefinition) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_3 = ((IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform[])(this.EnsureArrayIndex(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform))));
                                            a_3[ca_3++] = this.Read27_StatisticDefinitionTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":StatisticDefinition");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":StatisticDefinition");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // An empty wrapper gives a zero-length Definitions array. xsi:nil on
                            // the wrapper leaves Definitions null.
                            o.Definitions = ((IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform[])(this.ShrinkArray(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id54_ParameterTypeDefinitions) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // ParameterTypeDefinitions follows the same wrapper pattern and produces
                        // ParameterTypeDefinitionTransform entries in document order.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform[] a_5 = null;
                            int ca_5 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(this.Reader.LocalName) == (object)this.id55_ParameterTypeDefinition) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_5 = ((IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform[])(this.EnsureArrayIndex(a_5, ca_5, typeof(IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform))));
                                            // Read19_Item checks xsi:type against
                                            // ParameterTypeDefinitionTransform, not against the
                                            // element name ParameterTypeDefinition.
                                            a_5[ca_5++] = this.Read19_Item(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":ParameterTypeDefinition");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":ParameterTypeDefinition");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                this.ReadEndElement();
                            }
                            o.ParameterTypeDefinitions = ((IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform[])(this.ShrinkArray(a_5, ca_5, typeof(IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id56_AccessControlRights) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        if ((!this.ReadNull())) {
                            // AccessControlRights entries are strings rather than objects. Each
                            // entry is either null, for xsi:nil, or the element's text.
                            string[] a_7 = null;
                            int ca_7 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // The entry name is the same atom as the wrapper name, so
                                        // a category writes AccessControlRights elements nested
                                        // inside an AccessControlRights element. An entry with any
                                        // other name, such as the singular AccessControlRight, is
                                        // reported as unknown.
                                        if (((object)(this.Reader.LocalName) == (object)this.id56_AccessControlRights) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            // Unlike the object collections, string entries honor
                                            // xsi:nil individually. A nil entry stores null and an
                                            // empty entry stores an empty string.
                                            if (this.ReadNull()) {
                                                a_7 = ((string[])(this.EnsureArrayIndex(a_7, ca_7, typeof(string))));
                                                a_7[ca_7++] = null;
                                            }
                                            else {
                                                a_7 = ((string[])(this.EnsureArrayIndex(a_7, ca_7, typeof(string))));
                                                a_7[ca_7++] = this.Reader.ReadElementString();
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":AccessControlRights");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":AccessControlRights");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                this.ReadEndElement();
                            }
                            // Entries keep document order, and null entries remain in the array.
                            o.AccessControlRights = ((string[])(this.ShrinkArray(a_7, ca_7, typeof(string), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id57_Licenses) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        if ((!this.ReadNull())) {
                            // Licenses uses the same string-entry pattern, with entries named
                            // License.
                            string[] a_9 = null;
                            int ca_9 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations4 = 0;
                                int readerCount4 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(this.Reader.LocalName) == (object)this.id58_License) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            // A nil License stores a null entry, and it still
                                            // counts toward the array length.
                                            if (this.ReadNull()) {
                                                a_9 = ((string[])(this.EnsureArrayIndex(a_9, ca_9, typeof(string))));
                                                a_9[ca_9++] = null;
                                            }
                                            else {
                                                a_9 = ((string[])(this.EnsureArrayIndex(a_9, ca_9, typeof(string))));
                                                a_9[ca_9++] = this.Reader.ReadElementString();
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":License");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":License");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations4, ref readerCount4);
                                }
                                this.ReadEndElement();
                            }
                            // For example, a Licenses wrapper holding License A, an xsi:nil
                            // License and License B gives a three-element array: A, null, B.
                            o.Licenses = ((string[])(this.ShrinkArray(a_9, ca_9, typeof(string), false)));
                        }
                    }
                    else {
                        // Any other child, including a repeated DisplayString or Description, is
                        // reported and skipped.
                        this.UnknownNode(((object)(o)), ":DisplayString, :Description, :StatisticDefinitions, :ParameterTypeDefinitions, :AccessControlRights, :Licenses");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":DisplayString, :Description, :StatisticDefinitions, :ParameterTypeDefinitions, :AccessControlRights, :Licenses");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform Read19_Item(bool isNullable, bool checkType) {
            // Called by Read40 at the root and for each ParameterTypeDefinition entry in a
            // category.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id12_Item) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                // A nil ParameterTypeDefinition entry returns null here and still takes a slot in
                // the category's ParameterTypeDefinitions array.
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform o = new IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform();
            // Slot 3 belongs to AccessControlLists and is never flagged, while slot 4 is used for
            // the PreserveOrder attribute.
            bool[] paramsRead = new bool[5];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id16_Id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)this.id59_PreserveOrder))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // PreserveOrder accepts only "true", "false", "1" or "0". Any other value
                    // throws.
                    o.PreserveOrder = System.Xml.XmlConvert.ToBoolean(this.Reader.Value);
                    paramsRead[4] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Id, :PreserveOrder");
                }
            }
            this.Reader.MoveToElement();
            // For <ParameterTypeDefinition Id="p" PreserveOrder="1"/>, Id is p and PreserveOrder
            // is true, and the method returns without reading children.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id18_DisplayString))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        o.DisplayString = this.Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id17_Description))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        o.Description = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id60_AccessControlLists) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // When the AccessControlLists wrapper is marked xsi:nil, it is consumed
                        // and the property is left as constructed.
                        if ((!this.ReadNull())) {
                            string[] a_3 = null;
                            int ca_3 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries here are named AccessControlList, the singular
                                        // of the wrapper name. The category's AccessControlRights
                                        // wrapper, by contrast, uses the same name for wrapper and
                                        // entries.
                                        if (((object)(this.Reader.LocalName) == (object)this.id61_AccessControlList) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            // A nil entry is stored as null. Any other entry
                                            // stores its text, which may be empty.
                                            if (this.ReadNull()) {
                                                a_3 = ((string[])(this.EnsureArrayIndex(a_3, ca_3, typeof(string))));
                                                a_3[ca_3++] = null;
                                            }
                                            else {
                                                a_3 = ((string[])(this.EnsureArrayIndex(a_3, ca_3, typeof(string))));
                                                a_3[ca_3++] = this.Reader.ReadElementString();
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":AccessControlList");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":AccessControlList");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // An empty wrapper gives an empty array, and xsi:nil on the wrapper
                            // leaves AccessControlLists null.
                            o.AccessControlLists = ((string[])(this.ShrinkArray(a_3, ca_3, typeof(string), false)));
                        }
                    }
                    else {
                        this.UnknownNode(((object)(o)), ":DisplayString, :Description, :AccessControlLists");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":DisplayString, :Description, :AccessControlLists");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform Read29_Item(bool isNullable, bool checkType) {
            // Called only by Read41_StatisticSchema, with both flags true.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id62_Item) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform o = new IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform();
            // There is only one slot. A second Group is reported and skipped, so only the first
            // category is kept.
            bool[] paramsRead = new bool[1];
            // The schema root accepts no attributes. Each attribute other than a namespace
            // declaration is reported through the overload that has no expected-name list.
            while (this.Reader.MoveToNextAttribute()) {
                if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)));
                }
            }
            this.Reader.MoveToElement();
            // A self-closing StatisticSchema returns a schema whose Category is left at its
            // default.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id63_Group))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // Group is read non-nullable. Its xsi:type, if present, must be
                        // StatisticCategoryTransform even though the element is named Group.
                        o.Category = this.Read28_StatisticCategoryTransform(false, true);
                        paramsRead[0] = true;
                    }
                    else {
                        this.UnknownNode(((object)(o)), ":Group");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Group");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            // For example, a schema holding one Group with two StatisticDefinition entries gives a
            // schema whose Category has a two-element Definitions array.
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform Read18_Item(bool isNullable, bool checkType) {
            // Called only by Read39_Item.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id11_Item) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform o = new IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform();
            bool[] paramsRead = new bool[3];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id64_Locale))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Locale is kept as raw text. Nothing here checks its format.
                    o.Locale = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Locale");
                }
            }
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // DisplayString and Description are taken only on first occurrence, guarded by
                    // slots 1 and 2. A repeat is reported and skipped.
                    if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id18_DisplayString))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        o.DisplayString = this.Reader.ReadElementString();
                        paramsRead[1] = true;
                    }
                    else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id17_Description))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        o.Description = this.Reader.ReadElementString();
                        paramsRead[2] = true;
                    }
                    else {
                        this.UnknownNode(((object)(o)), ":DisplayString, :Description");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":DisplayString, :Description");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform Read2_NamedValuePairTransform(bool isNullable, bool checkType) {
            // Called by Read37 at the root and for each NamedValue entry inside an action's
            // NamedValues wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id9_NamedValuePairTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform o = new IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform();
            bool[] paramsRead = new bool[2];
            while (this.Reader.MoveToNextAttribute()) {
                // A pair with no Name attribute is still returned, with Name left null. Nothing
                // here rejects it.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id65_Name))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Name = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id44_Value))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Value is stored as text. A pair written as Name="limit" Value="10" keeps
                    // "10" as a string, and no numeric parsing happens.
                    o.Value = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":Name, :Value");
                }
            }
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            // A pair has no element members, so anything between its tags is reported and skipped.
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform Read14_AlertSetTransform(bool isNullable, bool checkType) {
            // Called only by Read34_AlertSet, so the element it reads is named AlertSet.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id66_AlertSetTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                // At the root, an AlertSet element marked xsi:nil returns null here, and
                // Read34_AlertSet returns that null.
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform();
            // Slots 11 and 12 belong to the Definitions and targets collections and are never
            // flagged.
            bool[] paramsRead = new bool[13];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id67_id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id68_ownerId))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The ownerId attribute fills the Owner property.
                    o.Owner = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id69_ownerDisplayName))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.OwnerDisplayName = this.Reader.Value;
                    paramsRead[2] = true;
                }
                else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id70_created))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // created and modified are stored as raw strings in CreatedString and
                    // ModifiedString. No date parsing happens in this reader.
                    o.CreatedString = this.Reader.Value;
                    paramsRead[3] = true;
                }
                else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)this.id71_modified))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.ModifiedString = this.Reader.Value;
                    paramsRead[4] = true;
                }
                else if ((!paramsRead[5] && ((object)(this.Reader.LocalName) == (object)this.id72_modifiedBy))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // modifiedBy is kept as raw text, like the other descriptive attributes.
                    o.ModifiedBy = this.Reader.Value;
                    paramsRead[5] = true;
                }
                else if ((!paramsRead[6] && ((object)(this.Reader.LocalName) == (object)this.id73_displayString))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // On an alert set, displayString and description are attributes, not the child
                    // elements used by the statistic types.
                    o.DisplayString = this.Reader.Value;
                    paramsRead[6] = true;
                }
                else if ((!paramsRead[7] && ((object)(this.Reader.LocalName) == (object)this.id74_description))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Description = this.Reader.Value;
                    paramsRead[7] = true;
                }
                else if ((!paramsRead[8] && ((object)(this.Reader.LocalName) == (object)this.id75_subscribedByOther))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Both subscription flags accept only the XML boolean forms. An invalid value
                    // throws and stops the whole set from loading.
                    o.SubscribedByOther = System.Xml.XmlConvert.ToBoolean(this.Reader.Value);
                    paramsRead[8] = true;
                }
                else if ((!paramsRead[9] && ((object)(this.Reader.LocalName) == (object)this.id76_subscribedByUser))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // For example, subscribedByUser="1" sets SubscribedByUser to true, while
                    // subscribedByUser="yes" throws FormatException.
                    o.SubscribedByUser = System.Xml.XmlConvert.ToBoolean(this.Reader.Value);
                    paramsRead[9] = true;
                }
                else if ((!paramsRead[10] && ((object)(this.Reader.LocalName) == (object)this.id77_accessMode))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // accessMode must be one of the four names in Read10_AlertSetAccessMode.
                    // Anything else throws.
                    o.AccessMode = this.Read10_AlertSetAccessMode(this.Reader.Value);
                    paramsRead[10] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":id, :ownerId, :ownerDisplayName, :created, :modified, :modifiedBy, :displayString, :description, :subscribedByOther, :subscribedByUser, :accessMode");
                }
            }
            this.Reader.MoveToElement();
            // An AlertSet with only attributes returns here, with Definitions and Subscribers at
            // their defaults.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Definitions holds AlertDefinition entries. Each is read with its own
                    // attributes and Rules.
                    if (((object)(this.Reader.LocalName) == (object)this.id78_Definitions) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform[] a_1 = null;
                            int ca_1 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries must be named AlertDefinition. Each is read
                                        // nullable, so an xsi:nil entry becomes a null slot in
                                        // Definitions.
                                        if (((object)(this.Reader.LocalName) == (object)this.id79_AlertDefinition) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_1 = ((IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform[])(this.EnsureArrayIndex(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform))));
                                            a_1[ca_1++] = this.Read9_AlertDefinitionTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":AlertDefinition");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":AlertDefinition");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // Repeated Definitions wrappers do not merge. The last one read
                            // replaces the earlier arrays.
                            o.Definitions = ((IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform[])(this.ShrinkArray(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform), false)));
                        }
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id80_targets) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // targets uses the same wrapper pattern. Its entries are named entry and
                        // fill Subscribers.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform[] a_3 = null;
                            int ca_3 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((object)(this.Reader.LocalName) == (object)this.id81_entry) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_3 = ((IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform[])(this.EnsureArrayIndex(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform))));
                                            // Each entry is read nullable, with any xsi:type
                                            // checked against AlertSetSubscriberTransform. A nil
                                            // entry becomes a null slot.
                                            a_3[ca_3++] = this.Read13_AlertSetSubscriberTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":entry");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":entry");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                this.ReadEndElement();
                            }
                            // An empty targets element gives a zero-length Subscribers array,
                            // while a missing one leaves it null.
                            o.Subscribers = ((IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform[])(this.ShrinkArray(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform), false)));
                        }
                    }
                    else {
                        // Any other child element is reported and skipped, and both arrays are
                        // left as they were.
                        this.UnknownNode(((object)(o)), ":Definitions, :targets");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Definitions, :targets");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform Read13_AlertSetSubscriberTransform(bool isNullable, bool checkType) {
            // Called only for entry elements inside an alert set's targets wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id82_AlertSetSubscriberTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertSetSubscriberTransform();
            bool[] paramsRead = new bool[5];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id67_id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id83_type))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // type and action are enum attributes. Unknown names throw, but the literal
                    // "Unknown" is accepted as a value.
                    o.Type = this.Read11_AlertSetSubscriberType(this.Reader.Value);
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id84_action))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // action must be Unknown, Add or Remove. Any other text throws from
                    // Read12_AlertSetSubscriberAction.
                    o.Action = this.Read12_AlertSetSubscriberAction(this.Reader.Value);
                    paramsRead[2] = true;
                }
                else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id85_subscribed))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // subscribed and force map to IsSubscribed and IsSubscriptionForced. When
                    // either attribute is absent, the property keeps its default.
                    o.IsSubscribed = System.Xml.XmlConvert.ToBoolean(this.Reader.Value);
                    paramsRead[3] = true;
                }
                else if ((!paramsRead[4] && ((object)(this.Reader.LocalName) == (object)this.id86_force))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.IsSubscriptionForced = System.Xml.XmlConvert.ToBoolean(this.Reader.Value);
                    paramsRead[4] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":id, :type, :action, :subscribed, :force");
                }
            }
            this.Reader.MoveToElement();
            // Subscriber entries carry all their data in attributes. For <entry id="u1"
            // type="User" action="Add" subscribed="true"/>, this branch returns Id u1, Type User,
            // Action Add and IsSubscribed true, with IsSubscriptionForced at its default.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // An entry has no element members, so any child is reported and skipped.
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction Read12_AlertSetSubscriberAction(string s) {
            // Maps the action attribute of a subscriber entry. The three recognized names map to
            // the members of the same name.
            switch (s) {
                case "Unknown":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Unknown;
                case "Add":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Add;
                case "Remove":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Remove;
            }
            throw this.CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction));
        }
        
        /// <remarks/>
        private PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType Read11_AlertSetSubscriberType(string s) {
            // Maps the type attribute of a subscriber entry. The text must be exactly Unknown,
            // User, Workgroup or Role.
            switch (s) {
                case "Unknown":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Unknown;
                case "User":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.User;
                case "Workgroup":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Workgroup;
                case "Role":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Role;
            }
            throw this.CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType));
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform Read9_AlertDefinitionTransform(bool isNullable, bool checkType) {
            // Called by Read32 at the root and for each AlertDefinition entry inside an alert
            // set's Definitions wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id4_AlertDefinitionTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform();
            bool[] paramsRead = new bool[5];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id67_id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id73_displayString))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // displayString and description are attributes here, matched through the
                    // lowercase atoms.
                    o.DisplayString = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id74_description))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.Description = this.Reader.Value;
                    paramsRead[2] = true;
                }
                else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id87_statisticKey))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // statisticKey is kept as given. Nothing here checks it against the statistic
                    // catalog.
                    o.StatisticKey = this.Reader.Value;
                    paramsRead[3] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":id, :displayString, :description, :statisticKey");
                }
            }
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Rules is the wrapper, and each Rule entry inside it becomes an
                    // AlertRuleTransform.
                    if (((object)(this.Reader.LocalName) == (object)this.id88_Rules) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // A nil Rules wrapper leaves Rules unchanged, and an empty one gives a
                        // zero-length array.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform[] a_1 = null;
                            int ca_1 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Each Rule entry is read in full, Condition and Actions
                                        // included, by Read8_AlertRuleTransform.
                                        if (((object)(this.Reader.LocalName) == (object)this.id89_Rule) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_1 = ((IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform[])(this.EnsureArrayIndex(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform))));
                                            a_1[ca_1++] = this.Read8_AlertRuleTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":Rule");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":Rule");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // Rules keeps document order, and nil Rule entries remain as nulls.
                            o.Rules = ((IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform[])(this.ShrinkArray(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform), false)));
                        }
                    }
                    else {
                        // A child other than Rules is reported and skipped.
                        this.UnknownNode(((object)(o)), ":Rules");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Rules");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform Read8_AlertRuleTransform(bool isNullable, bool checkType) {
            // Called by Read33 at the root and for each Rule inside a Rules wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id5_AlertRuleTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform();
            // Slot 1 is used by the Condition element and slot 2 by the severity attribute. Slot 3
            // belongs to Actions and is never flagged.
            bool[] paramsRead = new bool[4];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id67_id))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Id comes from the lowercase id attribute, as in the other alert types.
                    o.Id = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id90_severity))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // severity must be one of the six names in Read7. A misspelled severity
                    // throws.
                    o.Severity = this.Read7_AlertSeverity(this.Reader.Value);
                    paramsRead[2] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":id, :severity");
                }
            }
            this.Reader.MoveToElement();
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Only the first Condition is kept, and later ones are reported and skipped.
                    if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id91_Condition))
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // Condition is read non-nullable, so xsi:nil on it is ignored and its
                        // attributes are still parsed.
                        o.Condition = this.Read6_AlertConditionTransform(false, true);
                        paramsRead[1] = true;
                    }
                    else if (((object)(this.Reader.LocalName) == (object)this.id92_Actions) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        // A nil Actions wrapper is consumed, and Actions is left unchanged.
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform[] a_3 = null;
                            int ca_3 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries are named Action. Each is read nullable, so an
                                        // xsi:nil Action becomes a null slot.
                                        if (((object)(this.Reader.LocalName) == (object)this.id93_Action) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_3 = ((IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform[])(this.EnsureArrayIndex(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform))));
                                            a_3[ca_3++] = this.Read3_AlertActionTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":Action");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":Action");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // An empty Actions wrapper gives a zero-length array, and a second
                            // wrapper replaces the first.
                            o.Actions = ((IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform[])(this.ShrinkArray(a_3, ca_3, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform), false)));
                        }
                    }
                    else {
                        // Children other than the first Condition and the Actions wrappers end up
                        // here.
                        this.UnknownNode(((object)(o)), ":Condition, :Actions");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Condition, :Actions");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            // A rule with no Condition child returns with Condition at its default. Nothing here
            // checks for one.
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform Read3_AlertActionTransform(bool isNullable, bool checkType) {
            // Called by Read30 at the root and for each Action inside a rule's Actions wrapper.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id1_AlertActionTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform();
            bool[] paramsRead = new bool[3];
            while (this.Reader.MoveToNextAttribute()) {
                // The attribute names here mix casing: ActionId is capitalized, targetId is not.
                // Both must match exactly.
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id94_ActionId))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    o.ActionId = this.Reader.Value;
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id95_targetId))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // TargetId and ActionId are kept as raw strings. Nothing here resolves them to
                    // anything.
                    o.TargetId = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":ActionId, :targetId");
                }
            }
            this.Reader.MoveToElement();
            // An action with only ActionId and targetId returns here, with NamedValuePairs at its
            // default.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // NamedValues holds NamedValue entries. Each is a Name/Value pair held in
                    // attributes.
                    if (((object)(this.Reader.LocalName) == (object)this.id96_NamedValues) 
                                && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                        if ((!this.ReadNull())) {
                            IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform[] a_1 = null;
                            int ca_1 = 0;
                            if (this.Reader.IsEmptyElement) {
                                this.Reader.Skip();
                            }
                            else {
                                this.Reader.ReadStartElement();
                                this.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = this.ReaderCount;
                                while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        // Entries are named NamedValue, and each is read by
                                        // Read2_NamedValuePairTransform.
                                        if (((object)(this.Reader.LocalName) == (object)this.id97_NamedValue) 
                                                    && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                                            a_1 = ((IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform[])(this.EnsureArrayIndex(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform))));
                                            a_1[ca_1++] = this.Read2_NamedValuePairTransform(true, true);
                                        }
                                        else {
                                            this.UnknownNode(null, ":NamedValue");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":NamedValue");
                                    }
                                    this.Reader.MoveToContent();
                                    this.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                this.ReadEndElement();
                            }
                            // Pairs keep document order. Repeated names are all kept, and nothing
                            // here removes duplicates.
                            o.NamedValuePairs = ((IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform[])(this.ShrinkArray(a_1, ca_1, typeof(IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform), false)));
                        }
                    }
                    else {
                        // Any child other than NamedValues is reported and skipped.
                        this.UnknownNode(((object)(o)), ":NamedValues");
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":NamedValues");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform Read6_AlertConditionTransform(bool isNullable, bool checkType) {
            // Called by Read31 at the root with both flags true, and by the Condition child of a
            // rule with isNullable false.
            System.Xml.XmlQualifiedName xsiType = checkType ? this.GetXsiType() : null;
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if ((checkType && (!(((System.Xml.XmlQualifiedName)(xsiType)) == null)))) {
                if (((object)(xsiType.Name) != (object)this.id3_AlertConditionTransform) 
                            || ((object)(xsiType.Namespace) != (object)this.id2_Item)) {
                    throw this.CreateUnknownTypeException(xsiType);
                }
            }
            if (isNull) {
                return null;
            }
            IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform o = new IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform();
            bool[] paramsRead = new bool[4];
            while (this.Reader.MoveToNextAttribute()) {
                if ((!paramsRead[0] && ((object)(this.Reader.LocalName) == (object)this.id98_ConditionType))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // ConditionType must be one of the six names in Read4. Its text differs from
                    // the statistic value type names, for example "Integer" rather than "Int".
                    o.ConditionType = this.Read4_AlertConditionType(this.Reader.Value);
                    paramsRead[0] = true;
                }
                else if ((!paramsRead[1] && ((object)(this.Reader.LocalName) == (object)this.id99_Minimum))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Minimum and Maximum stay strings. How they are compared depends on
                    // ConditionType and the comparison mode, outside this reader.
                    o.Minimum = this.Reader.Value;
                    paramsRead[1] = true;
                }
                else if ((!paramsRead[2] && ((object)(this.Reader.LocalName) == (object)this.id100_Maximum))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // Maximum is stored like Minimum, as raw attribute text.
                    o.Maximum = this.Reader.Value;
                    paramsRead[2] = true;
                }
                else if ((!paramsRead[3] && ((object)(this.Reader.LocalName) == (object)this.id101_Comparison))
                            && ((object)(this.Reader.NamespaceURI) == (object)this.id2_Item)) {
                    // The attribute is named Comparison but fills AlertConditionComparisonMode.
                    // Unknown names throw.
                    o.AlertConditionComparisonMode = this.Read5_AlertConditionComparisonType(this.Reader.Value);
                    paramsRead[3] = true;
                }
                else if ((!this.IsXmlnsAttribute(this.Reader.Name))) {
                    this.UnknownNode(((object)(o)), ":ConditionType, :Minimum, :Maximum, :Comparison");
                }
            }
            this.Reader.MoveToElement();
            // A condition has no element members, so the attribute loop reads all of it. For
            // <Condition ConditionType="Integer" Minimum="1" Maximum="5" Comparison="Range"/>, the
            // result is ConditionType Integer, Minimum "1", Maximum "5" and comparison mode Range.
            if (this.Reader.IsEmptyElement) {
                this.Reader.Skip();
                return o;
            }
            this.Reader.ReadStartElement();
            this.Reader.MoveToContent();
            int whileIterations0 = 0;
            int readerCount0 = this.ReaderCount;
            while (((this.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (this.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                // Any content between a condition's tags is reported and skipped.
                if ((this.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    this.UnknownNode(((object)(o)), "");
                }
                else {
                    this.UnknownNode(((object)(o)), "");
                }
                this.Reader.MoveToContent();
                this.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            this.ReadEndElement();
            return o;
        }
        
        /// <remarks/>
        private IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType Read5_AlertConditionComparisonType(string s) {
            // Maps the Comparison attribute of a condition. Each of the eleven recognized names
            // maps to the member of the same name. A condition that omits the attribute never
            // reaches this method.
            switch (s) {
                case "Unknown":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.Unknown;
                case "IsNotAvailable":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.IsNotAvailable;
                case "IsAvailable":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.IsAvailable;
                case "IsLessThan":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.IsLessThan;
                case "IsGreaterThan":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.IsGreaterThan;
                case "Range":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.Range;
                case "EqualTo":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.EqualTo;
                case "NotEqualTo":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.NotEqualTo;
                case "Contains":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.Contains;
                case "DoesNotContain":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.DoesNotContain;
                case "MatchesPrefix":
                    return IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType.MatchesPrefix;
            }
            throw this.CreateUnknownConstantException(s, typeof(IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType));
        }
        
        /// <remarks/>
        private PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType Read4_AlertConditionType(string s) {
            // Maps the ConditionType attribute. Each of the six recognized names maps to the
            // member of the same name.
            switch (s) {
                case "Bool":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Bool;
                case "Integer":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Integer;
                case "Double":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Double;
                case "TimeStamp":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.TimeStamp;
                case "TimeSpan":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.TimeSpan;
                case "String":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.String;
            }
            throw this.CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType));
        }
        
        /// <remarks/>
        private PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity Read7_AlertSeverity(string s) {
            // Maps a rule's severity attribute. The text must be exactly one of None, Normal,
            // Minor, Major, Warning or Critical.
            switch (s) {
                case "None":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.None;
                case "Normal":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Normal;
                case "Minor":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Minor;
                case "Major":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Major;
                case "Warning":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Warning;
                case "Critical":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Critical;
            }
            throw this.CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity));
        }
        
        /// <remarks/>
        private PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode Read10_AlertSetAccessMode(string s) {
            // Maps the accessMode attribute of an alert set. Case and surrounding whitespace must
            // match exactly.
            switch (s) {
                case "None":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.None;
                case "OwnerDefault":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.OwnerDefault;
                case "Owned":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.Owned;
                case "Shared":
                    return PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.Shared;
            }
            throw this.CreateUnknownConstantException(s, typeof(PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode));
        }
        
        /// <remarks/>
        protected override void InitCallbacks() {
        }
        
        /// <remarks/>
        protected override void InitIDs() {
            // Every name compared by reference above must be added here. Adding it to the reader's
            // own NameTable makes the reader return this same string instance for matching nodes.
            this.id56_AccessControlRights = this.Reader.NameTable.Add("AccessControlRights");
            // Description is the element form used by the statistic types. The attribute form
            // description is added separately below, because NameTable entries are case-sensitive.
            this.id17_Description = this.Reader.NameTable.Add("Description");
            this.id19_UnitString = this.Reader.NameTable.Add("UnitString");
            this.id31_Expanded = this.Reader.NameTable.Add("Expanded");
            // id11_Item and id12_Item hold type names used both as root element names and as
            // xsi:type names.
            this.id11_Item = this.Reader.NameTable.Add("ParameterTypeDefinitionLocalizationTransform");
            this.id28_AdditionalFlag = this.Reader.NameTable.Add("AdditionalFlag");
            this.id93_Action = this.Reader.NameTable.Add("Action");
            this.id76_subscribedByUser = this.Reader.NameTable.Add("subscribedByUser");
            this.id22_ValueStringMappings = this.Reader.NameTable.Add("ValueStringMappings");
            this.id89_Rule = this.Reader.NameTable.Add("Rule");
            this.id88_Rules = this.Reader.NameTable.Add("Rules");
            // Id and id, added below, are different atoms. Which one a reader compares against
            // decides which spelling it accepts.
            this.id16_Id = this.Reader.NameTable.Add("Id");
            this.id48_LowerBoundType = this.Reader.NameTable.Add("LowerBoundType");
            this.id40_ParameterType = this.Reader.NameTable.Add("ParameterType");
            this.id83_type = this.Reader.NameTable.Add("type");
            this.id65_Name = this.Reader.NameTable.Add("Name");
            this.id82_AlertSetSubscriberTransform = this.Reader.NameTable.Add("AlertSetSubscriberTransform");
            this.id7_DrillDownHintStringTransform = this.Reader.NameTable.Add("DrillDownHintStringTransform");
            this.id44_Value = this.Reader.NameTable.Add("Value");
            // The order of these Add calls does not matter. Each call only returns the shared
            // instance for its string.
            this.id46_Precision = this.Reader.NameTable.Add("Precision");
            // id62_Item is the xsi:type name for the schema root. The root element itself is
            // matched by id13_StatisticSchema.
            this.id62_Item = this.Reader.NameTable.Add("StatisticCatalogSchemaTransform");
            this.id66_AlertSetTransform = this.Reader.NameTable.Add("AlertSetTransform");
            this.id3_AlertConditionTransform = this.Reader.NameTable.Add("AlertConditionTransform");
            this.id13_StatisticSchema = this.Reader.NameTable.Add("StatisticSchema");
            this.id25_Parameters = this.Reader.NameTable.Add("Parameters");
            this.id55_ParameterTypeDefinition = this.Reader.NameTable.Add("ParameterTypeDefinition");
            this.id5_AlertRuleTransform = this.Reader.NameTable.Add("AlertRuleTransform");
            this.id37_StatId = this.Reader.NameTable.Add("StatId");
            this.id53_StatisticDefinition = this.Reader.NameTable.Add("StatisticDefinition");
            this.id74_description = this.Reader.NameTable.Add("description");
            this.id70_created = this.Reader.NameTable.Add("created");
            this.id67_id = this.Reader.NameTable.Add("id");
            this.id75_subscribedByOther = this.Reader.NameTable.Add("subscribedByOther");
            this.id27_AdditionalFlags = this.Reader.NameTable.Add("AdditionalFlags");
            this.id47_Units = this.Reader.NameTable.Add("Units");
            this.id84_action = this.Reader.NameTable.Add("action");
            this.id20_Data = this.Reader.NameTable.Add("Data");
            this.id1_AlertActionTransform = this.Reader.NameTable.Add("AlertActionTransform");
            this.id92_Actions = this.Reader.NameTable.Add("Actions");
            this.id95_targetId = this.Reader.NameTable.Add("targetId");
            this.id64_Locale = this.Reader.NameTable.Add("Locale");
            this.id12_Item = this.Reader.NameTable.Add("ParameterTypeDefinitionTransform");
            this.id45_ValueType = this.Reader.NameTable.Add("ValueType");
            this.id71_modified = this.Reader.NameTable.Add("modified");
            this.id8_DrillDownTransform = this.Reader.NameTable.Add("DrillDownTransform");
            this.id30_DrillDown = this.Reader.NameTable.Add("DrillDown");
            this.id72_modifiedBy = this.Reader.NameTable.Add("modifiedBy");
            this.id90_severity = this.Reader.NameTable.Add("severity");
            this.id32_TypeHint = this.Reader.NameTable.Add("TypeHint");
            this.id54_ParameterTypeDefinitions = this.Reader.NameTable.Add("ParameterTypeDefinitions");
            this.id23_Mapping = this.Reader.NameTable.Add("Mapping");
            this.id49_LowerBoundValue = this.Reader.NameTable.Add("LowerBoundValue");
            this.id21_SortIndex = this.Reader.NameTable.Add("SortIndex");
            this.id98_ConditionType = this.Reader.NameTable.Add("ConditionType");
            this.id51_UpperBoundValue = this.Reader.NameTable.Add("UpperBoundValue");
            // StatisticDefinitionTransform is both the root element name for Read43 and the type
            // name Read27 checks, so one atom covers both tests.
            this.id15_StatisticDefinitionTransform = this.Reader.NameTable.Add("StatisticDefinitionTransform");
            this.id60_AccessControlLists = this.Reader.NameTable.Add("AccessControlLists");
            this.id73_displayString = this.Reader.NameTable.Add("displayString");
            this.id96_NamedValues = this.Reader.NameTable.Add("NamedValues");
            this.id63_Group = this.Reader.NameTable.Add("Group");
            this.id52_StatisticDefinitions = this.Reader.NameTable.Add("StatisticDefinitions");
            this.id24_ParametersVector = this.Reader.NameTable.Add("ParametersVector");
            this.id94_ActionId = this.Reader.NameTable.Add("ActionId");
            this.id87_statisticKey = this.Reader.NameTable.Add("statisticKey");
            this.id101_Comparison = this.Reader.NameTable.Add("Comparison");
            this.id68_ownerId = this.Reader.NameTable.Add("ownerId");
            this.id29_DrillDowns = this.Reader.NameTable.Add("DrillDowns");
            this.id58_License = this.Reader.NameTable.Add("License");
            this.id50_UpperBoundType = this.Reader.NameTable.Add("UpperBoundType");
            this.id42_modType = this.Reader.NameTable.Add("modType");
            this.id4_AlertDefinitionTransform = this.Reader.NameTable.Add("AlertDefinitionTransform");
            this.id14_StatisticCategoryTransform = this.Reader.NameTable.Add("StatisticCategoryTransform");
            // entry is the subscriber element name inside an alert set's targets wrapper.
            this.id81_entry = this.Reader.NameTable.Add("entry");
            this.id85_subscribed = this.Reader.NameTable.Add("subscribed");
            this.id86_force = this.Reader.NameTable.Add("force");
            this.id34_HintString = this.Reader.NameTable.Add("HintString");
            this.id79_AlertDefinition = this.Reader.NameTable.Add("AlertDefinition");
            this.id43_ValueStringMapping = this.Reader.NameTable.Add("ValueStringMapping");
            this.id80_targets = this.Reader.NameTable.Add("targets");
            this.id99_Minimum = this.Reader.NameTable.Add("Minimum");
            this.id100_Maximum = this.Reader.NameTable.Add("Maximum");
            this.id78_Definitions = this.Reader.NameTable.Add("Definitions");
            this.id97_NamedValue = this.Reader.NameTable.Add("NamedValue");
            this.id9_NamedValuePairTransform = this.Reader.NameTable.Add("NamedValuePairTransform");
            this.id39_StatSubCat = this.Reader.NameTable.Add("StatSubCat");
            this.id10_ParameterSetTransform = this.Reader.NameTable.Add("ParameterSetTransform");
            this.id26_SWCompatible = this.Reader.NameTable.Add("SWCompatible");
            // AlertSet is used only by Read34. The type name AlertSetTransform is a separate atom.
            this.id6_AlertSet = this.Reader.NameTable.Add("AlertSet");
            this.id59_PreserveOrder = this.Reader.NameTable.Add("PreserveOrder");
            this.id18_DisplayString = this.Reader.NameTable.Add("DisplayString");
            this.id35_Lang = this.Reader.NameTable.Add("Lang");
            this.id38_StatCat = this.Reader.NameTable.Add("StatCat");
            this.id36_SoftwareCompatible = this.Reader.NameTable.Add("SoftwareCompatible");
            // id2_Item is the namespace atom that every element and attribute test requires.
            // Changing it changes which namespace all input must use.
            this.id2_Item = this.Reader.NameTable.Add("");
            this.id57_Licenses = this.Reader.NameTable.Add("Licenses");
            this.id61_AccessControlList = this.Reader.NameTable.Add("AccessControlList");
            this.id69_ownerDisplayName = this.Reader.NameTable.Add("ownerDisplayName");
            this.id41_Mod = this.Reader.NameTable.Add("Mod");
            this.id33_HintStrings = this.Reader.NameTable.Add("HintStrings");
            this.id77_accessMode = this.Reader.NameTable.Add("accessMode");
            // Condition is added last. Like the others, its atom must exist before Read8 compares
            // a child name with it.
            this.id91_Condition = this.Reader.NameTable.Add("Condition");
        }
    }
}
