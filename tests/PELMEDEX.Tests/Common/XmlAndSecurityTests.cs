/*
 * Checks utility round trips: XML serialization of a recurrence, an XSLT transform of a string,
 * Base64 object serialization, SecureString conversion, protocol-version lookups, the MD5 wrapper
 * against the framework hash, and symmetric and key-pair text encryption. Each test stands alone
 * and uses only static helpers, so no state is shared between them.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using PELMEDEX.Runtime.Serialization;
using PELMEDEX.Scheduling.Recurrence;
using PELMEDEX.Security;
using PELMEDEX.Security.Cryptography;
using PELMEDEX.Xml;
using PELMEDEX.Xml.Serialization;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class XmlAndSecurityTests
    {
        [Fact]
        public void RecurrenceRoundTripsThroughXmlWithItsPatternType()
        {
            // Only PatternString is set, so the deserialized copy's RecurrencePattern, asserted to
            // be RecurrenceMonthly, has to be rebuilt from that string.
            var recurrence = new Recurrence { PatternString = "#4|MP2 3+ TH" };

            string xml = XmlSerializationUtilities.SerializeObjectToString(recurrence);
            var copy = XmlSerializationUtilities.DeserializeObjectFromString<Recurrence>(xml);

            Assert.IsType<RecurrenceMonthly>(copy.RecurrencePattern);
            Assert.Equal("#4|MP2 3+ TH", copy.PatternString);
        }

        [Fact]
        public void XsltTransformsTheDocument()
        {
            // The stylesheet writes plain text: for each i element it emits the element's value
            // and then a semicolon, so the input with a and b gives "a;b;".
            const string xslt = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                + "<xsl:output method='text'/><xsl:template match='/'><xsl:for-each select='//i'><xsl:value-of select='.'/>;</xsl:for-each></xsl:template></xsl:stylesheet>";

            Assert.Equal("a;b;", XsltTransformer.Transform("<r><i>a</i><i>b</i></r>", xslt));
        }

        [Fact]
        public void Base64SerializerRoundTripsAGraph()
        {
            // Version is a small object graph whose equality compares its components, so
            // Assert.Equal can check the round trip by value.
            var original = new Version(1, 2, 3);
            string text = Base64StringSerializer.Serialize(original);

            Assert.Equal(original, Base64StringSerializer.Deserialize<Version>(text));
            // The overload that takes options must read the same text as the plain overload.
            Assert.Equal(original, Base64StringSerializer.Deserialize<Version>(text, Base64StringSerializerOptions.AssemblyNameDebugReleaseInvariant));
        }

        [Fact]
        public void SecureStringAndProtocolVersions()
        {
            Assert.Equal("p@ss", "p@ss".ConvertToSecureString().ConvertToUnsecureString());
            // The lowercase name "tlsv1.1" gives that version together with TLS 1.2, not TLS 1.1
            // alone.
            Assert.Equal(SslProtocols.Tls11 | SslProtocols.Tls12, SslProtocolVersion.GetAllowedSslProtocolVersion("tlsv1.1"));
            Assert.Equal(SecurityProtocolType12(), SslProtocolVersion.GetAllowedSecurityProtocolVersion(SslProtocolVersion.TLSv12));
        }

        /// <summary>
        /// Wraps the enum value so the Assert.Equal call on the next test line compares
        /// SecurityProtocolType values.
        /// </summary>
        private static System.Net.SecurityProtocolType SecurityProtocolType12() { return System.Net.SecurityProtocolType.Tls12; }

        [Fact]
        public void Md5ProviderMatchesTheFrameworkHash()
        {
            // 1000 bytes cover many 64-byte MD5 blocks, so the check also covers input that spans
            // more than one block.
            byte[] data = Encoding.ASCII.GetBytes(new string('x', 1000));

            Assert.Equal(MD5.Create().ComputeHash(data), MD5Provider.ComputeHash(data));
            // The stream overload has to give the same digest as the byte-array overload.
            Assert.Equal(MD5.Create().ComputeHash(data), MD5Provider.ComputeHash(new MemoryStream(data)));
        }

        [Fact]
        public void CryptographerRoundTripsSymmetricAndHybridText()
        {
            string cipher = Cryptographer.EncryptSymmetric("secret text", "pw");
            Assert.Equal("secret text", Cryptographer.DecryptSymmetric(cipher, "pw"));

            KeyPair keys = KeyPair.GenerateKeyPair();
            // Each of the five plaintexts is different and is encrypted with the same public key,
            // and each must decrypt with the matching private key.
            for (int i = 0; i < 5; i++)
            {
                string sealedText = Cryptographer.EncryptAsymmetric("hybrid text " + i, keys.PublicKey);
                Assert.Equal("hybrid text " + i, Cryptographer.DecryptAsymmetric(sealedText, keys.PrivateKey));
            }
        }
    }
}
