namespace PELMEDEX.IceLib.Connection.Internal
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes a <see cref="SessionManagerClusterCache"/> in the shape that
    /// <see cref="XmlSerializationReaderSessionManagerClusterCache1921239130"/> reads: the class
    /// attributes as XML attributes, each array as a wrapper element holding one element per item,
    /// and each additional property as a Key and Value carrying their xsi:type.
    /// </summary>
    internal class XmlSerializationWriterSessionManagerClusterCache1921239130 : XmlSerializationWriter
    {
        /// <summary>
        /// Entry point for the whole document. The root is never omitted: a null cache becomes a
        /// nil root element.
        /// </summary>
        public void Write11_SessionManagerClusterCache(object o)
        {
            WriteStartDocument();
            // A null cache is written as a nil root, which the reader turns back into null.
            if (o == null)
            {
                WriteNullTagLiteral(@"SessionManagerClusterCache", @"");
                return;
            }
            // Marks the next element as the document root, so the namespace declarations are
            // written on it.
            TopLevelElement();
            // The root carries no xsi:type, so o must be exactly SessionManagerClusterCache; a
            // subclass throws in CheckType.
            Write10_SessionManagerClusterCache(@"SessionManagerClusterCache", @"", (SessionManagerClusterCache)o, true, false);
        }

        private void Write10_SessionManagerClusterCache(string n, string ns, SessionManagerClusterCache o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(SessionManagerClusterCache), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"SessionManagerClusterCache", @"");
            // A null array writes no wrapper at all, while an empty array writes an empty wrapper,
            // so null and empty stay distinct in the XML.
            SessionManagerCluster[] clusters = o.SessionManagerClusters;
            if (clusters != null)
            {
                WriteStartElement(@"SessionManagerClusters", @"", null, false);
                // A null item is written as a nil element, so it keeps its position in the array.
                foreach (SessionManagerCluster cluster in clusters)
                {
                    Write9_SessionManagerCluster(@"SessionManagerCluster", @"", cluster, true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        private void Write9_SessionManagerCluster(string n, string ns, SessionManagerCluster o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(SessionManagerCluster), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"SessionManagerCluster", @"");
            // Attributes must come before any child element, so they are written right after the
            // start tag.
            WriteAttribute(@"HostKey", @"", o.HostKey);
            WriteAttribute(@"DefaultLocationId", @"", o.DefaultLocationId);
            // Both mapping arrays share one item type and differ only in their wrapper and item
            // names.
            WriteLocationMappings(@"UserLocationMappings", @"UserLocationMapping", o.UserLocationMappings);
            WriteLocationMappings(@"StationLocationMappings", @"StationLocationMapping", o.StationLocationMappings);
            SessionManagerInstance[] instances = o.SessionManagerInstances;
            if (instances != null)
            {
                WriteStartElement(@"SessionManagerInstances", @"", null, false);
                foreach (SessionManagerInstance instance in instances)
                {
                    Write6_SessionManagerInstance(@"SessionManagerInstance", @"", instance, true, false);
                }
                WriteEndElement();
            }
            Location[] locations = o.Locations;
            if (locations != null)
            {
                WriteStartElement(@"Locations", @"", null, false);
                foreach (Location location in locations)
                {
                    Write8_Location(@"Location", @"", location, true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// Writes a LocationMapping array under arrayName, one itemName element per entry. A null
        /// array writes nothing.
        /// </summary>
        private void WriteLocationMappings(string arrayName, string itemName, LocationMapping[] mappings)
        {
            if (mappings == null)
            {
                return;
            }
            WriteStartElement(arrayName, @"", null, false);
            foreach (LocationMapping mapping in mappings)
            {
                Write2_LocationMapping(itemName, @"", mapping, true, false);
            }
            WriteEndElement();
        }

        private void Write8_Location(string n, string ns, Location o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(Location), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"Location", @"");
            WriteAttribute(@"Id", @"", o.Id);
            WriteAttribute(@"DisplayText", @"", o.DisplayText);
            FallbackLocation[] fallbackLocations = o.FallbackLocations;
            if (fallbackLocations != null)
            {
                WriteStartElement(@"FallbackLocations", @"", null, false);
                foreach (FallbackLocation fallbackLocation in fallbackLocations)
                {
                    Write7_FallbackLocation(@"FallbackLocation", @"", fallbackLocation, true, false);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        private void Write7_FallbackLocation(string n, string ns, FallbackLocation o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(FallbackLocation), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"FallbackLocation", @"");
            // XmlConvert gives a culture-invariant number, so the text does not depend on the
            // current locale.
            WriteAttribute(@"PriorityOrderIndex", @"", System.Xml.XmlConvert.ToString(o.PriorityOrderIndex));
            WriteAttribute(@"LocationId", @"", o.LocationId);
            WriteEndElement(o);
        }

        private void Write6_SessionManagerInstance(string n, string ns, SessionManagerInstance o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(SessionManagerInstance), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"SessionManagerInstance", @"");
            WriteAttribute(@"SessionManagerName", @"", o.SessionManagerName);
            WriteAttribute(@"ServerName", @"", o.ServerName);
            WriteAttribute(@"LocationId", @"", o.LocationId);
            // Enum values go out by name; the reader accepts exactly these names.
            WriteAttribute(@"InstanceType", @"", o.InstanceType.ToString());
            WriteAttribute(@"SwitchType", @"", o.SwitchType.ToString());
            if (o.QualifiedNames != null)
            {
                WriteStartElement(@"QualifiedNames", @"", null, false);
                foreach (string qualifiedName in o.QualifiedNames)
                {
                    // A null name becomes a nil string element rather than being skipped, so the
                    // count of names is kept.
                    WriteNullableStringLiteral(@"string", @"", qualifiedName);
                }
                WriteEndElement();
            }
            System.Collections.DictionaryEntry[] additionalProperties = o.AdditionalPropertiesArray;
            if (additionalProperties != null)
            {
                WriteStartElement(@"AdditionalProperties", @"", null, false);
                foreach (System.Collections.DictionaryEntry entry in additionalProperties)
                {
                    // Each entry reuses the wrapper's name, so items appear as
                    // AdditionalProperties nested inside AdditionalProperties.
                    Write5_DictionaryEntry(@"AdditionalProperties", @"", entry);
                }
                WriteEndElement();
            }
            WriteEndElement(o);
        }

        /// <summary>
        /// DictionaryEntry is a struct, so there is no null entry to handle; only Value can be
        /// null.
        /// </summary>
        private void Write5_DictionaryEntry(string n, string ns, System.Collections.DictionaryEntry o)
        {
            WriteStartElement(n, ns, null, false);
            // Key and Value are objects, so each carries its xsi:type for the reader's
            // Read1_Object.
            WriteTypedPrimitive(@"Key", @"", o.Key, true);
            if (o.Value == null)
            {
                WriteNullTagLiteral(@"Value", @"");
            }
            else
            {
                WriteTypedPrimitive(@"Value", @"", o.Value, true);
            }
            WriteEndElement();
        }

        private void Write2_LocationMapping(string n, string ns, LocationMapping o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable) WriteNullTagLiteral(n, ns);
                return;
            }
            CheckType(o, typeof(LocationMapping), needType);
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"LocationMapping", @"");
            WriteAttribute(@"MappedId", @"", o.MappedId);
            WriteAttribute(@"LocationId", @"", o.LocationId);
            WriteEndElement(o);
        }

        /// <summary>
        /// Without an xsi:type only the exact type can be written; a subclass would read back as
        /// its base, so it throws instead.
        /// </summary>
        private void CheckType(object o, Type expected, bool needType)
        {
            if (!needType && o.GetType() != expected)
            {
                throw CreateUnknownTypeException(o);
            }
        }

        /// <summary>
        /// Empty because the literal format used here registers no callbacks.
        /// </summary>
        protected override void InitCallbacks()
        {
        }
    }
}
