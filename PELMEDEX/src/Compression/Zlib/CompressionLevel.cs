/*
 * Deflate levels 0 to 9 with zlib-style aliases: NONE, BEST_SPEED, DEFAULT and BEST_COMPRESSION
 * equal levels 0, 1, 6 and 9.
 */
namespace PELMEDEX.Compression.Zlib
{
    public enum CompressionLevel
    {
        NONE = 0,
        LEVEL0_NONE = 0,
        BEST_SPEED = 1,
        LEVEL1_BEST_SPEED = 1,
        LEVEL2 = 2,
        LEVEL3 = 3,
        LEVEL4 = 4,
        LEVEL5 = 5,
        DEFAULT = 6,
        LEVEL6_DEFAULT = 6,
        LEVEL7 = 7,
        LEVEL8 = 8,
        BEST_COMPRESSION = 9,
        LEVEL9_BEST_COMPRESSION = 9
    }
}
