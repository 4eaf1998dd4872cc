namespace Org.BouncyCastle.Crypto
{
	/// <summary>Interface for message digests - allows for a variety of digest algorithms to be used.</summary>
	internal interface IDigest
	{
		/// <summary>The algorithm name.</summary>
		string AlgorithmName
		{
			get;
		}

		/// <summary>
		/// Size in bytes of the result that DoFinal writes; output needs that much room from
		/// outOff.
		/// </summary>
		int GetDigestSize();
		/// <summary>
		/// Internal block length in bytes, which is distinct from the digest size.
		/// </summary>
		int GetByteLength();
		void Update(byte input);
		void BlockUpdate(byte[] input, int inOff, int length);
		/// <summary>
		/// Writes the digest at outOff and returns the number of bytes written.
		/// </summary>
		int DoFinal(byte[] output, int outOff);
		/// <summary>
		/// Clears the accumulated input so the instance can start a new digest.
		/// </summary>
		void Reset();
	}
}
