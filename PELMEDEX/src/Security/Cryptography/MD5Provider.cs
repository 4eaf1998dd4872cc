/*
 * Computes MD5 digests. TransformBlock stages input in a 64-byte buffer, runs the 64-step
 * compression in Transform each time that buffer fills, and keeps a 64-bit count of the bits seen
 * so far. TransformFinalBlock pads the message until 56 bytes remain buffered, appends the bit
 * count as the last two words, compresses once more, and writes the four state words out as 16
 * little-endian bytes. An instance carries state between calls, so TransformBlock may be called
 * repeatedly but TransformFinalBlock must come last; only then does Digest hold the result. The
 * static ComputeHash overloads run that whole sequence on a fresh instance for a stream or a byte
 * array.
 */
using System;
using System.IO;

namespace PELMEDEX.Security.Cryptography
{
    /// <summary>
    /// Provides access to the MD5 hashing algorithm.
    /// </summary>
    public class MD5Provider
    {
        /// <summary>
        /// Chunk size for stream reads in ComputeHash; any positive size gives the same digest
        /// because TransformBlock buffers bytes across calls.
        /// </summary>
        private const int _BufferSize = 1048576;    //1 MB

        /// <summary>
        /// A single 0x80 byte followed by zeros, 64 bytes in all, which is exactly the longest pad
        /// TransformFinalBlock requests (64 bytes when 56 bytes are already buffered).
        /// </summary>
        private static readonly byte[] _PaddingBytes = new byte[]
                                                           {
                                                               0x80, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00,
                                                               0x00, 0x00, 0x00, 0x00
                                                           };

        /// <summary>
        /// Sixty-four additive constants, one per compression step; Transform consumes them
        /// strictly in order through its count index, so the step order there must stay aligned
        /// with this table.
        /// </summary>
        private static readonly uint[] _LookupTable = new uint[]
                                                          {
                                                              0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee,
                                                              0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
                                                              0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be,
                                                              0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
                                                              0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa,
                                                              0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
                                                              0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed,
                                                              0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
                                                              0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c,
                                                              0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
                                                              0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05,
                                                              0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
                                                              0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039,
                                                              0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
                                                              0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1,
                                                              0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
                                                          };

        public byte[] Digest
        {
            get
            {
                // Returns a fresh copy so callers cannot alter the stored digest; the value only
                // reflects the input after TransformFinalBlock has run.
                var messageDigestCopy = new byte[_FinalDigest.Length];
                Array.Copy(_FinalDigest, messageDigestCopy, messageDigestCopy.Length);
                return messageDigestCopy;
            }
        }

        /// <summary>
        /// Number of bits handled so far (low word, high word).
        /// </summary>
        private readonly uint[] _HandledBitCounts = new uint[2];
        /// <summary>
        /// Work temp buffer.
        /// </summary>
        private readonly uint[] _WorkingState = new uint[4];
        /// <summary>
        /// Input buffer
        /// </summary>
        private readonly byte[] _InputBuffer = new byte[64];
        /// <summary>
        /// Message-Digest byte array
        /// </summary>
        private readonly byte[] _FinalDigest = new byte[16];

        /// <summary>
        /// TransformF
        /// </summary>
        private static uint TransformF(uint x, uint y, uint z)
        {
            // Bitwise select: each result bit comes from y where x is 1 and from z where x is 0.
            return (x & y) | ((~x) & z);
        }

        /// <summary>
        /// TransformG
        /// </summary>
        private static uint TransformG(uint x, uint y, uint z)
        {
            // Bitwise select driven by z: bits come from x where z is 1 and from y where z is 0.
            return (x & z) | (y & (~z));
        }

        /// <summary>
        /// TransformH
        /// </summary>
        private static uint TransformH(uint x, uint y, uint z)
        {
            // Bitwise parity of the three inputs.
            return x ^ y ^ z;
        }

        /// <summary>
        /// TransformI
        /// </summary>
        private static uint TransformI(uint x, uint y, uint z)
        {
            return y ^ (x | (~z));
        }

        /// <summary>
        /// RotateLeft
        /// </summary>
        private static uint RotateLeft(uint x, int n)
        {
            // Callers pass only shifts between 4 and 23, so both shift counts stay within 1 to 31
            // and the two shifted halves never overlap.
            return (x << n) | (x >> (32 - n));
        }

        /// <summary>
        /// TransformFF
        /// </summary>
        private static void TransformFF(ref uint a, uint b, uint c, uint d, uint x, ushort s, uint ac)
        {
            // One step: add the round function, the message word and the table constant to a,
            // rotate, then add b. The additions wrap modulo 2^32 in the default unchecked context,
            // which the algorithm relies on. Only a is written back through ref; the three other
            // step methods follow the same shape with their own round function.
            a = a + TransformF(b, c, d) + x + ac;
            a = RotateLeft(a, s);
            a = a + b;
        }

        /// <summary>
        /// TransformGG
        /// </summary>
        private static void TransformGG(ref uint a, uint b, uint c, uint d, uint x, ushort s, uint ac)
        {
            a = a + TransformG(b, c, d) + x + ac;
            a = RotateLeft(a, s);
            a = a + b;
        }

        /// <summary>
        /// TransformHH
        /// </summary>
        private static void TransformHH(ref uint a, uint b, uint c, uint d, uint x, ushort s, uint ac)
        {
            a = a + TransformH(b, c, d) + x + ac;
            a = RotateLeft(a, s);
            a = a + b;
        }

        /// <summary>
        /// TransformII
        /// </summary>
        private static void TransformII(ref uint a, uint b, uint c, uint d, uint x, ushort s, uint ac)
        {
            a = a + TransformI(b, c, d) + x + ac;
            a = RotateLeft(a, s);
            a = a + b;
        }

        /// <summary>
        /// Constructor Method
        /// </summary>
        public MD5Provider()
        {
            _HandledBitCounts[0] = 0;
            _HandledBitCounts[1] = 0;

            // Fixed starting values of the four state words; Transform adds into them block after
            // block, so they must be in place before the first TransformBlock call.
            _WorkingState[0] = 0x67452301;
            _WorkingState[1] = 0xefcdab89;
            _WorkingState[2] = 0x98badcfe;
            _WorkingState[3] = 0x10325476;

            // Load magic initialization constants.
        }

        /// <summary>
        /// Hash block.
        /// </summary>
        private void Transform(uint[] hashBlocks)
        {
            // Works on local copies so the state words are updated only once, by addition, after
            // all 64 steps.
            uint a = _WorkingState[0];
            uint b = _WorkingState[1];
            uint c = _WorkingState[2];
            uint d = _WorkingState[3];

            // count indexes _LookupTable and runs from 0 to 63. Each round takes 16 steps,
            // rotating which of a, d, c, b is updated, and reads the 16 message words in its own
            // fixed order.
            int count = 0;
            // Round 1
            TransformFF(ref a, b, c, d, hashBlocks[0], 7, _LookupTable[count++]);
            TransformFF(ref d, a, b, c, hashBlocks[1], 12, _LookupTable[count++]);
            TransformFF(ref c, d, a, b, hashBlocks[2], 17, _LookupTable[count++]);
            TransformFF(ref b, c, d, a, hashBlocks[3], 22, _LookupTable[count++]);

            TransformFF(ref a, b, c, d, hashBlocks[4], 7, _LookupTable[count++]);
            TransformFF(ref d, a, b, c, hashBlocks[5], 12, _LookupTable[count++]);
            TransformFF(ref c, d, a, b, hashBlocks[6], 17, _LookupTable[count++]);
            TransformFF(ref b, c, d, a, hashBlocks[7], 22, _LookupTable[count++]);

            TransformFF(ref a, b, c, d, hashBlocks[8], 7, _LookupTable[count++]);
            TransformFF(ref d, a, b, c, hashBlocks[9], 12, _LookupTable[count++]);
            TransformFF(ref c, d, a, b, hashBlocks[10], 17, _LookupTable[count++]);
            TransformFF(ref b, c, d, a, hashBlocks[11], 22, _LookupTable[count++]);

            TransformFF(ref a, b, c, d, hashBlocks[12], 7, _LookupTable[count++]);
            TransformFF(ref d, a, b, c, hashBlocks[13], 12, _LookupTable[count++]);
            TransformFF(ref c, d, a, b, hashBlocks[14], 17, _LookupTable[count++]);
            TransformFF(ref b, c, d, a, hashBlocks[15], 22, _LookupTable[count++]);

            // Round 2
            TransformGG(ref a, b, c, d, hashBlocks[1], 5, _LookupTable[count++]);
            // Round two reads message words starting at index 1 and stepping by 5 modulo 16 (1, 6,
            // 11, 0, ...).
            TransformGG(ref d, a, b, c, hashBlocks[6], 9, _LookupTable[count++]);
            TransformGG(ref c, d, a, b, hashBlocks[11], 14, _LookupTable[count++]);
            TransformGG(ref b, c, d, a, hashBlocks[0], 20, _LookupTable[count++]);

            TransformGG(ref a, b, c, d, hashBlocks[5], 5, _LookupTable[count++]);
            TransformGG(ref d, a, b, c, hashBlocks[10], 9, _LookupTable[count++]);
            TransformGG(ref c, d, a, b, hashBlocks[15], 14, _LookupTable[count++]);
            TransformGG(ref b, c, d, a, hashBlocks[4], 20, _LookupTable[count++]);

            TransformGG(ref a, b, c, d, hashBlocks[9], 5, _LookupTable[count++]);
            TransformGG(ref d, a, b, c, hashBlocks[14], 9, _LookupTable[count++]);
            TransformGG(ref c, d, a, b, hashBlocks[3], 14, _LookupTable[count++]);
            TransformGG(ref b, c, d, a, hashBlocks[8], 20, _LookupTable[count++]);

            TransformGG(ref a, b, c, d, hashBlocks[13], 5, _LookupTable[count++]);
            TransformGG(ref d, a, b, c, hashBlocks[2], 9, _LookupTable[count++]);
            TransformGG(ref c, d, a, b, hashBlocks[7], 14, _LookupTable[count++]);
            TransformGG(ref b, c, d, a, hashBlocks[12], 20, _LookupTable[count++]);

            // Round 3
            TransformHH(ref a, b, c, d, hashBlocks[5], 4, _LookupTable[count++]);
            // Round three starts at word 5 and steps by 3 modulo 16 (5, 8, 11, 14, 1, ...).
            TransformHH(ref d, a, b, c, hashBlocks[8], 11, _LookupTable[count++]);
            TransformHH(ref c, d, a, b, hashBlocks[11], 16, _LookupTable[count++]);
            TransformHH(ref b, c, d, a, hashBlocks[14], 23, _LookupTable[count++]);

            TransformHH(ref a, b, c, d, hashBlocks[1], 4, _LookupTable[count++]);
            TransformHH(ref d, a, b, c, hashBlocks[4], 11, _LookupTable[count++]);
            TransformHH(ref c, d, a, b, hashBlocks[7], 16, _LookupTable[count++]);
            TransformHH(ref b, c, d, a, hashBlocks[10], 23, _LookupTable[count++]);

            TransformHH(ref a, b, c, d, hashBlocks[13], 4, _LookupTable[count++]);
            TransformHH(ref d, a, b, c, hashBlocks[0], 11, _LookupTable[count++]);
            TransformHH(ref c, d, a, b, hashBlocks[3], 16, _LookupTable[count++]);
            TransformHH(ref b, c, d, a, hashBlocks[6], 23, _LookupTable[count++]);

            TransformHH(ref a, b, c, d, hashBlocks[9], 4, _LookupTable[count++]);
            TransformHH(ref d, a, b, c, hashBlocks[12], 11, _LookupTable[count++]);
            TransformHH(ref c, d, a, b, hashBlocks[15], 16, _LookupTable[count++]);
            TransformHH(ref b, c, d, a, hashBlocks[2], 23, _LookupTable[count++]);

            // Round 4
            TransformII(ref a, b, c, d, hashBlocks[0], 6, _LookupTable[count++]);
            // Round four starts at word 0 and steps by 7 modulo 16 (0, 7, 14, 5, ...).
            TransformII(ref d, a, b, c, hashBlocks[7], 10, _LookupTable[count++]);
            TransformII(ref c, d, a, b, hashBlocks[14], 15, _LookupTable[count++]);
            TransformII(ref b, c, d, a, hashBlocks[5], 21, _LookupTable[count++]);

            TransformII(ref a, b, c, d, hashBlocks[12], 6, _LookupTable[count++]);
            TransformII(ref d, a, b, c, hashBlocks[3], 10, _LookupTable[count++]);
            TransformII(ref c, d, a, b, hashBlocks[10], 15, _LookupTable[count++]);
            TransformII(ref b, c, d, a, hashBlocks[1], 21, _LookupTable[count++]);

            TransformII(ref a, b, c, d, hashBlocks[8], 6, _LookupTable[count++]);
            TransformII(ref d, a, b, c, hashBlocks[15], 10, _LookupTable[count++]);
            TransformII(ref c, d, a, b, hashBlocks[6], 15, _LookupTable[count++]);
            TransformII(ref b, c, d, a, hashBlocks[13], 21, _LookupTable[count++]);

            TransformII(ref a, b, c, d, hashBlocks[4], 6, _LookupTable[count++]);
            TransformII(ref d, a, b, c, hashBlocks[11], 10, _LookupTable[count++]);
            TransformII(ref c, d, a, b, hashBlocks[2], 15, _LookupTable[count++]);
            // The last step uses count without incrementing it, reading entry 63, the final table
            // entry.
            TransformII(ref b, c, d, a, hashBlocks[9], 21, _LookupTable[count]);

            // Adding this block's result into the running state chains the blocks together, so the
            // digest depends on every earlier block.
            _WorkingState[0] += a;
            _WorkingState[1] += b;
            _WorkingState[2] += c;
            _WorkingState[3] += d;
        }

        /// <summary>
        /// MD5 block update operation. Continues an MD5 message-digest
        /// operation, processing another message block
        /// </summary>
        public void TransformBlock(byte[] inputBuffer, int length)
        {
            // Scratch space for one block's 16 little-endian words, refilled each time the staging
            // buffer fills.
            uint[] hashBlocks = new uint[16];

            // Compute number of bytes mod 64.
            int index = (int)((_HandledBitCounts[0] >> 3) & 0x3F);
            // index is the number of bytes already waiting in _InputBuffer, taken from the bit
            // count before this call updates it. The low word gains length times 8 modulo 2^32. If
            // that addition wraps, the sum is smaller than the old value and a carry goes into the
            // high word: a low word of 0xFFFFFFF8 plus one byte (8 bits) gives 0, so the high word
            // is incremented.
            if ((_HandledBitCounts[0] + (uint)(length << 3)) < _HandledBitCounts[0])
            {
                _HandledBitCounts[1]++;
            }
            _HandledBitCounts[0] += (uint)(length << 3);
            // Adds the bits of length times 8 that do not fit in the low word; length>>29 is
            // exactly the part that length<<3 shifted out.
            _HandledBitCounts[1] += (uint)(length >> 29);

            int j = 0;
            // Copies bytes one at a time starting at offset 0 of inputBuffer, so length must not
            // exceed inputBuffer.Length. A zero length copies nothing and leaves the counts
            // unchanged.
            while (length-- > 0)
            {
                _InputBuffer[index++] = inputBuffer[j++];

                // Every time 64 bytes accumulate, the block is compressed and staging restarts at
                // 0, so fewer than 64 bytes stay buffered between calls.
                if (index == 64)
                {
                    uint i = 0;
                    uint m = 0;
                    // Builds each word from four bytes, with the lowest address as the least
                    // significant byte, so the result is the same on any host byte order.
                    while (i < 16)
                    {
                        // Endian Independent
                        hashBlocks[i] = ((uint)_InputBuffer[m + 3] << 24) |
                                        ((uint)_InputBuffer[m + 2] << 16) |
                                        ((uint)_InputBuffer[m + 1] << 8) |
                                        ((uint)_InputBuffer[m]);
                        i++;
                        m += 4;
                    }
                    Transform(hashBlocks);
                    index = 0;
                }
            }
        }

        /// <summary>
        /// MD5 finalization. Ends an MD5 message-digest operation, writing
        /// the message digest.
        /// </summary>
        public void TransformFinalBlock()
        {
            // Only words 0 to 13 are filled from the buffer below; words 14 and 15 carry the
            // message length.
            uint[] hashBlocks = new uint[16];

            // The bit count is captured before padding because the TransformBlock call below adds
            // the pad's own bits to _HandledBitCounts; this way the recorded length covers the
            // message alone.
            hashBlocks[14] = _HandledBitCounts[0];
            hashBlocks[15] = _HandledBitCounts[1];

            // Pad out to 56 mod 64.
            int index = (int)((_HandledBitCounts[0] >> 3) & 0x3f);
            // Chooses a pad that leaves exactly 56 bytes buffered. With 10 bytes buffered the pad
            // is 46. With 60 buffered it is 60, so the buffer fills at 64, is compressed, and 56
            // bytes remain. With 56 buffered the pad is a full 64, producing one block made only
            // of padding.
            uint padLen = (uint)((index < 56) ? (56 - index) : (120 - index));
            // After this call the buffer holds 56 bytes with the 0x80 marker in place. It is not
            // cleared, so the loop below reads those bytes directly.
            TransformBlock(_PaddingBytes, (int)padLen);

            uint i = 0;
            uint m = 0;

            // Reads bytes 0 to 55 into words 0 to 13, using the same little-endian assembly as
            // TransformBlock.
            while (i < 14)
            {
                hashBlocks[i] = ((uint)_InputBuffer[m + 3] << 24) |
                                ((uint)_InputBuffer[m + 2] << 16) |
                                ((uint)_InputBuffer[m + 1] << 8) |
                                ((uint)_InputBuffer[m]);
                i++;
                m = m + 4;
            }

            // Final compression over the padded block and the length words. It bypasses
            // TransformBlock, so the counts and the staging index are not advanced.
            Transform(hashBlocks);

            // Store state in digest
            uint y = 0;
            uint z = 0;
            // Writes each state word least significant byte first, giving the 16-byte digest in
            // state-word order.
            while (y < 4)
            {
                _FinalDigest[z] = (byte)(_WorkingState[y] & 0xff);
                _FinalDigest[z + 1] = (byte)((_WorkingState[y] >> 8) & 0xff);
                _FinalDigest[z + 2] = (byte)((_WorkingState[y] >> 16) & 0xff);
                _FinalDigest[z + 3] = (byte)((_WorkingState[y] >> 24) & 0xff);
                y++;
                z += 4;
            }
        }

        /// <summary>
        /// Retrieve a hash-code of the current input.
        /// </summary>
        /// <param name="inputStream">The input stream from which to compute the hash.</param>
        /// <returns>A byte array holding the computed hash.</returns>
        public static byte[] ComputeHash(Stream inputStream)
        {
            // Reset position of input stream
            inputStream.Position = 0;

            // The stream was rewound above, so the digest covers the whole stream from its start;
            // that rewind needs a stream that supports seeking.
            var md5 = new MD5Provider();
            var inputBuf = new byte[_BufferSize];
            int readCount;
            // Reads until Read returns 0. Short reads give the same result because TransformBlock
            // buffers across calls.
            while ((readCount =
                    inputStream.Read(inputBuf, 0, _BufferSize)) != 0)
            {
                md5.TransformBlock(inputBuf, readCount);
            }
            md5.TransformFinalBlock();

            // Returns the instance's internal array directly rather than a copy through Digest;
            // the instance itself is local to this method.
            return md5._FinalDigest;
        }

        /// <summary>
        /// Hashes the whole array in one TransformBlock call. An empty array goes straight to
        /// padding, so a single block made only of padding is compressed.
        /// </summary>
        public static byte[] ComputeHash(byte[] buffer)
        {
            var md5 = new MD5Provider();
            md5.TransformBlock(buffer, buffer.Length);
            md5.TransformFinalBlock();
            return md5._FinalDigest;
        }
    }
}
