using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace PELMEDEX.Security.Cryptography
{
    /// <summary>
    /// The Cryptographer class contains helper methods to make life
    /// easier when doing DIY encryption schemes. It is a static class.
    /// </summary>
    public static class Cryptographer
    {
        #region Symmetric Encryption Methods
        /// <summary>
        /// Encrypts a byte-array using the supplied Key and IV
        /// </summary>
        /// <param name="clearData">The original byte-array to encrypt</param>
        /// <param name="Key">Key used for encryption</param>
        /// <param name="IV">IV used for encryption</param>
        /// <returns>The resultant encrypted array</returns>
        public static byte[] EncryptSymmetric(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();

            aes.Key = Key;
            aes.IV = IV;
            aes.Padding = PaddingMode.PKCS7;

            CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }

        /// <summary>
        /// Encrypts a string using the password provided.
        /// </summary>
        /// <remarks>
        /// This method will create a symmetric key and IV based on the 
        /// specified password and use those to encrypt the provided string.
        /// The string is then Base64 encoded and returned.
        /// </remarks>
        /// <param name="clearText">The original string to encrypt with</param>
        /// <param name="password">The password used to generate the symmetric key and Initialization Vector and to encrypt the specified string.</param>
        /// <returns>A Base64 encoded string that is encrypted with the specified password</returns>
        public static string EncryptSymmetric(string clearText, string password)
        {
            byte[] clearData = Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x53, 0x61, 0x6c, 0x74, 0x50, 0x6c, 0x61, 0x63, 0x65, 0x68, 0x6f, 0x6c, 0x64 });
            byte[] encryptedData = EncryptSymmetric(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Encrypts a byte-array with a provided password.
        /// </summary>
        /// <remarks>
        /// This method will create a symmetric key and IV based on the 
        /// specified password and use those to encrypt the provided byte-array.
        /// The returned byte-array is encrypted using Aes.
        /// </remarks>
        /// <param name="clearData">The original byte-array to encrypt with</param>
        /// <param name="password">The password used to generate the symmetric key and Initialization Vector and to encrypt the specified string.</param>
        /// <returns>A byte-array that is encrypted with the specified password</returns>
        public static byte[] EncryptSymmetric(byte[] clearData, string password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x53, 0x61, 0x6c, 0x74, 0x50, 0x6c, 0x61, 0x63, 0x65, 0x68, 0x6f, 0x6c, 0x64 });
            byte[] encryptedData = EncryptSymmetric(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
            return encryptedData;
        }

        /// <summary>
        /// Decrypts a byte-array using the supplied key and IV
        /// </summary>
        /// <param name="cipherData">Encrypted byte-array</param>
        /// <param name="Key">Key used to decrypt</param>
        /// <param name="IV">IV used to decrypt</param>
        /// <returns>Resultant byte-array from the decryption</returns>
        public static byte[] DecryptSymmetric(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();

            aes.Key = Key;
            aes.IV = IV;
            aes.Padding = PaddingMode.PKCS7;

            CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] clearData = ms.ToArray();
            return clearData;
        }

        /// <summary>
        /// Decrypts a Base64 encoded string using the given password
        /// </summary>
        /// <param name="cipherText">The Base64 encoded string to decrypt</param>
        /// <param name="password">The password used to generate the symmetric keys (and subsequently used to decrypt the ciphertext)</param>
        /// <returns>If password and ciphertext are corrent, the original (or plain) text is returned</returns>
        public static string DecryptSymmetric(string cipherText, string password)
        {
            byte[] cipherData = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x53, 0x61, 0x6c, 0x74, 0x50, 0x6c, 0x61, 0x63, 0x65, 0x68, 0x6f, 0x6c, 0x64 });

            byte[] clearData = DecryptSymmetric(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
            return Encoding.Unicode.GetString(clearData);
        }

        /// <summary>
        /// Decrypts an encrypted byte-array that was encrypted using the given password.
        /// </summary>
        /// <param name="cipherData">The encrypted byte-array to decrypt</param>
        /// <param name="password">The password used to generate the symmetric keys (and subsequently used to decrypt the ciphertext)</param>
        /// <returns>If password and ciphertext are corrent, the original (or plain) data is returned</returns>
        public static byte[] DecryptSymmetric(byte[] cipherData, string password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x53, 0x61, 0x6c, 0x74, 0x50, 0x6c, 0x61, 0x63, 0x65, 0x68, 0x6f, 0x6c, 0x64 });
            byte[] clearData = DecryptSymmetric(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
            return clearData;
        }
        #endregion

        #region Asymmectric (Hybrid) Encryption Methods
        /// <summary>
        /// Encrypts a byte-array using the specified RSA public key
        /// </summary>
        /// <param name="clearData">The original byte-array to encrypt</param>
        /// <param name="rsaPublic">An RSA object containing the public key to use for exchanging the encrypted data</param>
        /// <returns>The encrypted byte-array</returns>
        public static byte[] EncryptAsymmetric(byte[] clearData, RSA rsaPublic)
        {
            SymmetricAlgorithm Aes = SymmetricAlgorithm.Create();								// Create the symmetric provider and encrypt it
            ICryptoTransform iCryptTrans = Aes.CreateEncryptor();
            byte[] encryptedData = iCryptTrans.TransformFinalBlock(clearData, 0, clearData.Length);

            RSAPKCS1KeyExchangeFormatter rsaKeyFormatter = new RSAPKCS1KeyExchangeFormatter(rsaPublic);	// Construct an asymmetric key encryptor from the public key and encrypt it
            byte[] keyEx = rsaKeyFormatter.CreateKeyExchange(Aes.Key);

            byte[] result = new byte[keyEx.Length + Aes.IV.Length + encryptedData.Length];	// Build a new byte-array containing the symmetric key, IV and encrypted data

            Buffer.BlockCopy(keyEx, 0, result, 0, keyEx.Length);							// symmetric key
            Buffer.BlockCopy(Aes.IV, 0, result, keyEx.Length, Aes.IV.Length);				// IV
            Buffer.BlockCopy(encryptedData, 0, result, keyEx.Length + Aes.IV.Length, encryptedData.Length);	// encrypted data
            return result;
        }

        /// <summary>
        /// Encrypts a byte-array using the specified XML RSA public key string
        /// </summary>
        /// <param name="clearData">The original byte-array to encrypt</param>
        /// <param name="publicKey">An XML string containing the RSA public key</param>
        /// <returns>The encrypted byte-array</returns>
        public static byte[] EncryptAsymmetric(byte[] clearData, string publicKey)
        {
            RSA rsaPublic = new RSACryptoServiceProvider();										// Construct an asymmetric key encryptor from the public key
            rsaPublic.FromXmlString(publicKey);
            if (rsaPublic != null && clearData != null)
            {
                return EncryptAsymmetric(clearData, rsaPublic);                   
            }
            return null;                
        }

        /// <summary>
        /// Decrypts a byte-array using the specified RSA private key
        /// </summary>
        /// <param name="cipherData">The byte-array containing the encrypted data</param>
        /// <param name="rsaPrivate">An RSA key containing the private key used to decrypt the data</param>
        /// <returns>The original byte-array of data that was decrypted</returns>
        public static byte[] DecryptAsymmetric(byte[] cipherData, RSA rsaPrivate)
        {
            SymmetricAlgorithm Aes = SymmetricAlgorithm.Create();								// Create a symmetric key to be decrypted
            byte[] keyEx = new byte[rsaPrivate.KeySize >> 3];
            Buffer.BlockCopy(cipherData, 0, keyEx, 0, keyEx.Length);

            RSAPKCS1KeyExchangeDeformatter rsaKeyFormatter = new RSAPKCS1KeyExchangeDeformatter(rsaPrivate);	// Construct an asymmetric key decryptor from the private key
            byte[] aesKey = rsaKeyFormatter.DecryptKeyExchange(keyEx);

            byte[] iv = new byte[Aes.IV.Length];												// Extract the Initialization Vector from the passed array
            Buffer.BlockCopy(cipherData, keyEx.Length, iv, 0, iv.Length);

            ICryptoTransform iCryptTrans = Aes.CreateDecryptor(aesKey, iv);						// Construct a symmetric key decryptor from the provided key and iv

            byte[] clearData = iCryptTrans.TransformFinalBlock(cipherData, keyEx.Length + iv.Length, cipherData.Length - (keyEx.Length + iv.Length));	// Decrypt the byte-array using the symmetric key member

            return clearData;
        }

        /// <summary>
        /// Decrypts a byte-array using a specified XML RSA private key string
        /// </summary>
        /// <param name="cipherData">The byte-array containing the encrypted data</param>
        /// <param name="privateKey">An XML string containing the RSA private key</param>
        /// <returns>The original byte-array of data that was decrypted</returns>
        public static byte[] DecryptAsymmetric(byte[] cipherData, string privateKey)
        {
            RSA rsaPrivate = new RSACryptoServiceProvider();									// Construct an asymmetric key decryptor from the private key
            rsaPrivate.FromXmlString(privateKey);
            if (rsaPrivate != null && cipherData != null)
            {
                return DecryptAsymmetric(cipherData, rsaPrivate);
            }
            return null;              
        }

        /// <summary>
        /// Encrypts a string of text using the specified XML RSA public key string
        /// </summary>
        /// <param name="clearText">The original plain-text string to encrypt</param>
        /// <param name="publicKey">An XML string containing the RSA public key</param>
        /// <returns>The encrypted data as a Base64 string</returns>
        public static string EncryptAsymmetric(string clearText, string publicKey)
        {
            return Convert.ToBase64String(Cryptographer.EncryptAsymmetric(Encoding.Unicode.GetBytes(clearText), publicKey));
        }

        /// <summary>
        /// Decrypts a string of text using the specified XML RSA private key string
        /// </summary>
        /// <param name="cipherText">The encrypted string of text to decrypt</param>
        /// <param name="privateKey">An XML string containing the RSA private key</param>
        /// <returns>The original plain-text string</returns>
        public static string DecryptAsymmetric(string cipherText, string privateKey)
        {
            return Encoding.Unicode.GetString(Cryptographer.DecryptAsymmetric(Convert.FromBase64String(cipherText), privateKey));
        }
        #endregion
    }
}
