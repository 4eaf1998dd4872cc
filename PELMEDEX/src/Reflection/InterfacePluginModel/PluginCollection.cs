/*
 * A serializable collection of Plugin<T> adding lookup by assembly path or by ID, removal by ID,
 * and a one-line text summary. Lookups scan linearly and return the first match.
 */
using System;
using System.Text;
using PELMEDEX.Collections;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Reflection.InterfacePluginModel
{
    [Serializable]
    public class PluginCollection<T> : XmlSerializationCollection<Plugin<T>>
    {
        public PluginCollection()
        {
        }

        /// <summary>
        /// Goes through Find(object), so it removes by ID only and only the first matching plugin;
        /// a null ID removes nothing.
        /// </summary>
        public bool Remove(object ID)
        {
            Plugin<T> plugin = Find(ID);
            if (plugin != null)
            {
                base.Remove(plugin);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive string comparison; a string typed as object at the call site binds
        /// to Find(object) instead.
        /// </summary>
        public Plugin<T> Find(string pluginPath)
        {
            foreach (Plugin<T> plugin in this)
            {
                if (plugin.AssemblyPath.Equals(pluginPath))
                    return plugin;
            }
            return null;
        }

        public Plugin<T> Find(object ID)
        {
            // A null ID matches nothing, not even plugins whose ID is null.
            if (ID != null)
            {
                foreach (Plugin<T> plugin in this)
                {
                    if (plugin.ID != null && plugin.ID.Equals(ID))
                        return plugin;
                }
            }
            return null;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Plugin<T> plugin in this)
            {
                // The separator is added only once text exists; plugins "a.dll" with ID 1 and
                // "b.dll" without one give "a.dll(1);b.dll()".
                sb.AppendFormat("{0}{1}({2})", sb.Length > 0 ? ";" : "", plugin.AssemblyPath, plugin.ID ?? "");
            }
            return sb.ToString();
        }
    }
}
