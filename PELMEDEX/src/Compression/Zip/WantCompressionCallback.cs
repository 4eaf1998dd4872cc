/*
 * Decides per file whether to compress it, given its local path and its name inside the archive.
 */
namespace PELMEDEX.Compression.Zip
{
    public delegate bool WantCompressionCallback(string localFilename, string filenameInArchive);
}
