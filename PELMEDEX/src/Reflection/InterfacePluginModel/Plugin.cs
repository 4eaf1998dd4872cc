/*
 * Describes one loaded plugin assembly: its file path, an optional caller-chosen identifier and
 * the instances of T created from it. It derives from XmlSerializationBase and is marked
 * serializable. Both constructors create an empty instance list, so Instances starts non-null.
 */
using System;
using System.Xml.Serialization;
using PELMEDEX.Collections;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Reflection.InterfacePluginModel
{
    [Serializable]
    public class Plugin<T> : XmlSerializationBase
    {
        private NotifyingList<T> m_Instances;
        public virtual NotifyingList<T> Instances
        {
            get { return m_Instances; }
            set { m_Instances = value; }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so PluginCollection.Find(string) can call
        /// Equals on it.
        /// </summary>
        private string m_AssemblyPath = string.Empty;
        public virtual string AssemblyPath
        {
            get { return m_AssemblyPath; }
            set { m_AssemblyPath = value; }
        }

        /// <summary>
        /// Typed as object and matched with Equals by PluginCollection.Find(object); stays null
        /// unless set.
        /// </summary>
        private object m_ID;
        public virtual object ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public Plugin()
        {
            m_Instances = new NotifyingList<T>();
        }

        public Plugin(string assemblyPath, object ID)
        {
            m_AssemblyPath = assemblyPath;
            m_ID = ID;
            m_Instances = new NotifyingList<T>();
        }
    }
}
