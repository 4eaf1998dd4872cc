using System;
using System.IO;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Controls the compression of files
    /// </summary>
    internal class FileCompression
    {
        #region GetFileBytes(String zipFileName, String fileNameInZip) (method)
        /// <summary>
        /// Gets the bytes of a file held in a zip file
        /// </summary>
        /// <param name="zipFileName">The name of the zip file</param>
        /// <param name="fileNameInZip">The name of the file in the zip file</param>
        /// <returns>An array of bytes representing the requested file</returns>
        /// <exception cref="ArgumentNullException">Thrown if the zipfileName or fileNameInZip are null</exception>
        /// <exception cref="ArgumentException">Thrown if the zipFileName or fileNameInZip are empty string</exception>
        /// <exception cref="FileNotFoundException">Thrown if the file zipFileName cannot be found</exception>
        public static byte[] GetFileBytes(String zipFileName, String fileNameInZip)
        {
            Guard.ArgumentNotNullOrEmptyString(zipFileName, "zipFileName");
            Guard.ArgumentNotNullOrEmptyString(fileNameInZip, "fileNameInZip");

            // An explicit existence check raises FileNotFoundException before the zip library ever
            // touches the path.
            if (!File.Exists(zipFileName))
            {
                throw new FileNotFoundException();
            }

            byte[] data;
            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipFileName);
            using (MemoryStream memStream = new MemoryStream())
            {
                // The entry is extracted in full into memory, so memory use grows with the size of
                // the uncompressed entry.
                zip[fileNameInZip].Extract(memStream);
                data = memStream.ToArray();
            }

            return data;
        }
        #endregion

        #region GetFileBytes(FileStream fileStream, String fileNameInZip) (method)
        /// <summary>
        /// Gets the bytes of a file held in a zip file
        /// </summary>
        /// <param name="fileStream">An instantiated FileStream that can be used to read a Zip file</param>
        /// <param name="fileNameInZip">The name of the file in the zip file</param>
        /// <returns>An array of bytes representing the requested file</returns>
        /// <exception cref="ArgumentNullException">Thrown if the fileStream, or fileNameInZip arguments are null</exception>
        /// <exception cref="ArgumentException">Thrown if the fileNameInZip argument is an empty string</exception>
        public static byte[] GetFileBytes(FileStream fileStream, String fileNameInZip)
        {
            Guard.ArgumentNotNull(fileStream, "fileStream");
            Guard.ArgumentNotNullOrEmptyString(fileNameInZip, "fileNameInZip");

            byte[] data;
            // The caller keeps ownership of fileStream; nothing here disposes it.
            Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(fileStream);
            using (MemoryStream memStream = new MemoryStream())
            {                
                zip[fileNameInZip].Extract(memStream);
                data = memStream.ToArray();
            }

            return data;
        }
        #endregion

        #region AddToZipFile(String zipFileName, String fileNameInZip, String fileContents) (method)
        /// <summary>
        /// Adds the content string to the desired file in the desired zip file.  The contents will replace any file that currently exists with the same name.  If the zip file does not exist, a new zip file will be created.
        /// </summary>
        /// <param name="zipFileName">The zip file to which the data should be added.</param>
        /// <param name="fileNameInZip">The file name that should be used in the zip file for this data.</param>
        /// <param name="fileContents">The data to add to the zip file.</param>
        /// <exception cref="ArgumentNullOrEmptyStringException">Thrown if the zipFileName or fileNameInZip are either null or an empty string</exception>
        public static void AddToZipFile(String zipFileName, String fileNameInZip, String fileContents)
        {
            Guard.ArgumentNotNullOrEmptyString(zipFileName, "zipFileName");
            Guard.ArgumentNotNullOrEmptyString(fileNameInZip, "fileNameInZip");

            // A file that is missing, or that has a length of zero, is treated as absent, so a new
            // archive is written in its place. Any non-empty file is opened as an existing zip.
            bool currentFileExists = System.IO.File.Exists(zipFileName);
            long currentFileLength = 0;
            if (currentFileExists)
            {
                FileInfo fileInfo = new FileInfo(zipFileName);
                currentFileLength = fileInfo.Length;
            }

            // If the file exists and the size is greater than 0 then we assume the file is a zip file.  Otherwise, we create a new zip file.
            bool isValidZipFile = (currentFileExists && currentFileLength > 0);
            Ionic.Zip.ZipFile zip = (isValidZipFile) ? new Ionic.Zip.ZipFile(zipFileName) : new Ionic.Zip.ZipFile();
            
            // The entry sits at the root of the archive and replaces one of the same name. Its text is
            // written as UTF-8 with no byte order mark, as GetFileBytes's callers decode it.
            zip.UpdateEntry(fileNameInZip, fileContents, new System.Text.UTF8Encoding());
            // An archive that was opened from disk is saved back to its own path, while a new
            // archive needs the target name supplied.
            if (isValidZipFile)
                zip.Save();
            else
                zip.Save(zipFileName);
        }
        #endregion
    }
}
