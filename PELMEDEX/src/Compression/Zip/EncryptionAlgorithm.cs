/*
 * Zip entry encryption: none, traditional PKZip, or WinZip AES with 128- or 256-bit keys.
 */
namespace PELMEDEX.Compression.Zip
{
    public enum EncryptionAlgorithm
    {
        None = 0,
        PkzipWeak = 1,
        WinZipAes128 = 2,
        WinZipAes256 = 3
    }
}
