/*
 * Holds one configuration object's properties, identifier, wire attributes and new-object and
 * transaction state, and turns them to and from the update XML used on the wire.
 * PopulatePropertiesFromXmlNode fills properties from a received node, creating any missing
 * property from its definition on first lookup. Change detection (Changed, PropertiesChanged,
 * DisplayNameChanged) compares this instance with the instance the cache holds under the same Id.
 * CommitImpl validates, writes an "add" or "modify" element, sends it through a provider, applies
 * the returned id and values, and stores this instance in the cache. HelperMergeDiff folds another
 * instance's properties into this one, and the Cache setter must run before almost any of these,
 * since they dereference the cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
   /// <summary>
   /// Abstract base class for all configuration objects.
   /// </summary>
   internal abstract class CacheData<TWrappedObject, TPropertyEnum> : IOrderedWatchedObjectHelper<TWrappedObject, TPropertyEnum>, ICacheData, IDeepCloneable, IEditable, IConfigurationObjectProvider
      where TWrappedObject : ConfigurationObject
      where TPropertyEnum : struct
   {
      /// <summary>
      /// Gives each instance its own identity for trace messages, including clones, whose copy
      /// constructor logs both its own and the source's value.
      /// </summary>
      readonly InstanceId _InstanceId = new InstanceId();

      /// <summary>
      /// Shared with the source by a cloned copy. Every lookup of the "original" instance goes
      /// through it by Id.Id, so it must be set before Changed, PropertiesChanged, committing or
      /// the culture-dependent members are used.
      /// </summary>
      private ConfigurationWatchedObjectsCache<TWrappedObject, TPropertyEnum> _Cache;
      /// <summary>
      /// Replaced whole, never mutated, whenever the id or display name changes. It stays None when
      /// the wire node has no id attribute.
      /// </summary>
      private ConfigurationId _ConfigurationId = ConfigurationId.None;
      /// <summary>
      /// Set only by UpdateConfigurationId, to the id held just before the server's answer was
      /// applied; a clone starts with None.
      /// </summary>
      private ConfigurationId _OriginalConfigurationId = ConfigurationId.None;
      /// <summary>
      /// Keyed by PropertyID. It can grow after construction, because lookups that miss create the
      /// property from _ConfigurationPropertyDefinitions and store it here.
      /// </summary>
      private readonly Dictionary<string, ConfigurationProperty<TPropertyEnum>> _ConfigurationProperties;
      /// <summary>
      /// May be null, in which case lookups never create properties and unknown IDs simply fail.
      /// Constructors share the caller's dictionary, while the copy constructor clones each entry.
      /// </summary>
      private readonly Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> _ConfigurationPropertyDefinitions;
      /// <summary>
      /// Chooses "add" over "modify", makes Changed always true, and makes WriteProperties write
      /// every property instead of just the changed ones.
      /// </summary>
      private bool _NewConfigurationObject;
      /// <summary>
      /// Written as a transaction_id attribute only when greater than zero; CommitImpl resets it to
      /// 0 after sending.
      /// </summary>
      private int _TransactionId;
      private object _NewConfigurationObjectWatcher;
      /// <summary>
      /// Guards enumeration and lazy additions on the property dictionary. Lookups nest under the
      /// same lock on the same thread, which C# lock allows, and some paths also take another
      /// instance's lock while holding this one.
      /// </summary>
      private readonly object _SyncRoot = new object();
      /// <summary>
      /// Both come from the metadata registry for TWrappedObject and keep their default values when
      /// the registry has no wire details.
      /// </summary>
      private readonly InternalAdminObjectType _AdminObjectType;
      private readonly string _XmlTypeValue;
      /// <summary>
      /// True only for instances made by the copy constructor; it changes how GetPropertyValue
      /// attaches properties and which side wins in GetMergedFields.
      /// </summary>
      private readonly bool _IsClonedCopy;

      public abstract TWrappedObject GetWrapperObject();
      public abstract Object Clone();

      /// <summary>
      /// Passes null definitions, so only the given properties ever exist and no property is
      /// created on demand.
      /// </summary>
      protected CacheData(ConfigurationPropertyCollection<TPropertyEnum> fields)
         : this(fields, null)
      {
      }

      /// <summary>
      /// Starts with no properties at all; every property appears only when a lookup creates it
      /// from these definitions.
      /// </summary>
      protected CacheData(Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> configurationPropertyDefinitions)
      {
         TraceTopics.Configuration.verbose("Creating CacheData. InstanceId={}", _InstanceId);
         if (configurationPropertyDefinitions != null)
         {
            _ConfigurationPropertyDefinitions = configurationPropertyDefinitions;
         }

         _ConfigurationProperties = new Dictionary<string, ConfigurationProperty<TPropertyEnum>>();

         ForceUpdate = false;

         // Registry lookup by the wrapped object type supplies the admin object type and the wire
         // "type" value written by ConstructUpdateXmlBody.
         var wireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TWrappedObject>();
         if (wireDetails != null)
         {
            _AdminObjectType = wireDetails.AdminObjectType;
            _XmlTypeValue = wireDetails.ObjectTypeForWire;
         }
      }

      protected CacheData(ConfigurationPropertyCollection<TPropertyEnum> fields, Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> configurationPropertyDefinitions)
      {
         TraceTopics.Configuration.verbose("Creating CacheData. InstanceId={}", _InstanceId);
         if (configurationPropertyDefinitions != null)
         {
            _ConfigurationPropertyDefinitions = configurationPropertyDefinitions;
         }

         _ConfigurationProperties = new Dictionary<string, ConfigurationProperty<TPropertyEnum>>();
         // Later entries with the same PropertyID replace earlier ones, so the dictionary holds
         // one property per ID.
         foreach(var configurationProperty in fields)
         {
            _ConfigurationProperties[configurationProperty.PropertyID] = configurationProperty;
         }

         ForceUpdate = false;

         var wireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails<TWrappedObject>();
         if (wireDetails != null)
         {
            _AdminObjectType = wireDetails.AdminObjectType;
            _XmlTypeValue = wireDetails.ObjectTypeForWire;
         }
      }

      /// <summary> 
      /// This constructor supports ICloneable method as a Copy Constructor. Use only for Cloning. 
      /// </summary> 
      protected CacheData(CacheData<TWrappedObject, TPropertyEnum> cacheDataCopy)
      {
         TraceTopics.Configuration.verbose("Creating CacheData from copy. InstanceId={}, Copied InstanceId={}", _InstanceId, cacheDataCopy._InstanceId);

         // This flag is never set elsewhere, so only copies made here count as cloned.
         _IsClonedCopy = true;

         // Copy the "captured" or "deep copied" values.  
         _Cache = cacheDataCopy._Cache;
         // Filled below with each source property's Clone result rather than the source's property
         // objects.
         _ConfigurationProperties = new Dictionary<string, ConfigurationProperty<TPropertyEnum>>();
         // _OriginalConfigurationId is not copied, so the copy starts with None there.
         _ConfigurationId = cacheDataCopy._ConfigurationId;
         _NewConfigurationObject = cacheDataCopy._NewConfigurationObject;
         _TransactionId = cacheDataCopy._TransactionId;
         _NewConfigurationObjectWatcher = cacheDataCopy._NewConfigurationObjectWatcher;
         _AdminObjectType = cacheDataCopy._AdminObjectType;
         _XmlTypeValue = cacheDataCopy._XmlTypeValue;

         // Definitions that are not IDeepCloneable are left out of the copy's dictionary, so the
         // copy cannot create those properties on demand.
         if (cacheDataCopy._ConfigurationPropertyDefinitions != null)
         {
            _ConfigurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>>();
            foreach (var keyValuePair in cacheDataCopy._ConfigurationPropertyDefinitions)
            {
               var value = keyValuePair.Value as IDeepCloneable;
               if (value != null)
               {
                  _ConfigurationPropertyDefinitions.Add(keyValuePair.Key, (ConfigurationPropertyDefinition<TPropertyEnum>)value.Clone());
               }
            }
         }

         // A new dictionary is built so SetAttribute on the copy leaves the source's attributes
         // alone; a null source dictionary stays null here.
         if (cacheDataCopy.Attributes != null)
         {
            Attributes = new Dictionary<string, string>();

            foreach (var attribute in cacheDataCopy.Attributes)
            {
               Attributes[attribute.Key] = attribute.Value;
            }
         }

         ForceUpdate = false;

         // Deep copies of the configuration properties. 
         foreach (var configPropKeyValuePair in cacheDataCopy._ConfigurationProperties)
         {
            try
            {
               // Every property must be IDeepCloneable; otherwise the cast yields null, Clone
               // fails, and the trace and rethrow below abort construction. Reading the session
               // culture also needs the source's cache to be set.
               var cloneableProperty = configPropKeyValuePair.Value as IDeepCloneable;
               var clonedProperty = (ConfigurationProperty<TPropertyEnum>)cloneableProperty.Clone();
               // Each cloned property is pointed at this copy as its editable proxy and takes the
               // current session culture.
               EditableViaProxy.SetEditableProxyOnObject(clonedProperty, this);
               clonedProperty.CultureInfo = _Cache.ConfigurationManager.Session.CultureInfo;
               _ConfigurationProperties[configPropKeyValuePair.Key] = clonedProperty;
            }
            catch (Exception exception)
            {
               TraceTopics.Configuration.exception(exception, "Copy constructor failed for Property:'{}'. InstanceId={}", configPropKeyValuePair.Key, _InstanceId);
               throw;
            }
         }
      }


      /// <summary>
      /// Points every current property's editable proxy at this instance; ClearEditableProxy undoes
      /// it before the instance is handed to the cache. A failure on one property is traced and
      /// rethrown, leaving the properties already visited changed.
      /// </summary>
      public void SetEditableProxyToSelf()
      {
         TraceTopics.Configuration.verbose("Setting EditableProxy on fields. InstanceId={}", _InstanceId);
         lock (_SyncRoot)
         {
            foreach (var propertyKeyValuePair in _ConfigurationProperties)
            {
               try
               {
                  EditableViaProxy.SetEditableProxyOnObject(propertyKeyValuePair.Value, this);
               }
               catch (Exception exception)
               {
                  TraceTopics.Configuration.exception(exception, "SetEditableProxyToSelf failed for Property:'{}'. InstanceId={}", propertyKeyValuePair.Key, _InstanceId);
                  throw;
               }
            }
         }
      }

      /// <summary>
      /// Called from UpdateObjectInCache so the instance placed in the cache no longer has its
      /// properties proxied to it.
      /// </summary>
      private void ClearEditableProxy()
      {
         TraceTopics.Configuration.verbose("Clearing EditableProxy on fields. InstanceId={}", _InstanceId);
         lock (_SyncRoot)
         {
            foreach (var propertyKeyValuePair in _ConfigurationProperties)
            {
               try
               {
                  EditableViaProxy.ClearEditableProxyOnObject(propertyKeyValuePair.Value);
               }
               catch (Exception exception)
               {
                  TraceTopics.Configuration.exception(exception, "ClearEditableProxy failed for Property:'{}'. InstanceId={}", propertyKeyValuePair.Key, _InstanceId);
                  throw;
               }
            }
         }
      }

      internal ConfigurationWatchedObjectsCache<TWrappedObject, TPropertyEnum> Cache
      {
         // Returns null after a warning instead of throwing, so callers that dereference it fail
         // at their own call site.
         get
         {
            if (_Cache == null)
            {
               TraceTopics.Configuration.warning("Got a null Cache instance. InstanceId={}", _InstanceId);
            }
            return _Cache;
         }
         set
         {
            // A null assignment is ignored after a warning, so the previous cache stays in place.
            if (value == null)
            {
               TraceTopics.Configuration.warning("Tried to set Cache to null. InstanceId={}", _InstanceId);
               return;
            }
            _Cache = value;
            // Keep the session's culture info up-to-date.
            lock (_SyncRoot)
            {
               foreach (var keyValuePair in _ConfigurationProperties)
               {
                  keyValuePair.Value.CultureInfo = _Cache.ConfigurationManager.Session.CultureInfo;
               }
            }
         }
      }

      /// <summary>
      /// When true, ConstructUpdateXmlBody writes even an unchanged object, and WriteProperties
      /// writes all properties and the display name as for a new object.
      /// </summary>
      internal Boolean ForceUpdate { get; set; }

      /// <summary>
      /// Null until ReadAttributes, the copy constructor or SetAttribute creates it.
      /// </summary>
      internal IDictionary<string, string> Attributes { get; private set; }

      /// <summary>
      /// Makes later commits send "add" and write all defined properties; CommitImpl clears both
      /// values after sending.
      /// </summary>
      internal void MarkAsNewConfigurationObject(object watcher)
      {
         _NewConfigurationObjectWatcher = watcher;
         _NewConfigurationObject = true;
      }

      internal void MarkAsExistingConfigurationObject()
      {
         _NewConfigurationObject = false;
      }

      /// <summary>
      /// Copy attributes to our own dictionary. This is done to keep the xmlDoc associated
      /// with the the XPathNavigator created from being garbage collected while attributes is being used.
      /// </summary>
      /// <param name="xmlNode"></param>
      private void ReadAttributes(XPathNavigator xmlNode)
      {
         // Working on a clone leaves the caller's navigator where it was. The whole Attributes
         // dictionary is replaced, not merged; attributes with empty names are skipped, and a
         // repeated name keeps its last value.
         var xmlNodeCopy = xmlNode.Clone();
         var attributesTemp = new Dictionary<string, string>();
         var moveToNextAttribute = xmlNodeCopy.MoveToFirstAttribute();
         while (moveToNextAttribute)
         {
            var attributeName = xmlNodeCopy.Name;
            var attributeValue = xmlNodeCopy.Value;
            if (!string.IsNullOrEmpty(attributeName))
            {
               attributesTemp[attributeName] = attributeValue;
            }

            moveToNextAttribute = xmlNodeCopy.MoveToNextAttribute();
         }

         Attributes = attributesTemp;
      }

      /// <summary>
      /// Reads attributes, takes the id and display name from them, then treats each child either
      /// as a container ("system" or "unknown", compared case-insensitively) whose own children are
      /// property entries, or as a property named by its local name. A failure on one property is
      /// traced and skipped, so the rest still load. The id is set last, so a display_name entry
      /// found inside a container replaces the attribute's display name.
      /// </summary>
      internal void PopulatePropertiesFromXmlNode(XPathNavigator xmlNode, IConfigurationWatcher<TWrappedObject, TPropertyEnum> watcher, string parentConfigurationId)
      {
         ReadAttributes(xmlNode);

         var id = string.Empty;
         var displayNameString = string.Empty;

         // TryGetValue leaves null when the attribute is absent, which the IsNullOrEmpty checks
         // below handle.
         Attributes.TryGetValue("id", out id);
         Attributes.TryGetValue("display_name", out displayNameString);

         // If this is a child item, we need to explicitly set the parent id.
         var parentIdToUse = !string.IsNullOrEmpty(parentConfigurationId) ? parentConfigurationId : id;
         // Receives the raw parent id, possibly empty, not parentIdToUse; the base implementation
         // does nothing with it.
         SetParentConfigurationIdForChildObject(parentConfigurationId);

         using(var s = TraceTopics.Configuration.scope())
         {
            if (TraceTopics.Configuration.should_trace(I3Trace.TraceLevel_Status))
            {
               TraceTopics.Configuration.status("Populating CacheData properties from XML node='{}' for ID='{}' InstanceId={}", xmlNode.LocalName, id, _InstanceId);
            }
            var iter = xmlNode.SelectChildren(XPathNodeType.All);
            foreach (XPathNavigator node in iter)
            {
               if (string.Compare(node.LocalName, "system", StringComparison.OrdinalIgnoreCase) == 0 ||
                 string.Compare(node.LocalName, "unknown", StringComparison.OrdinalIgnoreCase) == 0)
               {
                  var innerIter = node.SelectChildren(XPathNodeType.All);
                  PopulatePropertiesEntriesFromXmlNode(innerIter, false, ref displayNameString, parentIdToUse);
                  continue;
               }

               var propertyId = node.LocalName;
               try
               {
                  ConfigurationProperty<TPropertyEnum> propertyEnum;
                  // The lookup can create the property from its definition, so a property first
                  // seen on the wire is added to the dictionary here.
                  if (TryGetConfigurationProperty(propertyId, out propertyEnum))
                  {
                     ConstructPropertyFromXmlNode(node, propertyEnum, watcher, parentIdToUse);
                  }
                  else
                  {
                     TraceTopics.Configuration.note("Unknown property ID while creating Configuration object from wire. Property ID='{}'", propertyId);
                  }
               }
               catch (Exception e)
               {
                  // Let's not throw for this, but go on and consume the entry and log with info trace.
                  TraceTopics.Configuration.exception(e, "Consuming exception while creating Configuration object from wire. Property ID='{}'", propertyId);
               }
            }
            // An empty or missing id leaves the object without an identifier (None) instead of one
            // built from an empty string.
            if (string.IsNullOrEmpty(id))
            {
               _ConfigurationId = ConfigurationId.None;
            }
            else
            {
               _ConfigurationId = MakeConfigurationId(id, displayNameString);
            }
         }
      }

      /// <summary>
      /// Scans the current properties by PropertyEnum and takes the first match, which is linear in
      /// the number of properties. It falls back to creating the property from its definition.
      /// </summary>
      private bool TryGetConfigurationProperty(TPropertyEnum propertyEnum, out ConfigurationProperty<TPropertyEnum> configurationProperty)
      {
         var foundConfigurationProperty = false;
         lock (_SyncRoot)
         {
            configurationProperty = null;
            foreach(var configurationProp in _ConfigurationProperties.Values)
            {
               if (configurationProp.PropertyEnum.Equals(propertyEnum))
               {
                  configurationProperty = configurationProp;
                  foundConfigurationProperty = true;
                  break;
               }
            }
            if (!foundConfigurationProperty)
            {
               foundConfigurationProperty = TryGetConfigurationPropertyFromDefinitions(propertyEnum, out configurationProperty);
            }
         }
         return foundConfigurationProperty;
      }

      /// <summary>
      /// Takes the first definition whose PropertyEnum matches and builds the property through its
      /// initializer, copying the modify restriction. The property is stored under the definition's
      /// PropertyId, so later lookups by string find it too. With no initializer, or one that
      /// returns null, nothing is stored and the result is false.
      /// </summary>
      private bool TryGetConfigurationPropertyFromDefinitions(TPropertyEnum propertyEnum, out ConfigurationProperty<TPropertyEnum> configurationProperty)
      {
         var foundConfigurationProperty = false;
         lock (_SyncRoot)
         {
            configurationProperty = null;
            if (_ConfigurationPropertyDefinitions != null)
            {
               ConfigurationPropertyDefinition<TPropertyEnum> configurationPropertyDefinition = null;
               foreach (var keyValuePair in _ConfigurationPropertyDefinitions)
               {
                  if(keyValuePair.Value.PropertyEnum.Equals(propertyEnum))
                  {
                     configurationPropertyDefinition = keyValuePair.Value;
                     break;
                  }
               } 

               if (configurationPropertyDefinition != null && configurationPropertyDefinition.ConfigurationPropertyInitializer != null)
               {
                  configurationProperty = configurationPropertyDefinition.ConfigurationPropertyInitializer.Invoke();
                  if (configurationProperty != null)
                  {
                     configurationProperty.ModifyRestrictionType = configurationPropertyDefinition.ModifyRestrictionType;                     
                     _ConfigurationProperties[configurationPropertyDefinition.PropertyId] = configurationProperty;
                     foundConfigurationProperty = true;
                  }
               }
            }
         }
         return foundConfigurationProperty;
      }

      /// <summary>
      /// Exact, case-sensitive key lookup, since the dictionary uses the default string comparer,
      /// with the same fallback to definitions.
      /// </summary>
      private bool TryGetConfigurationProperty(string propertyId, out ConfigurationProperty<TPropertyEnum> configurationProperty)
      {
         bool foundConfigurationProperty;
         lock (_SyncRoot)
         {
            foundConfigurationProperty = _ConfigurationProperties.TryGetValue(propertyId, out configurationProperty);
            if (!foundConfigurationProperty)
            {
               foundConfigurationProperty = TryGetConfigurationPropertyFromDefinitions(propertyId, out configurationProperty);
            }
         }
         return foundConfigurationProperty;
      }

      /// <summary>
      /// Same creation rules as the enum overload, but the definition is found by its dictionary
      /// key and the new property is stored under the requested propertyId.
      /// </summary>
      private bool TryGetConfigurationPropertyFromDefinitions(string propertyId, out ConfigurationProperty<TPropertyEnum> configurationProperty)
      {
         var foundConfigurationProperty = false;
         lock (_SyncRoot)
         {
            configurationProperty = null;
            // If there are no configuration property definitions, then don't even bother looking.
            if (_ConfigurationPropertyDefinitions != null)
            {
               // Look for configuration property definition.
               ConfigurationPropertyDefinition<TPropertyEnum> configurationPropertyDefinition;
               if (_ConfigurationPropertyDefinitions.TryGetValue(propertyId, out configurationPropertyDefinition) &&
                     configurationPropertyDefinition.ConfigurationPropertyInitializer != null)
               {
                  configurationProperty = configurationPropertyDefinition.ConfigurationPropertyInitializer.Invoke();
                  if (configurationProperty != null)
                  {
                     configurationProperty.ModifyRestrictionType = configurationPropertyDefinition.ModifyRestrictionType;
                     _ConfigurationProperties[propertyId] = configurationProperty;
                     foundConfigurationProperty = true;
                  }
               }
            }
         }

         return foundConfigurationProperty;
      }

      /// <summary>
      /// Unlike TryGetConfigurationProperty, this never consults the definitions, so only
      /// properties already created count; GetMergedFields relies on that to tell which properties
      /// the other instance really holds.
      /// </summary>
      private bool ConfigurationPropertyIsDefined(TPropertyEnum propertyEnum)
      {
         var foundConfigurationProperty = false;
         lock (_SyncRoot)
         {
            foreach (var configurationProp in _ConfigurationProperties.Values)
            {
               if (configurationProp.PropertyEnum.Equals(propertyEnum))
               {
                  foundConfigurationProperty = true;
                  break;
               }
            }
         }
         return foundConfigurationProperty;
      }

      /// <summary>
      /// The base implementation just reads the value from the node. Overrides also receive the
      /// watcher and the parent id, which PopulatePropertiesFromXmlNode passes as the parent's id
      /// for child items or the object's own id.
      /// </summary>
      internal virtual void ConstructPropertyFromXmlNode(XPathNavigator propertiesEntryNode, ConfigurationProperty<TPropertyEnum> property, IConfigurationWatcher<TWrappedObject, TPropertyEnum> watcher, string parentConfigurationId)
      {
         property.GetValueFromWire(propertiesEntryNode);
      }

      /// <summary>
      /// Each entry's property ID is its "id" attribute when useNodeAsId is true, otherwise its
      /// local name; this file only passes false. A display_name entry that is not itself a
      /// property supplies the display name through the ref argument. Any failure is traced and the
      /// loop moves on to the next entry.
      /// </summary>
      private void PopulatePropertiesEntriesFromXmlNode(XPathNodeIterator propertiesEntriesNodes, Boolean useNodeAsId, ref String displayNameString, string parentConfigurationId)
      {
         foreach (XPathNavigator propertyEntry in propertiesEntriesNodes)
         {
            string propertyId = null;
            try
            {
               if (useNodeAsId)
               {
                  propertyId = propertyEntry.GetAttribute("id", String.Empty);
               }
               else
               {
                  propertyId = propertyEntry.LocalName;
               }

               ConfigurationProperty<TPropertyEnum> propertyEnum;

               if (TryGetConfigurationProperty(propertyId, out propertyEnum))
               {
                  propertyEnum.GetValueFromWire(propertyEntry);
               }
               else if (string.Equals(propertyId, "display_name", StringComparison.OrdinalIgnoreCase))
               {
                  XPathNavigator actualValueNode = propertyEntry.SelectSingleNode("./actual_value");
                  XPathNodeIterator innerIter = actualValueNode.SelectChildren("value", String.Empty);
                  // More than one value is only reported; the name is still read from the
                  // iterator's current node.
                  if (innerIter.Count > 1)
                  {
                     TraceTopics.Configuration.warning("Number of value nodes is greater than 1.");
                  }
                  if (innerIter.Count > 0)
                  {
                     XPathNavigator innerNode = innerIter.Current;
                     displayNameString = (string)innerNode.ValueAs(typeof(string));
                  }
               }
               else
               {
                  TraceTopics.Configuration.note("Unknown property ID while creating Configuration object from wire. Property ID='{}'", propertyId);
               }
            }
            catch (Exception e)
            {
               // Let's not throw for this, but go on and consume the entry and log with info trace.
               TraceTopics.Configuration.exception(e, "Consuming exception while creating Configuration object from wire. Property ID='{}'", propertyId);
            }
         }
      }

      /// <summary>
      /// Hook for subclasses; the base class ignores the parent id.
      /// </summary>
      internal virtual void SetParentConfigurationIdForChildObject(string parentConfigurationId)
      {
         // Currently this only applies to TieLines.
      }

      /// <summary>
      /// Wraps the body in an update element with version "1" and the session culture name, for
      /// example language="en-US". OmitXmlDeclaration keeps WriteStartDocument from emitting an XML
      /// declaration, so the result starts at the update tag.
      /// </summary>
      private String ConstructUpdateXmlString()
      {
         using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
         {
            var xmlSettings = new XmlWriterSettings();
            xmlSettings.OmitXmlDeclaration = true;

            using (var xmlWriter = XmlWriter.Create(stringWriter, xmlSettings))
            {
               xmlWriter.WriteStartDocument();
               xmlWriter.WriteStartElement("update");
               xmlWriter.WriteAttributeString("version", "1");
               xmlWriter.WriteAttributeString("language", _Cache.ConfigurationManager.Session.CultureInfo.Name);

               ConstructUpdateXmlBody(xmlWriter);

               xmlWriter.WriteEndElement();
               xmlWriter.WriteEndDocument();
            }

            return (stringWriter.ToString());
         }
      }

      internal void ConstructUpdateXmlBody(XmlWriter xmlWriter)
      {
         // Delegates with excludeProperties false, so property elements are included.
         ConstructUpdateXmlBody(xmlWriter, false);
      }


      /// <summary>
      /// Writes nothing unless Changed or ForceUpdate, and Changed can throw NotCachedException for
      /// an existing object missing from the cache. Example: an existing object with transaction 7
      /// becomes a modify element with id, display_name, type and transaction_id="7", then the
      /// other stored attributes, then the property content.
      /// </summary>
      internal void ConstructUpdateXmlBody(XmlWriter xmlWriter, bool excludeProperties)
      {
         if (!Changed && !ForceUpdate)
         {
            return;
         }

         var adminObjectString = "modify";
         if (_NewConfigurationObject)
         {
            adminObjectString = "add";
         }

         xmlWriter.WriteStartElement(adminObjectString);
         xmlWriter.WriteAttributeString("id", _ConfigurationId.Id);
         xmlWriter.WriteAttributeString("display_name", _ConfigurationId.DisplayName);
         xmlWriter.WriteAttributeString("type", XmlTypeValue);

         if (_TransactionId > 0)
         {
            xmlWriter.WriteAttributeString("transaction_id", _TransactionId.ToString());
         }

         if(Attributes != null)
         {
            foreach(var attribute in Attributes)
            {
               // Skips the three attributes already written above, since an XmlWriter rejects a
               // duplicate attribute, and also drops total_count and more_results.
               if (string.Compare("id", attribute.Key, StringComparison.OrdinalIgnoreCase) != 0
                   && string.Compare("display_name", attribute.Key, StringComparison.OrdinalIgnoreCase) != 0
                   && string.Compare("type", attribute.Key, StringComparison.OrdinalIgnoreCase) != 0
                   && string.Compare("total_count", attribute.Key, StringComparison.OrdinalIgnoreCase) != 0
                   && string.Compare("more_results", attribute.Key, StringComparison.OrdinalIgnoreCase) != 0)
               {
                  xmlWriter.WriteAttributeString(attribute.Key, attribute.Value);
               }
            }
         }

         if (!excludeProperties)
         {
            WriteProperties(xmlWriter);
         }

         xmlWriter.WriteEndElement();
      }

      /// <summary>
      /// A new or forced object writes every property, otherwise only those PropertiesChanged
      /// reports. The rest keeps a fixed order: acg_assignment as an attribute, then the
      /// display_name element, then plain properties, then sub-object properties. The attribute has
      /// to come first because an XmlWriter accepts attributes only before any child element of the
      /// open element.
      /// </summary>
      private void WriteProperties(XmlWriter xmlWriter)
      {
         // Get all the fields, or just the changed ones.
         var propertiesAsList = new List<ConfigurationProperty<TPropertyEnum>>();

         // If this is a new object, write out the fields.
         if (_NewConfigurationObject || ForceUpdate)
         {
            lock (_SyncRoot)
            {
               foreach (var configurationProp in _ConfigurationProperties)
               {
                  propertiesAsList.Add(configurationProp.Value);
               }
            }
         }
         else
         {
            // PropertiesChanged needs this object's Id in the cache and never includes read-only
            // properties.
            foreach (var key in PropertiesChanged)
            {
               ConfigurationProperty<TPropertyEnum> configurationProperty;
               if (TryGetConfigurationProperty(key, out configurationProperty))
               {
                  propertiesAsList.Add(configurationProperty);
               }
            }
         }

         // If the object has an ACG Assignment, we need to handle it
         // differently. This wire object is very picky, and some of its
         // attributes MUST be output in a certain order.
         var acgAssignmentProperty = propertiesAsList.Find(property => string.Compare(property.PropertyID, "acg_assignment", StringComparison.OrdinalIgnoreCase) == 0);
         if (acgAssignmentProperty != null)
         {
            var acgObject = acgAssignmentProperty.GetValue() as ConfigurationId;
            if (acgObject != null)
            {
               xmlWriter.WriteAttributeString("acg_assignment", acgObject.Id);
               propertiesAsList.Remove(acgAssignmentProperty);
            }
         }

         // For an existing object the display name is written only when it differs, by ordinal
         // comparison, from the cached original's, and a missing original throws
         // NotCachedException.
         if (Id.IsDisplayNameDefined)
         {
            var writeDisplayName = false;

            if (_NewConfigurationObject || ForceUpdate)
            {
               writeDisplayName = true;
            }
            else
            {
               CacheData<TWrappedObject, TPropertyEnum> cacheData;
               if (!_Cache.TryGetCachedObjectHelper(Id.Id, out cacheData))
               {
                  throw new NotCachedException(); 
               }

               // Has the display name changed?
               if (!string.Equals(Id.DisplayName, cacheData.Id.DisplayName, StringComparison.Ordinal))
               {
                  writeDisplayName = true;
               }
            }

            if (writeDisplayName)
            {
               xmlWriter.WriteStartElement("display_name");

               // Output the CDATA contents.
               xmlWriter.WriteElementString("value", _ConfigurationId.DisplayName);
               xmlWriter.WriteEndElement();
            }
         }

         // Seprate out objects on which third party code may
         // depend on the order that they were set.
         // This sorts subobjects to the end of the request.
         // Subobjects may depend on properties being set first.
         var sortedConfigurationProperties = new List<ConfigurationProperty<TPropertyEnum>>(propertiesAsList.Count);

         var subobjectProperties = new List<ConfigurationProperty<TPropertyEnum>>();
         foreach (var configurationProperty in propertiesAsList)
         {
            var subObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(configurationProperty.PropertyEnum);
            if (subObjectMap == null)
            {
               sortedConfigurationProperties.Add(configurationProperty);
            }
            else
            {
               subobjectProperties.Add(configurationProperty);
            }
         }
         sortedConfigurationProperties.AddRange(subobjectProperties);

         foreach (var configurationProperty in sortedConfigurationProperties)
         {
            try
            {
               var writeAttribute = true;
               // A new object skips properties whose value is not defined, while an existing one
               // skips only properties that were never initialized.
               if (IsNewObject)
               {
                  if (!configurationProperty.IsValueDefinedInternal())
                  {
                     writeAttribute = false;
                  }
               }
               else
               {
                  if (configurationProperty.IsValueNotInitializedInternal())
                  {
                     writeAttribute = false;
                  }
               }
               if (writeAttribute)
               {
                  ConstructUpdateAttributeXml(xmlWriter, configurationProperty);
               }
            }
            catch (Exception exception)
            {
               // The failing property is traced and the exception rethrown, so no partial update
               // string reaches the caller.
               TraceTopics.Configuration.exception(exception, "ConstructUpdateXmlString failed for Property:'{}'. InstanceId={}", configurationProperty, _InstanceId);
               throw;
            }
         }
      }

      /// <summary>
      /// Writes one element named by the PropertyID and lets the property fill in its own wire
      /// content; subclasses can override it.
      /// </summary>
      internal virtual void ConstructUpdateAttributeXml(XmlWriter xmlWriter, ConfigurationProperty<TPropertyEnum> property)
      {
         xmlWriter.WriteStartElement(property.PropertyID);

         property.AddValueToWire(xmlWriter);

         xmlWriter.WriteEndElement();
      }

      /// <summary>
      /// Uses the response node whose correlation_id equals the current id; if none matches,
      /// nothing changes, not even OriginalId. Example: an object committed with id "X" and
      /// answered with id="42" correlation_id="X" ends with Id "42" and OriginalId "X", keeping its
      /// display name.
      /// </summary>
      internal void UpdateConfigurationId(XPathNodeIterator iterator)
      {
         XPathNavigator node = SelectResultIdXml(iterator);
         if (node == null)
         {
            return;
         }

         var newId = node.GetAttribute("id", String.Empty);

         _OriginalConfigurationId = _ConfigurationId;
         if (_ConfigurationId.Id != newId)
         {
            _ConfigurationId = MakeConfigurationId(newId, _ConfigurationId.IsDisplayNameDefined ? _ConfigurationId.DisplayName : null);
         }

         // Refresh the ID before continuing to the children.
         var innerIterator = node.SelectChildren(XPathNodeType.All);

         // Children of the matched node are passed on only when there are any; the base handler
         // does nothing.
         if (innerIterator.Count > 0)
         {
            UpdateChildConfigurationId(innerIterator);
         }
      }

      internal virtual void UpdateChildConfigurationId(XPathNodeIterator iterator)
      {
         
      }

      /// <summary>
      /// Returns the first node whose correlation_id equals the current Id.Id and consumes the
      /// iterator. GetAttribute returns an empty string for a missing attribute, so such a node
      /// matches only an empty Id.Id.
      /// </summary>
      internal XPathNavigator SelectResultIdXml(XPathNodeIterator iterator)
      {
         foreach (XPathNavigator node in iterator)
         {
            var idFromCorrelationId = node.GetAttribute("correlation_id", String.Empty);

            if (_ConfigurationId.Id == idFromCorrelationId)
            {
               return node;
            }
         }

         return null;
      }

      /// <summary>
      /// False for a new object. Otherwise it compares display names ordinally with the cached
      /// original, so it is false when the cache holds this very instance, and it throws
      /// NotCachedException when nothing is cached under the Id.
      /// </summary>
      internal virtual bool DisplayNameChanged()
      {
         bool changed = false;
         if (!IsNewObject)
         {
            // Get the original in the cache.
            CacheData<TWrappedObject, TPropertyEnum> originalCacheData;
            if (!_Cache.TryGetCachedObjectHelper(Id.Id, out originalCacheData))
            {
               throw new NotCachedException();
            }

            if (originalCacheData != null)
            {
               changed = !String.Equals(_ConfigurationId.DisplayName, originalCacheData._ConfigurationId.DisplayName, StringComparison.Ordinal);
            }
         }
         return changed;
      }

      /// <summary>
      /// The steps run in order: skip an existing object with nothing changed, validate, build and
      /// send the update, and apply the response id and values. The object is then put into the
      /// cache and its new-object and transaction state is reset. Validation throws before anything
      /// is sent.
      /// </summary>
      internal virtual void CommitImpl()
      {
         // Check if display name (Not displayed id) has changed.
         bool displayNameChanged = DisplayNameChanged();

         // Uses PropertiesChanged, which ignores read-only properties, so a change that touches
         // only read-only properties and not the display name sends nothing.
         if (!IsNewObject && PropertiesChanged.Count == 0 && !displayNameChanged)
         {
            TraceTopics.Configuration.note("Not sending modify request because there are no properties to change.");
            return;
         }

         ValidateProperties();

         // Construct the wire command.
         var attributesAndCdataXml = ConstructUpdateXmlString();

         // Send the wire command.
         var responseXml = String.Empty;
         // The session provider takes precedence. The parameterized one is awaited synchronously
         // through Result, so this call blocks until it completes.
         if (ConfigurationProvider != null)
         {
            responseXml = ConfigurationProvider.ModifyObject<TPropertyEnum>(AdminObjectType, attributesAndCdataXml);
         }
         else if (ParameterizedConfigurationProvider != null)
         {
            var parameters = new ModifyObjectConfigurationParameters(ConfigurationManager, AdminObjectType, attributesAndCdataXml);
            responseXml = ParameterizedConfigurationProvider.ModifyObject<TPropertyEnum>(parameters).Result;
         }

         if (!string.IsNullOrEmpty(responseXml))
         {
            using (var stringReader = new StringReader(responseXml))
            {
               var xPathDocument = new XPathDocument(stringReader);

               var xPathNavigator = xPathDocument.CreateNavigator();
               // Positions on the document element; a first child named ErrCode stops any id or
               // value update, though the cache is still updated below.
               xPathNavigator.MoveToChild(XPathNodeType.All);
               XPathNodeIterator iterator = xPathNavigator.SelectChildren(XPathNodeType.All);
               if (iterator.Current != null && iterator.Current.Name != "ErrCode")
               {
                  UpdateConfigurationId(iterator);

                  xPathNavigator.MoveToRoot();
                  // Goes from the root to the document element and then to its first child,
                  // repopulating from that node only when it has children, with no watcher and no
                  // parent id.
                  if (xPathNavigator.NodeType == XPathNodeType.Root &&
                        xPathNavigator.MoveToFirstChild() &&
                        xPathNavigator.MoveToFirstChild() &&
                        xPathNavigator.HasChildren)
                  {
                     // Repopulate the current cache data based on the updated values returned from the server.
                     PopulatePropertiesFromXmlNode(xPathNavigator, null, string.Empty);
                  }
               }
            }
         }

         // Update the cache.
         TraceTopics.Configuration.verbose("Updating local cache with changes to configuration object. ID: '{}'.", Id);
         // Runs even when no provider answered, so the cache holds this instance afterwards either
         // way.
         UpdateObjectInCache(null);

         // After this reset, later commits of the same instance send "modify" and carry no
         // transaction_id.
         _TransactionId = 0;
         _NewConfigurationObject = false;
         _NewConfigurationObjectWatcher = null;
      }

      internal void UpdateObjectInCache(IConfigurationWatcher<TWrappedObject, TPropertyEnum> watcher)
      {
         ClearEditableProxy();

         // Update the cache in the configuration manager.
         _Cache.UpdateObjectInCache(watcher, this);
      }

      /// <summary>
      /// Checks every property created so far and collects all failures, not just the first, into
      /// one exception localized with the session culture. Properties never created from
      /// definitions are not checked.
      /// </summary>
      internal void ValidateProperties()
      {
         // Go through all fields, determine which ones are invalid.
         var invalidFields = new List<ConfigurationValidationIssue<TPropertyEnum>>();

         lock (_SyncRoot)
         {
            foreach (var configurationProp in _ConfigurationProperties)
            {
               ConfigurationValidationIssue<TPropertyEnum> validationIssue;
               if (!configurationProp.Value.IsValid(out validationIssue))
               {
                  invalidFields.Add(validationIssue);
               }
            } 
         }

         if (invalidFields.Count > 0)
         {
            // If there are invalid fields, throw an exception with their information/
            var validationException = new ConfigurationValidationException(_Cache.ConfigurationManager.Session.CultureInfo);
            validationException.SetValidationIssues(invalidFields);
            throw validationException;
         }
      }

      /// <summary>
      /// An empty or null display name builds an id-only ConfigurationId. Subclasses can override
      /// how identifiers are built.
      /// </summary>
      internal virtual ConfigurationId MakeConfigurationId(string id, string displayName)
      {
         ConfigurationId newConfId;
         if (String.IsNullOrEmpty(displayName))
         {
            newConfId = new ConfigurationId(id);
         }
         else
         {
            newConfId = new ConfigurationId(id, displayName);
         }
         return newConfId;
      }

      /// <summary>
      /// Works over the union of this instance's properties and any of newCacheData's whose enum
      /// this one lacks. A property counts as different only when newCacheData has it created and
      /// initialized and HasChanged reports a difference. For a difference, newCacheData's property
      /// wins when the sub-object rule asks for all objects or this is a cloned copy, otherwise the
      /// local one stays; either way the enum is reported. Example: local "name"="A" against
      /// initialized "name"="B" on a plain property gives "B" and reports name.
      /// </summary>
      private void GetMergedFields(CacheData<TWrappedObject, TPropertyEnum> newCacheData, ConfigurationPropertyCollection<TPropertyEnum> mergedFields, Collection<TPropertyEnum> changedProperties)
      {
         var firstCacheData = new ConfigurationPropertyCollection<TPropertyEnum>();
         foreach (var configurationProperty in _ConfigurationProperties.Values)
         {
            firstCacheData.Add(configurationProperty);
         }

         if (newCacheData != null)
         {
            foreach (var newConfigurationProperty in newCacheData._ConfigurationProperties.Values)
            {
               if (!firstCacheData.Contains(newConfigurationProperty.PropertyEnum))
               {
                  firstCacheData.Add(newConfigurationProperty);
               }
            }
         }

         foreach (var configurationProperty in firstCacheData)
         {
            var cacheDataImplicitlyContainsProperty = newCacheData == null || !newCacheData.ConfigurationPropertyIsDefined(configurationProperty.PropertyEnum);
            
            ConfigurationProperty<TPropertyEnum> secondOriginalProperty = null;
            ConfigurationProperty<TPropertyEnum> firstOriginalProperty;
            // Looking up by enum can create on this instance a property that only newCacheData
            // held, if a definition for it exists.
            TryGetConfigurationProperty(configurationProperty.PropertyEnum, out firstOriginalProperty);

            if (newCacheData != null && !cacheDataImplicitlyContainsProperty &&
                newCacheData.TryGetConfigurationProperty(configurationProperty.PropertyEnum, out secondOriginalProperty))
            {
               // A property that newCacheData holds but never initialized is treated like an
               // absent one, so the local value is kept.
               cacheDataImplicitlyContainsProperty = secondOriginalProperty.IsValueNotInitializedInternal();
            }

            if (secondOriginalProperty != null && !cacheDataImplicitlyContainsProperty && configurationProperty.HasChanged(secondOriginalProperty))
            {
               var subObjectRequiresAllObjects = CheckIfSubObjectTypeRequiresAllObjects(configurationProperty.PropertyEnum);

               if (subObjectRequiresAllObjects || _IsClonedCopy)
               {
                  // Add the property that the more recent configuration manager has.
                  mergedFields.Add(secondOriginalProperty);

                  // There is an assumption here that all updating cache fields have been commited before this method call.
                  _ConfigurationProperties.Remove(configurationProperty.PropertyID);
                  ConfigurationProperty<TPropertyEnum> temp;
                  // The replacement is found by PropertyID and re-pointed at this instance as its
                  // editable proxy; HelperMergeDiff later rebuilds the dictionary from
                  // mergedFields anyway.
                  if (newCacheData.TryGetConfigurationProperty(configurationProperty.PropertyID, out temp))
                  {
                     _ConfigurationProperties[configurationProperty.PropertyID] = temp;
                     EditableViaProxy.TrySetEditableProxyOnObject(temp, this);
                  }
               }
               else
               {
                  // Add the property that the local configuration manager has.
                  if (firstOriginalProperty != null)
                  {
                     mergedFields.Add(firstOriginalProperty);
                  }
               }

               // Here we are capturing what is needed for the controls to update.
               changedProperties.Add(configurationProperty.PropertyEnum);
            }
            else
            {
               // Both the same, so add the field and continue.
               mergedFields.Add(configurationProperty);
            }
         }
      }

      
      /// <summary>
      /// Merges newObject into this instance and returns the enum values that differed. An object
      /// of another type counts as null, which keeps every local property and reports nothing. When
      /// newObject defines a different display name (culture-sensitive comparison), its whole
      /// ConfigurationId, id included, is adopted and the registry's display-name enum is reported.
      /// </summary>
      public Collection<TPropertyEnum> HelperMergeDiff(object newObject)
      {
         var newCacheData = newObject as CacheData<TWrappedObject, TPropertyEnum>;

         // Create an array of the TPropertyEnum values that are different so they can be reported
         // to the controller.
         var changedProperties = new Collection<TPropertyEnum>();

         // Get a merge fields and find out which fields are different.
         var mergedFields = new ConfigurationPropertyCollection<TPropertyEnum>();

         // Get the ConfigurationId of both the the new object and this one.
         // Since updates from this cachedata have precedent, consider the ConfigurationId of this
         // one as the one to save and send it off to GetMergedFields.
         var id = _ConfigurationId;
         if (newCacheData != null && newCacheData._ConfigurationId.IsDisplayNameDefined)
         {
            if (!String.Equals(_ConfigurationId.DisplayName, newCacheData._ConfigurationId.DisplayName, StringComparison.CurrentCulture))
            {
               id = newCacheData._ConfigurationId;

               TPropertyEnum configIdProp;
               TPropertyEnum displayNameProp;
               // The registry supplies the enums for both the id and the display name; only the
               // display-name one is reported.
               ConfigurationMetadataRegistry.GetIdForProperty(out configIdProp, out displayNameProp);
               changedProperties.Add(displayNameProp);
            }
         }

         lock (_SyncRoot)
         {
            // Get only the changed fields.
            GetMergedFields(newCacheData, mergedFields, changedProperties);

            // Set the "id" of this object to what we might have figured out before.
            _ConfigurationId = id;
            if (newCacheData != null)
            {
               // Both instances end up referring to the same ConfigurationId object.
               newCacheData._ConfigurationId = id;
            }

            // The dictionary is rebuilt from the merged list, keyed by PropertyID, so a property
            // absent from mergedFields disappears from this instance.
            _ConfigurationProperties.Clear();
            // Copy the merged values into this object.
            foreach (var configurationProperty in mergedFields)
            {
               _ConfigurationProperties[configurationProperty.PropertyID] = configurationProperty;
            }
         }

         // Return the fields that were different.
         return changedProperties;
      }

      private static bool CheckIfSubObjectTypeRequiresAllObjects(TPropertyEnum propertyEnum)
      {
         //If any sub-object is not specified, then include it into the subobject list for the primary object in the ACD.
         //This is needed in cases where one of the primary objects is keyed off of another objects ID, such as with members and DBAlias.
         //In this scenario, if a user creates a new DBAlias in a cached session with configuration manager, createes an object with that 
         //DBAlias and then saves the new object, then the DBAlias must be included in the subobject list.
         var subobjectMapItem = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<TPropertyEnum>(propertyEnum);
         // A property with no sub-object map entry, which covers every plain property, yields
         // true, so GetMergedFields prefers the incoming value for it.
         return subobjectMapItem == null || subobjectMapItem.RequiresAllObjectsInUpdate;
      }

      /// <summary>
      /// Recomputed on every read by comparing each non-read-only property with the same enum on
      /// the cached original through HasChanged. It throws NotCachedException when nothing is
      /// cached under the Id, and is empty when the cache holds this very instance. A property
      /// missing from the original is traced as an error and left out, and the lookup there can
      /// create it from the original's definitions.
      /// </summary>
      public List<TPropertyEnum> PropertiesChanged
      {
         get
         {
            var changedFields = new List<TPropertyEnum>();
            CacheData<TWrappedObject, TPropertyEnum> cacheData;
            if (!_Cache.TryGetCachedObjectHelper(Id.Id, out cacheData))
            {
               throw new NotCachedException();
            }

            lock (_SyncRoot)
            {
               foreach (var configurationProperty in _ConfigurationProperties)
               {
                  try
                  {
                     if (configurationProperty.Value.ModifyRestrictionType == PropertyModifyRestrictionType.ReadOnly)
                     {
                        continue; //skip read-only field
                     }
                     if (cacheData != null)
                     {
                        ConfigurationProperty<TPropertyEnum> property;
                        if (cacheData.TryGetConfigurationProperty(configurationProperty.Value.PropertyEnum, out property))
                        {
                           if (configurationProperty.Value.HasChanged(property))
                           {
                              changedFields.Add(configurationProperty.Value.PropertyEnum);
                           }
                        }
                        else
                        {
                           TraceTopics.Configuration.error("PropertiesChanged failed, could not find property in original cache. Property:'{}'. InstanceId={}", configurationProperty.Value, _InstanceId);
                        }
                     }
                  }
                  catch (Exception exception)
                  {
                     TraceTopics.Configuration.exception(exception, "PropertiesChanged failed for Property:'{}'. InstanceId={}", configurationProperty.Value, _InstanceId);
                     throw;
                  }
               } 
            }
            return changedFields;
         }
      }

      /// <summary>
      /// Looks up the property by enum, creating it from its definition if needed, and requires it
      /// to be of the requested type. For a cloned copy it re-attaches the proxy and culture only
      /// when TrySetEditableProxyOnObject succeeds. The found property must implement
      /// IConfigurationObjectListener, because this instance is registered as its provider. A
      /// missing or mistyped property throws KeyNotFoundException with a localized message naming
      /// the enum.
      /// </summary>
      public TConfigurationProperty GetPropertyValue<TConfigurationProperty>(TPropertyEnum propertyRequested) 
         where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
      {
         ConfigurationProperty<TPropertyEnum> foundProperty;
         if (TryGetConfigurationProperty(propertyRequested, out foundProperty))
         {
            if (foundProperty is TConfigurationProperty)
            {
               var retProperty = (TConfigurationProperty)foundProperty;
               TraceTopics.Configuration.verbose("InstanceId={}. Got property: '{}' value: '{}'.", _InstanceId, propertyRequested, foundProperty.GetValue());
               if(_IsClonedCopy)
               {
                  if(EditableViaProxy.TrySetEditableProxyOnObject(retProperty, this))
                  {
                     retProperty.CultureInfo = _Cache.ConfigurationManager.Session.CultureInfo;
                  }
               }
               var configObject = foundProperty as IConfigurationObjectListener;
               configObject.RegisterProvider(this);
               return retProperty;
            }
         }
         TraceTopics.Configuration.error("GetPropertyValue failed. Property:'{}'. InstanceId={}", propertyRequested, _InstanceId);
         throw new KeyNotFoundException(string.Format(Localization.LoadString(_Cache.ConfigurationManager.Session, "PROPERTY_NOT_FOUND"), propertyRequested));
      }

      /// <summary>
      /// A property's texts as the wire gives them: the id or display name, or the value elements
      /// (or own text) of a property that the object holds; none for another.
      /// </summary>
      internal IEnumerable<string> WireValues(string propertyId)
      {
         // "id" and "display_name" are answered from Id, case-insensitively, before any property
         // lookup.
         if (string.Equals(propertyId, "id", StringComparison.OrdinalIgnoreCase))
         {
            return new[] { Id.Id };
         }
         if (string.Equals(propertyId, "display_name", StringComparison.OrdinalIgnoreCase))
         {
            return new[] { Id.DisplayName };
         }
         ConfigurationProperty<TPropertyEnum> property;
         lock (_SyncRoot)
         {
            // Exact-key lookup among properties already created; definitions are not consulted, so
            // a property never created yields an empty sequence.
            if (!_ConfigurationProperties.TryGetValue(propertyId, out property))
            {
               return new string[0];
            }
         }
         // Renders the property into a throwaway element. Example: content
         // <value>1</value><value>2</value> gives ["1","2"], while plain text content "abc" with
         // no value elements gives ["abc"].
         var element = new XElement(propertyId);
         using (var writer = element.CreateWriter())
         {
            property.AddValueToWire(writer);
         }
         var values = element.Descendants("value").Select(v => v.Value).ToList();
         return values.Count > 0 ? values : new List<string> { element.Value };
      }

      /// <summary>
      /// Empty or null names are ignored and an existing name is overwritten. The id, display_name,
      /// type, total_count and more_results names are stored but never written by
      /// ConstructUpdateXmlBody.
      /// </summary>
      internal void SetAttribute(string name, string value)
      {
         if (string.IsNullOrEmpty(name)) return;
         if (Attributes == null) Attributes = new Dictionary<string, string>();
         Attributes[name] = value;
      }

      /// <summary>
      /// Virtual so subclasses can replace the value the registry supplied, which
      /// ConstructUpdateXmlBody writes as the type attribute.
      /// </summary>
      protected virtual string XmlTypeValue
      {
         get{ return _XmlTypeValue;}
      }

      /// <summary>
      /// Virtual so subclasses can replace the registry value that CommitImpl passes to the
      /// provider.
      /// </summary>
      protected virtual InternalAdminObjectType AdminObjectType
      {
         get{return _AdminObjectType;}
      }

      /// <summary>
      /// False only when the cache holds this very instance under the Id; a different cached
      /// instance, or none at all, gives true.
      /// </summary>
      public bool IsEditable
      {
         get { return !ReferenceEquals(GetOriginalCacheData(), this); }
      }

      /// <summary>
      /// Requires Cache to be set, since it reads the manager straight from it.
      /// </summary>
      public ConfigurationManager ConfigurationManager
      {
         get { return _Cache.ConfigurationManager; }
      }

      /// <summary>
      /// Forwards to the virtual property so subclass overrides also apply through the interface.
      /// </summary>
      InternalAdminObjectType ICacheData.AdminObjectType
      {
         get { return AdminObjectType; }
      }

      public ConfigurationId Id
      {
         get { return _ConfigurationId; }
      }

      /// <summary>
      /// The id held before the last UpdateConfigurationId applied a server answer.
      /// </summary>
      public ConfigurationId OriginalId
      {
         get { return _OriginalConfigurationId; }
      }

      /// <summary>
      /// Hook for subclasses with child objects; the base class does nothing.
      /// </summary>
      public virtual void UpdateChildObjectsInCache(IConfigurationWatcher<TWrappedObject, TPropertyEnum> watcher, IOrderedWatchedObjectHelper<TWrappedObject, TPropertyEnum> newEntry)
      {
         
      }

      /// <summary>
      /// Returns null when nothing is cached under the Id, unlike Changed and PropertiesChanged,
      /// which throw NotCachedException.
      /// </summary>
      public ICacheData GetOriginalCacheData()
      {
         CacheData<TWrappedObject, TPropertyEnum> cacheData;
         if (_Cache.TryGetCachedObjectHelper(Id.Id, out cacheData))
         {
            return cacheData;
         }

         return null;
      }

      public void Commit()
      {
         CommitImpl();
      }

      /// <summary>
      /// A new object is always changed. Otherwise it throws NotCachedException if nothing is
      /// cached under the Id, returns true on an ordinal display-name difference, and is false when
      /// the cache holds this very instance. Failing those, it returns true at the first property
      /// where HasChanged reports a difference, including read-only properties, which
      /// PropertiesChanged skips.
      /// </summary>
      public bool Changed
      {
         get
         {
            if (IsNewObject)
            {
               return true;
            }

            // Get the original in the cache.
            CacheData<TWrappedObject, TPropertyEnum> firstCacheData;
            if (!_Cache.TryGetCachedObjectHelper(Id.Id, out firstCacheData))
            {
               throw new NotCachedException();
            }

            if (!String.Equals(firstCacheData.Id.DisplayName, Id.DisplayName, StringComparison.Ordinal))
            {
               return true;
            }

            if (!ReferenceEquals(firstCacheData, this))
            {
               lock (_SyncRoot)
               {
                  foreach (var keyValuePair in _ConfigurationProperties)
                  {
                     try
                     {
                        ConfigurationProperty<TPropertyEnum> property;
                        if (firstCacheData.TryGetConfigurationProperty(keyValuePair.Value.PropertyEnum, out property))
                        {
                           if (keyValuePair.Value.HasChanged(property))
                           {
                              return true;
                           }
                        }
                        else
                        {
                           TraceTopics.Configuration.error("Changed failed, could not get property from original cache. Property:'{}'. InstanceId={}", keyValuePair.Value, _InstanceId);
                        }
                     }
                     catch (Exception exception)
                     {
                        TraceTopics.Configuration.exception(exception, "Changed failed for Property:'{}'. InstanceId={}", keyValuePair.Value, _InstanceId);
                        throw;
                     }
                  } 
               }
            }
            return false;
         }
      }

      public bool IsNewObject
      {
         get { return _NewConfigurationObject; }
      }

      public int TransactionId
      {
         get { return _TransactionId; }
      }

      /// <summary>
      /// Only positive values reach the wire, so 0 or a negative value means no transaction_id
      /// attribute.
      /// </summary>
      public void SetTransactionId(int transactionId)
      {
         _TransactionId = transactionId;
         TraceTopics.Configuration.note("Set TransactionId to '{}'. InstanceId={}", transactionId, _InstanceId);
      }

      /// <summary>
      /// Keeps the current display name when one is defined and replaces only the id.
      /// </summary>
      public void SetConfigurationId(string idString)
      {
         if (_ConfigurationId.IsDisplayNameDefined)
         {
            _ConfigurationId = MakeConfigurationId(idString, _ConfigurationId.DisplayName);
         }
         else
         {
            _ConfigurationId = MakeConfigurationId(idString, null);
         }
         TraceTopics.Configuration.verbose("Set ConfigurationId to '{}'. InstanceId={}", _ConfigurationId, _InstanceId);
      }

      /// <summary>
      /// CommitImpl uses this provider first; subclasses may supply another.
      /// </summary>
      public virtual IConfigurationProvider ConfigurationProvider
      {
         get { return ConfigurationManager.SessionConfigurationProvider; }
      }

      /// <summary>
      /// Used by CommitImpl only when ConfigurationProvider is null.
      /// </summary>
      public virtual ParameterizedConfigurationProviderBase ParameterizedConfigurationProvider
      {
         get { return ConfigurationManager.ParameterizedConfigurationProvider; }
      }

      /// <summary>
      /// Keeps the id; a null or empty name gives an id-only ConfigurationId.
      /// </summary>
      public void SetDisplayName(string displayName)
      {
         _ConfigurationId = MakeConfigurationId(_ConfigurationId.Id, displayName);
         TraceTopics.Configuration.verbose("Set ConfigurationId to '{}'. InstanceId={}", _ConfigurationId, _InstanceId);
      }

      /// <summary>
      /// The base class reports false; subclasses with sub-objects can override.
      /// </summary>
      internal virtual bool RemoveSubObjectsFromCache()
      {
         return false;
      }

      public override string ToString()
      {
         // Example: Id "42" gives "[<runtime class name>: '42']".
         return "[" + GetType().Name + ": '" + _ConfigurationId.Id + "']";
      }

      /// <summary>
      /// Explicit interface implementation that forwards to the public IsNewObject.
      /// </summary>
      bool IConfigurationObjectProvider.IsNewObject
      {
         get
         {
            return IsNewObject;
         }
      }
   }
}
