/*
 * Where a zip entry's data comes from: none, a file, an existing archive, or a stream.
 */
namespace PELMEDEX.Compression.Zip
{
    internal enum EntrySource
    {
        None = 0,
        Filesystem = 1,
        Zipfile = 2,
        Stream = 3
    }
}
