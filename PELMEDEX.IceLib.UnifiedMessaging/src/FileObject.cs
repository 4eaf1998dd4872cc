using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// One element of a compound file as IBaseStorageWrapper lists it: a storage (FileStorage set)
    /// or a stream (FileStream set), found under FilePath with the name FileName. For a stream
    /// element the object is itself a Stream that reads and writes the compound-file stream, so it
    /// can be handed to Image.Save, BinaryReader and the fax serializers. A storage element cannot
    /// be read, written or sought.
    /// </summary>
    internal class FileObject : Stream
    {
        private bool _Disposed;

        /// <summary>
        /// The storage of a storage element, null for a stream element.
        /// </summary>
        public IStorage FileStorage { get; set; }

        /// <summary>
        /// The stream of a stream element, null for a storage element.
        /// </summary>
        public IStream FileStream { get; set; }

        /// <summary>
        /// The element's name within its parent storage.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The backslash-separated path of the parent storage, empty for the root.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The element type, numbered as StgElementType.
        /// </summary>
        public int FileType { get; set; }

        public override bool CanRead
        {
            get { return !_Disposed && FileStream != null; }
        }

        public override bool CanSeek
        {
            get { return !_Disposed && FileStream != null; }
        }

        public override bool CanWrite
        {
            get { return !_Disposed && FileStream != null; }
        }

        public override long Length
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG stat;
                // STATFLAG_NONAME (1): the name is not needed, so none is allocated.
                OpenStream().Stat(out stat, 1);
                return stat.cbSize;
            }
        }

        public override long Position
        {
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
            OpenStream().Commit((int)STGC.STGC_DEFAULT);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckBuffer(buffer, offset, count);
            IStream stream = OpenStream();
            if (count == 0)
            {
                return 0;
            }

            // IStream.Read fills from the start of the array it is given, so an offset goes
            // through a scratch buffer.
            byte[] target = offset == 0 ? buffer : new byte[count];
            IntPtr readCount = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                stream.Read(target, count, readCount);
                int read = Marshal.ReadInt32(readCount);
                if (target != buffer)
                {
                    Buffer.BlockCopy(target, 0, buffer, offset, read);
                }
                return read;
            }
            finally
            {
                Marshal.FreeCoTaskMem(readCount);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckBuffer(buffer, offset, count);
            IStream stream = OpenStream();
            if (count == 0)
            {
                return;
            }

            byte[] source = buffer;
            if (offset != 0)
            {
                source = new byte[count];
                Buffer.BlockCopy(buffer, offset, source, 0, count);
            }
            stream.Write(source, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            IStream stream = OpenStream();
            // SeekOrigin's Begin, Current and End have the STREAM_SEEK_SET, _CUR and _END values.
            IntPtr newPosition = Marshal.AllocCoTaskMem(sizeof(long));
            try
            {
                stream.Seek(offset, (int)origin, newPosition);
                return Marshal.ReadInt64(newPosition);
            }
            finally
            {
                Marshal.FreeCoTaskMem(newPosition);
            }
        }

        public override void SetLength(long value)
        {
            OpenStream().SetSize(value);
        }

        /// <summary>
        /// Releases the element's COM object. Close and Dispose come here; afterwards the stream
        /// members throw ObjectDisposedException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
                if (FileStream != null)
                {
                    Marshal.ReleaseComObject(FileStream);
                    FileStream = null;
                }
                if (FileStorage != null)
                {
                    Marshal.ReleaseComObject(FileStorage);
                    FileStorage = null;
                }
            }
            base.Dispose(disposing);
        }

        private IStream OpenStream()
        {
            if (_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            if (FileStream == null)
            {
                throw new NotSupportedException(Localization.LoadStringWithThreadCulture("OBJECT_NOT_STREAM_ERROR"));
            }
            return FileStream;
        }

        private static void CheckBuffer(byte[] buffer, int offset, int count)
        {
            Guard.ArgumentNotNull(buffer, "buffer");
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(offset < 0 ? "offset" : "count");
            }
        }
    }
}
