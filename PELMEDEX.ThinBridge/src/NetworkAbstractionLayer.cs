using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;


namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// Base for transports. Stream is replaced and disposed only while StreamLocker is held.
    /// </summary>
    internal abstract class NetworkAbstractionLayer : IDisposable
    {
        private EndpointInfo _EndpointInfo;
        private bool _Disposed;


        #region Constructors
        protected NetworkAbstractionLayer()
        {
        }
        #endregion


        #region Public Methods and Properties

        public abstract void Reconnect();

        public abstract void Connect(IPAddress address, int port);

        public abstract void Connect(String host, int port);

        // The lock to use when acquiring the Stream
        private readonly object _StreamLocker = new object();
        public object StreamLocker { get { return _StreamLocker; } }

        public Stream Stream { get; protected set; }

        public bool ReadOperationRunning { get; set; }

        #region InternalConnect
        
        /// <summary>
        /// Stores the endpoint and fetches the stream for it under the stream lock
        /// </summary>
        public void InternalConnect(string host, int port, Function<Stream> streamFetcher)
        {
            // This is recorded before the stream is fetched, so EndpointInfo names this target
            // even if the fetch throws.
            _EndpointInfo = new EndpointInfo(host, port);

            TraceTopics.BridgeClient.always("Connecting to {}:{}", host, port);

            // This is the same lock that Dispose takes, so a concurrent dispose cannot interleave
            // with the swap.
            lock (_StreamLocker)
            {
                Stream = streamFetcher();
            }
        }

        #endregion


        #region Disposal
        public void Dispose()
        {
            // Set before taking the lock, so a read that wakes up with 0 bytes after the close
            // skips the warning and no new async read starts.
            _Disposed = true;
            lock (_StreamLocker)
            {
                DisposeInLock();
            }
        }

        protected virtual void DisposeInLock()
        {
            // Dispose the stream if it exists...
            if (Stream != null)
            {
                Stream.Close();
                Stream = null;
            }
        }
        #endregion


        #region Reading
        /// <summary>
        /// Reads sequentially from a stream until we have length bytes.
        /// Returns the number of bytes read.
        /// </summary>
        /// <param name="buffer">The buffer to read into</param>
        /// <param name="length">The number of bytes to read</param>     
        public int ReadFromNetworkStream(byte[] buffer, int length)
        {
            // How many bytes we've read so far
            var bytesRead = 0;

            using (TraceTopics.BridgeClient.scope())
            {
                // How many bytes still need be read
                int length2Read = length;

                // Repeat until we've read exactly the number of bytes we were asked to
                while (length2Read > 0)
                {
                    // Each read appends after the bytes already received. For example, with length
                    // 10 and a first read of 4, the next call reads up to 6 bytes at offset 4.
                    var thisBytesRead = Stream.Read(buffer, length - length2Read, length2Read);
                    bytesRead += thisBytesRead;

                    // The 'read' method returns 0 to mean that the operation was not completed,
                    // so we should stop trying to read from this stream.
                    if (thisBytesRead == 0)
                    {
                        // If we're being disposed, this function will return 0 (if Dispose is called while waiting for the read,
                        // which we don't want to log
                        if (!_Disposed)
                        {
                            // We should log the condition now
                            TraceTopics.BridgeClient.warning("ReadFromNetworkStream: 0 bytes read!");
                        }
                        // A zero-byte read ends the loop early, so the result can be less than
                        // length.
                        break;
                    }

                    // We know we've read something now, so account for that
                    length2Read -= thisBytesRead;
                }
            }

            // Callers must compare this with length to detect a short read.
            return bytesRead;
        }

        public void ReadFromNetworkStreamAsync(byte[] buffer, ReadFromStreamAsyncCallback callback, object state)
        {
            // Stream is read at call time, so a later Reconnect does not redirect this read.
            ReadFromNetworkStreamAsync(Stream, buffer, callback, state);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "We are not holding on to the stream after creating the read. We may want to do something with it later...")]
        internal void ReadFromNetworkStreamAsync(Stream stream, byte[] buffer, ReadFromStreamAsyncCallback callback, object state)
        {
            // Start an async read for a buffer on this thread
            if (!_Disposed)
            {
                // The reader is not kept here. After Dispose no read starts, and the callback is
                // never invoked.
                new AsyncStreamReader(stream, buffer, callback, state, _StreamLocker);
            }
        }
        #endregion

        internal EndpointInfo EndpointInfo { get { return _EndpointInfo; } }

        #endregion
    }
}
