/*
 * Describes how one parent property expands into sub-object properties, together with the admin
 * object type and XML type of those sub-objects. Every value is set once at construction except
 * RequiresAllObjectsInUpdate, which has a public setter.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class defines the hierarchy of all sub objects in Configuration.
    /// </summary>
    internal class ConfigurationSubObjectMap
    {
        public String ParentObjectProperty { get; private set; }
        public List<String> SubObjectProperties { get; private set; }
        public InternalAdminObjectType SubObjectAdminObjectType { get; private set; }
        public String SubObjectXmlType { get; private set; }
        public bool RequiresAllObjectsInUpdate { get; set; }

        public ConfigurationSubObjectMap(String parentObjectProperty, IEnumerable<String> subObjectProperties,
            InternalAdminObjectType subObjectAdminObjectType, String subObjectXmlType, bool requiresAllObjectsInUpdate)
        {
            ParentObjectProperty = parentObjectProperty;

            // Copies the given sequence into a new list, so later changes to the caller's
            // collection do not reach this map. A null sequence makes AddRange throw
            // ArgumentNullException.
            SubObjectProperties = new List<String>();
            SubObjectProperties.AddRange(subObjectProperties);

            SubObjectAdminObjectType = subObjectAdminObjectType;
            SubObjectXmlType = subObjectXmlType;
            RequiresAllObjectsInUpdate = requiresAllObjectsInUpdate;
        }
    }
}
