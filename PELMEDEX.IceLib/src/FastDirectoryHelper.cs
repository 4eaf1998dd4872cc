/*
 * Lists the files or the subdirectories of one folder that match a pattern, lazily, as FileData or
 * DirectoryData items. GetInternal walks the kernel32 FindFirstFile/FindNextFile results and tests
 * each record's directory attribute bit to keep one kind only. When that entry point is missing,
 * it lists the same kind of entry through DirectoryInfo instead. Nothing touches the disk until
 * the sequence is enumerated, and the find handle is closed when enumeration ends or is disposed.
 */
namespace PELMEDEX.IceLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using PELMEDEX.IceLib.Internal;

    internal partial class FastDirectoryHelper
    {
        /// <summary>
        /// FindFirstFile returns this value on failure, such as no match or a missing folder, and
        /// GetInternal then yields nothing.
        /// </summary>
        private static readonly IntPtr _InvalidHandleValue = new IntPtr(-1);

        private static readonly string[] _IgnoredNames = new[] { ".", ".." };

        private static IEnumerable<FileSystemData> GetInternal(string path, string searchPattern, bool getDirectoriesOnly)
        {
            NativeMethods.WIN32_FIND_DATA findData = new NativeMethods.WIN32_FIND_DATA();
            IntPtr handle;
            // The fallback is chosen through this flag because C# forbids yield return inside a
            // try block that has a catch clause.
            bool noKernel32 = false;
            try
            {
                handle = NativeMethods.FindFirstFile(Path.Combine(path, searchPattern), findData); // see http://stackoverflow.com/questions/917238/platform-invoke-for-findfirstfile-cant-handle-remote-files
            }
            catch (EntryPointNotFoundException)
            {
                // No kernel32 (Mono): System.IO lists the same entries instead.
                handle = _InvalidHandleValue;
                noKernel32 = true;
            }
            if (noKernel32)
            {
                var directory = new DirectoryInfo(path);
                foreach (var info in getDirectoriesOnly ? (FileSystemInfo[])directory.GetDirectories(searchPattern) : directory.GetFiles(searchPattern))
                {
                    yield return getDirectoriesOnly ? new DirectoryData(info.FullName) : (FileSystemData)new FileData(info.FullName, info.CreationTime, ((FileInfo)info).Length);
                }
            }
            else if (handle != _InvalidHandleValue)
            {
                try
                {
                    do
                    {
                        string subPath = Path.Combine(path, findData.cFileName);

                        // Entries whose combined path reaches 260 characters are skipped, as are
                        // the dot entries; the DirectoryInfo branch applies no such length check.
                        if (subPath.Length >= _MaxFilePathSize
                            || _IgnoredNames.Contains(findData.cFileName))
                        {
                            continue;
                        }

                        bool isDirectory = (findData.dwFileAttributes & _DirectoryAttribute)
                                           == _DirectoryAttribute;
                        if (getDirectoriesOnly != isDirectory)
                        {
                            continue;
                        }

                        FileSystemData data;
                        if (isDirectory)
                        {
                            data = new DirectoryData(subPath);
                        }
                        else
                        {
                            DateTime dateTime =
                                GetDateTime(
                                    findData.ftCreationTime_dwHighDateTime,
                                    findData.ftCreationTime_dwLowDateTime).ToLocalTime();
                            // Joins the two 32-bit halves, so high 1 and low 5 give 4294967301;
                            // the mask keeps the low half unsigned.
                            long fileSize = ((long)findData.nFileSizeHigh << 32) + (findData.nFileSizeLow & 0xffffffffL);
                            data = new FileData(subPath, dateTime, fileSize);
                        }

                        yield return data;
                    } 
                    while (NativeMethods.FindNextFile(handle, findData));
                }
                finally
                {
                    // Runs when the loop ends and also when the caller disposes the enumerator
                    // early, so the handle is released either way.
                    NativeMethods.FindClose(handle);
                }
            }
        }

        private static DateTime GetDateTime(uint highDateTime, uint lowDateTime)
        {
            // Rebuilds the 64-bit FILETIME tick count from its halves for FromFileTimeUtc; the
            // caller converts the result to local time.
            return DateTime.FromFileTimeUtc(((long)highDateTime << 32) | lowDateTime);
        }
    }
}
