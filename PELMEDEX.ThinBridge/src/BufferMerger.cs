using System.IO;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// This class is used to merge a set of arrays to a desitnation stream.
	/// 
	/// This object is not threadsafe.
	/// 
	/// Create a new merger for each thread.
	/// </summary>
	internal class BufferMerger
	{
		readonly MemoryStream _Buffer = new MemoryStream(1024);
		readonly BinaryWriter _BinaryWriter;

		public BufferMerger()
		{
			_BinaryWriter = new BinaryWriter(_Buffer);
		}

		/// <summary>
		/// Sends all non-null arrays as a single Write on the destination. A null params array
		/// writes nothing; an empty one still issues a zero-length Write.
		/// </summary>
		public void WriteMerged(Stream destinationStream, params byte[][] bytesToMerge)
		{
			// guard for empty message
			if (bytesToMerge == null) return;

			// The MemoryStream is reused, so its grown capacity stays and only the old content is
			// dropped.
			_Buffer.SetLength(0);

			for (int i = 0; i < bytesToMerge.Length; i++)
			{
				byte[] byteArray = bytesToMerge[i];
				if (byteArray != null)
					_Buffer.Write(byteArray, 0, byteArray.Length);
			}

			// GetBuffer returns the whole backing array, which can be longer than the data, so the
			// count must come from Length.
			destinationStream.Write(_Buffer.GetBuffer(), 0, (int) _Buffer.Length);
		}

		public void WriteMerged(Stream destinationStream, params IBinaryWriterStreamer[] streamersToMerge)
		{
			// guard for empty message
			if (streamersToMerge == null) return;

			_Buffer.SetLength(0);

			for (int i = 0; i < streamersToMerge.Length; i++)
			{
				IBinaryWriterStreamer streamer = streamersToMerge[i];
				if (streamer != null)
					streamer.ToStream(_BinaryWriter);
			}

			destinationStream.Write(_Buffer.GetBuffer(), 0, (int) _Buffer.Length);
		}

		/// <summary>
		/// stream1 and stream2 must not be null; only the middle array is optional.
		/// </summary>
		internal void WriteMerged(Stream destinationStream, IBinaryWriterStreamer stream1, byte[] byteArray, MemoryStream stream2)
		{
			_Buffer.SetLength(0);

			stream1.ToStream(_BinaryWriter);

			if (byteArray != null)
				_Buffer.Write(byteArray, 0, byteArray.Length);

			_Buffer.Write(stream2.GetBuffer(), 0, (int) stream2.Length);

			destinationStream.Write(_Buffer.GetBuffer(), 0, (int) _Buffer.Length);
		}
	}
}
