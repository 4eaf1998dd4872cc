using System.Reflection;
using PELMEDEX.IO;

namespace PELMEDEX.Reflection
{
    public static class ResourceUtilities
    {
        /// <summary>
        /// Uses the name of the Entry Assembly as the namespace.
        /// </summary>
        /// <param name="resourceName">ResourceName</param>
        public static string ConvertResourceToString(string resourceName)
        {
            // The assembly's simple name serves as the namespace, so "MyApp" with "Readme.txt"
            // looks up "MyApp.Readme.txt".
            var assemblyName = Assembly.GetEntryAssembly().GetName().Name.ToString();
            return ConvertResourceToString(assemblyName, resourceName);
        }

        /// <summary>
        /// Uses the Entry Assembly.
        /// </summary>
        public static string ConvertResourceToString(string namespaceName, string resourceName)
        {
            var thisExe = Assembly.GetEntryAssembly();
            // The lookup is case-sensitive and always searches the entry assembly, not the
            // assembly holding this class.
            var file = thisExe.GetManifestResourceStream(namespaceName + "." + resourceName);
            var result = StreamUtilities.ConvertStreamToString(file);
            file.Close();
            file.Dispose();

            return result;
        }
    }
}
