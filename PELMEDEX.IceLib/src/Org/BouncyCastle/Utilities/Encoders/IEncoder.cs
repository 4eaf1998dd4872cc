namespace Org.BouncyCastle.Utilities.Encoders
{
	/// <summary>This interface describes the functionality of Encoders"/> which are used in different places such as <see cref="Base64"/> or Hex.</summary>
	/// <remarks>This interface provides the basic methods for encoding/decoding and more.</remarks>
	internal interface IEncoder
	{
		/// <summary>Encode into a Stream.</summary>
		/// <param name="data">Data bytes.</param>
		/// <param name="off">Offset to start.</param>
		/// <param name="length">length of data.</param>
		/// <param name="outStream">Stream to hold the data bytes.</param>
		/// <returns>Length encoded</returns>
		int Encode(byte[] data, int off, int length, System.IO.Stream outStream);

		/// <summary>Decode into a Stream.</summary>
		/// <param name="data">Data bytes.</param>
		/// <param name="off">Offset to start.</param>
		/// <param name="length">length of data.</param>
		/// <param name="outStream">Stream to hold the data bytes.</param>
		/// <returns>Length encoded</returns>
		int Decode(byte[] data, int off, int length, System.IO.Stream outStream);
		/// <summary>Decode into a Stream.</summary>
		/// <param name="data">Data string bytes.</param>
		/// <param name="outStream">Stream to hold the data bytes.</param>
		/// <returns>Length encoded</returns>
		int DecodeString(string data, System.IO.Stream outStream);
	}
}
