/*
 * Discovers plugins by scanning a directory or a list of files, loading each file whose extension
 * is accepted and instantiating every public, concrete class in it that is assignable to T through
 * its parameterless constructor, using DynamicMethodCompiler. An assembly that yields at least one
 * instance is recorded as a Plugin<T> in Plugins. Failures go to an optional handler that gets the
 * file path or type name plus the exception and returns whether to go on; without a handler the
 * exception propagates. ClosePlugins empties each instance list and then the collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PELMEDEX.Reflection.InterfacePluginModel
{
    public class PluginManager<T> where T : class
    {
        #region Public Fields
        private readonly PluginCollection<T> m_Plugins = new PluginCollection<T>();
        public virtual PluginCollection<T> Plugins
        {
            get { return m_Plugins; }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Holds only ".dll"; Contains compares strings exactly, so a file ending ".DLL" is
        /// skipped.
        /// </summary>
        private readonly List<string> m_ValidFileExtensions = new List<string>();
        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        public PluginManager()
        {
            m_ValidFileExtensions.Add(".dll");
        }

        /// <summary>
        /// Find plugins in the default path
        /// </summary>
        public void FindPlugins()
        {
            FindPlugins(AppDomain.CurrentDomain.BaseDirectory);
        }

        public void FindPlugins(string path)
        {
            // Directory.GetFiles lists only files directly in the folder, not in subfolders.
            FindPlugins(Directory.GetFiles(path));
        }

        public void FindPlugins(string path, Function<string, Exception, bool> errorHandler)
        {
            FindPlugins(Directory.GetFiles(path), errorHandler);
        }
        

        /// <summary>
        /// Find plugins in the specified paths
        /// </summary>
        public void FindPlugins(string[] assemblyPaths)
        {
            FindPlugins(assemblyPaths, null);
        }

        public virtual void FindPlugins(string[] assemblyPaths, Function<string, Exception, bool> errorHandler)
        {
            Guard.ArgumentNotNull(assemblyPaths, "assemblyPaths");
            foreach (string assemblyPath in assemblyPaths)
            {
                try
                {
                    FileInfo info = new FileInfo(assemblyPath);
                    if (m_ValidFileExtensions.Contains(info.Extension))
                        AddPlugin(assemblyPath, errorHandler);
                }
                catch (Exception e)
                {
                    if (errorHandler != null)
                    {
                        // A handler returning false stops the scan, leaving later files unvisited;
                        // plugins added so far stay registered.
                        if (!errorHandler(assemblyPath, e))
                            break;
                    }
                    else
                        throw;
                }
            }
        }

        public virtual void ClosePlugins()
        {
            foreach (Plugin<T> plugin in m_Plugins)
            {
                // Instance lists are cleared first, so Plugin objects still held by callers end up
                // empty too.
                plugin.Instances.Clear();
            }
            m_Plugins.Clear();
        }

        public bool AddPlugin(string fileName)
        {
            return AddPlugin(fileName, null, null);
        }

        public bool AddPlugin(string fileName, object ID)
        {
            return AddPlugin(fileName, ID, null);
        }

        public bool AddPlugin(string fileName, Function<string, Exception, bool> errorHandler)
        {
            return AddPlugin(fileName, null, errorHandler);
        }

        public virtual bool AddPlugin(string fileName, object ID, Function<string, Exception, bool> errorHandler)
        {
            Guard.ArgumentNotNullOrEmptyString(fileName, "fileName");
            Assembly assembly = null;
            try
            {
                assembly = Assembly.LoadFrom(fileName);
            }
            catch (Exception e)
            {
                if (errorHandler != null)
                {
                    // If the handler returns true, assembly stays null, the block below is skipped
                    // and the method still returns false.
                    if (!errorHandler(fileName, e))
                        return false;
                }
                else
                    throw;
            }
            if (assembly != null)
            {
                Type pluginType = typeof(T);
                Plugin<T> plugin = new Plugin<T>();
                foreach (Type classType in assembly.GetExportedTypes())
                {
                    try
                    {
                        // Interfaces, structs and abstract classes are excluded; a class without a
                        // public parameterless constructor fails inside NewInstantiator and is
                        // passed to the handler.
                        if (classType.IsClass && classType.IsPublic && !classType.IsAbstract &&
                            pluginType.IsAssignableFrom(classType))
                        {
                            Instantiator instantiator = DynamicMethodCompiler.NewInstantiator(classType);
                            // A null argument array matches the zero-parameter path of the
                            // instantiator.
                            T pluginInstance = instantiator(null) as T;
                            if (pluginInstance != null)
                                plugin.Instances.Add(pluginInstance);
                        }
                    }
                    catch (Exception e)
                    {
                        if (errorHandler != null)
                        {
                            // Stopping here ends only the type scan; instances already created are
                            // still registered below.
                            if (!errorHandler(classType.FullName, e))
                                break;
                        }
                        else
                            throw;
                    }
                }
                // An assembly with no matching types is not recorded, yet the method returns true
                // because it did load.
                if (plugin.Instances.Count > 0)
                {
                    plugin.AssemblyPath = fileName;
                    if (ID != null)
                        plugin.ID = ID;
                    m_Plugins.Add(plugin);
                }
                return true;
            }
            return false;
        }
    }
}
