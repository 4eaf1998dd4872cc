/*
 * Fills a caller-supplied buffer completely from a stream using chained asynchronous reads. The
 * first read starts in the constructor, and each completion either issues the next read into the
 * rest of the buffer or finishes. The callback runs exactly once with the buffer, the bytes read
 * so far and the caller's state. The first argument is the exception that stopped the read, or
 * null.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Helper class to do the work in an asynchrous manner.
	/// </summary>
	internal class AsyncStreamReader
	{
		private readonly byte[] _Buffer;
		private readonly Stream _Stream;
		/// <summary>
		/// Supplied by the caller and shared with other code using the same stream, so BeginRead
		/// and EndRead never overlap other locked stream calls.
		/// </summary>
		private readonly object _StreamLocker;
		private int _BytesRead;
		private readonly ReadFromStreamAsyncCallback _Callback;
		private readonly object _State;

		public AsyncStreamReader(Stream stream, byte[] buffer, ReadFromStreamAsyncCallback callback, object state, object streamLocker)
		{
			_Stream = stream;
			_StreamLocker = streamLocker;
			_Buffer = buffer;
			_Callback = callback;
			_State = state;
			_BytesRead = 0;

			try
			{
				lock (_StreamLocker)
				{
					_Stream.BeginRead(_Buffer, 0, _Buffer.Length, ReadCompleted, null);
				}
			}
			catch(ObjectDisposedException e)
			{
				TraceTopics.BridgeClient.status("BeginRead received ObjectDisposedException, so stop asynchronous read and move on.");
				_Callback(e, _Buffer, _BytesRead, _State);
			}
			catch (Exception e)
			{
				TraceTopics.BridgeClient.warning("BeginRead threw exception. {}", e.Message);
				_Callback(e, _Buffer, _BytesRead, _State);
			}
		}

		private void ReadCompleted(IAsyncResult asyncResult)
		{
			try
			{
				int bytesRead;
				lock (_StreamLocker)
				{
					bytesRead = _Stream.EndRead(asyncResult);
				}
				// A zero-byte read means the stream ended, so the callback gets a null error and a
				// count that may be below the buffer length.
				if (bytesRead == 0)
				{
					TraceTopics.BridgeClient.warning("AsyncStreamReader: 0 bytes read!");
					_Callback(null, _Buffer, _BytesRead, _State);
				}
				else
				{
					_BytesRead += bytesRead;
					// Example: a 10-byte buffer and a first read of 4 gives _BytesRead 4, so the
					// next read starts at offset 4 and asks for 6 bytes.
					if (_BytesRead < _Buffer.Length)
					{
						lock (_StreamLocker)
						{
							_Stream.BeginRead(_Buffer, _BytesRead, _Buffer.Length - _BytesRead, ReadCompleted, this);
						}
					}
					else
					{
						// we have completed the read; notify the callback
						_Callback(null, _Buffer, _BytesRead, _State);
					}
				}

			}
			catch(ObjectDisposedException e)
			{
				TraceTopics.BridgeClient.status("BeginRead received ObjectDisposedException, so stop asynchronous read and move on.");
				_Callback(e, _Buffer, _BytesRead, _State);
			}
			catch (SocketException e)
			{
				TraceTopics.BridgeClient.status("Caught socket exception, this is likely due to a connection going down. {}", e.Message);
				_Callback(e, _Buffer, _BytesRead, _State);
			}
			catch (Exception e)
			{
				TraceTopics.BridgeClient.warning("Caught exception. {}", e.Message);
				_Callback(e, _Buffer, _BytesRead, _State);
			}
		}
	}
}
