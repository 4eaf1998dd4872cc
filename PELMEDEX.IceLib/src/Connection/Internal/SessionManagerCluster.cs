/*
 * Holds a cluster's host key, default location, locations, session manager instances, and the
 * station-to-location and user-to-location mappings. XML serialization fills these through the
 * array properties, and each is stored in a case-insensitive sorted map. GetAlternateEndpoints
 * turns a station id and user id into an ordered array of HostEndpoint values to connect to. It
 * picks a location from the station mapping, the user mapping or the default, gathers instances in
 * priority groups through the private Get helpers, removes duplicates, filters by the
 * accepting-connections hint on later reconnects, and may append addresses resolved from the raw
 * endpoint. The helpers share the instance map and one static Random, and every shuffle empties
 * the list it is given. Equals compares the host key and the four maps entry by entry, and
 * ToString renders all of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Session manager cluster
    /// </summary>
    public class SessionManagerCluster: IEquatable<SessionManagerCluster>
    {
        /// <summary>
        /// One generator shared by every cluster object; RandomizeSessionManagerInstances draws all
        /// shuffle indexes from it, so the order within each group can differ between calls.
        /// </summary>
        private static readonly Random _Random = new Random();

        /// <summary>
        /// Marker LocationId in a fallback list: when the selected location's fallback entries
        /// contain it, instances outside the prioritized locations are appended as extra
        /// candidates, and the filters below leave it out when choosing the highest priority and
        /// the full fallback list.
        /// </summary>
        private const string _AnyLocationId = "<Any>";
        /// <summary>
        /// Key looked up in each instance's AdditionalProperties; its value is parsed as a bool,
        /// and a missing or unparsable value counts as accepting connections.
        /// </summary>
        private const string _AcceptingConnectionsHintKey = "Accepting Connections Hint";
        /// <summary>
        /// A fallback entry with this PriorityOrderIndex is left out of the prioritized list, and
        /// when the Any marker is present every instance in that entry's location is excluded from
        /// the extra candidates.
        /// </summary>
        private const int _BlacklistedPriorityOrderIndex = -1;

        /// <summary>
        /// All four maps use OrdinalIgnoreCase, so lookups ignore case and the array getters return
        /// values sorted by key; adding two keys that differ only in case throws.
        /// </summary>
        private readonly SortedList<string, LocationMapping> _UserLocationMappings = new SortedList<string, LocationMapping>(StringComparer.OrdinalIgnoreCase);
        private readonly SortedList<string, LocationMapping> _StationLocationMappings = new SortedList<string, LocationMapping>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by SessionManagerName; the Get helpers walk these values in key order before
        /// shuffling.
        /// </summary>
        private readonly SortedList<string, SessionManagerInstance> _SessionManagerInstances = new SortedList<string, SessionManagerInstance>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by Location.Id; GetAlternateEndpoints switches to selection rules when any of
        /// these has a non-empty FallbackLocations array.
        /// </summary>
        private readonly SortedList<string, Location> _Locations = new SortedList<string, Location>(StringComparer.OrdinalIgnoreCase);
        private string _HostKey;
        private string _DefaultLocationId;

        /// <summary>
        /// Create a new instance for the deserializer
        /// </summary>
        internal SessionManagerCluster()
        {
        }

        /// <summary>
        /// Host Key
        /// </summary>
        [XmlAttribute]
        public string HostKey
        {
            get { return _HostKey; }
            set { _HostKey = value; }
        }

        /// <summary>
        /// Default Location Id
        /// </summary>
        [XmlAttribute]
        public string DefaultLocationId
        {
            // Used when neither the station nor the user mapping names a location; a null or empty
            // value makes GetInstancesForLocation return every instance of the requested type.
            get { return _DefaultLocationId; }
            set { _DefaultLocationId = value; }
        }

        /// <summary>
        /// User Location Mappings
        /// </summary>
        [XmlArray("UserLocationMappings")]
        [XmlArrayItem("UserLocationMapping", typeof(LocationMapping))]
        public LocationMapping[] UserLocationMappings
        {
            // Returns a new array copied from the map, ordered by MappedId without regard to case;
            // replacing entries in the array does not touch the map, though the LocationMapping
            // objects themselves are shared.
            get 
            {
                LocationMapping[] userLocationMappings = new LocationMapping[_UserLocationMappings.Count];
                _UserLocationMappings.Values.CopyTo(userLocationMappings, 0);
                return userLocationMappings; 
            }
            // Replaces all mappings. A null value throws when enumerated. Two mappings whose
            // MappedId differs only by case make SortedList.Add throw, leaving the map holding the
            // entries added so far.
            set
            {
                _UserLocationMappings.Clear();
                foreach (LocationMapping userLocationMapping in value)
                {
                    _UserLocationMappings.Add(userLocationMapping.MappedId, userLocationMapping);
                }
            }
        }
        
        /// <summary>
        /// Station Location Mappings
        /// </summary>
        [XmlArray("StationLocationMappings")]
        [XmlArrayItem("StationLocationMapping", typeof(LocationMapping))]
        public LocationMapping[] StationLocationMappings
        {
            // Same copy-out as UserLocationMappings: a fresh array in case-insensitive MappedId
            // order that shares the mapping objects.
            get 
            {
                LocationMapping[] stationLocationMappings = new LocationMapping[_StationLocationMappings.Count];
                _StationLocationMappings.Values.CopyTo(stationLocationMappings, 0);
                return stationLocationMappings; 
            }
            // Clears first, so the value fully replaces the old mappings; a duplicate MappedId
            // throws partway through.
            set
            {
                _StationLocationMappings.Clear();
                foreach (LocationMapping stationLocationMapping in value)
                {
                    _StationLocationMappings.Add(stationLocationMapping.MappedId, stationLocationMapping);
                }
            }
        }

        /// <summary>
        /// Session Manager Instances
        /// </summary>
        [XmlArray("SessionManagerInstances")]
        [XmlArrayItem("SessionManagerInstance", typeof(SessionManagerInstance))]
        public SessionManagerInstance[] SessionManagerInstances
        {
            // Fresh array ordered by SessionManagerName, ignoring case.
            get 
            {
                SessionManagerInstance[] sessionManagerInstances = new SessionManagerInstance[_SessionManagerInstances.Count];
                _SessionManagerInstances.Values.CopyTo(sessionManagerInstances, 0);
                return sessionManagerInstances; 
            }
            // Keys by SessionManagerName, so two instances whose names differ only in case cannot
            // both be loaded.
            set
            {
                _SessionManagerInstances.Clear();
                foreach (SessionManagerInstance sessionManagerInstance in value)
                {
                    _SessionManagerInstances.Add(sessionManagerInstance.SessionManagerName, sessionManagerInstance);
                }
            }
        }

        /// <summary>
        /// Locations
        /// </summary>
        [XmlArray("Locations")]
        [XmlArrayItem("Location", typeof(Location))]
        public Location[] Locations
        {
            // Fresh array ordered by Location Id, ignoring case.
            get 
            {
                Location[] locations = new Location[_Locations.Count];
                _Locations.Values.CopyTo(locations, 0);
                return locations; 
            }
            // Keys by Location.Id; a duplicate Id throws after the earlier entries are already
            // added.
            set
            {
                _Locations.Clear();
                foreach (Location location in value)
                {
                    _Locations.Add(location.Id, location);
                }
            }
        }

        /// <summary>
        /// Compare
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(SessionManagerCluster other)
        {
            // Two clusters are equal when HostKey matches ignoring case and each of the four maps
            // has the same count. For every key on this side, the other side must also hold an
            // entry under the same key that Equals it. DefaultLocationId takes no part.
            if (other == null)
            {
                return false;
            }

            if (String.Compare(HostKey, other.HostKey, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            // Matching counts plus every key being found on the other side mean both maps hold the
            // same key set, since keys in a SortedList are unique.
            if (_UserLocationMappings.Count != other._UserLocationMappings.Count)
            {
                return false;
            }

            foreach (LocationMapping userLocationMapping in _UserLocationMappings.Values)
            {
                LocationMapping otherLocationMapping;
                if (!other._UserLocationMappings.TryGetValue(userLocationMapping.MappedId, out otherLocationMapping))
                {
                    return false;
                }
                if (!userLocationMapping.Equals(otherLocationMapping))
                {
                    return false;
                }
            }

            if (_StationLocationMappings.Count != other._StationLocationMappings.Count)
            {
                return false;
            }

            foreach (LocationMapping stationLocationMapping in _StationLocationMappings.Values)
            {
                LocationMapping otherLocationMapping;
                if (!other._StationLocationMappings.TryGetValue(stationLocationMapping.MappedId, out otherLocationMapping))
                {
                    return false;
                }
                if (!stationLocationMapping.Equals(otherLocationMapping))
                {
                    return false;
                }
            }

            if (_SessionManagerInstances.Count != other._SessionManagerInstances.Count)
            {
                return false;
            }

            foreach (SessionManagerInstance sessionManagerInstance in _SessionManagerInstances.Values)
            {
                SessionManagerInstance otherSessionManagerInstance;
                if (!other._SessionManagerInstances.TryGetValue(sessionManagerInstance.SessionManagerName, out otherSessionManagerInstance))
                {
                    return false;
                }
                if (!sessionManagerInstance.Equals(otherSessionManagerInstance))
                {
                    return false;
                }
            }

            if (_Locations.Count != other._Locations.Count)
            {
                return false;
            }

            foreach (Location location in _Locations.Values)
            {
                Location otherLocation;
                if (!other._Locations.TryGetValue(location.Id, out otherLocation))
                {
                    return false;
                }
                if (!location.Equals(otherLocation))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Given a station id and user id, create an ordered list of session manager 
        /// </summary>
        /// <param name="parameters">Parameters to describe the alternate host parameters</param>
        /// <returns>Ordered List of session managers to try</returns>
        internal HostEndpoint[] GetAlternateEndpoints(AlternateEndpointParameters parameters)
        {
            // Both branches below fill endPointsToTry in trial order, and then the shared dedupe,
            // filter and raw-endpoint steps turn it into HostEndpoint values.
            TraceTopics.Session.verbose("{}", parameters.ToString());
            StringBuilder debugtext = new StringBuilder();
            List<SessionManagerInstance> endPointsToTry = new List<SessionManagerInstance>();
            // Selection rules apply when at least one location has a non-empty fallback list;
            // otherwise the simpler location, default, others order in the else branch is used.
            bool useSelectionRules = _Locations.Any(l => l.Value.FallbackLocations != null && l.Value.FallbackLocations.Any());
            // Set when the raw endpoint's resolved addresses should be appended at the very end of
            // the result.
            bool attemptedConnectionWithRawEndpoint = false;

            if (useSelectionRules)
            {
                LocationMapping selectionRuleLocationMapping;

                TraceTopics.Session.verbose("Using selection rules. Searching for location mapped to station '{}'.", parameters.StationId);
                // TryGetValue throws on a null key, so StationId must be non-null; a missing key
                // leaves the mapping null.
                _StationLocationMappings.TryGetValue(parameters.StationId, out selectionRuleLocationMapping);

                // A station mapped to the default location counts as unmapped, so a user mapping
                // can still choose a more specific location. This comparison is ordinal and
                // case-sensitive, unlike the one in the non-selection branch.
                if (selectionRuleLocationMapping == null || string.CompareOrdinal(selectionRuleLocationMapping.LocationId, DefaultLocationId) == 0)
                {
                    TraceTopics.Session.verbose("No location found for station '{}', searching for location mapped to user '{}'.", parameters.StationId, parameters.UserId);
                    _UserLocationMappings.TryGetValue(parameters.UserId, out selectionRuleLocationMapping);
                    if (selectionRuleLocationMapping == null)
                    {
                        TraceTopics.Session.verbose("No location found for user '{}', using default location '{}'.", parameters.UserId, DefaultLocationId);
                        // Example: station S1 unmapped, user U1 unmapped and DefaultLocationId D
                        // give a temporary mapping with LocationId D that lives only within this
                        // call.
                        selectionRuleLocationMapping = new LocationMapping { LocationId = DefaultLocationId };
                    }
                }

                TraceTopics.Session.verbose("Using location '{}'.", selectionRuleLocationMapping.LocationId);

                // Searches by the value's Id with a case-sensitive ordinal match; when none
                // matches, FirstOrDefault returns a default KeyValuePair whose Value is null,
                // which the check below detects.
                var sessionLocationInfo = _Locations.FirstOrDefault(
                    l => string.CompareOrdinal(l.Value.Id, selectionRuleLocationMapping.LocationId) == 0);

                var sortedFallbackList = new List<FallbackLocation>();
                //even if the location can't be found, we still want to try the other un-prioritized locations 
                //and hosts we've discovered during the bootstrap process, so we'll just leave the defaults
                //for the priority order and continue on.
                bool foundAnyDesignator = false;

                if (sessionLocationInfo.Value != null)
                {
                    // Only the selected location's fallback entries decide whether the Any marker
                    // applies.
                    foundAnyDesignator = sessionLocationInfo.Value.FallbackLocations.Any(
                        l => String.CompareOrdinal(l.LocationId, _AnyLocationId) == 0);
                    
                    TraceTopics.Session.verbose("{} the 'Any' location designation.", foundAnyDesignator ? "Found" : "Did not find");

                    // Sorts the stored location's FallbackLocations in place with
                    // FallbackLocationComparer, so the new order persists in the cluster. The
                    // grouping loop below starts a new priority group whenever PriorityOrderIndex
                    // changes from the previous entry.
                    Array.Sort(sessionLocationInfo.Value.FallbackLocations, new FallbackLocationComparer());

                    //If these locations are specific enough to be considered a subset of the location, we will set the subset to the first locations only.
                    if (parameters.UseLocationOnlyIfAvailable)
                    {
                        //set the priority 0 to the highest priority that isn't blacklisted if and only if there is a highest priority that isn't blacklisted
                        var validHighestPriorities = sessionLocationInfo.Value.FallbackLocations.Where(l => l.PriorityOrderIndex != _BlacklistedPriorityOrderIndex && String.CompareOrdinal(l.LocationId, _AnyLocationId) != 0).ToList();
                        // Example: entries X:-1, A:2, B:2 and C:5 give a minimum of 2, so only A
                        // and B are kept. If every entry is blacklisted or Any, the index falls
                        // back to 0 and only entries with index 0 are taken.
                        var highestPriorityIndex = validHighestPriorities.Any() ? validHighestPriorities.Min(l => l.PriorityOrderIndex) : 0;
                        sortedFallbackList.AddRange(
                            sessionLocationInfo.Value.FallbackLocations.Where(
                                l => l.PriorityOrderIndex == highestPriorityIndex));
                    }
                        //If we can't be guaranteed location-only, then we will stuff target locations by priority order, but we still may try everything.
                    else
                    {
                        // Keeps every entry that is neither blacklisted nor the Any marker, in
                        // sorted order, so all priorities become candidates.
                        sortedFallbackList.AddRange(sessionLocationInfo.Value.FallbackLocations.Where(l => l.PriorityOrderIndex != _BlacklistedPriorityOrderIndex && String.CompareOrdinal(l.LocationId, _AnyLocationId) != 0));
                    }
                }
                else
                {
                    // With no matching location the fallback list stays empty and
                    // foundAnyDesignator stays false, so endPointsToTry remains empty and only the
                    // raw endpoint is used.
                    TraceTopics.Session.warning("Could not find selection rules for location '{}'.", selectionRuleLocationMapping.LocationId);
                }

                //Build the prioritized list of hosts to try, and log it.
                StringBuilder locationsText = new StringBuilder();
                // Starts at the first entry's priority so the first entry joins the current group
                // instead of flushing an empty one.
                int currentPriority = sortedFallbackList.Count > 0 ? sortedFallbackList[0].PriorityOrderIndex : 0;
                List<SessionManagerInstance> offServerHosts = new List<SessionManagerInstance>();
                List<SessionManagerInstance> onServerHosts = new List<SessionManagerInstance>();

                // Example: sorted A:1, B:1, C:2 collects the off-server and on-server instances of
                // A and B. At C the priority changes, so priority 1's shuffled off-server group
                // and then its shuffled on-server group are appended before C starts priority 2.
                foreach (FallbackLocation location in sortedFallbackList)
                {
                    locationsText.AppendLine(location.LocationId + ":" + location.PriorityOrderIndex);
                    //In most cases we'll have a pretty small number of hosts.  This just adds them all to the list of what we should try.
                    if (location.PriorityOrderIndex == currentPriority)
                    {
                        offServerHosts.AddRange(GetInstancesForLocation(location.LocationId, SessionManagerInstanceType.OffServer, null));
                        onServerHosts.AddRange(GetInstancesForLocation(location.LocationId, SessionManagerInstanceType.OnServer, null));
                    }
                    else
                    {
                        // Within each priority group all off-server instances come before the
                        // on-server ones, each set shuffled independently.
                        endPointsToTry.AddRange(RandomizeSessionManagerInstances(offServerHosts));
                        endPointsToTry.AddRange(RandomizeSessionManagerInstances(onServerHosts));
                        offServerHosts.Clear();
                        onServerHosts.Clear();
                        currentPriority = location.PriorityOrderIndex;
                        offServerHosts.AddRange(GetInstancesForLocation(location.LocationId, SessionManagerInstanceType.OffServer, null));
                        onServerHosts.AddRange(GetInstancesForLocation(location.LocationId, SessionManagerInstanceType.OnServer, null));

                    }
                }
                //We have to add the last priority of hosts here, because it is added outside of the loop as it looks for new priorities.
                if (offServerHosts.Count > 0 || onServerHosts.Count > 0)
                {
                    // Flushes the last group, which the loop never reaches because no later
                    // priority change triggers it; with an empty fallback list both lists are
                    // empty and nothing is added.
                    endPointsToTry.AddRange(RandomizeSessionManagerInstances(offServerHosts));
                    endPointsToTry.AddRange(RandomizeSessionManagerInstances(onServerHosts));
                    offServerHosts.Clear();
                    onServerHosts.Clear();
                }       
                
                TraceTopics.Session.verbose("Locations to try:\n{}", locationsText.ToString());
                    
                //We add any and all alternates and other endpoints we've recently discovered at the end of the list.
                //These get added to the collection that was listed as Any locations.
                List<SessionManagerInstance> othersList = new List<SessionManagerInstance>();
                if (foundAnyDesignator)
                {
                    // Builds the exclusion set across every location, not only the selected one:
                    // each blacklisted fallback entry excludes every instance whose LocationId
                    // matches it, ignoring case under the current culture.
                    var excludeList = new List<SessionManagerInstance>();
                    foreach (var location in _Locations.Values)
                    {
                        foreach (var fallbackLocation in location.FallbackLocations)
                        {
                            if (fallbackLocation.PriorityOrderIndex == _BlacklistedPriorityOrderIndex)
                            {
                                foreach (var sessionInstance in _SessionManagerInstances.Values)
                                {
                                    if (string.Compare(sessionInstance.LocationId, fallbackLocation.LocationId, StringComparison.CurrentCultureIgnoreCase) == 0 &&
                                        !excludeList.Contains(sessionInstance))  
                                    {
                                        excludeList.Add(sessionInstance);
                                    }
                                }
                            }
                        }
                    }
                    // Extra candidates come in this order: default-location off-server instances,
                    // off-server instances with no location, the remaining off-server instances,
                    // then the remaining on-server instances; all of them skip excluded instances.
                    if (string.CompareOrdinal(selectionRuleLocationMapping.LocationId, DefaultLocationId) != 0)
                    {
                        othersList.AddRange(GetInstancesForLocation(DefaultLocationId, SessionManagerInstanceType.OffServer, excludeList));
                    }
                    othersList.AddRange(GetInstancesWithEmptyLocation(excludeList));
                    // Excludes only what endPointsToTry already holds, so instances already in
                    // othersList can appear twice; the dedupe pass further down keeps the first
                    // copy.
                    othersList.AddRange(GetRandomizedInstances(endPointsToTry, SessionManagerInstanceType.OffServer, excludeList));
                    othersList.AddRange(GetRandomizedInstances(endPointsToTry, SessionManagerInstanceType.OnServer, excludeList));
                }
                //by default, we will include all alternates found if the target location host list is empty or UseLocationOnlyIfAvailable is false.
                if (foundAnyDesignator && (!parameters.UseLocationOnlyIfAvailable || endPointsToTry.Count == 0))
                {
                    // Extra candidates are appended when the caller does not restrict to the
                    // location or the prioritized search found nothing; with
                    // UseLocationOnlyIfAvailable true and some prioritized hosts, they are
                    // dropped.
                    TraceTopics.Session.verbose("Adding additional EndPoints because the Any designator was found, and {}.", endPointsToTry.Count == 0 ? "no other EndPoints were found to try" : "UseLocationOnly is false");
                    endPointsToTry.AddRange(othersList);
                }

                //By default, we will include the RawEndPoint if the target location host list is empty or UseLocationOnlyIfAvailable is false.
                if (endPointsToTry.Count == 0 || !parameters.UseLocationOnlyIfAvailable)
                {
                    // Same rule for the raw endpoint, but independent of the Any marker: an empty
                    // candidate list always brings in the raw endpoint.
                    TraceTopics.Session.verbose("Including the RawEndPoint because {}.", endPointsToTry.Count == 0 ? "no other EndPoints were found" : "UseLocationOnly is false");
                    attemptedConnectionWithRawEndpoint = true;
                }
            }
            else
            {
                // Without selection rules, a station mapping with an empty LocationId, or one
                // equal to the default ignoring case, also falls through to the user mapping.
                TraceTopics.Session.verbose("Not using selection rules. Searching for location mapped to station '{}'.", parameters.StationId);
                LocationMapping locationMapping;
                if (!_StationLocationMappings.TryGetValue(parameters.StationId, out locationMapping) || string.IsNullOrEmpty(locationMapping.LocationId) ||
                    string.Compare(locationMapping.LocationId, DefaultLocationId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    TraceTopics.Session.verbose("No location found for station '{}', searching for location mapped to user '{}'.", parameters.StationId, parameters.UserId);
                    // A user mapping is used as found, even if its LocationId is empty, which
                    // makes the lookup below return every off-server instance.
                    if (!_UserLocationMappings.TryGetValue(parameters.UserId, out locationMapping))
                    {
                        TraceTopics.Session.verbose("No location found for user '{}', using default location '{}'.", parameters.UserId, DefaultLocationId);
                        locationMapping = new LocationMapping();
                        locationMapping.LocationId = DefaultLocationId;
                    }
                }

                TraceTopics.Session.verbose("Using location '{}'.", locationMapping.LocationId);

                // Only the off-server instances of the chosen location are taken first; on-server
                // instances come last, after all off-server candidates.
                endPointsToTry.AddRange(GetInstancesForLocation(locationMapping.LocationId, SessionManagerInstanceType.OffServer, null));

                // The broader list is added when the caller allows it, when the location had no
                // off-server instances, or when the chosen location is the default anyway.
                // Restricting to the location therefore only takes effect for a specific
                // non-default location that has hosts.
                if (!parameters.UseLocationOnlyIfAvailable ||
                    endPointsToTry.Count == 0 ||
                    string.Compare(locationMapping.LocationId, DefaultLocationId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Next add session manager instances for the default location if we assigned one.
                    if (string.Compare(locationMapping.LocationId, DefaultLocationId, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        endPointsToTry.AddRange(GetInstancesForLocation(DefaultLocationId, SessionManagerInstanceType.OffServer, null));
                    }

                    // Add off line session manager instances not in a location.
                    endPointsToTry.AddRange(GetInstancesWithEmptyLocation(null));

                    // Add the other off line session manager instances
                    endPointsToTry.AddRange(GetRandomizedInstances(endPointsToTry, SessionManagerInstanceType.OffServer, null));

                    // Finally add the on line session manager instances
                    endPointsToTry.AddRange(GetRandomizedInstances(endPointsToTry, SessionManagerInstanceType.OnServer, null));

                    attemptedConnectionWithRawEndpoint = true;
                }
            }

            //Now remove any duplicates in our endpoints to try, but maintain the order of our endpoints to try.
            var hostsToTryList = new List<SessionManagerInstance>();
            // Keeps the first occurrence of each instance, as judged by SessionManagerInstance
            // equality, so an instance keeps its earliest and highest-priority position.
            foreach (var instance in endPointsToTry)
            {
                if (!hostsToTryList.Contains(instance))
                {
                    hostsToTryList.Add(instance);
                }
            }

            //Run through the final list of endpoint session manager instances eliminating any based on if we set accepts connections hint to false.
            List<HostEndpoint> endPointsToReturn = new List<HostEndpoint>();
            bool eliminatedOneOrMoreEndpoints = false;

            foreach (var instance in hostsToTryList)
            {
                string acceptsConnectionsHint;
                bool instanceAcceptsConnections;
                // A missing key leaves the string null, which TryParse rejects. Example: false in
                // any letter case marks the instance as not accepting, while no or an absent key
                // counts as accepting.
                instance.AdditionalProperties.TryGetValue(_AcceptingConnectionsHintKey, out acceptsConnectionsHint);
                if (!bool.TryParse(acceptsConnectionsHint, out instanceAcceptsConnections))
                {
                    instanceAcceptsConnections = true;
                }
                
                List<string> hostsList = new List<string>();
                // Every qualified name becomes its own endpoint; an instance without qualified
                // names falls back to its SessionManagerName.
                if (instance.QualifiedNames != null && instance.QualifiedNames.Count > 0)
                {
                    hostsList.AddRange(instance.QualifiedNames);
                }
                else
                {
                    hostsList.Add(instance.SessionManagerName);
                }
                foreach (string host in hostsList)
                {
                    // Listed instances always use port 3952; only the raw endpoint carries its own
                    // port.
                    var endpoint = new HostEndpoint(host, 3952, parameters.UnitTestsHint);
                    //as long as useLocationOnlyIfAvailable is true and we aren't on the first attempt, for all specific endpoints, eliminate any endpoints that have previously failed.
                    if (useSelectionRules && parameters.UseLocationOnlyIfAvailable && parameters.AttemptedReconnects > 1)
                    {
                        // Filtering applies only with selection rules, location-only mode and more
                        // than one reconnect attempt. An endpoint survives only if its instance
                        // accepts connections and it equals no entry in ReconnectEndpointsToSkip.
                        if (instanceAcceptsConnections)
                        {
                            if (!parameters.ReconnectEndpointsToSkip.Any(ep => ep.Equals(endpoint)))
                            {
                                debugtext.AppendLine(endpoint.Host);
                                endPointsToReturn.Add(endpoint);
                                continue;
                            }
                        }

                        TraceTopics.Session.verbose("Removing '{}', because it is currently not accepting connections.", endpoint);
                        // Records the drop so that an empty result can trigger the retry below.
                        eliminatedOneOrMoreEndpoints = true;
                    }
                    else
                    {
                        debugtext.AppendLine(endpoint.Host);
                        endPointsToReturn.Add(endpoint);
                    }
                }
            }

            //If we did eliminate any hosts because they weren't actually accepting connections, redo the call getting a brand new list.
            if (useSelectionRules && parameters.UseLocationOnlyIfAvailable && parameters.AttemptedReconnects > 1)
            {
                // When filtering removed every endpoint, the call starts over with new parameters
                // built from the station, user and raw endpoint, with false as the last argument.
                // The retry's result is returned directly, so this call's raw-endpoint step is
                // skipped.
                if(eliminatedOneOrMoreEndpoints && endPointsToReturn.Count == 0)
                {
                    TraceTopics.Session.verbose("There are no session manager instances currently accepting connections for this reconnect attempt.  Getting the list of endpoints to include all priority instances.");
                    return GetAlternateEndpoints(new AlternateEndpointParameters(parameters.StationId, parameters.UserId, parameters.RawEndpoint, false));
                }
            }

            if (attemptedConnectionWithRawEndpoint)
            {
                // The raw endpoint goes through HostEndpoint's ResolvedEndpoints, and each
                // resolved host is appended after all listed instances without the skip filter or
                // the dedupe.
                var rawEndpoint = new HostEndpoint(parameters.RawEndpoint.Host, parameters.RawEndpoint.Port, parameters.UnitTestsHint);
                var rawHosts = BuildResolvedSessionManagerInstances(rawEndpoint);
                foreach (var instance in rawHosts)
                {
                    // The port comes from RawEndpoint, not from the resolved endpoint, so a
                    // differing resolved port is not used here.
                    var port = parameters.RawEndpoint.Port;
                    debugtext.AppendLine(instance.SessionManagerName);
                    endPointsToReturn.Add(new HostEndpoint(instance.SessionManagerName, port, parameters.UnitTestsHint));
                }
            }

            TraceTopics.Session.verbose("End points to try:\n{}", debugtext.ToString());
            // The array keeps the order built above: prioritized groups, then extra candidates,
            // then raw addresses.
            return endPointsToReturn.ToArray();
        }

        /// <summary>
        /// Wraps each resolved address as a RawEndPoint instance with an empty location. Example: a
        /// resolved host h on port 5000 gives ServerName h:5000 and SessionManagerName h, while
        /// port 3952 leaves ServerName as h.
        /// </summary>
        private static IEnumerable<SessionManagerInstance> BuildResolvedSessionManagerInstances(HostEndpoint rawEndPoint)
        {
            var endpoints = new List<SessionManagerInstance>();
            foreach (HostEndpoint resolvedEndpoint in rawEndPoint.ResolvedEndpoints)
            {
                var rawEndpoint = new SessionManagerInstance();
                rawEndpoint.LocationId = string.Empty;
                rawEndpoint.ServerName = resolvedEndpoint.Host;
                rawEndpoint.SessionManagerName = resolvedEndpoint.Host;
                if (resolvedEndpoint.Port != 3952)
                {
                    rawEndpoint.ServerName += ":" + resolvedEndpoint.Port;
                }
                rawEndpoint.InstanceType = SessionManagerInstanceType.RawEndPoint;
                endpoints.Add(rawEndpoint);
            }

            return endpoints;
        }

        /// <summary>
        /// Convenience overload that wraps one id in a list; a null or empty id therefore selects
        /// every instance of the type.
        /// </summary>
        private IEnumerable<SessionManagerInstance> GetInstancesForLocation(string locationId, SessionManagerInstanceType sessionManagerInstanceType, ICollection<SessionManagerInstance> blacklistedInstances)
        {
            var locationIds = new List<string>();
            locationIds.Add(locationId);
            return GetInstancesForLocation(locationIds, sessionManagerInstanceType, blacklistedInstances);
        }

        /// <summary>
        /// Returns instances of the given type whose LocationId equals one of locationIds ignoring
        /// case, skipping blacklisted ones; a list holding one null or empty id instead returns
        /// every instance of the type. The result is sorted with the instance type's own ordering,
        /// then shuffled.
        /// </summary>
        private IEnumerable<SessionManagerInstance> GetInstancesForLocation(IList<string> locationIds, SessionManagerInstanceType sessionManagerInstanceType, ICollection<SessionManagerInstance> blacklistedInstances)
        {
            bool getUnassociatedInstances = false;
            StringBuilder debugtext = new StringBuilder();
            foreach (string locationId in locationIds)
            {
                debugtext.AppendLine(locationId);
            }
            // Only a single empty id triggers the whole-list mode; an empty string among several
            // ids matches only instances whose LocationId is empty.
            if (locationIds.Count == 1 && string.IsNullOrEmpty(locationIds[0]))
            {
                getUnassociatedInstances = true;
            }

            
            TraceTopics.Session.verbose("Get session manager instances associated with the following '{}' locations:\n{}", sessionManagerInstanceType, debugtext.ToString());
            List<SessionManagerInstance> hosts = new List<SessionManagerInstance>();
            List<SessionManagerInstance> instances = new List<SessionManagerInstance>();
            debugtext.Remove(0, debugtext.Length);
            if (getUnassociatedInstances)
            {
                TraceTopics.Session.verbose("An empty location was supplied, using complete host list.");
                foreach (SessionManagerInstance instance in _SessionManagerInstances.Values)
                {
                    if (blacklistedInstances != null && blacklistedInstances.Contains(instance))
                    {
                        TraceTopics.Session.verbose("Not using '{}', because it is set to be excluded.", instance);
                        continue;
                    }
                    if (instance.InstanceType == sessionManagerInstanceType)
                    {
                        debugtext.AppendLine(instance.SessionManagerName);
                        hosts.Add(instance);
                    }
                }
            }
            else
            {
                foreach (SessionManagerInstance instance in _SessionManagerInstances.Values)
                {
                    if (blacklistedInstances != null && blacklistedInstances.Contains(instance))
                    {
                        TraceTopics.Session.verbose("Not using '{}', because it is set to be excluded.", instance);
                        continue;
                    }
                    if (instance.InstanceType == sessionManagerInstanceType)
                    {
                        foreach (string locationId in locationIds)
                        {
                            if (instance.LocationId.Equals(locationId, StringComparison.OrdinalIgnoreCase))
                            {
                                debugtext.AppendLine(instance.SessionManagerName);
                                hosts.Add(instance);
                                // The break stops one instance from being added twice when
                                // locationIds repeats an id.
                                break; // Must break here because the id was found.
                            }
                        }
                    }
                }
            }
            TraceTopics.Session.verbose("{} Hosts found for this set of locations:\n{}", hosts.Count, debugtext.ToString());


            //If we have hosts to sort, sort and randomize them, we need to maintain the grouping.
            hosts.Sort();
            // The stack yields the sorted hosts in reverse. A run ends when the next host's
            // InstanceType differs from the run's first, and RandomizeSessionManagerInstances
            // empties the run list, so the next pop starts a new run.
            Stack<SessionManagerInstance> hostStack = new Stack<SessionManagerInstance>(hosts);
            List<SessionManagerInstance> sortedSessionManagerInstancesGroup = new List<SessionManagerInstance>();
            while (hostStack.Count > 0)
            {
                // If nothing has been assigned add one.
                if (sortedSessionManagerInstancesGroup.Count == 0)
                {
                    sortedSessionManagerInstancesGroup.Add(hostStack.Pop());
                }
                else
                {
                    // If the top item on the stack is not the same instance type as the first item in the list then a new group will
                    // be detected.  Note: Sort was called above so the list is sorted.
                    if (hostStack.Peek().InstanceType != sortedSessionManagerInstancesGroup[0].InstanceType)
                    {
                        // Randomize the instances added and add them to the instances in question by instance type.
                        instances.AddRange(RandomizeSessionManagerInstances(sortedSessionManagerInstancesGroup));
                    }
                    sortedSessionManagerInstancesGroup.Add(hostStack.Pop());
                }
            }

            // Randomize the instances added.
            instances.AddRange(RandomizeSessionManagerInstances(sortedSessionManagerInstancesGroup));


            // The final run is flushed after the loop; with no hosts it shuffles an empty list and
            // the result is empty.
            debugtext.Remove(0, debugtext.Length);
            foreach (var instance in instances)
            {
                debugtext.AppendLine(instance.SessionManagerName);
            }
            TraceTopics.Session.verbose("Order after sorting and randomizing:\n{}", debugtext.ToString());

            return instances;
        }

        /// <summary>
        /// Returns shuffled off-server instances whose LocationId is null or empty, skipping
        /// blacklisted ones; on-server instances are never included here.
        /// </summary>
        private IEnumerable<SessionManagerInstance> GetInstancesWithEmptyLocation(ICollection<SessionManagerInstance> blacklistedInstances)
        {
            StringBuilder debugtext = new StringBuilder();
            TraceTopics.Session.verbose("Get session manager instances associated with no locations:");
            List<SessionManagerInstance> hostsWithNoLocation = new List<SessionManagerInstance>();
            foreach (SessionManagerInstance instance in _SessionManagerInstances.Values)
            {
                if (blacklistedInstances != null && blacklistedInstances.Contains(instance))
                {
                    TraceTopics.Session.verbose("Not using '{}', because it is set to be excluded.", instance);
                    continue;
                }
                if (instance.InstanceType == SessionManagerInstanceType.OffServer && string.IsNullOrEmpty(instance.LocationId))
                {
                    debugtext.AppendLine(instance.SessionManagerName);
                    hostsWithNoLocation.Add(instance);
                }
            }

            TraceTopics.Session.verbose("{} Hosts found with an empty location:\n{}", hostsWithNoLocation.Count, debugtext.ToString());
            var randomizedHosts = RandomizeSessionManagerInstances(hostsWithNoLocation);
            debugtext.Remove(0, debugtext.Length);
            foreach (var instance in randomizedHosts)
            {
                debugtext.AppendLine(instance.SessionManagerName);
            }
            TraceTopics.Session.verbose("Order after randomizing:\n{}", debugtext.ToString());
            return randomizedHosts;
        }

        /// <summary>
        /// Returns shuffled instances of the given type that are in neither excludeList nor
        /// blacklistedInstances, with membership following SessionManagerInstance equality through
        /// Contains. excludeList must be non-null, since it is enumerated for the log.
        /// </summary>
        private IEnumerable<SessionManagerInstance> GetRandomizedInstances(ICollection<SessionManagerInstance> excludeList, SessionManagerInstanceType instanceType, ICollection<SessionManagerInstance> blacklistedInstances)
        {
            StringBuilder debugtext = new StringBuilder();
            foreach (var instance in excludeList)
            {
                debugtext.AppendLine(instance.ToString());
            }
            TraceTopics.Session.verbose("Get session manager instances of {} type excluding:\n{}", instanceType, debugtext.ToString());
            List<SessionManagerInstance> list = new List<SessionManagerInstance>();
            debugtext.Remove(0, debugtext.Length);
            foreach (SessionManagerInstance instance in _SessionManagerInstances.Values)
            {
                if (blacklistedInstances != null && blacklistedInstances.Contains(instance))
                {
                    TraceTopics.Session.verbose("Not using '{}', because it is set to be excluded.", instance);
                    continue;
                }
                if (instance.InstanceType == instanceType && !excludeList.Contains(instance))
                {
                    list.Add(instance);
                    debugtext.AppendLine(instance.ToString());
                }
            }
            TraceTopics.Session.verbose("{} Hosts found not in the exclude list:\n{}", list.Count, debugtext.ToString());
            var randomizedList = RandomizeSessionManagerInstances(list);
            debugtext.Remove(0, debugtext.Length);
            foreach (var instance in randomizedList)
            {
                debugtext.AppendLine(instance.SessionManagerName);
            }
            TraceTopics.Session.verbose("Order after sorting and randomizing:\n{}", debugtext.ToString());
            return randomizedList;
        }


        /// <summary>
        /// Moves every element of sourceList to a new list in random order and leaves sourceList
        /// empty, so callers must not need it afterwards. Example: [A, B, C] with draws 1, 0, 0
        /// gives [B, A, C].
        /// </summary>
        private static List<SessionManagerInstance> RandomizeSessionManagerInstances(IList<SessionManagerInstance> sourceList)
        {
            List<SessionManagerInstance> destinationList = new List<SessionManagerInstance>();
            while (sourceList.Count > 0)
            {
                var index = _Random.Next(sourceList.Count);
                destinationList.Add(sourceList[index]);
                sourceList.RemoveAt(index);
            }
            return destinationList;
        }

        /// <summary>
        /// Render to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each property read copies its map to a new array, so the output lists entries in
            // case-insensitive key order; every element is rendered with its own ToString and
            // followed by a space.
            var text = new StringBuilder();
            text.Append("[Session Manager Cluster: ");
            text.Append("DefaultLocationId=");
            text.Append(DefaultLocationId);
            text.Append(" HostKey=");
            text.Append(HostKey);

            if (Locations != null)
            {
                text.Append(" ");
                foreach (var location in Locations)
                {
                    text.Append(location);
                    text.Append(" ");
                }
            }

            if (SessionManagerInstances != null)
            {
                text.Append(" ");
                foreach (var sessionManagerInstance in SessionManagerInstances)
                {
                    text.Append(sessionManagerInstance);
                    text.Append(" ");
                }
            }

            if (StationLocationMappings != null)
            {
                text.Append(" ");
                foreach (var stationLocationMapping in StationLocationMappings)
                {
                    text.Append(stationLocationMapping);
                    text.Append(" ");
                }
            }

            if (UserLocationMappings != null)
            {
                text.Append(" ");
                foreach (var userLocationMapping in UserLocationMappings)
                {
                    text.Append(userLocationMapping);
                    text.Append(" ");
                }
            }
            text.Append("]");
            return text.ToString();
        }
    }
}
