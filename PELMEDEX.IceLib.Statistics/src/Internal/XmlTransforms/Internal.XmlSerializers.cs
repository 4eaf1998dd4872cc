/*
 * Provides XML serialization for fourteen transform types in the XmlTransforms namespace, then
 * defines binary wire messages for parameter values. On the XML side, each per-type serializer
 * gets its reader and writer from a shared base class, tests the root element name, and forwards
 * to one numbered Read or Write method. The contract class offers three lookup tables keyed by the
 * same type-key strings, plus a type-to-serializer factory. On the message side, each SendTo
 * writes its fields in a fixed order through a NotifierWriter, and ReadFrom reads them back in
 * that same order. Subclasses append their fields after the base fields, and collections go out as
 * an Int32 count followed by the items.
 */
namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms {
    using System.Xml;
    using System.Collections;
    using System.Xml.Serialization;
    using System;
    
    
    /// <summary>
    ///Base class for implementation of type-specific serializers for the types defined with TypeScope
    ///</summary>
    internal abstract class XmlSerializer192598084 : System.Xml.Serialization.XmlSerializer {
        
        /// <summary>
        /// The XmlSerializer base obtains its reader here and then passes it to Deserialize. Every
        /// subclass therefore shares XmlSerializationReader192598084, and each numbered Read method
        /// used below must exist on that one class.
        /// </summary>
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReader192598084();
        }
        /// <summary>
        /// This is the writer counterpart of CreateReader. The XmlSerializer base creates the
        /// writer here and hands it to Serialize, where each subclass downcasts it to
        /// XmlSerializationWriter192598084.
        /// </summary>
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriter192598084();
        }
    }
    
    /// <summary>
    /// Binds AlertActionTransform to read/write pair 30. The numbers 30 through 43 follow the
    /// alphabetical order of the fourteen type names, and they must match the method names listed
    /// in the contract tables further down.
    /// </summary>
    internal sealed class AlertActionTransformSerializer : XmlSerializer192598084 {
        
        /// <summary>
        /// IsStartElement first moves past whitespace and comments to the content. It then requires
        /// the local name AlertActionTransform with an empty namespace URI, so the same element
        /// placed in a non-empty namespace is not accepted.
        /// </summary>
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("AlertActionTransform", "");
        }
        
        /// <summary>
        /// The downcast succeeds for the writer produced by the inherited CreateWriter. A writer of
        /// any other XmlSerializationWriter type makes the cast throw InvalidCastException before
        /// anything is written.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write30_AlertActionTransform(objectToSerialize);
        }
        
        /// <summary>
        /// The object built by Read30_AlertActionTransform is returned typed as object, so the
        /// caller casts it back to AlertActionTransform.
        /// </summary>
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read30_AlertActionTransform();
        }
    }
    
    /// <summary>
    /// Follows the same pattern as the AlertActionTransform serializer, using pair 31 and the root
    /// element AlertConditionTransform.
    /// </summary>
    internal sealed class AlertConditionTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // Matches only an AlertConditionTransform start element with no namespace. An element
            // with any other name yields false, and no reading is attempted.
            return xmlReader.IsStartElement("AlertConditionTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write31_AlertConditionTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read31_AlertConditionTransform();
        }
    }
    
    /// <summary>
    /// Handles AlertDefinitionTransform through Write32 and Read32. The element name tested here
    /// equals the class name, unlike the AlertSet and StatisticSchema serializers.
    /// </summary>
    internal sealed class AlertDefinitionTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("AlertDefinitionTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write32_AlertDefinitionTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read32_AlertDefinitionTransform();
        }
    }
    
    /// <summary>
    /// Handles AlertRuleTransform through pair 33. Its TypedSerializers key is the plain form, with
    /// the full type name followed by two colons.
    /// </summary>
    internal sealed class AlertRuleTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("AlertRuleTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write33_AlertRuleTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read33_AlertRuleTransform();
        }
    }
    
    /// <summary>
    /// The root element for AlertSetTransform is AlertSet, not the class name. A document that
    /// starts with &lt;AlertSet&gt; therefore passes CanDeserialize, while one that starts with
    /// &lt;AlertSetTransform&gt; fails.
    /// </summary>
    internal sealed class AlertSetTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // The tested element name must stay equal to the root name embedded in the
            // AlertSet:True: keys of the contract tables.
            return xmlReader.IsStartElement("AlertSet", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write34_AlertSet(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read34_AlertSet();
        }
    }
    
    /// <summary>
    /// Handles DrillDownHintStringTransform through pair 35. The element and class names match, so
    /// the key has no extra root segment.
    /// </summary>
    internal sealed class DrillDownHintStringTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("DrillDownHintStringTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write35_DrillDownHintStringTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read35_DrillDownHintStringTransform();
        }
    }
    
    /// <summary>
    /// Handles DrillDownTransform through pair 36.
    /// </summary>
    internal sealed class DrillDownTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("DrillDownTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write36_DrillDownTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read36_DrillDownTransform();
        }
    }
    
    /// <summary>
    /// Handles NamedValuePairTransform through pair 37.
    /// </summary>
    internal sealed class NamedValuePairTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("NamedValuePairTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write37_NamedValuePairTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read37_NamedValuePairTransform();
        }
    }
    
    /// <summary>
    /// Handles ParameterSetTransform through pair 38.
    /// </summary>
    internal sealed class ParameterSetTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("ParameterSetTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write38_ParameterSetTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read38_ParameterSetTransform();
        }
    }
    
    /// <summary>
    /// For this long type name the method pair is simply called Write39_Item and Read39_Item, so
    /// only the number 39 ties it to ParameterTypeDefinitionLocalizationTransform. Keep that number
    /// aligned with ReadMethods and WriteMethods.
    /// </summary>
    internal sealed class ParameterTypeDefinitionLocalizationTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("ParameterTypeDefinitionLocalizationTransform", "");
        }
        
        /// <summary>
        /// Write39_Item is the writer entry for ParameterTypeDefinitionLocalizationTransform, as
        /// the ReadMethods and WriteMethods tables confirm.
        /// </summary>
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write39_Item(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read39_Item();
        }
    }
    
    /// <summary>
    /// Like the localization serializer, this one uses the generic pair name, here Write40_Item and
    /// Read40_Item, for ParameterTypeDefinitionTransform.
    /// </summary>
    internal sealed class ParameterTypeDefinitionTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("ParameterTypeDefinitionTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write40_Item(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read40_Item();
        }
    }
    
    /// <summary>
    /// StatisticCatalogSchemaTransform reads and writes the root element StatisticSchema. Its
    /// contract key therefore carries StatisticSchema:True: after the type name.
    /// </summary>
    internal sealed class StatisticCatalogSchemaTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // Only <StatisticSchema> in the empty namespace is accepted here. The class name
            // StatisticCatalogSchemaTransform never appears as an element name.
            return xmlReader.IsStartElement("StatisticSchema", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write41_StatisticSchema(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read41_StatisticSchema();
        }
    }
    
    /// <summary>
    /// Handles StatisticCategoryTransform through pair 42.
    /// </summary>
    internal sealed class StatisticCategoryTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("StatisticCategoryTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write42_StatisticCategoryTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read42_StatisticCategoryTransform();
        }
    }
    
    /// <summary>
    /// Handles StatisticDefinitionTransform through pair 43, the last number in the series.
    /// </summary>
    internal sealed class StatisticDefinitionTransformSerializer : XmlSerializer192598084 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("StatisticDefinitionTransform", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter192598084)writer).Write43_StatisticDefinitionTransform(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader192598084)reader).Read43_StatisticDefinitionTransform();
        }
    }
    
    /// <summary>
    ///Implementation of the XmlSerializerContract class returned by the type serializers generated with sgen.exe
    ///</summary>
    internal class XmlSerializerContract92598084 : System.Xml.Serialization.XmlSerializerImplementation {
        /// <summary>
        /// Stays null until ReadMethods is first read. After that it holds the table mapping each
        /// type key to the name of its reader method.
        /// </summary>
        private Hashtable readMethods = null;
        
        /// <summary>
        /// Stays null until WriteMethods is first read. After that it holds the same keys mapped to
        /// writer method names.
        /// </summary>
        private Hashtable writeMethods = null;
        
        /// <summary>
        /// Stays null until TypedSerializers is first read. After that it holds one reusable
        /// serializer instance per type key.
        /// </summary>
        private Hashtable typedSerializers = null;
        
        /// <summary>
        /// Each access returns a new reader, so callers never share reader state through this
        /// property.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializationReader Reader {
            get {
                return new XmlSerializationReader192598084();
            }
        }
        
        /// <summary>
        /// Each access returns a new writer, and no writer is cached on the contract.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriter192598084();
            }
        }
        
        /// <summary>
        /// The table is filled in a local variable and stored only once all fourteen entries are
        /// present. The inner null check keeps an already stored table rather than replacing it.
        /// </summary>
        public override System.Collections.Hashtable ReadMethods {
            get {
                if ((this.readMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    // A key is the full type name followed by two colons. For example, the key for
                    // AlertActionTransform maps to the method name Read30_AlertActionTransform.
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform::"] = "Read30_AlertActionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform::"] = "Read31_AlertConditionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform::"] = "Read32_AlertDefinitionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform::"] = "Read33_AlertRuleTransform";
                    // This key adds the root element name AlertSet and a True flag after the type
                    // name. The identical string has to appear in WriteMethods and
                    // TypedSerializers, or lookups that pair the tables would miss.
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform::AlertSet:True:"] = "Read34_AlertSet";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform::"] = "Read35_DrillDownHintStringTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform::"] = "Read36_DrillDownTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform::"] = "Read37_NamedValuePairTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform::"] = "Read38_ParameterSetTransform";
                    // The value here is the bare name Read39_Item, matching the method the
                    // localization serializer calls.
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform::"] = "Read39_Item";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform::"] = "Read40_Item";
                    // This key carries StatisticSchema:True:, mirroring the root element checked
                    // by StatisticCatalogSchemaTransformSerializer.
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform::StatisticSchema:True:"] = "Read41_StatisticSchema";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform::"] = "Read42_StatisticCategoryTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform::"] = "Read43_StatisticDefinitionTransform";
                    if ((this.readMethods == null)) {
                        this.readMethods = _tmp;
                    }
                }
                return this.readMethods;
            }
        }
        
        /// <summary>
        /// Mirrors ReadMethods with the same fourteen keys, but maps each key to a Write method
        /// name. It is built lazily with the same local-then-publish steps.
        /// </summary>
        public override System.Collections.Hashtable WriteMethods {
            get {
                if ((this.writeMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    // The key here must equal the ReadMethods key for the same type. Only the
                    // method prefix changes from Read to Write.
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform::"] = "Write30_AlertActionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform::"] = "Write31_AlertConditionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform::"] = "Write32_AlertDefinitionTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform::"] = "Write33_AlertRuleTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform::AlertSet:True:"] = "Write34_AlertSet";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform::"] = "Write35_DrillDownHintStringTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform::"] = "Write36_DrillDownTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform::"] = "Write37_NamedValuePairTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform::"] = "Write38_ParameterSetTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform::"] = "Write39_Item";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform::"] = "Write40_Item";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform::StatisticSchema:True:"] = "Write41_StatisticSchema";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform::"] = "Write42_StatisticCategoryTransform";
                    _tmp["PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform::"] = "Write43_StatisticDefinitionTransform";
                    if ((this.writeMethods == null)) {
                        this.writeMethods = _tmp;
                    }
                }
                return this.writeMethods;
            }
        }
        
        /// <summary>
        /// Hashtable.Add throws ArgumentException when a key is duplicated, so a key listed twice
        /// fails on first access instead of silently overwriting. The order of entries differs from
        /// the other tables, which does not matter for a hashtable.
        /// </summary>
        public override System.Collections.Hashtable TypedSerializers {
            get {
                if ((this.typedSerializers == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    // Each entry holds one serializer instance that is created once per contract
                    // and reused. GetSerializer, by contrast, returns a fresh instance on every
                    // call.
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform::", new StatisticDefinitionTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform::", new AlertRuleTransformSerializer());
                    // This key includes the StatisticSchema root segment, the same as in
                    // ReadMethods and WriteMethods.
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform::StatisticSchema:True:", new StatisticCatalogSchemaTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform::", new AlertActionTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform::", new StatisticCategoryTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform::", new AlertConditionTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform::", new DrillDownTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform::", new ParameterSetTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform::", new DrillDownHintStringTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform::", new AlertDefinitionTransformSerializer());
                    // The AlertSet key here must match the AlertSet:True: form used in the other
                    // two tables.
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform::AlertSet:True:", new AlertSetTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform::", new ParameterTypeDefinitionTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform::", new NamedValuePairTransformSerializer());
                    _tmp.Add("PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform::", new ParameterTypeDefinitionLocalizationTransformSerializer());
                    if ((this.typedSerializers == null)) {
                        this.typedSerializers = _tmp;
                    }
                }
                return this.typedSerializers;
            }
        }
        
        /// <summary>
        /// Uses exact Type equality, so a subclass of one of these types, or any unrelated type
        /// such as typeof(object), returns false. The fourteen checks cover the same types as the
        /// tables above.
        /// </summary>
        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform))) {
                return true;
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform))) {
                return true;
            }
            // Any type not matched above reaches this point, including a null argument, since null
            // equals none of the typeof values.
            return false;
        }
        
        /// <summary>
        /// Returns a new serializer on every call for the same fourteen types that CanSerialize
        /// accepts. Adding a type therefore means updating CanSerialize, GetSerializer and all
        /// three tables together.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertActionTransform))) {
                return new AlertActionTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionTransform))) {
                return new AlertConditionTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertDefinitionTransform))) {
                return new AlertDefinitionTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertRuleTransform))) {
                return new AlertRuleTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertSetTransform))) {
                return new AlertSetTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownHintStringTransform))) {
                return new DrillDownHintStringTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.DrillDownTransform))) {
                return new DrillDownTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.NamedValuePairTransform))) {
                return new NamedValuePairTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterSetTransform))) {
                return new ParameterSetTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionLocalizationTransform))) {
                return new ParameterTypeDefinitionLocalizationTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.ParameterTypeDefinitionTransform))) {
                return new ParameterTypeDefinitionTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCatalogSchemaTransform))) {
                return new StatisticCatalogSchemaTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticCategoryTransform))) {
                return new StatisticCategoryTransformSerializer();
            }
            if ((type == typeof(PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.StatisticDefinitionTransform))) {
                return new StatisticDefinitionTransformSerializer();
            }
            // Types outside the list produce null rather than an exception, so callers must test
            // the result.
            return null;
        }
    }
}
namespace PELMEDEX.IceLib.Statistics.Internal.Messages {
    using System.Xml.Serialization;
    using System.Collections;
    using System.Xml.Schema;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Sends two strings in the order Type, then Value. Each setter also raises a has-set flag,
    /// which SendTo checks so it can tell a field that was never assigned from one that was set to
    /// null.
    /// </summary>
    internal class ParameterValueItem : PELMEDEX.IceLib.Internal.Messages.Message {
        
        protected string _Type;
        
        /// <summary>
        /// Turns true on any assignment through Type, null included. Writing _Type directly does
        /// not touch it.
        /// </summary>
        protected bool _InternalUseOnlyHasSetType;
        
        protected string _Value;
        
        /// <summary>
        /// Turns true on any assignment through Value. Subclasses keep their own flags for the
        /// fields they add.
        /// </summary>
        protected bool _InternalUseOnlyHasSetValue;
        
        public string Type {
            get {
                return this._Type;
            }
            set {
                this._Type = value;
                this._InternalUseOnlyHasSetType = true;
            }
        }
        
        public string Value {
            get {
                return this._Value;
            }
            set {
                this._Value = value;
                this._InternalUseOnlyHasSetValue = true;
            }
        }
        
        /// <summary>
        /// Each field is checked with its flag and name before it is written. The order Type, Value
        /// must match ReadFrom exactly, since the stream carries no field names. This level always
        /// returns true.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetType, "Type");
            writer.Write(this.Type);
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetValue, "Value");
            writer.Write(this.Value);
            return true;
        }
        
        /// <summary>
        /// Reads through the property setters, so both has-set flags become true and the same
        /// object can be passed to SendTo without further setup. Returning this allows chained
        /// calls.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            this.Type = reader.ReadString();
            this.Value = reader.ReadString();
            return this;
        }
    }
    
    /// <summary>
    /// Adds DisplayText after the base fields, giving the wire layout Type, Value, DisplayText.
    /// </summary>
    internal class ParameterValueItemUpdate : ParameterValueItem {
        
        protected string _DisplayText;
        
        protected bool _InternalUseOnlyHasSetDisplayText;
        
        public string DisplayText {
            get {
                return this._DisplayText;
            }
            set {
                this._DisplayText = value;
                this._InternalUseOnlyHasSetDisplayText = true;
            }
        }
        
        /// <summary>
        /// The base fields are written first. If the base reports false, nothing more is written,
        /// so a stream never gets DisplayText without the fields that precede it.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            if ((base.SendTo(session, writer) == false)) {
                return false;
            }
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetDisplayText, "DisplayText");
            writer.Write(this.DisplayText);
            return true;
        }
        
        /// <summary>
        /// Calls base.ReadFrom first, which positions the reader just past Value, and then reads
        /// the added field.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterParameterValueItem(session, reader);
        }
        
        /// <summary>
        /// Reads only the trailing DisplayText string. It assumes Type and Value have already been
        /// consumed, which ReadFrom arranges by calling base.ReadFrom first.
        /// </summary>
        internal ParameterValueItemUpdate ReadFromAfterParameterValueItem(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            this.DisplayText = reader.ReadString();
            return this;
        }
    }
    
    /// <summary>
    /// Adds Description as the last field. A full item is therefore four strings: Type, Value,
    /// DisplayText and Description.
    /// </summary>
    internal class ParameterValueQueryItem : ParameterValueItemUpdate {
        
        protected string _Description;
        
        protected bool _InternalUseOnlyHasSetDescription;
        
        public string Description {
            get {
                return this._Description;
            }
            set {
                this._Description = value;
                this._InternalUseOnlyHasSetDescription = true;
            }
        }
        
        /// <summary>
        /// Writes the three inherited strings through base.SendTo, then Description. Stopping when
        /// the base returns false keeps the field order intact on the stream.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            if ((base.SendTo(session, writer) == false)) {
                return false;
            }
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetDescription, "Description");
            writer.Write(this.Description);
            return true;
        }
        
        /// <summary>
        /// The read order is Type, Value, DisplayText, then Description, matching SendTo.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterParameterValueItemUpdate(session, reader);
        }
        
        /// <summary>
        /// Reads only Description and expects the three earlier strings to be consumed already, as
        /// ReadFrom does through base.ReadFrom.
        /// </summary>
        internal ParameterValueQueryItem ReadFromAfterParameterValueItemUpdate(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            this.Description = reader.ReadString();
            return this;
        }
    }
    
    /// <summary>
    /// Carries an ordered list of query items. The list starts empty, so sending a new instance
    /// writes only a count of 0.
    /// </summary>
    internal class AssociatedParameterValuePath : PELMEDEX.IceLib.Internal.Messages.Message {
        
        protected System.Collections.Generic.List<ParameterValueQueryItem> _AssociatedParameterValues = new System.Collections.Generic.List<ParameterValueQueryItem>();
        
        /// <summary>
        /// The setter accepts any list and replaces the current one without a has-set flag. This
        /// collection has no flag for SendTo to check.
        /// </summary>
        public System.Collections.Generic.List<ParameterValueQueryItem> AssociatedParameterValues {
            get {
                return this._AssociatedParameterValues;
            }
            set {
                this._AssociatedParameterValues = value;
            }
        }
        
        /// <summary>
        /// Writes an Int32 count, then each item's four strings in list order. Nothing separates
        /// the items, so the reader relies on the count and the fixed item layout.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            // Write out number of elements in collection
            writer.Write(this._AssociatedParameterValues.Count);
            for (int i = 0; (i < this._AssociatedParameterValues.Count); i++) {
                ParameterValueQueryItem _AssociatedParameterValuesItem = this._AssociatedParameterValues[i];
                // SendTo is virtual, so each element writes all fields of its runtime type.
                _AssociatedParameterValuesItem.SendTo(session, writer);
            }
            return true;
        }
        
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            // The count is read as an Int32. A count of zero, or a negative value, skips the loop
            // and leaves an empty list.
            int tmp0 = reader.ReadInt32();
            // Elements collect in a new list that replaces the property only at the end. If
            // reading throws partway through, the previous list is left in place.
            System.Collections.Generic.List<ParameterValueQueryItem> tmpl1 = new System.Collections.Generic.List<ParameterValueQueryItem>();
            for (int tmpc2 = 0; (tmpc2 < tmp0); tmpc2 = (tmpc2 + 1)) {
                // Each element is a new ParameterValueQueryItem, so every element consumes exactly
                // four strings from the stream.
                ParameterValueQueryItem _AssociatedParameterValuesItem = new ParameterValueQueryItem();
                _AssociatedParameterValuesItem.ReadFrom(session, reader);
                tmpl1.Add(_AssociatedParameterValuesItem);
            }
            this.AssociatedParameterValues = tmpl1;
            return this;
        }
    }
    
    /// <summary>
    /// Wire layout is a Boolean, then an Int32, then a nested query item written inline with no
    /// count or presence marker in front of it.
    /// </summary>
    internal class ValidatedParameterValue : PELMEDEX.IceLib.Internal.Messages.Message {
        
        protected bool _ValueIsValid;
        
        protected bool _InternalUseOnlyHasSetValueIsValid;
        
        protected int _MatchingValues;
        
        protected bool _InternalUseOnlyHasSetMatchingValues;
        
        /// <summary>
        /// Holds the nested item. SendTo dereferences it directly, so it must be non-null when the
        /// message is sent.
        /// </summary>
        protected ParameterValueQueryItem _ValidatedValue;
        
        protected bool _InternalUseOnlyHasSetValidatedValue;
        
        public bool ValueIsValid {
            get {
                return this._ValueIsValid;
            }
            set {
                this._ValueIsValid = value;
                this._InternalUseOnlyHasSetValueIsValid = true;
            }
        }
        
        public int MatchingValues {
            get {
                return this._MatchingValues;
            }
            set {
                this._MatchingValues = value;
                this._InternalUseOnlyHasSetMatchingValues = true;
            }
        }
        
        public ParameterValueQueryItem ValidatedValue {
            get {
                return this._ValidatedValue;
            }
            set {
                this._ValidatedValue = value;
                this._InternalUseOnlyHasSetValidatedValue = true;
            }
        }
        
        /// <summary>
        /// The fields are checked and written in order: ValueIsValid, MatchingValues, then the
        /// nested item's four strings. The nested SendTo result does not affect the true returned
        /// here.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetValueIsValid, "ValueIsValid");
            writer.Write(this.ValueIsValid);
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetMatchingValues, "MatchingValues");
            writer.Write(this.MatchingValues);
            this.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetValidatedValue, "ValidatedValue");
            // The nested item writes itself into the same stream right after MatchingValues, and
            // its own flag checks apply to its four strings.
            this.ValidatedValue.SendTo(session, writer);
            return true;
        }
        
        /// <summary>
        /// Reads in the same order as SendTo. Using the setters marks all three has-set flags.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            this.ValueIsValid = reader.ReadBoolean();
            this.MatchingValues = reader.ReadInt32();
            // A new nested item is created on every read, replacing any earlier one rather than
            // refilling it.
            this.ValidatedValue = new ParameterValueQueryItem();
            this.ValidatedValue.ReadFrom(session, reader);
            return this;
        }
    }
    
    /// <summary>
    /// Works like AssociatedParameterValuePath, but its elements are plain ParameterValueItem
    /// objects, so each element on the wire is just Type and Value.
    /// </summary>
    internal class AssociatedParameterQuery : PELMEDEX.IceLib.Internal.Messages.Message {
        
        protected System.Collections.Generic.List<ParameterValueItem> _ParameterValues = new System.Collections.Generic.List<ParameterValueItem>();
        
        public System.Collections.Generic.List<ParameterValueItem> ParameterValues {
            get {
                return this._ParameterValues;
            }
            set {
                this._ParameterValues = value;
            }
        }
        
        /// <summary>
        /// Writes an Int32 count followed by each element. Because ReadFrom builds plain items that
        /// read two strings each, a subclass instance placed in this list would write more fields
        /// than the reader takes.
        /// </summary>
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer) {
            // Write out number of elements in collection
            writer.Write(this._ParameterValues.Count);
            for (int i = 0; (i < this._ParameterValues.Count); i++) {
                ParameterValueItem _ParameterValuesItem = this._ParameterValues[i];
                _ParameterValuesItem.SendTo(session, writer);
            }
            return true;
        }
        
        /// <summary>
        /// Reads the count, then that many two-string items into a new list, and assigns the list
        /// only after every element has been read.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader) {
            int tmp0 = reader.ReadInt32();
            System.Collections.Generic.List<ParameterValueItem> tmpl1 = new System.Collections.Generic.List<ParameterValueItem>();
            for (int tmpc2 = 0; (tmpc2 < tmp0); tmpc2 = (tmpc2 + 1)) {
                // Each element is a base ParameterValueItem, which reads exactly Type and Value
                // from the stream.
                ParameterValueItem _ParameterValuesItem = new ParameterValueItem();
                _ParameterValuesItem.ReadFrom(session, reader);
                tmpl1.Add(_ParameterValuesItem);
            }
            this.ParameterValues = tmpl1;
            return this;
        }
    }
}
