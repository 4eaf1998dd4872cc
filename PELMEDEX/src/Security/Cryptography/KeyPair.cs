using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace PELMEDEX.Security.Cryptography
{
    /// <summary>
    /// Stores RSA private and public key pairs
    /// </summary>
    [Serializable()]
    public class KeyPair
    {
        #region Constructors and Destructors
        /// <summary>
        /// Creates a new RSA keypair object
        /// </summary>
        public KeyPair() { }

        /// <summary>
        /// Creates a new RSA keypair for the given keys
        /// </summary>
        /// <param name="privateKey">The private key of the new keypair</param>
        /// <param name="publicKey">The public key of the new keypair</param>
        public KeyPair(string privateKey, string publicKey)
        {
            m_PrivateKey = privateKey;
            m_PublicKey = publicKey;
        }
        #endregion

        #region Internal Members and Constants
        public const int DefaultKeySize = 2048;

        private string m_PrivateKey = string.Empty;
        private string m_PublicKey = string.Empty;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the value of the private key of this keypair
        /// </summary>
        public string PrivateKey { get { return m_PrivateKey; } set { m_PrivateKey = value; } }

        /// <summary>
        /// Gets or sets the value of the public key of this keypair
        /// </summary>
        public string PublicKey { get { return m_PublicKey; } set { m_PublicKey = value; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Generates a new KeyPair, with a default key size of 2048-bits
        /// </summary>
        /// <returns>A new KeyPair object</returns>
        public static KeyPair GenerateKeyPair()
        {
            return GenerateKeyPair(DefaultKeySize, null);
        }

        /// <summary>
        /// Generates a new KeyPair using the specified keysize
        /// </summary>
        /// <param name="keySize">The bit-specified key size</param>
        /// <returns>A new KeyPair object</returns>
        public static KeyPair GenerateKeyPair(int keySize)
        {
            return GenerateKeyPair(keySize, null);
        }

        /// <summary>
        /// Generates a new KeyPair using the specified AsymmetricKeyExchangeFormatter (CspParameters).
        /// </summary>
        /// <param name="cspParameters">AsymmetricKeyExchangeFormatter (CspParameters) used to generate the new KeyPair</param>
        /// <returns>A new KeyPair object</returns>
        public static KeyPair GenerateKeyPair(CspParameters cspParameters)
        {
            return GenerateKeyPair(DefaultKeySize, cspParameters);
        }

        /// <summary>
        /// Generates a new KeyPair using the specified KeySize and AsymmetricKeyExchangeFormatter (CspParameters).
        /// </summary>
        /// <param name="cspParameters">AsymmetricKeyExchangeFormatter (CspParameters) used to generate the new KeyPair</param>
        /// <returns>A new KeyPair object</returns>
        public static KeyPair GenerateKeyPair(int keySize, CspParameters cspParameters)
        {
            KeyPair kpRetVal = null;													// Create a RSACryptoServiceProvider using specified KeySize and KeyExchangeFormatIndex

            RSACryptoServiceProvider rsa;												// The RSA Crypto Svc Provider
            if (cspParameters != null)
            {
                rsa = new RSACryptoServiceProvider(keySize, cspParameters);
            }
            else
            {
                rsa = new RSACryptoServiceProvider(keySize);
            }
            // Create a new KeyPair containing the private and public keys
            kpRetVal = new KeyPair(rsa.ToXmlString(true), rsa.ToXmlString(false));

            // Reset the RSA Crypto Provider so that the next time it can create a new key
            rsa.Clear();
            // Return the new KeyPair
            return kpRetVal;
        }
        #endregion
    }
}
