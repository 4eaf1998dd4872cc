// Part of the stand-in for the Interaction Center server: the TLS certificate it presents, made
// anew at each start on this machine and kept in memory only.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace PELMEDEX.StandIn
{
    internal static class SelfSignedCertificate
    {
        public static X509Certificate2 Create(string hostName)
        {
            var random = new SecureRandom();
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();

            var name = new X509Name("CN=" + hostName);
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(keys.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

            // SslStream wants the key inside the certificate object: hand both over as PKCS#12 bytes.
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("stand-in", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            var password = Guid.NewGuid().ToString("N");
            using (var pfx = new MemoryStream())
            {
                store.Save(pfx, password.ToCharArray(), random);
                return new X509Certificate2(pfx.ToArray(), password, X509KeyStorageFlags.Exportable);
            }
        }
    }
}
