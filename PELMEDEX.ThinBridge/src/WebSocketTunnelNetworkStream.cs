/*
 * Adapts a WebSocketSharp WebSocket to a Stream so that byte-oriented code can read and write
 * through it. Incoming WebSocket messages are appended under a lock to an in-memory buffer at a
 * separate write position, while Read consumes from the buffer's own Position. A manual-reset
 * event wakes a blocked reader when data arrives or when the socket closes or errors. Writes go
 * straight to WebSocket.Send, and BeginRead/BeginWrite wrap the blocking calls in
 * WebSocketTunnelAsyncResult, whose results EndRead/EndWrite collect.
 */
using System;
using System.IO;
using System.Threading;
using WebSocketSharp;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace PELMEDEX.ThinBridge
{
    internal class WebSocketTunnelNetworkStream : Stream
    {
        private WebSocket _WebSocket;
        /// <summary>
        /// Guards both _MemoryStream and _MemoryStreamWritePosition, which are used from socket
        /// event threads and from readers.
        /// </summary>
        object _MemoryStreamGuard = new object();
        MemoryStream _MemoryStream = new MemoryStream();
        /// <summary>
        /// End of the data appended so far, while the stream's Position is the read cursor. After
        /// 10 bytes arrive and 4 are read, this is 10, Position is 4, and 6 bytes are pending.
        /// </summary>
        long _MemoryStreamWritePosition;
        /// <summary>
        /// Set by incoming data, close and error; reset by a reader after each wait.
        /// </summary>
        ManualResetEvent _IncomingDataEvent = new ManualResetEvent(false);

        /// <summary>
        /// Volatile because socket event threads set it and readers test it outside the lock.
        /// </summary>
        private volatile bool _WebSocketClosed = false;

        public WebSocketTunnelNetworkStream(WebSocket webSocket)
        {
            _WebSocket = webSocket;
            _WebSocket.OnMessage += HandleIncomingData;
            _WebSocket.OnClose += HandleWebSocketClosed;
            _WebSocket.OnError += HandleWebSocketError;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override void Flush()
        {
            lock (_MemoryStreamGuard)
            {
                _MemoryStream.Flush();
            }
        }

        public override long Length
        {
            get
            {
                // Counts every byte received, including bytes already read.
                long length = 0;
                lock (_MemoryStreamGuard)
                {
                    length = _MemoryStream.Length;
                }
                return length;
            }
        }

        public override long Position
        {
            get
            {
                long position = 0;
                lock (_MemoryStreamGuard)
                {
                    position = _MemoryStream.Position;
                }
                return position;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            // The wrapper runs the blocking Read and hands the byte count to EndRead.
            return new WebSocketTunnelAsyncResult<int>(() => { return Read(buffer, offset, count); }, callback, state);
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            WebSocketTunnelAsyncResult<int> asyncOperation = asyncResult as WebSocketTunnelAsyncResult<int>;
            if (asyncOperation == null)
            {
                // Only results created by BeginRead are accepted.
                throw new ArgumentException();
            }
            return asyncOperation.FetchResultsFromAsyncOperation();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = 0;
            // When the socket has closed and nothing is buffered, no read happens and the caller
            // gets 0, the usual Stream end signal.
            if (WaitForIncomingData())
            {
                lock (_MemoryStreamGuard)
                {
                    // Appends always go to the end, so the memory stream's length equals the write
                    // position and this returns at most the pending bytes, possibly fewer than
                    // count.
                    bytesRead = _MemoryStream.Read(buffer, offset, count);
                }
            }
            return bytesRead;
        }

        private bool WaitForIncomingData()
        {
            bool valueToReturn = false;
            bool dataReady = false;
            lock (_MemoryStreamGuard)
            {
                // Data already buffered means no wait is needed.
                dataReady = _MemoryStreamWritePosition > _MemoryStream.Position;
            }
            if (dataReady)
            {
                valueToReturn = true;
            }
            else if (!_WebSocketClosed)
            {
                // Blocks with no timeout until data arrives or the socket closes or errors.
                _IncomingDataEvent.WaitOne();
            }
            // Reset on every path, including when data was ready, so the next empty-buffer wait
            // blocks until a new signal.
            _IncomingDataEvent.Reset();
            // After close, buffered bytes are still returned; false results only when the socket
            // closed with nothing buffered.
            if (!_WebSocketClosed)
            {
                valueToReturn = true;
            }
            else
            {
                TraceTopics.BridgeClient.status("Wait cancelled since web socket closed.");
            }
            return valueToReturn;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            // WriteInternal returns null only to fit the generic result type.
            return new WebSocketTunnelAsyncResult<object>(() => { return WriteInternal(buffer, offset, count); }, callback, state);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            WebSocketTunnelAsyncResult<object> asyncOperation = asyncResult as WebSocketTunnelAsyncResult<object>;
            if (asyncOperation == null)
            {
                throw new ArgumentException();
            }
            asyncOperation.FetchResultsFromAsyncOperation();
        }

        private object WriteInternal(byte[] buffer, int offset, int count)
        {
            Write(buffer, offset, count);
            return null;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // WebSocket.Send takes whole arrays, so the requested range is copied out first.
            var data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
            _WebSocket.Send(data);
        }

        private void HandleIncomingData(object sender, MessageEventArgs e)
        {
            long savedReadPosition;
            lock (_MemoryStreamGuard)
            {
                // The read cursor is saved, the data appended at the write position, and the
                // cursor restored. With Position 4 and write position 10, 5 new bytes land at 10
                // to 14, the write position becomes 15, and Position returns to 4.
                savedReadPosition = _MemoryStream.Position;
                _MemoryStream.Position = _MemoryStreamWritePosition;
                _MemoryStream.Write(e.RawData, 0, e.RawData.Length);
                _MemoryStreamWritePosition = _MemoryStream.Position;
                _MemoryStream.Position = savedReadPosition;
            }
            // Signaled after the lock is released to wake a waiting reader.
            _IncomingDataEvent.Set();
        }

        private void HandleWebSocketClosed(object sender, CloseEventArgs e)
        {
            // The flag is set before the event so a woken reader sees the socket as closed.
            _WebSocketClosed = true;
            _IncomingDataEvent.Set();
        }

        private void HandleWebSocketError(object sender, ErrorEventArgs e)
        {
            // An error is handled the same way as a close.
            _WebSocketClosed = true;
            _IncomingDataEvent.Set();
        }
    }
}
