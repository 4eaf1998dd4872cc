/*
 * Flush modes, window size and return codes using zlib's own numbers; among the return codes, zero
 * and positive values report success or a stream state and negative values are errors.
 */
namespace PELMEDEX.Compression.Zlib
{
    public static class ZlibConstants
    {
        public const int Z_NO_FLUSH = 0;
        public const int Z_PARTIAL_FLUSH = 1;
        public const int Z_SYNC_FLUSH = 2;
        public const int Z_FULL_FLUSH = 3;
        public const int Z_FINISH = 4;
        /// <summary>
        /// Fifteen window bits gives the largest window of 2^15 = 32 KB, which is also the default.
        /// </summary>
        public const int WINDOW_BITS_MAX = 15;
        public const int WINDOW_BITS_DEFAULT = 15;
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;
    }
}
