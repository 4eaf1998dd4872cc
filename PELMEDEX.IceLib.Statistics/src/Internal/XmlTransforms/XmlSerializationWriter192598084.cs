/*
 * Turns the statistics catalog and alert-set object graphs into XML through the helpers inherited
 * from XmlSerializationWriter. Each public WriteNN method is an entry point for one root type. It
 * starts the document, writes a nil root element when given null, and otherwise hands the object
 * to a private per-type writer. Those writers put a type's attributes first and then its child
 * elements, calling each other for nested objects: alert set, definitions, rules, then conditions
 * and actions, then named values; and schema, category, statistic definitions and parameter type
 * definitions. Small switch methods turn enum values into fixed XML text, and a collection becomes
 * a wrapper element with one child per item.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using PELMEDEX.IceLib.Statistics.Alerts;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Declares no fields of its own; every write goes through the writer and the namespace and
    /// object bookkeeping held by the XmlSerializationWriter base class.
    /// </summary>
    internal class XmlSerializationWriter192598084 : XmlSerializationWriter
    {
        /// <summary>
        /// Entry point for a standalone action. WriteStartDocument runs before the null check, so a
        /// null argument still yields a well-formed document holding one nil AlertActionTransform
        /// element. TopLevelElement must come before the nested call so the base class treats the
        /// next element as the document root. The cast throws InvalidCastException when o is some
        /// other type.
        /// </summary>
        public void Write30_AlertActionTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"AlertActionTransform", @"");
                return;
            }
            TopLevelElement();
            Write3_AlertActionTransform(@"AlertActionTransform", @"", ((AlertActionTransform)o), true, false);
        }

        /// <summary>
        /// Same entry pattern for a lone condition: a null argument becomes a nil
        /// AlertConditionTransform root rather than an empty document, and a non-null one is
        /// written with its four attributes.
        /// </summary>
        public void Write31_AlertConditionTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"AlertConditionTransform", @"");
                return;
            }
            TopLevelElement();
            Write6_AlertConditionTransform(@"AlertConditionTransform", @"", ((AlertConditionTransform)o), true, false);
        }

        /// <summary>
        /// Root for one alert definition. Its rules, and each rule's condition and actions, are
        /// written beneath it by the chain of private writers that starts at
        /// Write9_AlertDefinitionTransform.
        /// </summary>
        public void Write32_AlertDefinitionTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"AlertDefinitionTransform", @"");
                return;
            }
            TopLevelElement();
            Write9_AlertDefinitionTransform(@"AlertDefinitionTransform", @"", ((AlertDefinitionTransform)o), true, false);
        }

        /// <summary>
        /// Root for a single rule written without its surrounding definition. The isNullable
        /// argument passed below cannot matter, because null has already been handled above and the
        /// nested writer always receives a non-null object here.
        /// </summary>
        public void Write33_AlertRuleTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"AlertRuleTransform", @"");
                return;
            }
            TopLevelElement();
            Write8_AlertRuleTransform(@"AlertRuleTransform", @"", ((AlertRuleTransform)o), true, false);
        }

        /// <summary>
        /// The root element is named AlertSet rather than AlertSetTransform, while the argument
        /// must still be an AlertSetTransform; a null argument produces a nil AlertSet element.
        /// </summary>
        public void Write34_AlertSet(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"AlertSet", @"");
                return;
            }
            TopLevelElement();
            Write14_AlertSetTransform(@"AlertSet", @"", ((AlertSetTransform)o), true, false);
        }

        /// <summary>
        /// Root for one localized hint string; the hint text ends up as the element's text content
        /// instead of a child element.
        /// </summary>
        public void Write35_DrillDownHintStringTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"DrillDownHintStringTransform", @"");
                return;
            }
            TopLevelElement();
            Write15_DrillDownHintStringTransform(@"DrillDownHintStringTransform", @"", ((DrillDownHintStringTransform)o), true, false);
        }

        /// <summary>
        /// Root for one drill-down, written with its hint strings nested inside.
        /// </summary>
        public void Write36_DrillDownTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"DrillDownTransform", @"");
                return;
            }
            TopLevelElement();
            Write16_DrillDownTransform(@"DrillDownTransform", @"", ((DrillDownTransform)o), true, false);
        }

        /// <summary>
        /// Root for one name/value pair. A pair whose Name and Value are both null still produces
        /// an element, but an empty one, because null attributes are skipped.
        /// </summary>
        public void Write37_NamedValuePairTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"NamedValuePairTransform", @"");
                return;
            }
            TopLevelElement();
            Write2_NamedValuePairTransform(@"NamedValuePairTransform", @"", ((NamedValuePairTransform)o), true, false);
        }

        /// <summary>
        /// Root for one parameter set. The same private writer also serves the Parameters items
        /// inside a statistic definition.
        /// </summary>
        public void Write38_ParameterSetTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"ParameterSetTransform", @"");
                return;
            }
            TopLevelElement();
            Write17_ParameterSetTransform(@"ParameterSetTransform", @"", ((ParameterSetTransform)o), true, false);
        }

        /// <summary>
        /// Root for a parameter type localization. Write18_Item writes its Locale attribute and its
        /// DisplayString and Description children.
        /// </summary>
        public void Write39_Item(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"ParameterTypeDefinitionLocalizationTransform", @"");
                return;
            }
            TopLevelElement();
            Write18_Item(@"ParameterTypeDefinitionLocalizationTransform", @"", ((ParameterTypeDefinitionLocalizationTransform)o), true, false);
        }

        /// <summary>
        /// Root for a parameter type definition. The same writer is used for each
        /// ParameterTypeDefinition inside a category.
        /// </summary>
        public void Write40_Item(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"ParameterTypeDefinitionTransform", @"");
                return;
            }
            TopLevelElement();
            Write19_Item(@"ParameterTypeDefinitionTransform", @"", ((ParameterTypeDefinitionTransform)o), true, false);
        }

        /// <summary>
        /// The root element is named StatisticSchema. Its content is a single Group element holding
        /// the category, so the schema object adds no attributes of its own.
        /// </summary>
        public void Write41_StatisticSchema(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"StatisticSchema", @"");
                return;
            }
            TopLevelElement();
            Write29_Item(@"StatisticSchema", @"", ((StatisticCatalogSchemaTransform)o), true, false);
        }

        /// <summary>
        /// Root for one category, including every definition and parameter type definition it
        /// contains.
        /// </summary>
        public void Write42_StatisticCategoryTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"StatisticCategoryTransform", @"");
                return;
            }
            TopLevelElement();
            Write28_StatisticCategoryTransform(@"StatisticCategoryTransform", @"", ((StatisticCategoryTransform)o), true, false);
        }

        /// <summary>
        /// Root for one statistic definition written outside any category.
        /// </summary>
        public void Write43_StatisticDefinitionTransform(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"StatisticDefinitionTransform", @"");
                return;
            }
            TopLevelElement();
            Write27_StatisticDefinitionTransform(@"StatisticDefinitionTransform", @"", ((StatisticDefinitionTransform)o), true, false);
        }

        /// <summary>
        /// Writes one statistic definition: the Id attribute, then Description, DisplayString,
        /// UnitString, Data, SortIndex, value mappings, parameter sets, SWCompatible, flags,
        /// drill-downs and Expanded. The order of these calls is the child order in the output.
        /// Description comes before DisplayString here, the reverse of the order
        /// Write28_StatisticCategoryTransform uses.
        /// </summary>
        private void Write27_StatisticDefinitionTransform(string n, string ns, StatisticDefinitionTransform o, bool isNullable, bool needType)
        {
            // A null object becomes a nil element only when the caller allows it. Collection items
            // pass true, so a null entry keeps its place as a nil element; single child objects
            // pass false, so a null one simply does not appear.
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            // needType is false at every call site in this class, so this exact-type check always
            // runs and WriteXsiType below never fires. An instance of a subclass throws here
            // instead of being written as the base type.
            if (!needType) { if (t != typeof(StatisticDefinitionTransform)) throw CreateUnknownTypeException(o); }
            // Passing o here, and passing it again to WriteEndElement(o) at the end, brackets the
            // object for the base class's object tracking. The two calls must stay paired on every
            // path that returns normally.
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"StatisticDefinitionTransform", @"");
            // The base helpers skip null strings, so an unset Id, Description or UnitString leaves
            // no attribute or element rather than an empty one.
            WriteAttribute(@"Id", @"", ((System.String)o.@Id));
            WriteElementString(@"Description", @"", ((System.String)o.@Description));
            WriteElementString(@"DisplayString", @"", ((System.String)o.@DisplayString));
            WriteElementString(@"UnitString", @"", ((System.String)o.@UnitString));
            // Data is written with isNullable false: when ValueDefinition is null, no Data element
            // appears at all.
            Write23_Data(@"Data", @"", ((StatisticDefinitionTransform.Data)o.@ValueDefinition), false, false);
            // SortIndex is an int formatted by XmlConvert, independent of the current culture; for
            // example 12 becomes 12 and -1 becomes -1. The Raw variant writes the text without
            // escaping, which suits output made only of digits and a minus sign.
            WriteElementStringRaw(@"SortIndex", @"", System.Xml.XmlConvert.ToString((int)((int)o.@SortIndex)));
            // Mappings go inside a ValueStringMappings wrapper as Mapping elements. A null array
            // omits the wrapper, an empty array yields an empty wrapper, and a null entry yields a
            // nil Mapping.
            StatisticDefinitionTransform.ValueStringMapping[] a0 = ((StatisticDefinitionTransform.ValueStringMapping[])o.@ValueStringMappings);
            if (a0 != null)
            {
                WriteStartElement(@"ValueStringMappings", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write24_ValueStringMapping(@"Mapping", @"", ((StatisticDefinitionTransform.ValueStringMapping)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            // Parameter sets nest under a ParametersVector wrapper as Parameters elements, with
            // the same null rules as the mappings above.
            ParameterSetTransform[] a1 = ((ParameterSetTransform[])o.@ParameterSets);
            if (a1 != null)
            {
                WriteStartElement(@"ParametersVector", @"", null, false);
                for (int ia1 = 0; ia1 < a1.Length; ia1++)
                {
                    Write17_ParameterSetTransform(@"Parameters", @"", ((ParameterSetTransform)a1[ia1]), true, false);
                }
                WriteEndElement();
            }
            // SWCompatible is also written with isNullable false, so a null CompatibleWith leaves
            // no SWCompatible element.
            Write25_SoftwareCompatible(@"SWCompatible", @"", ((StatisticDefinitionTransform.SoftwareCompatible)o.@CompatibleWith), false, false);
            // Each flag is written as its own AdditionalFlag text element. Write26_Item throws for
            // any value that is not exactly one of its listed members, and that can happen after
            // earlier children have already been written.
            InternalStatisticDefinitionFlags[] a2 = ((InternalStatisticDefinitionFlags[])o.@Flags);
            if (a2 != null)
            {
                WriteStartElement(@"AdditionalFlags", @"", null, false);
                for (int ia2 = 0; ia2 < a2.Length; ia2++)
                {
                    WriteElementString(@"AdditionalFlag", @"", Write26_Item(((InternalStatisticDefinitionFlags)a2[ia2])));
                }
                WriteEndElement();
            }
            // Drill-downs go inside a DrillDowns wrapper as DrillDown elements; a null entry
            // becomes a nil DrillDown.
            DrillDownTransform[] a3 = ((DrillDownTransform[])o.@DrillDowns);
            if (a3 != null)
            {
                WriteStartElement(@"DrillDowns", @"", null, false);
                for (int ia3 = 0; ia3 < a3.Length; ia3++)
                {
                    Write16_DrillDownTransform(@"DrillDown", @"", ((DrillDownTransform)a3[ia3]), true, false);
                }
                WriteEndElement();
            }
            // Expanded is always written, as the child after drill-downs; XmlConvert renders it as
            // lowercase true or false.
            WriteElementStringRaw(@"Expanded", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@Expanded)));
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a drill-down as Id and TypeHint attributes, each omitted when null, followed by
        /// its hint strings.
        /// </summary>
        private void Write16_DrillDownTransform(string n, string ns, DrillDownTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(DrillDownTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"DrillDownTransform", @"");
            WriteAttribute(@"Id", @"", ((System.String)o.@Id));
            WriteAttribute(@"TypeHint", @"", ((System.String)o.@TypeHint));
            // Hint strings go inside a HintStrings wrapper as HintString elements. A null array
            // omits the wrapper and a null entry becomes a nil HintString.
            DrillDownHintStringTransform[] a0 = ((DrillDownHintStringTransform[])o.@HintStrings);
            if (a0 != null)
            {
                WriteStartElement(@"HintStrings", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write15_DrillDownHintStringTransform(@"HintString", @"", ((DrillDownHintStringTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes one hint as a Lang attribute plus the hint text as the element's own content.
        /// </summary>
        private void Write15_DrillDownHintStringTransform(string n, string ns, DrillDownHintStringTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(DrillDownHintStringTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"DrillDownHintStringTransform", @"");
            WriteAttribute(@"Lang", @"", ((System.String)o.@Lang));
            // With a null HintString, the element keeps only its Lang attribute. WriteValue
            // escapes the text, so a < inside a hint is written as &lt;.
            if (((System.String)o.@HintString) != null) WriteValue(((System.String)o.@HintString));
            WriteEndElement(o);
        }

        /// <summary>
        /// Turns a flag into its XML token. Only the two listed members have a mapping. Any other
        /// value goes to the default branch, which throws an exception carrying the number,
        /// formatted with the invariant culture, and the enum's full type name.
        /// </summary>
        private string Write26_Item(InternalStatisticDefinitionFlags v)
        {
            string s = null;
            switch (v)
            {
                case InternalStatisticDefinitionFlags.SuppressInUI: s = @"SuppressInUI"; break;
                case InternalStatisticDefinitionFlags.SuppressInAlerts: s = @"SuppressInAlerts"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.InternalStatisticDefinitionFlags");
            }
            return s;
        }

        /// <summary>
        /// Writes SWCompatible as an element with no content that carries StatId, StatCat and
        /// StatSubCat attributes; each one that is null is left off.
        /// </summary>
        private void Write25_SoftwareCompatible(string n, string ns, StatisticDefinitionTransform.SoftwareCompatible o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(StatisticDefinitionTransform.SoftwareCompatible)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"SoftwareCompatible", @"");
            WriteAttribute(@"StatId", @"", ((System.String)o.@StatId));
            WriteAttribute(@"StatCat", @"", ((System.String)o.@StatCat));
            WriteAttribute(@"StatSubCat", @"", ((System.String)o.@StatSubCat));
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes one parameter set. Unlike the other lists in this class, ParameterType strings go
        /// directly under the element with no wrapper. A null entry is dropped rather than written
        /// as nil, because WriteElementString skips nulls, so the XML cannot show that a null was
        /// there.
        /// </summary>
        private void Write17_ParameterSetTransform(string n, string ns, ParameterSetTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(ParameterSetTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ParameterSetTransform", @"");
            System.String[] a0 = ((System.String[])o.@ParameterTypes);
            if (a0 != null)
            {
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    WriteElementString(@"ParameterType", @"", ((System.String)a0[ia0]));
                }
            }
            int[] a1 = ((int[])o.@Modifiers);
            if (a1 != null)
            {
                // Modifiers go in a Mod wrapper. For example [1, 3] produces Mod with two modType
                // children holding 1 and 3; an empty array gives an empty Mod and a null array
                // gives none.
                WriteStartElement(@"Mod", @"", null, false);
                for (int ia1 = 0; ia1 < a1.Length; ia1++)
                {
                    WriteElementStringRaw(@"modType", @"", System.Xml.XmlConvert.ToString((int)a1[ia1]));
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a mapping as an element with no content whose Value and DisplayString attributes
        /// hold the two strings unchanged.
        /// </summary>
        private void Write24_ValueStringMapping(string n, string ns, StatisticDefinitionTransform.ValueStringMapping o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(StatisticDefinitionTransform.ValueStringMapping)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ValueStringMapping", @"");
            WriteAttribute(@"Value", @"", ((System.String)o.@Value));
            WriteAttribute(@"DisplayString", @"", ((System.String)o.@DisplayString));
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes the value description entirely as attributes. The three enums go through their
        /// switch methods, Precision goes through XmlConvert, and the two bound values stay as the
        /// strings given.
        /// </summary>
        private void Write23_Data(string n, string ns, StatisticDefinitionTransform.Data o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(StatisticDefinitionTransform.Data)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"Data", @"");
            // Each enum attribute is converted as it is written, so an out-of-range ValueType,
            // Units or bound type throws part-way through the element, after its start tag has
            // already gone to the writer.
            WriteAttribute(@"ValueType", @"", Write20_StatisticValueType(((StatisticValueType)o.@ValueType)));
            WriteAttribute(@"Precision", @"", System.Xml.XmlConvert.ToString((int)((int)o.@Precision)));
            WriteAttribute(@"Units", @"", Write21_StatisticUnits(((StatisticUnits)o.@Units)));
            // Both bound types use the same mapping. The bound value strings are written unchanged
            // and left out when null; for example, LowerBoundType None with a null LowerBoundValue
            // writes only LowerBoundType="None".
            WriteAttribute(@"LowerBoundType", @"", Write22_BoundValueType(((BoundValueType)o.@LowerBoundType)));
            WriteAttribute(@"LowerBoundValue", @"", ((System.String)o.@LowerBoundValue));
            WriteAttribute(@"UpperBoundType", @"", Write22_BoundValueType(((BoundValueType)o.@UpperBoundType)));
            WriteAttribute(@"UpperBoundValue", @"", ((System.String)o.@UpperBoundValue));
            WriteEndElement(o);
        }

        /// <summary>
        /// Maps the three bound kinds to their member names and throws on any other value.
        /// </summary>
        private string Write22_BoundValueType(BoundValueType v)
        {
            string s = null;
            switch (v)
            {
                case BoundValueType.None: s = @"None"; break;
                case BoundValueType.Dynamic: s = @"Dynamic"; break;
                case BoundValueType.Fixed: s = @"Fixed"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.BoundValueType");
            }
            return s;
        }

        /// <summary>
        /// Maps each of the six listed units to its member name and throws on any other value.
        /// </summary>
        private string Write21_StatisticUnits(StatisticUnits v)
        {
            string s = null;
            switch (v)
            {
                case StatisticUnits.None: s = @"None"; break;
                case StatisticUnits.Milliseconds: s = @"Milliseconds"; break;
                case StatisticUnits.Seconds: s = @"Seconds"; break;
                case StatisticUnits.Gigabytes: s = @"Gigabytes"; break;
                case StatisticUnits.Kilobytes: s = @"Kilobytes"; break;
                case StatisticUnits.Percent: s = @"Percent"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.StatisticUnits");
            }
            return s;
        }

        /// <summary>
        /// Every member is written under its own name except StatusMessageKey, which is written as
        /// StatusMessage, so for that one value the XML token and the member name differ.
        /// </summary>
        private string Write20_StatisticValueType(StatisticValueType v)
        {
            string s = null;
            switch (v)
            {
                case StatisticValueType.NotSupported: s = @"NotSupported"; break;
                case StatisticValueType.Null: s = @"Null"; break;
                case StatisticValueType.Error: s = @"Error"; break;
                case StatisticValueType.Int: s = @"Int"; break;
                case StatisticValueType.Double: s = @"Double"; break;
                case StatisticValueType.String: s = @"String"; break;
                case StatisticValueType.Bool: s = @"Bool"; break;
                case StatisticValueType.TimeStamp: s = @"TimeStamp"; break;
                case StatisticValueType.TimeDuration: s = @"TimeDuration"; break;
                case StatisticValueType.Duration: s = @"Duration"; break;
                case StatisticValueType.FutureDuration: s = @"FutureDuration"; break;
                case StatisticValueType.FiniteDuration: s = @"FiniteDuration"; break;
                case StatisticValueType.Percent: s = @"Percent"; break;
                case StatisticValueType.StatusMessageKey: s = @"StatusMessage"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.StatisticValueType");
            }
            return s;
        }

        /// <summary>
        /// Writes a category: the Id attribute, DisplayString, Description, then definitions,
        /// parameter type definitions, access control rights and licenses, each list in its own
        /// wrapper and each wrapper omitted when its array is null.
        /// </summary>
        private void Write28_StatisticCategoryTransform(string n, string ns, StatisticCategoryTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(StatisticCategoryTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"StatisticCategoryTransform", @"");
            WriteAttribute(@"Id", @"", ((System.String)o.@Id));
            WriteElementString(@"DisplayString", @"", ((System.String)o.@DisplayString));
            WriteElementString(@"Description", @"", ((System.String)o.@Description));
            StatisticDefinitionTransform[] a0 = ((StatisticDefinitionTransform[])o.@Definitions);
            if (a0 != null)
            {
                // Each definition is written through Write27_StatisticDefinitionTransform, so an
                // invalid enum or flag inside any one definition stops the whole category part-way
                // through.
                WriteStartElement(@"StatisticDefinitions", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write27_StatisticDefinitionTransform(@"StatisticDefinition", @"", ((StatisticDefinitionTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            ParameterTypeDefinitionTransform[] a1 = ((ParameterTypeDefinitionTransform[])o.@ParameterTypeDefinitions);
            if (a1 != null)
            {
                WriteStartElement(@"ParameterTypeDefinitions", @"", null, false);
                for (int ia1 = 0; ia1 < a1.Length; ia1++)
                {
                    Write19_Item(@"ParameterTypeDefinition", @"", ((ParameterTypeDefinitionTransform)a1[ia1]), true, false);
                }
                WriteEndElement();
            }
            // The wrapper and its items are both named AccessControlRights, so these elements nest
            // two deep. A null right becomes a nil element rather than being dropped, because
            // WriteNullableStringLiteral writes nulls explicitly.
            System.String[] a2 = ((System.String[])o.@AccessControlRights);
            if (a2 != null)
            {
                WriteStartElement(@"AccessControlRights", @"", null, false);
                for (int ia2 = 0; ia2 < a2.Length; ia2++)
                {
                    WriteNullableStringLiteral(@"AccessControlRights", @"", ((System.String)a2[ia2]));
                }
                WriteEndElement();
            }
            // Licenses go in a Licenses wrapper as License items; a null license is written as a
            // nil License.
            System.String[] a3 = ((System.String[])o.@Licenses);
            if (a3 != null)
            {
                WriteStartElement(@"Licenses", @"", null, false);
                for (int ia3 = 0; ia3 < a3.Length; ia3++)
                {
                    WriteNullableStringLiteral(@"License", @"", ((System.String)a3[ia3]));
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a parameter type definition: Id and PreserveOrder attributes, DisplayString and
        /// Description children, then its access control lists.
        /// </summary>
        private void Write19_Item(string n, string ns, ParameterTypeDefinitionTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(ParameterTypeDefinitionTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ParameterTypeDefinitionTransform", @"");
            WriteAttribute(@"Id", @"", ((System.String)o.@Id));
            // PreserveOrder is a bool, so it is always present, written as true or false.
            WriteAttribute(@"PreserveOrder", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@PreserveOrder)));
            WriteElementString(@"DisplayString", @"", ((System.String)o.@DisplayString));
            WriteElementString(@"Description", @"", ((System.String)o.@Description));
            // Access control lists go in an AccessControlLists wrapper as AccessControlList items,
            // with null entries written as nil elements.
            System.String[] a0 = ((System.String[])o.@AccessControlLists);
            if (a0 != null)
            {
                WriteStartElement(@"AccessControlLists", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    WriteNullableStringLiteral(@"AccessControlList", @"", ((System.String)a0[ia0]));
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes the schema element around its category. Because the category is passed with
        /// isNullable false, a schema whose Category is null yields an empty StatisticSchema
        /// element.
        /// </summary>
        private void Write29_Item(string n, string ns, StatisticCatalogSchemaTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(StatisticCatalogSchemaTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"StatisticCatalogSchemaTransform", @"");
            Write28_StatisticCategoryTransform(@"Group", @"", ((StatisticCategoryTransform)o.@Category), false, false);
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a localization entry as a Locale attribute with DisplayString and Description
        /// children, each left out when null.
        /// </summary>
        private void Write18_Item(string n, string ns, ParameterTypeDefinitionLocalizationTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(ParameterTypeDefinitionLocalizationTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"ParameterTypeDefinitionLocalizationTransform", @"");
            WriteAttribute(@"Locale", @"", ((System.String)o.@Locale));
            WriteElementString(@"DisplayString", @"", ((System.String)o.@DisplayString));
            WriteElementString(@"Description", @"", ((System.String)o.@Description));
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a pair as an element with no content and Name and Value attributes, each left out
        /// when null.
        /// </summary>
        private void Write2_NamedValuePairTransform(string n, string ns, NamedValuePairTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(NamedValuePairTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"NamedValuePairTransform", @"");
            WriteAttribute(@"Name", @"", ((System.String)o.@Name));
            WriteAttribute(@"Value", @"", ((System.String)o.@Value));
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes an alert set. All of its scalar data goes into attributes with lowercase names.
        /// created and modified are taken from string properties and written unchanged. Definitions
        /// follow under Definitions, and subscribers under targets.
        /// </summary>
        private void Write14_AlertSetTransform(string n, string ns, AlertSetTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(AlertSetTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertSetTransform", @"");
            WriteAttribute(@"id", @"", ((System.String)o.@Id));
            WriteAttribute(@"ownerId", @"", ((System.String)o.@Owner));
            WriteAttribute(@"ownerDisplayName", @"", ((System.String)o.@OwnerDisplayName));
            WriteAttribute(@"created", @"", ((System.String)o.@CreatedString));
            WriteAttribute(@"modified", @"", ((System.String)o.@ModifiedString));
            WriteAttribute(@"modifiedBy", @"", ((System.String)o.@ModifiedBy));
            WriteAttribute(@"displayString", @"", ((System.String)o.@DisplayString));
            WriteAttribute(@"description", @"", ((System.String)o.@Description));
            // Both subscription booleans and accessMode are always present. The booleans become
            // true or false, and accessMode goes through Write10_AlertSetAccessMode, which throws
            // on a value it does not list.
            WriteAttribute(@"subscribedByOther", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@SubscribedByOther)));
            WriteAttribute(@"subscribedByUser", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@SubscribedByUser)));
            WriteAttribute(@"accessMode", @"", Write10_AlertSetAccessMode(((AlertSetAccessMode)o.@AccessMode)));
            // Definitions are written as AlertDefinition elements; a null entry becomes a nil
            // AlertDefinition.
            AlertDefinitionTransform[] a0 = ((AlertDefinitionTransform[])o.@Definitions);
            if (a0 != null)
            {
                WriteStartElement(@"Definitions", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write9_AlertDefinitionTransform(@"AlertDefinition", @"", ((AlertDefinitionTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            // Subscribers are written inside a targets wrapper, one entry element each; a null
            // subscriber becomes a nil entry.
            AlertSetSubscriberTransform[] a1 = ((AlertSetSubscriberTransform[])o.@Subscribers);
            if (a1 != null)
            {
                WriteStartElement(@"targets", @"", null, false);
                for (int ia1 = 0; ia1 < a1.Length; ia1++)
                {
                    Write13_AlertSetSubscriberTransform(@"entry", @"", ((AlertSetSubscriberTransform)a1[ia1]), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes one subscriber: the id, then type and action converted through their switch
        /// methods, then the two subscription booleans.
        /// </summary>
        private void Write13_AlertSetSubscriberTransform(string n, string ns, AlertSetSubscriberTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(AlertSetSubscriberTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertSetSubscriberTransform", @"");
            WriteAttribute(@"id", @"", ((System.String)o.@Id));
            WriteAttribute(@"type", @"", Write11_AlertSetSubscriberType(((PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType)o.@Type)));
            WriteAttribute(@"action", @"", Write12_AlertSetSubscriberAction(((PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction)o.@Action)));
            // subscribed and force are always written, as true or false.
            WriteAttribute(@"subscribed", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@IsSubscribed)));
            WriteAttribute(@"force", @"", System.Xml.XmlConvert.ToString((bool)((bool)o.@IsSubscriptionForced)));
            WriteEndElement(o);
        }

        /// <summary>
        /// Maps the three subscriber actions to their member names; any other value throws.
        /// </summary>
        private string Write12_AlertSetSubscriberAction(PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction v)
        {
            string s = null;
            switch (v)
            {
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Unknown: s = @"Unknown"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Add: s = @"Add"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction.Remove: s = @"Remove"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberAction");
            }
            return s;
        }

        /// <summary>
        /// Maps the four subscriber kinds to their member names; any other value throws.
        /// </summary>
        private string Write11_AlertSetSubscriberType(PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType v)
        {
            string s = null;
            switch (v)
            {
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Unknown: s = @"Unknown"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.User: s = @"User"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Workgroup: s = @"Workgroup"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType.Role: s = @"Role"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Alerts.AlertSetSubscriberType");
            }
            return s;
        }

        /// <summary>
        /// Writes an alert definition with id, displayString, description and statisticKey
        /// attributes, then its rules.
        /// </summary>
        private void Write9_AlertDefinitionTransform(string n, string ns, AlertDefinitionTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(AlertDefinitionTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertDefinitionTransform", @"");
            WriteAttribute(@"id", @"", ((System.String)o.@Id));
            WriteAttribute(@"displayString", @"", ((System.String)o.@DisplayString));
            WriteAttribute(@"description", @"", ((System.String)o.@Description));
            WriteAttribute(@"statisticKey", @"", ((System.String)o.@StatisticKey));
            // Rules go inside a Rules wrapper as Rule elements; a null array omits the wrapper and
            // a null rule becomes a nil Rule.
            AlertRuleTransform[] a0 = ((AlertRuleTransform[])o.@Rules);
            if (a0 != null)
            {
                WriteStartElement(@"Rules", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write8_AlertRuleTransform(@"Rule", @"", ((AlertRuleTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a rule: id and severity attributes, then its Condition, then its actions.
        /// Severity is converted before Condition is written, so an invalid severity throws before
        /// any child appears.
        /// </summary>
        private void Write8_AlertRuleTransform(string n, string ns, AlertRuleTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(AlertRuleTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertRuleTransform", @"");
            WriteAttribute(@"id", @"", ((System.String)o.@Id));
            WriteAttribute(@"severity", @"", Write7_AlertSeverity(((PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity)o.@Severity)));
            // Condition is passed with isNullable false, so a rule without a condition simply has
            // no Condition child.
            Write6_AlertConditionTransform(@"Condition", @"", ((AlertConditionTransform)o.@Condition), false, false);
            AlertActionTransform[] a0 = ((AlertActionTransform[])o.@Actions);
            if (a0 != null)
            {
                WriteStartElement(@"Actions", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write3_AlertActionTransform(@"Action", @"", ((AlertActionTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes an action as ActionId and targetId attributes followed by its named values.
        /// </summary>
        private void Write3_AlertActionTransform(string n, string ns, AlertActionTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            System.Type t = o.GetType();
            if (!needType) { if (t != typeof(AlertActionTransform)) throw CreateUnknownTypeException(o); }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertActionTransform", @"");
            WriteAttribute(@"ActionId", @"", ((System.String)o.@ActionId));
            WriteAttribute(@"targetId", @"", ((System.String)o.@TargetId));
            // Named values go inside a NamedValues wrapper as NamedValue elements; a null entry
            // becomes a nil NamedValue.
            NamedValuePairTransform[] a0 = ((NamedValuePairTransform[])o.@NamedValuePairs);
            if (a0 != null)
            {
                WriteStartElement(@"NamedValues", @"", null, false);
                for (int ia0 = 0; ia0 < a0.Length; ia0++)
                {
                    Write2_NamedValuePairTransform(@"NamedValue", @"", ((NamedValuePairTransform)a0[ia0]), true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a condition as four attributes in the order ConditionType, Minimum, Maximum,
        /// Comparison. Minimum and Maximum are written unchanged and left out when null. The
        /// Comparison attribute comes from the AlertConditionComparisonMode property.
        /// </summary>
        private void Write6_AlertConditionTransform(string n, string ns, AlertConditionTransform o, bool isNullable, bool needType)
        {
            if (((object)o) == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(AlertConditionTransform)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"AlertConditionTransform", @"");
            WriteAttribute(@"ConditionType", @"", Write4_AlertConditionType(((PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType)o.@ConditionType)));
            WriteAttribute(@"Minimum", @"", ((System.String)o.@Minimum));
            WriteAttribute(@"Maximum", @"", ((System.String)o.@Maximum));
            WriteAttribute(@"Comparison", @"", Write5_AlertConditionComparisonType(((AlertConditionComparisonType)o.@AlertConditionComparisonMode)));
            WriteEndElement(o);
        }

        /// <summary>
        /// Maps the eleven listed comparison kinds to their member names; any other value throws.
        /// </summary>
        private string Write5_AlertConditionComparisonType(AlertConditionComparisonType v)
        {
            string s = null;
            switch (v)
            {
                case AlertConditionComparisonType.Unknown: s = @"Unknown"; break;
                case AlertConditionComparisonType.IsNotAvailable: s = @"IsNotAvailable"; break;
                case AlertConditionComparisonType.IsAvailable: s = @"IsAvailable"; break;
                case AlertConditionComparisonType.IsLessThan: s = @"IsLessThan"; break;
                case AlertConditionComparisonType.IsGreaterThan: s = @"IsGreaterThan"; break;
                case AlertConditionComparisonType.Range: s = @"Range"; break;
                case AlertConditionComparisonType.EqualTo: s = @"EqualTo"; break;
                case AlertConditionComparisonType.NotEqualTo: s = @"NotEqualTo"; break;
                case AlertConditionComparisonType.Contains: s = @"Contains"; break;
                case AlertConditionComparisonType.DoesNotContain: s = @"DoesNotContain"; break;
                case AlertConditionComparisonType.MatchesPrefix: s = @"MatchesPrefix"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Internal.XmlTransforms.AlertConditionComparisonType");
            }
            return s;
        }

        /// <summary>
        /// Maps the six listed condition value kinds to their member names; any other value throws.
        /// </summary>
        private string Write4_AlertConditionType(PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType v)
        {
            string s = null;
            switch (v)
            {
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Bool: s = @"Bool"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Integer: s = @"Integer"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.Double: s = @"Double"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.TimeStamp: s = @"TimeStamp"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.TimeSpan: s = @"TimeSpan"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType.String: s = @"String"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Alerts.AlertConditionType");
            }
            return s;
        }

        /// <summary>
        /// Maps the six listed severities to their member names by value, so the text does not
        /// depend on the order of the members; any other value throws.
        /// </summary>
        private string Write7_AlertSeverity(PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity v)
        {
            string s = null;
            switch (v)
            {
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.None: s = @"None"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Normal: s = @"Normal"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Minor: s = @"Minor"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Major: s = @"Major"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Warning: s = @"Warning"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity.Critical: s = @"Critical"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Alerts.AlertSeverity");
            }
            return s;
        }

        /// <summary>
        /// Maps the four listed access modes to their member names; any other value throws.
        /// </summary>
        private string Write10_AlertSetAccessMode(PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode v)
        {
            string s = null;
            switch (v)
            {
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.None: s = @"None"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.OwnerDefault: s = @"OwnerDefault"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.Owned: s = @"Owned"; break;
                case PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode.Shared: s = @"Shared"; break;
                default: throw CreateInvalidEnumValueException(((System.Int64)v).ToString(System.Globalization.CultureInfo.InvariantCulture), @"PELMEDEX.IceLib.Statistics.Alerts.AlertSetAccessMode");
            }
            return s;
        }

        /// <summary>
        /// The base class requires this override, and nothing is registered in it.
        /// </summary>
        protected override void InitCallbacks()
        {
        }
    }
}
