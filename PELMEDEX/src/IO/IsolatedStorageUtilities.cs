using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace PELMEDEX.IO
{
    public static class IsolatedStorageUtilities
    {
        #region Private Methods

        /// <summary>
        /// Matches on extension alone, so any stored file with the same extension is returned
        /// regardless of its base name. Returns null for a null store, an empty name or no match.
        /// </summary>
        private static string FindExistingStorageFile(IsolatedStorageFile isolatedStorageFile, string fileName)
        {
            if(isolatedStorageFile != null && !String.IsNullOrEmpty(fileName))
            {
                String extension = Path.GetExtension(fileName); 
                // A name without an extension gives the pattern "*", which matches every file in
                // the store.
                string[] fileNames = isolatedStorageFile.GetFileNames(String.Format(CultureInfo.InvariantCulture, "*{0}", extension)); 

                if(fileNames != null && fileNames.Length > 0)
                {
                    // The first entry in the order the store returns.
                    return fileNames.GetValue(0).ToString(); 
                }
            }

            return null;
        }

        #endregion

        #region Public Methods
      
        /// <summary>
        /// Returns an isolated storage stream to the specified file name, first opening 
        /// an isolated storage file for the assembly. It will look for existing 
        /// files in IsolatedStorage with the same file extension (i.e. - های.xml, índice.xml). 
        /// If found, it will return a stream to that file. If not found, it will create a 
        /// new file in isolated storage. 
        /// </summary>
        /// <param name="fileName">The name of the file to look for existing or create a new one.</param>
        /// <param name="fileMode">The FileMode to use for the Stream.</param>
        /// <returns>An isolated storage file stream.</returns>
        public static IsolatedStorageFileStream GetIsolatedStorageFileStream(string fileName, FileMode fileMode)
        {
            Guard.ArgumentNotNull(fileName, "fileName"); 
            IsolatedStorageFileStream fileStream;  
            // The store is scoped to the current user and this assembly's identity.
            IsolatedStorageFile isolated = IsolatedStorageFile.GetUserStoreForAssembly();
            string existingFileName = FindExistingStorageFile(isolated, fileName);

            if (!String.IsNullOrEmpty(existingFileName))
            {
                fileStream = new IsolatedStorageFileStream(existingFileName, fileMode, isolated); 
            }
            else
            {
                // A new file always uses FileMode.Create; the caller's mode applies only to an
                // existing file.
                fileStream = new IsolatedStorageFileStream(fileName, FileMode.Create, isolated);
            }

            return fileStream;
        }

        #endregion
    }
}
