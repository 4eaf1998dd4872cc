/*
 * Keeps a flat list of FileObject entries for the storages and streams inside a COM
 * structured-storage root, and resolves backslash-separated paths against that list. Each entry is
 * matched by its parent path, its own name and its element type. The list is filled either by
 * EnumIStorageObject walking an opened root, or by CreateStorage and CreateStream as they add
 * elements. FindObject is the lookup that creation and deletion rely on, so a storage must be in
 * the list before anything beneath it can be created or destroyed. Dispose closes every listed
 * object, commits the root unless it is read-only, and releases it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    internal class IBaseStorageWrapper : IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance and the last value assigned applies to all
        /// wrappers.
        /// </summary>
        private static string baseUrl;
        /// <summary>
        /// Flat list of every tracked storage and stream; root-level elements have an empty
        /// FilePath, nested ones the backslash-joined names of their parents.
        /// </summary>
        public List<FileObject> foCollection;
        /// <summary>
        /// Root storage; derived classes open or create it, and every top-level element is created
        /// in or enumerated from it.
        /// </summary>
        protected IStorage storage;
        /// <summary>
        /// When set, Dispose skips the commit and enumeration opens elements without ReadWrite.
        /// </summary>
        protected bool _ReadOnly;
        private bool is_disposed;

        public IBaseStorageWrapper()
        {
            foCollection = new List<FileObject>();
        }

        /// <summary>
        /// Splits pathName at its last backslash into parent path and name, and returns the first
        /// listed entry whose type, name and parent path all match exactly, or null. For example
        /// "a\b\c" looks for name "c" under path "a\b", while "c" alone looks for name "c" with an
        /// empty path.
        /// </summary>
        public FileObject FindObject(string pathName, StgElementType type)
        {
            string path = string.Empty;
            string name = string.Empty;

            // The root itself has no entry of its own in the list.
            if (pathName == @"\")
            {
                return null;
            }

            int pos = pathName.LastIndexOf('\\');
            if (pos != -1)
            {
                path = pathName.Substring(0, pathName.LastIndexOf('\\'));
                name = pathName.Substring(pos + 1);
            }
            else
            {
                name = pathName;
            }

            FileObject result = null;
            foreach (FileObject fo in foCollection)
            {
                if (fo.FileType == (int)type && fo.FileName == name && fo.FilePath == path)
                {
                    result = fo;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates any missing storages along pathName and returns the entry for its last segment.
        /// It searches from the full path back toward the first segment for the longest prefix
        /// already listed, then creates each remaining segment inside the previous one. For "a\b\c"
        /// with only "a" listed, the search stops at "a", then b is created in a with path "a", and
        /// c is created in b with path "a\b". If the full path is already listed, that entry is
        /// returned and nothing is created.
        /// </summary>
        public FileObject CreateStorage(string pathName)
        {
            string[] subPath = pathName.Split('\\');

            int i;
            for (i = 0; i < subPath.Length; i++)
            {
                // Segments longer than 31 characters are rejected before anything is created.
                if (subPath[i].Length > 31)
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("SEGMENT_TOO_LONG_ERROR"));
                }
            }

            StringBuilder sb = new StringBuilder(pathName.Length);
            FileObject fo = null;

            // After this loop, i is the index of the deepest listed prefix, or -1 if none was
            // found.
            for (i = subPath.Length - 1; i >= 0; i--)
            {
                for (int j = 0; j <= i; j++)
                {
                    if (j > 0)
                    {
                        sb.Append('\\');
                    }
                    sb.Append(subPath[j]);
                }

                fo = FindObject(sb.ToString(), StgElementType.Storage);
                if (fo != null)
                {
                    break;
                }
                // Cleared only on a miss, so on a hit sb still holds the found prefix, which
                // becomes the parent path of the first created segment.
                sb.Length = 0;
            }

            // i equal to the last index means the full path already exists.
            if (subPath.Length - 1 != i)
            {
                IStorage subStorage;
                // With no prefix found, creation starts at the root and sb is empty.
                if (fo == null)
                {
                    subStorage = storage;
                }
                else
                {
                    subStorage = fo.FileStorage;
                }

                for (i++; i < subPath.Length; i++)
                {
                    fo = new FileObject();
                    fo.FileStorage = subStorage.CreateStorage(subPath[i], 18, 0, 0);
                    fo.FileType = (int)StgElementType.Storage;
                    fo.FilePath = sb.ToString();
                    fo.FileName = subPath[i];

                    foCollection.Add(fo);

                    // The first segment gets no leading backslash, matching the empty-path
                    // convention of root entries.
                    if (i > 0)
                    {
                        sb.Append('\\');
                    }
                    sb.Append(subPath[i]);

                    subStorage = fo.FileStorage;
                }
            }

            return fo;
        }

        /// <summary>
        /// Returns the listed stream at pathName if there is one; otherwise creates it in its
        /// parent storage. Unlike CreateStorage, it does not create missing parents: a parent path
        /// that is not in the list throws.
        /// </summary>
        public FileObject CreateStream(string pathName)
        {
            string[] subPath = pathName.Split('\\');

            foreach (string s in subPath)
            {
                if (s.Length > 31)
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("SEGMENT_TOO_LONG_ERROR"));
                }
            }

            FileObject fo = FindObject(pathName, StgElementType.Stream);

            if (fo != null)
            {
                return fo;
            }

            string path = string.Empty;
            string name = string.Empty;

            int pos = pathName.LastIndexOf('\\');
            if (pos != -1)
            {
                path = pathName.Substring(0, pathName.LastIndexOf('\\'));
                name = pathName.Substring(pos + 1);
            }
            else
            {
                name = pathName;
            }

            IStorage storageObject = null;
            // An empty parent path means the stream goes directly into the root.
            if (path.Length != 0)
            {
                FileObject obj = FindObject(path, StgElementType.Storage);
                if (obj != null)
                {
                    storageObject = obj.FileStorage;
                }
            }
            else
            {
                storageObject = storage;
            }

            if (storageObject != null)
            {
                fo = new FileObject();
                fo.FileStream = storageObject.CreateStream(name, 18, 0, 0);
                fo.FileType = (int)StgElementType.Stream;
                fo.FilePath = path;
                fo.FileName = name;

                foCollection.Add(fo);
            }
            else
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("STORAGE_NOT_FOUND_ERROR"));
            }
            return fo;
        }

        /// <summary>
        /// Removes a listed stream: closes it if open, deletes it from its parent storage by name,
        /// then drops it from the list. The parent storage must still be listed; otherwise it
        /// throws after Close has already been called, and the entry stays in the list.
        /// </summary>
        public void DestroyStream(FileObject targetObj)
        {
            Guard.ArgumentNotNull(targetObj, "targetObj");

            if (targetObj.FileType != (int)StgElementType.Stream)
            {
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("OBJECT_NOT_STREAM_ERROR"), "targetObject");
            }

            if (targetObj.FileStream != null)
            {
                targetObj.Close();
            }

            IStorage storageObject;
            if (targetObj.FilePath == string.Empty)
            {
                storageObject = storage;
            }
            else
            {
                FileObject obj = FindObject(targetObj.FilePath, StgElementType.Storage);
                if (obj == null || obj.FileStorage == null)
                {
                    throw new ArgumentException(Localization.LoadStringWithThreadCulture("OBJECT_INVALID_PATH_ERROR"), "targetObj");
                }
                storageObject = obj.FileStorage;
            }

            storageObject.DestroyElement(targetObj.FileName);
            foCollection.Remove(targetObj);
        }

        /// <summary>
        /// Starts a walk at the root, whose children get an empty parent path.
        /// </summary>
        protected void EnumIStorageObject(IStorage stgArgument)
        {
            EnumIStorageObject(stgArgument, string.Empty);
        }

        /// <summary>
        /// Walks stgArgument depth-first, adding an entry for each storage and stream it opens, and
        /// walks each sub-storage with its own path as BasePath. Lock-bytes, property and unknown
        /// elements are only traced, not listed.
        /// </summary>
        protected void EnumIStorageObject(IStorage stgArgument, string BasePath)
        {
            IEnumSTATSTG enumObject = null;
            stgArgument.EnumElements(0, IntPtr.Zero, 0, out enumObject);
            enumObject.Reset();

            System.Runtime.InteropServices.ComTypes.STATSTG[] arraySTATSTG = new System.Runtime.InteropServices.ComTypes.STATSTG[1];
            int fetchedCount;
            StgAccessMode accessMode;

            // Without ReadWrite, elements are opened for reading only.
            if (_ReadOnly)
            {
                accessMode = StgAccessMode.ShareExclusive;
            }
            else
            {
                accessMode = StgAccessMode.ReadWrite | StgAccessMode.ShareExclusive;
            }

            // Fetches one element at a time; any result other than zero ends the walk.
            while (enumObject.Next(1, out arraySTATSTG[0], out fetchedCount) == 0)
            {
                FileObject fileObj = new FileObject();

                // The type is set before the switch, so listed entries carry the element type that
                // FindObject matches on.
                fileObj.FileType = arraySTATSTG[0].type;
                switch (arraySTATSTG[0].type)
                {
                    case (int)StgElementType.Storage:
                        Internal.TraceTopics.UnifiedMessaging.verbose("Found Type: STORAGE (name={}, GUID={})", arraySTATSTG[0].pwcsName, arraySTATSTG[0].clsid.ToString());
                        IStorage storageObject = stgArgument.OpenStorage(arraySTATSTG[0].pwcsName, IntPtr.Zero, (int)accessMode, IntPtr.Zero, 0);
                        // A sub-storage that failed to open is neither listed nor walked.
                        if (storageObject != null)
                        {
                            // The child path is BasePath plus this name; for example "a" and "b"
                            // give "a\b", and at the root BasePath is empty, so no leading
                            // backslash is added.
                            StringBuilder sb = new StringBuilder(BasePath);
                            if (sb.Length > 0)
                            {
                                sb.Append('\\');
                            }

                            sb.Append(arraySTATSTG[0].pwcsName);

                            fileObj.FileStorage = storageObject;
                            fileObj.FilePath = BasePath;
                            fileObj.FileName = arraySTATSTG[0].pwcsName.ToString();
                            foCollection.Add(fileObj);
                            EnumIStorageObject(storageObject, sb.ToString());
                        }
                        break;
                    case (int)StgElementType.Stream:
                        Internal.TraceTopics.UnifiedMessaging.verbose("Found Type: STREAM (name={}, GUID={})", arraySTATSTG[0].pwcsName, arraySTATSTG[0].clsid.ToString());
                        IStream theStream = stgArgument.OpenStream(arraySTATSTG[0].pwcsName, IntPtr.Zero, (int)accessMode, 0);

                        fileObj.FilePath = BasePath;
                        fileObj.FileName = arraySTATSTG[0].pwcsName.ToString();
                        fileObj.FileStream = theStream;
                        foCollection.Add(fileObj);
                        break;
                    case (int)StgElementType.LockBytes:
                        Internal.TraceTopics.UnifiedMessaging.verbose("Found Type: LOCKBYTES (name={}, GUID={}), ignoring...", arraySTATSTG[0].pwcsName, arraySTATSTG[0].clsid.ToString());
                        break;
                    case (int)StgElementType.Property:
                        Internal.TraceTopics.UnifiedMessaging.verbose("Found Type: PROPERTY (name={}, GUID={}), ignoring...", arraySTATSTG[0].pwcsName, arraySTATSTG[0].clsid.ToString());
                        break;
                    default:
                        Internal.TraceTopics.UnifiedMessaging.verbose("Found Type: Unknown (name={}, GUID={}), ignoring...", arraySTATSTG[0].pwcsName, arraySTATSTG[0].clsid.ToString());
                        break;
                }
            }

            // Releases the COM enumerator once the walk has ended.
            if (enumObject != null)
            {
                Marshal.ReleaseComObject(enumObject);
                enumObject = null;
            }
        }

        public static string BaseUrl
        {
            get
            {
                return baseUrl;
            }
            set
            {
                baseUrl = "mk:@MSITStore:" + value + "::/";
            }
        }

        /// <summary>
        /// Runs its cleanup only once; later calls do nothing. Listed objects are closed before the
        /// root is committed and released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!is_disposed)
            {
                if (disposing)
                {
                    foreach (FileObject fo in foCollection)
                    {
                        fo.Close();
                    }

                    if (storage != null)
                    {
                        // Read-only roots are released without a commit.
                        if (!_ReadOnly) storage.Commit((int)STGC.STGC_DEFAULT);
                        Marshal.ReleaseComObject(storage);
                        storage = null;
                    }
                }
            }
            is_disposed = true;
        }

        #region IDisposable Member

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
