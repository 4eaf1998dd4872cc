/*
 * Loads the statistic catalog from XML files on disk into the watcher's shared DefinitionCache.
 * LoadStatisticDefinitions clears the cache and locates the definitions folder through
 * GetInstalledPath. For each XML file it deserializes a StatisticCatalogSchemaTransform and
 * appends its category, definitions, parameter types, access rights and licenses, all converted
 * with the StatisticsManager's session. A file that cannot be read or converted is logged and
 * skipped; any other failure is logged and rethrown.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;


using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Statistics.Internal.XmlTransforms;

namespace PELMEDEX.IceLib.Statistics
{
    internal class LocalStatisticCatalogProvider : IStatisticCatalogProvider
    {
        private const string STATISTICS_DIR = "StatisticDefinitions";
        /// <summary>
        /// Supplies both the DefinitionCache that is filled and the StatisticsManager whose session
        /// drives conversion.
        /// </summary>
        private readonly StatisticCatalogWatcherCache _Watcher = null;


        internal LocalStatisticCatalogProvider(StatisticCatalogWatcherCache watcher)
        {
            _Watcher = watcher;
        }

        public StatisticCatalogChangedEventArgs LoadStatisticDefinitions()
        {
			using (ScopeTrace scope = TraceTopics.Statistics.scope("StatisticCatalogProvider.LoadStatisticDefinitions"))
            {
                try
                {
                    XmlNameTable nameTable = new NameTable();
                    // Clearing first makes each load replace the cache; if a later step throws,
                    // the cache is left empty or holding only the files appended so far.
                    _Watcher.DefinitionCache.Clear();
                    // Read in the statistic definitions.
                    string currentPath = GetInstalledPath();
                    if (currentPath != null)
                    {
                        string[] files = Directory.GetFiles(currentPath, "*.xml");
                        foreach (string filePath in files)
                        {
							TraceTopics.Statistics.status("Reading in text file: {}", filePath);

                            // GetFiles with a three-letter extension pattern also matches longer
                            // extensions such as ".xmlx", so this case-sensitive check keeps only
                            // names ending in lowercase ".xml".
                            if (filePath.EndsWith(".xml"))
                            {
                                try
                                {
                                    using (TextReader reader = new StreamReader(filePath))
                                    {
                                        // The whole text is read first so the inner catch can
                                        // include it in its log entry.
                                        string xmlSchema = reader.ReadToEnd();
                                        try
                                        {
                                            var serializer = new StatisticCatalogSchemaTransformSerializer();
                                            // If deserialization returns anything other than a
                                            // StatisticCatalogSchemaTransform, the file is skipped
                                            // without a log entry.
                                            var file = serializer.Deserialize(new StringReader(xmlSchema)) as StatisticCatalogSchemaTransform;
                                            if (file != null)
                                            {
                                                // Conversion runs inside the try, so an exception
                                                // from GetDefinitions, GetParameterTypeDefinitions
                                                // or the list copies is logged with the XML, and
                                                // only this file is lost.
                                                _Watcher.DefinitionCache.Append(
                                                    file.GetCategory(_Watcher.StatisticsManager.Session),
                                                    file.Category.GetDefinitions(_Watcher.StatisticsManager.Session),
                                                    file.Category.GetParameterTypeDefinitions(_Watcher.StatisticsManager.Session),
                                                    new List<string>(file.Category.AccessControlRights),
                                                    new List<string>(file.Category.Licenses));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
											TraceTopics.Statistics.exception(ex, "Cannot read statistic definition category. XML={}", xmlSchema);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
									TraceTopics.Statistics.exception(ex, "Cannot read statistic definition file. currentPath={}", filePath);
                                }
                            }
                        }
                    }
                    else
                    {
						TraceTopics.Statistics.error("Cannot find installed path.");
                    }
                }
                catch (Exception ex)
                {
					TraceTopics.Statistics.exception(ex, "Unable to load statistic definitions. Make sure directory exists.");
                    throw;
                }

                // The returned arguments always hold three empty lists, whatever was loaded; the
                // loaded catalog lives in DefinitionCache.
                return new StatisticCatalogChangedEventArgs(new List<StatisticCategory>(), new List<StatisticCategory>(), new List<StatisticCategory>());
            }
        }

        /// <summary>
        /// Looks first for StatisticDefinitions beside this assembly, then under the DEPLOY folder
        /// of the I3_WORKFILES environment variable.
        /// </summary>
        private static string GetInstalledPath()
        {
            Assembly a = Assembly.GetAssembly(typeof(LocalStatisticCatalogProvider));
            string currentPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(a.Location), STATISTICS_DIR);
			TraceTopics.Statistics.status("Looking at path={}", currentPath);

            if (Directory.Exists(currentPath))
            {
                return currentPath;
            }
            currentPath = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("I3_WORKFILES"), "DEPLOY");
            currentPath = System.IO.Path.Combine(currentPath, STATISTICS_DIR);
			TraceTopics.Statistics.status("Looking at path={}", currentPath);

            if (Directory.Exists(currentPath))
            {
                return currentPath;
            }

			TraceTopics.Statistics.status("Cannot not found installed path");
            // When neither folder exists, the fallback path is still returned, so
            // Directory.GetFiles fails on it and the outer catch logs and rethrows.
            return currentPath;
        }
    }
}
