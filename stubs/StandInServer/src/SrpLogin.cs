// Part of the stand-in for the Interaction Center server: the server side of the SRP-6 password
// check that SrpAuthHelper makes on the client (same group, same digest, same M1 and M2).
using System;
using System.Net;
using System.Text;
using PELMEDEX.IceLib.Internal;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement.Srp;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace PELMEDEX.StandIn
{
    internal class SrpLogin
    {
        private const int BigSize = 128;
        private const int Iterations = 1000;

        private readonly string _UserName;
        private readonly byte[] _Salt = new byte[32];
        private readonly BigInteger _A;
        private readonly BigInteger _B;
        private readonly byte[] _K;

        /// <summary>
        /// Takes the first login's password field (user name and the client's A) and makes the
        /// verifier from the stored password with a new salt.
        /// </summary>
        public SrpLogin(string initialRequest, string password)
        {
            byte[] data = SrpAuthHelper.Unhexify(initialRequest);
            int offset = 0;
            _UserName = Encoding.UTF8.GetString(ReadPrefixed(data, ref offset));
            _A = new BigInteger(1, ReadPrefixed(data, ref offset));

            var random = new SecureRandom();
            random.NextBytes(_Salt);

            // The password key is derived as the client's SrpAuthHelper derives it.
            var x = new BigInteger(1, new System.Security.Cryptography.Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), _Salt, Iterations).GetBytes(32));
            BigInteger v = SrpAuthHelper.srp_g.ModPow(x, SrpAuthHelper.srp_N);

            var server = new Srp6Server();
            server.Init(SrpAuthHelper.srp_N, SrpAuthHelper.srp_g, v, new Sha256Digest(), random);
            _B = server.GenerateServerCredentials();
            BigInteger s = server.CalculateSecret(_A);
            _K = Hash(Pad(s));
        }

        /// <summary>The AuthContinue challenge: salt, B and the public algorithm properties.</summary>
        public string Challenge
        {
            get
            {
                byte[] props = Encoding.ASCII.GetBytes("<passwd-props><alg>PBKDF2-SHA256</alg><iterations>" + Iterations + "</iterations></passwd-props>");
                return SrpAuthHelper.Hexify(Concat(Prefixed(_Salt), Prefixed(_B.ToByteArrayUnsigned()), Prefixed(props)));
            }
        }

        /// <summary>
        /// Checks the client's proof M1 (from the second login's password field) and gives the
        /// hexified M2 that proves the server back, or null when the proof is wrong.
        /// </summary>
        public string Verify(string proofRequest)
        {
            byte[] m1;
            try
            {
                int offset = 0;
                m1 = ReadPrefixed(SrpAuthHelper.Unhexify(proofRequest), ref offset);
            }
            catch (ArgumentException)
            {
                return null;
            }

            byte[] hashN = Hash(SrpAuthHelper.srp_N.ToByteArrayUnsigned());
            byte[] hashG = Hash(SrpAuthHelper.srp_g.ToByteArrayUnsigned());
            for (int i = 0; i < hashN.Length; i++)
            {
                hashN[i] ^= hashG[i];
            }
            byte[] a = Pad(_A);
            byte[] expected = Hash(hashN, Hash(Encoding.UTF8.GetBytes(_UserName)), _Salt, a, Pad(_B), _K);
            if (!Org.BouncyCastle.Utilities.Arrays.FixedTimeEquals(expected, m1))
            {
                return null;
            }
            return SrpAuthHelper.Hexify(Prefixed(Hash(a, m1, _K)));
        }

        private static byte[] Hash(params byte[][] parts)
        {
            IDigest digest = new Sha256Digest();
            foreach (byte[] part in parts)
            {
                digest.BlockUpdate(part, 0, part.Length);
            }
            byte[] result = new byte[digest.GetDigestSize()];
            digest.DoFinal(result, 0);
            return result;
        }

        private static byte[] Pad(BigInteger value)
        {
            byte[] bytes = value.ToByteArrayUnsigned();
            byte[] result = new byte[Math.Max(BigSize, bytes.Length)];
            Array.Copy(bytes, 0, result, result.Length - bytes.Length, bytes.Length);
            return result;
        }

        private static byte[] Prefixed(byte[] bytes)
        {
            return Concat(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(bytes.Length)), bytes);
        }

        private static byte[] ReadPrefixed(byte[] data, ref int offset)
        {
            if (data.Length - offset < 4)
            {
                throw new ArgumentException("Short SRP field");
            }
            int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, offset));
            if (length < 0 || length > data.Length - offset - 4)
            {
                throw new ArgumentException("Bad SRP field length");
            }
            byte[] result = new byte[length];
            Array.Copy(data, offset + 4, result, 0, length);
            offset += 4 + length;
            return result;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            int length = 0;
            foreach (byte[] part in parts)
            {
                length += part.Length;
            }
            byte[] result = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Array.Copy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }
    }
}
