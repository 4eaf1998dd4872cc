/*
 * Asked with both sizes and the filename whether an entry may be read again; true approves.
 */
namespace PELMEDEX.Compression.Zip
{
    public delegate bool ReReadApprovalCallback(long uncompressedSize, long compressedSize, string filename);
}
