/*
 * Deserialized form of one statistic category element, turned into library objects on demand.
 * ConvertToCategory builds a StatisticCategory from the id, the whitespace-stripped display string
 * and description, and the raw access-control and license arrays. GetDefinitions and
 * GetParameterTypeDefinitions each convert their XML array once. They cache the result in a
 * private field and return that same collection on every later call. GetDefinitions passes a
 * category built by ConvertToCategory into each definition it converts.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    public class StatisticCategoryTransform
    {
        /// <summary>
        /// Filled on the first GetDefinitions call; the session given then is used for every
        /// conversion, and sessions passed on later calls are ignored.
        /// </summary>
        private SortedList<string, StatisticDefinition> _Definitions;
        /// <summary>
        /// Lazily filled cache for GetParameterTypeDefinitions, with the same first-session rule as
        /// _Definitions.
        /// </summary>
        private Dictionary<string, ParameterTypeDefinition> _ParameterTypeDefinitions;

        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement]
        public string DisplayString { get; set; }

        [XmlElement]
        public string Description { get; set; }

        public StatisticCategory ConvertToCategory()
        {
            return new StatisticCategory(Id, StatisticCatalogSchemaTransform.ReadStringStrippingAllWhiteSpace(DisplayString),
                StatisticCatalogSchemaTransform.ReadStringStrippingAllWhiteSpace(Description), AccessControlRights, Licenses);
        }

        [XmlArray("StatisticDefinitions"), XmlArrayItem("StatisticDefinition", typeof(StatisticDefinitionTransform))]
        public StatisticDefinitionTransform[] Definitions { get; set; }

        [XmlArray("ParameterTypeDefinitions"), XmlArrayItem("ParameterTypeDefinition", typeof(ParameterTypeDefinitionTransform))]
        public ParameterTypeDefinitionTransform[] ParameterTypeDefinitions { get; set; }

        [XmlArray("AccessControlRights"), XmlArrayItem("AccessControlRights", typeof(string))]
        public string[] AccessControlRights { get; set; }

        [XmlArray("Licenses"), XmlArrayItem("License", typeof(string))]
        public string[] Licenses { get; set; }

        /// <summary>
        /// Returns the definitions contained within this category.
        /// </summary>
        /// <returns>The definitions.</returns>
        /// <param name="session">Session.</param>
        public SortedList<string, StatisticDefinition> GetDefinitions(Session session)
        {
            // Return cached version if it exists.
            if (_Definitions == null)
            {
                // Keys compare case-insensitively under the current culture and stay sorted, so
                // ids "Calls" and "calls" collide and the second is treated as a duplicate.
                _Definitions = new SortedList<string, StatisticDefinition>(StringComparer.CurrentCultureIgnoreCase);
                if (Definitions != null)
                {
                    foreach (StatisticDefinitionTransform definition in Definitions)
                    {
                        // These definitions are guaranteed to be unique by Xsd but just double-check anyways
                        if (!_Definitions.ContainsKey(definition.Id))
                        {
                            // ConvertToCategory runs once per definition, so each definition
                            // receives a separately constructed StatisticCategory.
                            _Definitions.Add(definition.Id, definition.ConvertToStatisticDefinition(session, ConvertToCategory()));
                        }
                        else
                        {
                            // The first definition with a given id wins; later ones are only
                            // logged.
                            TraceTopics.Statistics.warning("Duplicate definition found. Id = {}", definition.Id);
                        }
                    }
                }
            }
            return _Definitions;
        }

        /// <summary>
        /// Returns the parameter type definitions contained within this category.
        /// </summary>
        /// <returns>The parameter types.</returns>
        /// <param name="session">Session.</param>
        public Dictionary<string, ParameterTypeDefinition> GetParameterTypeDefinitions(Session session)
        {
            // Return cached version if it already exists.
            if (_ParameterTypeDefinitions == null)
            {
                // Unlike the definitions list, this dictionary uses the default comparer, so
                // parameter type ids differing only in case are stored as separate entries.
                _ParameterTypeDefinitions = new Dictionary<string, ParameterTypeDefinition>();
                if (ParameterTypeDefinitions != null)
                {
                    foreach (ParameterTypeDefinitionTransform paramType in ParameterTypeDefinitions)
                    {
                        // These definitions are guaranteed to be unique by Xsd but just double-check anyways
                        if (!_ParameterTypeDefinitions.ContainsKey(paramType.Id))
                        {
                            _ParameterTypeDefinitions.Add(paramType.Id, paramType.ConvertToParameterTypeDefinition(session));
                        }
                        else
                        {
                            TraceTopics.Statistics.warning("Duplicate parameter type definition found. Id = {}", paramType.Id);
                        }
                    }
                }
            }
            // Returns an empty dictionary, not null, when the XML had no ParameterTypeDefinitions
            // element.
            return _ParameterTypeDefinitions;
        }
    }
}
