/*
 * Deserialized form of one statistic definition element, and its conversion into a
 * StatisticDefinition. ConvertToStatisticDefinition gathers the parameter sets, value-to-text
 * mappings, compatibility item, public flags and drill-downs. It builds the definition with
 * whitespace-stripped strings, then attaches an SDData and parses the lower and upper bound
 * strings into statistic values. The nested ValueStringMapping, Data and SoftwareCompatible
 * classes only carry XML attributes for that step. Bound parsing goes through
 * BoundsValueTypeFromData, which folds the duration-like value types into Duration before the
 * factory is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    public class StatisticDefinitionTransform
    {
        [XmlAttribute]
        public string Id
        { get; set; }

        [XmlElement]
        public string Description
        { get; set; }

        [XmlElement]
        public string DisplayString
        { get; set; }

        [XmlElement]
        public string UnitString
        { get; set; }

        /// <summary>
        /// Bound to the Data element; holds the value type, precision, units and bound strings used
        /// by ConvertToStatisticDefinition.
        /// </summary>
        [XmlElement("Data", typeof(StatisticDefinitionTransform.Data))]
        public Data ValueDefinition
        { get; set; }

        /// <summary>
        /// If the SortIndex element is absent, the serializer leaves the default 0.
        /// </summary>
        [XmlElement("SortIndex", typeof(int))]
        public int SortIndex
        { get; set; }

        [XmlArray("ValueStringMappings"), XmlArrayItem("Mapping", typeof(ValueStringMapping))]
        public ValueStringMapping[] ValueStringMappings
        { get; set; }

        [XmlArray("ParametersVector"), XmlArrayItem("Parameters", typeof(ParameterSetTransform))]
        public ParameterSetTransform[] ParameterSets
        { get; set; }

        public class ValueStringMapping
        {
            [XmlAttribute]
            public string Value
            { get; set; }

            [XmlAttribute]
            public string DisplayString
            { get; set; }
        }

        public class Data
        {
            [XmlAttribute]
            public StatisticValueType ValueType
            { get; set; }

            [XmlAttribute]
            public int Precision
            { get; set; }

            [XmlAttribute]
            public StatisticUnits Units
            { get; set; }

            [XmlAttribute]
            public BoundValueType LowerBoundType
            { get; set; }

            [XmlAttribute]
            public string LowerBoundValue
            { get; set; }

            [XmlAttribute]
            public BoundValueType UpperBoundType
            { get; set; }

            [XmlAttribute]
            public string UpperBoundValue
            { get; set; }
        }

        [XmlElement("SWCompatible", typeof(SoftwareCompatible))]
        public SoftwareCompatible CompatibleWith
        { get; set; }

        public class SoftwareCompatible
        {
            [XmlAttribute]
            public string StatId
            { get; set; }

            [XmlAttribute]
            public string StatCat
            { get; set; }

            [XmlAttribute]
            public string StatSubCat
            { get; set; }
        }

        /// <summary>
        /// Internal flag values read from XML; only the two mapped in ConvertToStatisticDefinition
        /// reach the public definition.
        /// </summary>
        [XmlArray("AdditionalFlags"), XmlArrayItem("AdditionalFlag", typeof(InternalStatisticDefinitionFlags))]
        public InternalStatisticDefinitionFlags[] Flags
        { get; set; }

        [XmlArray("DrillDowns"), XmlArrayItem("DrillDown", typeof(DrillDownTransform))]
        public DrillDownTransform[] DrillDowns
        { get; set; }

        [XmlElement]
        public bool Expanded { get; set; }

        /// <summary>
        /// Requires the Data element, since ValueDefinition is dereferenced without a check.
        /// </summary>
        public StatisticDefinition ConvertToStatisticDefinition(Session session, StatisticCategory category)
        {
            List<RequiredParametersDefinition> requiredParametersSets = new List<RequiredParametersDefinition>();

            if (ParameterSets != null)
            {
                foreach (ParameterSetTransform paramSet in ParameterSets)
                {
                    // Null entries and sets without any parameter type are skipped, so a
                    // definition with no usable sets gets an empty requiredParametersSets list.
                    if (paramSet != null)
                    {
                        string[] parameterTypes = paramSet.ParameterTypes;
                        if (parameterTypes != null && (parameterTypes.Length) > 0)
                        {
                            List<ParameterTypeId> typeIds = new List<ParameterTypeId>();
                            foreach (string type in parameterTypes)
                            {
                                // Each type string becomes a ParameterTypeId, whose equality and
                                // ordering are case-sensitive invariant-culture comparisons of
                                // this string.
                                typeIds.Add(new ParameterTypeId(type));
                            }

                            ParameterSetModifiers modifiers = paramSet.ConvertModifiers();
                            // This is a bit test, not equality: modifiers holding
                            // ShouldBeSuppressed together with any other bits still yield true.
                            bool shouldBeSuppressed = ((modifiers
                                & ParameterSetModifiers.ShouldBeSuppressed) == ParameterSetModifiers.ShouldBeSuppressed);

                            requiredParametersSets.Add(new RequiredParametersDefinition(typeIds, shouldBeSuppressed));
                        }
                    }
                }
            }

            // Returns an empty dictionary, never null, when no mappings are defined.
            Dictionary<string, string> stringMappings = ParseValueStringMappings();

            // Stays null when the SWCompatible element is absent; the definition is then built
            // with no compatibility item.
            SWItem swItem = null;
            if (CompatibleWith != null)
            {
                swItem = new SWItem(CompatibleWith.StatId, CompatibleWith.StatCat, CompatibleWith.StatSubCat);
            }

            // Set all flags right away because there is logic for the individual flags.
            StatisticDefinitionFlags statisticFlags = StatisticDefinitionFlags.None;
            if (Flags != null)
            {
                foreach (InternalStatisticDefinitionFlags additionalFlag in Flags)
                {
                    // Only SuppressInAlerts and SuppressInUI are mapped; any other internal flag
                    // falls through the switch and is dropped. Repeated flags are harmless because
                    // they are OR-ed in.
                    switch (additionalFlag)
                    {
                        case InternalStatisticDefinitionFlags.SuppressInAlerts:
                            statisticFlags |= StatisticDefinitionFlags.SuppressInAlerts;
                            break;
                        case InternalStatisticDefinitionFlags.SuppressInUI:
                            statisticFlags |= StatisticDefinitionFlags.SuppressInUI;
                            break;
                    }
                }
            }

            // Drill-downs are projected lazily with Select, so each DrillDown and its
            // GetHintString(session) call is produced only when the sequence is enumerated, and
            // again on each enumeration.
            StatisticDefinition definition = new StatisticDefinition(session, Id,
                    StatisticCatalogSchemaTransform.ReadStringStrippingAllWhiteSpace(DisplayString),
                    StatisticCatalogSchemaTransform.ReadStringStrippingAllWhiteSpace(Description),
                    StatisticCatalogSchemaTransform.ReadStringStrippingAllWhiteSpace(UnitString),
                    requiredParametersSets, swItem, category, stringMappings, statisticFlags, SortIndex, Expanded,
                    DrillDowns == null ? new List<DrillDown>() : DrillDowns.Select(obj => new DrillDown(obj.Id, obj.TypeHint, obj.GetHintString(session)))
                );

            // The bound strings are not copied here. They are parsed into values after SetData, so
            // the definition handed to StatisticValueFactory already has this data attached.
            SDData data = new SDData
            {
                LowerBoundType = ValueDefinition.LowerBoundType,
                Precision = ValueDefinition.Precision,
                Units = ValueDefinition.Units,
                UpperBoundType = ValueDefinition.UpperBoundType,
                ValueType = ValueDefinition.ValueType
            };

            definition.SetData(data);

            // Both bounds use the folded type from BoundsValueTypeFromData rather than
            // ValueDefinition.ValueType; for example, a FutureDuration statistic has its bound
            // strings parsed as Duration values.
            data.LowerBoundValue = StatisticValueFactory.CreateValue(BoundsValueTypeFromData(ValueDefinition), definition,
                ValueDefinition.LowerBoundValue);
            data.UpperBoundValue = StatisticValueFactory.CreateValue(BoundsValueTypeFromData(ValueDefinition), definition,
                ValueDefinition.UpperBoundValue);
            return definition;
        }

        private Dictionary<string, string> ParseValueStringMappings()
        {
            // Keys compare case-insensitively under the invariant culture, so mappings for "On"
            // and "ON" count as duplicates.
            Dictionary<string, string> stringMappings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            if (ValueStringMappings != null)
            {
                foreach (ValueStringMapping mapping in ValueStringMappings)
                {
                    // The duplicate check comes before the empty check, and the first mapping for
                    // a key is kept; later ones are logged and skipped.
                    if (stringMappings.ContainsKey(mapping.Value))
                    {
                        TraceTopics.Statistics.warning("Ignoring duplicate ValueStringMappings key: value={}, text={}", mapping.Value, mapping.DisplayString);
                        continue;
                    }

                    // A mapping missing either its value or its display text is logged and left
                    // out, so no empty key or label is added.
                    if (string.IsNullOrEmpty(mapping.Value) || string.IsNullOrEmpty(mapping.DisplayString))
                    {
                        TraceTopics.Statistics.warning("Ignoring empty ValueStringMappings value or text: value={}, text={}", mapping.Value, mapping.DisplayString);
                        continue;
                    }

                    stringMappings.Add(mapping.Value, mapping.DisplayString);
                }
            }

            return stringMappings;
        }

        /// <summary>
        /// When parsing lower and upper bounds, mappings are only defined for durations so we need to specifically
        /// map any Time/Future/FiniteDuration back to just Duration.
        /// </summary>
        /// <returns>The value type from data.</returns>
        /// <param name="data">Data.</param>
        private StatisticValueType BoundsValueTypeFromData(StatisticDefinitionTransform.Data data)
        {
            // TimeDuration, Duration, FutureDuration, FiniteDuration and StatusMessageKey all map
            // to Duration; Percent and every other type are returned unchanged.
            switch (data.ValueType)
            {
                case StatisticValueType.TimeDuration:
                case StatisticValueType.Duration:
                case StatisticValueType.FutureDuration:
                case StatisticValueType.FiniteDuration:
                case StatisticValueType.StatusMessageKey:
                    return StatisticValueType.Duration;
                case StatisticValueType.Percent:
                default:
                    return data.ValueType;
            }
        }
    }
}
