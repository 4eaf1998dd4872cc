/*
 * Direction of a zip cipher operation: encrypting or decrypting.
 */
namespace PELMEDEX.Compression.Zip
{
    internal enum CryptoMode
    {
        Encrypt = 0,
        Decrypt = 1
    }
}
