/*
 * Whether a zlib stream compresses or decompresses its data.
 */
namespace PELMEDEX.Compression.Zlib
{
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1
    }
}
