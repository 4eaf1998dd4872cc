/*
 * Deflate strategy, matching zlib's default, filtered and Huffman-only values.
 */
namespace PELMEDEX.Compression.Zlib
{
    public enum CompressionStrategy
    {
        DEFAULT = 0,
        FILTERED = 1,
        HUFFMAN_ONLY = 2
    }
}
