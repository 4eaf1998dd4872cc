/*
 * Opens an existing compound file or creates a new one as the root storage of the base wrapper,
 * with static factories choosing the access mode. Opening an existing file fills the element list
 * by walking it, while a created file starts with an empty list. CopyTo copies the whole root into
 * another wrapper and rebuilds that wrapper's list.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    internal class IStorageWrapper : IBaseStorageWrapper
    {
        /// <summary>
        /// Read-only is inferred from the absence of ReadWrite in accessMode. A non-zero HRESULT
        /// from opening or creating is traced and rethrown as an exception, so a constructed
        /// wrapper has a root.
        /// </summary>
        private IStorageWrapper(string workPath, bool bOpenExisting, StgAccessMode accessMode)
        {
            if ((accessMode & StgAccessMode.ReadWrite) == 0)
            {
                _ReadOnly = true;
            }

            int result;
            if (bOpenExisting)
            {
                result = NativeMethods.StgOpenStorage(workPath, null, (int)accessMode, IntPtr.Zero, 0, out storage);
                if (result != 0)
                {
                    Internal.TraceTopics.UnifiedMessaging.error("StgOpenStorage result={}", result);
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(result);
                }
            }
            else
            {
                result = NativeMethods.StgCreateDocfile(workPath, (int)accessMode, 0, out storage);
                if (result != 0)
                {
                    Internal.TraceTopics.UnifiedMessaging.error("StgCreateDocfile result={}", result);
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(result);
                }
            }

            // Every construction overwrites the shared static BaseUrl with this file's path.
            IStorageWrapper.BaseUrl = workPath;

            if (bOpenExisting)
            {
                EnumIStorageObject(storage);
            }

        }

        public static IStorageWrapper Open(string workPath, bool readOnly)
        {
            StgAccessMode accessMode;
            if (readOnly)
            {
                // No ReadWrite here, so the wrapper is read-only and Dispose won't commit.
                accessMode = StgAccessMode.ShareDenyWrite;
            }
            else
            {
                accessMode = StgAccessMode.ReadWrite | StgAccessMode.ShareExclusive;
            }

            return new IStorageWrapper(workPath, true, accessMode);
        }

        public static IStorageWrapper Create(string workPath)
        {
            StgAccessMode accessMode = StgAccessMode.ReadWrite | StgAccessMode.ShareExclusive | StgAccessMode.Create;
            return new IStorageWrapper(workPath, false, accessMode);
        }

        public void CopyTo(IStorageWrapper dest)
        {
            storage.CopyTo(0, null, IntPtr.Zero, dest.storage);

            // The destination's list is rebuilt from scratch so it reflects the copied elements.
            dest.foCollection.Clear();
            dest.EnumIStorageObject(dest.storage);
        }
    }
}
