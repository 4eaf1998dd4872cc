/*
 * Runs the client side of an SRP-6 password login over SHA-256, using the fixed group srp_N with
 * generator 2 and exchanging hex-encoded, length-prefixed binary messages. SRPCreateInitialRequest
 * must come first: it picks the private value a, computes A and returns the user name together
 * with A. The first SRPCreateResponse call reads the server's salt, B and optional XML algorithm
 * properties. It then derives x either by PBKDF2 or by a legacy MD5-based password munge, computes
 * the session key and returns the proof M1. A second call, made while srp_M1 is set, checks the
 * server's proof M2 against H(A | M1 | K), and every hash goes through the one shared srp_digest
 * field.
 */
using System;
using System.Security;
using System.Security.Cryptography;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Agreement.Srp;
using System.Xml;

namespace PELMEDEX.IceLib.Internal
{
    internal class SrpAuthHelper
    {
        /// <summary>
        /// Key-derivation scheme announced by the server; Unknown is the starting value and, if
        /// nothing replaces it, makes SRPCreateResponse reject the challenge.
        /// </summary>
        private enum EAlgorithm
        {
            eAlgorithm_Unknown,
            eAlgorithm_Legacy,
            eAlgorithm_PBKDF2_SHA256
        }

        // Default SRP parameters.
        internal static readonly BigInteger srp_N = new BigInteger(1, Hex.Decode("EEAF0AB9ADB38DD69C33F80AFA8FC5E86072618775FF3C0B9EA2314C9C256576D674DF7496EA81D3383B4813D692C6E0E0D5D8E250B98BE48E495C1D6089DAD15DC7D7B46154D6B6CE8EF4AD69B15D4982559B297BCF1885C529F566660E57EC68EDBC3C05726CC02FD4CBF4976EAA9AFD5138FE8376435B9FC61D2FC0EB06E3"));
        /// <summary>
        /// Generator paired with srp_N; both are static, so every login uses the same group and
        /// only a, A and B vary.
        /// </summary>
        internal static readonly BigInteger srp_g = BigInteger.Two;

        /// <summary>
        /// Client private ephemeral value, set in SRPCreateInitialRequest and needed again in the
        /// step-one methods as part of the exponent a + u·x.
        /// </summary>
        internal BigInteger srp_a;
        /// <summary>
        /// Client public value g^a mod N, sent in the first request and reused when computing u, M1
        /// and M2.
        /// </summary>
        internal BigInteger srp_A;
        /// <summary>
        /// Server public value, stored only after the library has validated it in a step-one
        /// method.
        /// </summary>
        internal BigInteger srp_B;
        /// <summary>
        /// Session key: the SHA-256 of the shared secret S, left-padded to 128 bytes before
        /// hashing.
        /// </summary>
        internal byte[] srp_Kcarol;
        /// <summary>
        /// Client proof; besides holding M1, its null or non-null state selects which branch
        /// SRPCreateResponse takes.
        /// </summary>
        internal byte[] srp_M1;

        internal static readonly string EXTENDED_PASSWORD_FIELD_LEGACY   = "legacy";
        internal static readonly string EXTENDED_PASSWORD_FIELD_SALT     = "salt";
        internal static readonly string EXTENDED_PASSWORD_FIELD_ALGORITHM = "alg";
        internal static readonly string EXTENDED_PASSWORD_FIELDS_ROOT = "passwd-props";
        internal static readonly string EXTENDED_PASSWORD_FIELD_ITERATIONS = "iterations";
        internal static readonly string EXTENDED_PASSWORD_ALGORITHM_PBKDF2_SHA256 = "PBKDF2-SHA256";
        internal static readonly string EXTENDED_PASSWORD_ALGORITHM_LEGACY = "legacy";

        /// <summary>
        /// Sixty-four-character alphabet indexed by 6-bit values from MungeHashToString; index n
        /// returns the character at position n.
        /// </summary>
        private static readonly string s_mungeMap = "$ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890.";
        /// <summary>
        /// Single SHA-256 instance shared by every hash here and handed to the library helpers; it
        /// holds running state between BlockUpdate and DoFinal, so calls on one helper must not
        /// interleave.
        /// </summary>
        internal Sha256Digest srp_digest = new Sha256Digest();
        /// <summary>
        /// Matches the 32-byte SHA-256 output; received salts and M2 are left-padded to this width.
        /// </summary>
        internal int PELMEDEX_DIGEST_LENGTH = 32;
        /// <summary>
        /// Fixed byte width for A, B and S in messages and hashes, so a value with leading zero
        /// bytes still hashes the same as the server's padded form.
        /// </summary>
        internal int PELMEDEX_BIG_SIZE = 128;

        public SrpAuthHelper()
        {
        }

        public override string ToString()
        {
            return "SrpAuthHelper";
        }

        /// <summary>
        /// Builds the first message: a 4-byte big-endian user-name length, the UTF-8 name, a 4-byte
        /// length of 128, A padded to 128 bytes and a one-byte trailer of 20. For user "bob" the
        /// packet is 4+3+4+128+1 = 140 bytes, returned as 280 hex characters.
        /// </summary>
        internal string SRPCreateInitialRequest(Session session, string UserName, System.Security.SecureString plaintextPassword)
        {
            string result = string.Empty;

            // Clearing the proof makes the next SRPCreateResponse treat its input as the server's
            // salt-and-B challenge rather than as M2.
            srp_M1 = null;

            // A null or empty password, or an empty user name, ends the login with an
            // authentication exception instead of a request.
            if (plaintextPassword != null && plaintextPassword.Length > 0 && !string.IsNullOrEmpty(UserName))
            {
                // The library picks a random a within the range that suits N.
                srp_a = Srp6Utilities.GeneratePrivateValue(srp_digest, srp_N, srp_g, new SecureRandom());
                srp_A = srp_g.ModPow(srp_a, srp_N);

                byte[] byteA = ZeroExtendBytes(srp_A.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);

                // The byte count, not the character count, sets the prefix, so names with
                // multi-byte UTF-8 characters are sized correctly.
                int userNameLength = System.Text.Encoding.UTF8.GetByteCount(UserName);

                int restPacketLength = byteA.Length;

                byte[] packetToSend = new byte[4 + userNameLength + 4 + restPacketLength + 1];

                // HostToNetworkOrder makes the length big-endian whatever the host byte order is;
                // ExtractLengthPrefixedBytesFromHexifiedData reads lengths the same way.
                System.Array.Copy(System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(userNameLength)), 0, packetToSend, 0, 4);
                System.Array.Copy(System.Text.Encoding.UTF8.GetBytes(UserName), 0, packetToSend, 4, userNameLength);
                System.Array.Copy(System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(restPacketLength)), 0, packetToSend, 4 + userNameLength, 4);
                System.Array.Copy(byteA, 0, packetToSend, 4 + userNameLength + 4, restPacketLength);
                System.Array.Copy(new byte[] {20}, 0, packetToSend, 4 + userNameLength + 4 + restPacketLength, 1);

                result = Hexify(packetToSend);
            }
            else
            {
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };
            }

            return result;
        }

        /// <summary>
        /// Handles both server replies. While srp_M1 is null it parses [len][salt][len][B] and an
        /// optional [len][XML], picks the derivation and returns the hex-encoded, length-prefixed
        /// M1. Once srp_M1 is set it checks the server's M2 and returns an empty string on success.
        /// An empty challenge, a bad layout, an unknown algorithm or a mismatch throws an
        /// authentication exception.
        /// </summary>
        internal string SRPCreateResponse(Session session, string UserName, System.Security.SecureString plaintextPassword, string challenge)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(challenge))
            {
                // Each pair of hex characters becomes one byte; all offsets below count bytes in
                // this array.
                byte[] binaryChallenge = Unhexify(challenge);

                // Create our public key first
                if (srp_M1 == null)
                {
                    // Pull the salt from the hexified params
                    byte[] salt = ExtractLengthPrefixedBytesFromHexifiedData(session, binaryChallenge, 0);
                    // Pull server public key (B); from the hexified params
                    byte[] serverB = ExtractLengthPrefixedBytesFromHexifiedData(session, binaryChallenge, (salt.Length + 4));

                    // Expand the salt
                    byte[] expandedSalt = ZeroExtendBytes(salt, PELMEDEX_DIGEST_LENGTH);

                    // Stays Unknown unless the properties name a scheme, which sends the switch to
                    // its default branch and an exception.
                    EAlgorithm alg = EAlgorithm.eAlgorithm_Unknown;
                    // Only the PBKDF2 branch reads this, and it comes solely from the properties'
                    // iterations element.
                    int hashIterations = 0;

                    // Parse public alg properties if any
                    if (binaryChallenge.Length > salt.Length + 4 + serverB.Length + 4)
                    {
                        // pull public alg string from the hexified params
                        byte[] pubAlgBytes = ExtractLengthPrefixedBytesFromHexifiedData(session, binaryChallenge, salt.Length + 4 + serverB.Length + 4);
                        // Offsets follow the 4-byte prefixes: with a 16-byte salt and 128-byte B,
                        // B's prefix starts at 20 and the properties' prefix at 20+4+128 = 152, so
                        // they are read only when more than 152 bytes arrived.
                        string publicAlgorithmProps = System.Text.Encoding.ASCII.GetString(pubAlgBytes);
                        ParsePublicAlgorithmProperties(publicAlgorithmProps, ref alg, ref hashIterations);
                    }
                    else
                    {
                        // if no public parameters then we're dealing with a legacy server
                        alg = EAlgorithm.eAlgorithm_Legacy;
                    }

                    // We cannot support legacy encryption over FIPS require connections
                    if (EnvironmentUtilities.IsFipsEnabled && alg == EAlgorithm.eAlgorithm_Legacy)
                    {
                        // Don't want to go any further as we should be using a stronger encryption algorithm.
                        throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED_FIPS"))
                        {
                            ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                        };
                    }
                    else
                    {
                        // Sign value 1 reads the bytes as an unsigned big-endian magnitude, so a
                        // high first byte cannot turn B negative.
                        BigInteger bigServerB = new BigInteger(1, serverB, 0, serverB.Length);

                        switch (alg)
                        {
                            case EAlgorithm.eAlgorithm_Legacy:
                                result = SRPCreateResponse_Step1_AlgorithmLegacy(session, UserName, plaintextPassword, expandedSalt, bigServerB);
                                break;
                            case EAlgorithm.eAlgorithm_PBKDF2_SHA256:
                                result = SRPCreateResponse_Step1_Algorithm_PBKDF2_SHA256(session, UserName, plaintextPassword, expandedSalt, bigServerB, hashIterations);
                                break;
                            default:
                                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                                {
                                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                                };
                        }
                    }
                }
                else
                {
                    // Let's validate the M2
                    byte[] m2 = ExtractLengthPrefixedBytesFromHexifiedData(session, binaryChallenge, 0);

                    // The server may drop leading zero bytes of M2; left-padding to 32 restores
                    // the width that CalculateM2 produces.
                    byte[] expandedm2 = ZeroExtendBytes(m2, PELMEDEX_DIGEST_LENGTH);

                    // Recomputed from A, M1 and the session key that the first call stored, so the
                    // first call must have succeeded on this same instance.
                    byte[] rightM2 = CalculateM2();

                    // A server M2 longer than 32 bytes is not cut down by padding, and this length
                    // check rejects it.
                    if (rightM2.Length != expandedm2.Length)
                        throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                        {
                            ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                        };

                    // Any differing byte aborts the login; when every byte matches, result stays
                    // empty and is returned as the success value.
                    for (int i = 0; i < rightM2.Length; i++)
                    {
                        if (rightM2[i] != expandedm2[i])
                            throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                            {
                                ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                            };
                    }
                }
            }
            else
            {
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };
            }

            return result;
        }

        /// <summary>
        /// A method to pull the algorithm properties from a public xml string.
        /// </summary>
        private void ParsePublicAlgorithmProperties(string publicAlgorithmProps, ref EAlgorithm alg, ref int hashIterations)
        {
            // An empty string is treated as a legacy server, matching the caller's handling of a
            // challenge that has no properties.
            if (string.IsNullOrEmpty(publicAlgorithmProps))
            {
                alg = EAlgorithm.eAlgorithm_Legacy;
                return;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                // named in server-supplied text.
                doc.XmlResolver = null;
                doc.LoadXml(publicAlgorithmProps);

                XmlElement root = doc.DocumentElement;
                // The root must be named passwd-props; otherwise the thrown exception is caught
                // below and alg keeps its incoming value.
                if (root == null || root.Name != EXTENDED_PASSWORD_FIELDS_ROOT)
                {
                    throw new Exception("Malformed public properties");
                }

                // Each child is cast to XmlElement, so a text or comment child throws and is
                // caught below, leaving any values set by earlier children. A repeated element
                // overwrites the earlier one.
                foreach (XmlElement node in root.ChildNodes)
                {
                    if (node.Name == EXTENDED_PASSWORD_FIELD_ALGORITHM)
                    {
                        // Values are matched exactly and case-sensitively; any other text leaves
                        // alg unchanged.
                        if (node.InnerText == EXTENDED_PASSWORD_ALGORITHM_PBKDF2_SHA256)
                        {
                            alg = EAlgorithm.eAlgorithm_PBKDF2_SHA256;
                        }
                        else if (node.InnerText == EXTENDED_PASSWORD_ALGORITHM_LEGACY)
                        {
                            alg = EAlgorithm.eAlgorithm_Legacy;
                        }
                    }
                    else if (node.Name == EXTENDED_PASSWORD_FIELD_ITERATIONS)
                    {
                        // A non-numeric value makes int.Parse throw, which the catch logs, leaving
                        // hashIterations at its prior value.
                        hashIterations = int.Parse(node.InnerText);
                    }
                }
            }
            catch (System.Exception e)
            {
                TraceTopics.Session.warning("Error parsing public algorithm properties. Potentially an unknown xml format. Exception: '{}'", e);
            }

            // Only a warning here; the caller's switch turns Unknown into an authentication
            // failure.
            if(alg == EAlgorithm.eAlgorithm_Unknown)
            {
                TraceTopics.Session.warning("Potential unknown xml format. EAlgorithm: '{}'", alg);
            }
        }

        /// <summary>
        /// A method based on RFC https://datatracker.ietf.org/doc/html/rfc2898#section-5.2 that derives the password key with PBKDF2
        /// while maintaining backwards compatibility with older servers/clients. This only takes
        /// the first of two steps in the authentication process. It assumes the salt and server public key have already been collected from
        /// the request and are parsed and sent into. This sets the class variables srp_B, srp_Kcarol and srp_M1.
        /// </summary>
        private string SRPCreateResponse_Step1_Algorithm_PBKDF2_SHA256(Session session, string UserName, System.Security.SecureString plaintextPassword, byte[] salt, BigInteger serverB, int numIterations)
        {
            // The SecureString is turned into a plain string and then UTF-8 bytes; unlike the
            // legacy path, the user name plays no part in x.
            byte[] abPassword = System.Text.Encoding.UTF8.GetBytes(plaintextPassword.ConvertToUnsecureString());
            var derivedBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(abPassword, salt, numIterations);
            // 32 bytes of derived key
            byte[] abHashedPassword = derivedBytes.GetBytes(32);

            // The derived 32 bytes are read as an unsigned big-endian number and used directly as
            // the private key x.
            BigInteger x = new BigInteger(1, abHashedPassword, 0, abHashedPassword.Length);

            srp_B = Srp6Utilities.ValidatePublicValue(srp_N, serverB);

            // u is the library's hash of A and B; if it were zero, S would not depend on x, so the
            // login aborts.
            BigInteger u = Srp6Utilities.CalculateU(srp_digest, srp_N, srp_A, srp_B);

            if (u == BigInteger.Zero)
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };

            BigInteger k = Srp6Utilities.CalculateK(srp_digest, srp_N, srp_g);

            // Exponent a + u·x, left unreduced and passed straight to ModPow.
            BigInteger S2_exp = u.Multiply(x).Add(srp_a);

            BigInteger mult_term = srp_g.ModPow(x, srp_N).Multiply(k).Mod(srp_N);

            // Client shared secret S = (B − k·g^x mod N)^(a + u·x) mod N; the Mod after Subtract
            // keeps the base non-negative when k·g^x exceeds B.
            BigInteger S2 = srp_B.Subtract(mult_term).Mod(srp_N).ModPow(S2_exp, srp_N);

            // S is padded to 128 bytes before hashing, so both sides hash the same width even when
            // S has leading zero bytes.
            byte[] A_bytes = ZeroExtendBytes(S2.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);

            srp_digest.BlockUpdate(A_bytes, 0, A_bytes.Length);

            srp_Kcarol = new byte[srp_digest.GetDigestSize()];

            srp_digest.DoFinal(srp_Kcarol, 0);

            // M1 uses the 32-byte padded salt, not the collapsed one, and must run after
            // srp_Kcarol and srp_B are set because it hashes both.
            srp_M1 = CalculateM1(UserName, salt);

            // The server still expects us to send over our signature, so we need to respond with that

            byte[] result = new byte[4 + srp_M1.Length];

            // Same 4-byte big-endian prefix as the other messages; with SHA-256 the result is 4+32
            // = 36 bytes, or 72 hex characters.
            System.Array.Copy(System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(srp_M1.Length)), 0, result, 0, 4);
            System.Array.Copy(srp_M1, 0, result, 4, srp_M1.Length);

            return Hexify(result);
        }

        /// <summary>
        /// Legacy twin of the PBKDF2 step: x comes from the library's hash of the collapsed salt,
        /// the identity and the 44-character munged password. Every later step, including S, the
        /// session key, M1 and the reply, matches the PBKDF2 method.
        /// </summary>
        private string SRPCreateResponse_Step1_AlgorithmLegacy(Session session, string UserName, System.Security.SecureString plaintextPassword, byte[] salt, BigInteger serverB)
        {
            string srp_s = MungeMakePassword(UserName, plaintextPassword);

            byte[] abIdentity = System.Text.Encoding.UTF8.GetBytes(UserName);
            byte[] abPassword = System.Text.Encoding.UTF8.GetBytes(srp_s);

            // ZeroCollapseBytes strips every leading zero from the padded salt, so zeros that led
            // the salt as sent are removed too before x is computed.
            BigInteger x = Srp6Utilities.CalculateX(srp_digest, srp_N, ZeroCollapseBytes(salt), abIdentity, abPassword);

            srp_B = Srp6Utilities.ValidatePublicValue(srp_N, serverB);

            BigInteger u = Srp6Utilities.CalculateU(srp_digest, srp_N, srp_A, srp_B);

            if (u == BigInteger.Zero)
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };

            BigInteger k = Srp6Utilities.CalculateK(srp_digest, srp_N, srp_g);

            BigInteger S2_exp = u.Multiply(x).Add(srp_a);

            BigInteger mult_term = srp_g.ModPow(x, srp_N).Multiply(k).Mod(srp_N);

            BigInteger S2 = srp_B.Subtract(mult_term).Mod(srp_N).ModPow(S2_exp, srp_N);

            byte[] A_bytes = ZeroExtendBytes(S2.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);

            srp_digest.BlockUpdate(A_bytes, 0, A_bytes.Length);

            srp_Kcarol = new byte[srp_digest.GetDigestSize()];

            srp_digest.DoFinal(srp_Kcarol, 0);

            srp_M1 = CalculateM1(UserName, salt);

            byte[] result = new byte[4 + srp_M1.Length];

            System.Array.Copy(System.BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(srp_M1.Length)), 0, result, 0, 4);
            System.Array.Copy(srp_M1, 0, result, 4, srp_M1.Length);

            return Hexify(result);
        }

        /// <summary>
        /// M2 = SHA-256(A padded to 128 bytes | M1 | session key); it needs srp_A, srp_M1 and
        /// srp_Kcarol from the earlier steps.
        /// </summary>
        private byte[] CalculateM2()
        {
            byte[] A_bytes = ZeroExtendBytes(srp_A.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);

            srp_digest.BlockUpdate(A_bytes, 0, A_bytes.Length);
            srp_digest.BlockUpdate(srp_M1, 0, srp_M1.Length);
            srp_digest.BlockUpdate(srp_Kcarol, 0, srp_Kcarol.Length);

            byte[] M2 = new byte[srp_digest.GetDigestSize()];

            srp_digest.DoFinal(M2, 0);

            return M2;
        }

        /// <summary>
        /// M1 = SHA-256(H(N) xor H(g) | H(user name) | salt | A | B | K), with A and B padded to
        /// 128 bytes. Each DoFinal leaves the shared digest reset, so every hash here starts fresh.
        /// </summary>
        private byte[] CalculateM1(string UserName, byte[] salt)
        {
            byte[] NBytes = srp_N.ToByteArrayUnsigned();
            srp_digest.BlockUpdate(NBytes, 0, NBytes.Length);

            byte[] N = new byte[srp_digest.GetDigestSize()];
            srp_digest.DoFinal(N, 0);

            byte[] gBytes = srp_g.ToByteArrayUnsigned();
            srp_digest.BlockUpdate(gBytes, 0, gBytes.Length);

            byte[] g = new byte[srp_digest.GetDigestSize()];
            srp_digest.DoFinal(g, 0);

            // The user name is hashed exactly as given, while the legacy munge lowercases it;
            // changing either side changes M1.
            byte[] I = System.Text.Encoding.UTF8.GetBytes(UserName);
            srp_digest.BlockUpdate(I, 0, I.Length);

            byte[] IDigested = new byte[srp_digest.GetDigestSize()];
            srp_digest.DoFinal(IDigested, 0);

            if (N.Length != g.Length)
            {
                TraceTopics.Session.warning("Lengths of H(N) and H(g) were not equal. H(N)='{}' H(g)='{}'", N.Length, g.Length);
            }

            // Both hashes come from the same digest, so their lengths match and the XOR covers all
            // 32 bytes.
            byte[] Ng = new byte[System.Math.Min(N.Length, g.Length)];

            for (int i = 0; i < Ng.Length; i++)
            {
                Ng[i] = (byte)(N[i] ^ g[i]);
            }

            byte[] A = ZeroExtendBytes(srp_A.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);
            byte[] srp_Bigger_B = ZeroExtendBytes(srp_B.ToByteArrayUnsigned(), PELMEDEX_BIG_SIZE);

            srp_digest.BlockUpdate(Ng, 0, Ng.Length);
            srp_digest.BlockUpdate(IDigested, 0, IDigested.Length);
            srp_digest.BlockUpdate(salt, 0, salt.Length);
            srp_digest.BlockUpdate(A, 0, A.Length);
            srp_digest.BlockUpdate(srp_Bigger_B, 0, srp_Bigger_B.Length);
            srp_digest.BlockUpdate(srp_Kcarol, 0, srp_Kcarol.Length);

            byte[] M1 = new byte[srp_digest.GetDigestSize()];

            srp_digest.DoFinal(M1, 0);
            return M1;
        }

        /// <summary>
        /// Removes leading zero bytes: {0,0,5,7} gives {5,7}, an array not starting with zero is
        /// returned as is, and all zeros give an empty array.
        /// </summary>
        private byte[] ZeroCollapseBytes(byte[] bytes)
        {
            int nArrayPos;

            if (bytes.Length <= 0 || bytes[0] != 0)
            {
                return bytes;
            }

            for (nArrayPos = 0; nArrayPos < bytes.Length; nArrayPos++)
            {
                if (bytes[nArrayPos] != 0)
                {
                    byte[] collapsedBytes = new byte[bytes.Length - nArrayPos];
                    Array.Copy(bytes, nArrayPos, collapsedBytes, 0, collapsedBytes.Length);

                    return collapsedBytes;
                }
            }

            return new byte[0];
        }

        /// <summary>
        /// Left-pads with zeros to justifySize, keeping the big-endian value: {5,7} to width 4
        /// gives {0,0,5,7}. Arrays already at or above the width come back as the same instance,
        /// untrimmed.
        /// </summary>
        private byte[] ZeroExtendBytes(byte[] bytes, int justifySize)
        {
            if (bytes.Length < justifySize)
            {
                byte[] result = new byte[justifySize];

                System.Array.Copy(bytes, 0, result, justifySize - bytes.Length, bytes.Length);
                return result;
            }

            return bytes;
        }

        /// <summary>
        /// Reads a 4-byte big-endian unsigned length at startIdx and returns the bytes that follow
        /// it. For 00 00 00 10 it returns the next 16 bytes, and it throws when fewer than 4 bytes
        /// remain or the length runs past the end.
        /// </summary>
        private byte[] ExtractLengthPrefixedBytesFromHexifiedData(Session session, byte[] hexifiedData, int startIdx)
        {
            if ((hexifiedData.Length - startIdx) < 4)
            {
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };
            }

            uint length;

            // BitConverter reads native order, so on little-endian hosts the four bytes are
            // reversed first to decode the big-endian field.
            if (BitConverter.IsLittleEndian)
            {
                byte[] fieldLengthBytes = new byte[] { 
                    hexifiedData[startIdx + 3], 
                    hexifiedData[startIdx + 2], 
                    hexifiedData[startIdx + 1], 
                    hexifiedData[startIdx]};
                length = BitConverter.ToUInt32(fieldLengthBytes, 0);
            }
            else
            {
                length = BitConverter.ToUInt32(hexifiedData, startIdx);
            }

            // Because length is uint, an oversized field with its top bit set is still caught here
            // before the array is allocated.
            if (length > (hexifiedData.Length - startIdx - 4))
            {
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED"))
                {
                    ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                };
            }

            byte[] extractedBytes = new byte[length];
            Array.Copy(hexifiedData, startIdx + 4, extractedBytes, 0, length);

            return extractedBytes;
        }

        /// <summary>
        /// Decodes hex two characters per byte, so "0a3C" gives {10, 60}. Characters outside 0-9,
        /// A-F and a-f count as 0, an odd trailing character is ignored after a warning, and null
        /// or empty input gives an empty array.
        /// </summary>
        internal static byte[] Unhexify(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return new byte[0];
            }

            if (hexString.Length % 2 != 0)
            {
                TraceTopics.Session.warning("The length of hexString was not a multiple of 2. Length='{}'", hexString.Length);
            }

            int numBytes = hexString.Length / 2;

            byte[] bytes = new byte[numBytes];

            for (int x = 0; x < numBytes << 1; x += 2)
            {
                // calculate first hex value
                int h0 = 0;
                int h1 = 0;

                int val = hexString[x];

                if (val >= 0x41 && val <= 0x46)
                { // 'A'-'F'
                    h0 = (val - 0x41) + 10;
                }
                if (val >= 0x61 && val <= 0x66)
                { // 'a'-'f'
                    h0 = (val - 0x61) + 10;
                }
                if (val >= 0x30 && val <= 0x39)
                { // '0'-'9'
                    h0 = val - 0x30;
                }


                // calculate second hex value
                val = hexString[x + 1];

                if (val >= 0x41 && val <= 0x46)
                { // 'A'-'F'
                    h1 = (val - 0x41) + 10;
                }
                if (val >= 0x61 && val <= 0x66)
                { // 'a'-'f'
                    h1 = (val - 0x61) + 10;
                }
                if (val >= 0x30 && val <= 0x39)
                { // '0'-'9'
                    h1 = val - 0x30;
                }

                bytes[x / 2] = (byte)((h0 * 16) + h1);
            }

            return bytes;
        }

        /// <summary>
        /// Encodes each byte as two uppercase hex digits, high nibble first, so 0x3C becomes "3C";
        /// null or empty input gives an empty string.
        /// </summary>
        internal static string Hexify(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }

            System.Text.StringBuilder result = new System.Text.StringBuilder();

            for (int n = 0; n < data.Length; ++n)
            {
                byte w = (byte)(data[n] >> 4);
                byte b = (byte)(data[n] & 0x0F);

                result.Append((char)((w < 10) ? w + 0x30 : (w - 10 + 0x41)));
                result.Append((char)((b < 10) ? b + 0x30 : (b - 10 + 0x41)));
            }

            return result.ToString();
        }

        /// <summary>
        /// Logs a warning for an index above 63 but still indexes the string, which throws for any
        /// value past its length.
        /// </summary>
        private byte MungeMap(uint n)
        {
            if (s_mungeMap.Length < 64)
            {
                TraceTopics.Session.warning("The munge map's length was less than 64. Length='{}'", s_mungeMap.Length);
            }

            if (n > 63)
            {
                TraceTopics.Session.warning("Index was outside the bounds of the munge map array. Index='{}'", n);
            }

            return (byte)s_mungeMap[(int)n];
        }

        /// <summary>
        /// Encodes 18 bytes as 24 characters, six bits at a time: the group FF 00 00 gives indexes
        /// 63, 48, 0 and 0. Only 22 characters are kept, and those 22 cover all 128 bits of the MD5
        /// hash; the two dropped characters come only from the two padding bytes.
        /// </summary>
        private string MungeHashToString(byte[] p_pHash)
        {
            if (p_pHash.Length != 18)
            {
                TraceTopics.Session.warning("The length of the hash array did not match what was expected. Expected='{}' Actual='{}'", 18, p_pHash.Length);
            }

            byte[] acHash = new byte[24];

            int i = 0;
            int n = 0;
            while (i < 18)
            {
                acHash[n++] = MungeMap((uint)(p_pHash[i] >> 2));
                acHash[n++] = MungeMap((uint)(((p_pHash[i] & 0x3) << 4) | (p_pHash[i + 1] >> 4)));
                acHash[n++] = MungeMap((uint)(((p_pHash[i + 1] & 0xf) << 2) | (p_pHash[i + 2] >> 6)));
                acHash[n++] = MungeMap((uint)(p_pHash[i + 2] & 0x3f));
                i += 3;
            }

            return System.Text.Encoding.ASCII.GetString(acHash, 0, 22);
        }

        /// <summary>
        /// Appends zeros on the right, unlike ZeroExtendBytes, so a 16-byte MD5 hash grows to 18
        /// bytes, six whole 3-byte groups for MungeHashToString.
        /// </summary>
        private byte[] MungeZeroExtend(byte[] input, int expectedInputSize, int extendedSize)
        {
            if (expectedInputSize != input.Length)
            {
                TraceTopics.Session.warning("The input array did not match the expected size. Expected='{}' Actual='{}'", expectedInputSize, input.Length);
            }

            if (input.Length > extendedSize)
            {
                TraceTopics.Session.warning("The input array's length was greater than the extended size. Length='{}' ExtendedSize='{}'", input.Length, extendedSize);
            }

            if (input.Length >= extendedSize)
            {
                return input;
            }

            byte[] output = new byte[extendedSize];

            System.Array.Copy(input, output, input.Length);

            return output;
        }
        private SecureString MungeKeyMap(SecureString strSource)
        {
            return MungeKeyMap(strSource, false);
        }

        /// <summary>
        /// Turns a password into digits grouped as on a telephone keypad: digits stay, letters map
        /// A-C to 2 through W-Z to 9 in either case, and other characters are dropped, or become
        /// '*' when bMapPunctuation is set. For example, "Ab1!" becomes "221".
        /// </summary>
        private SecureString MungeKeyMap(SecureString strSource, bool bMapPunctuation)
        {
            System.Text.StringBuilder bUnmappedPassword = new System.Text.StringBuilder();
            char pcPassword;
            string strUnsecureSource = strSource.ConvertToUnsecureString();

            for (int i = 0; i < strUnsecureSource.Length; ++i)
            {
                pcPassword = strUnsecureSource[i];

                if (pcPassword >= '0' && pcPassword <= '9')
                {
                    bUnmappedPassword.Append(pcPassword);
                    continue;
                }

                if (((pcPassword >= 'A') && (pcPassword <= 'Z')) || ((pcPassword >= 'a') && (pcPassword <= 'z')))
                {
                    if (((pcPassword >= 'A') && (pcPassword <= 'C')) ||
                        ((pcPassword >= 'a') && (pcPassword <= 'c')))
                        bUnmappedPassword.Append('2');
                    if (((pcPassword >= 'D') && (pcPassword <= 'F')) ||
                        ((pcPassword >= 'd') && (pcPassword <= 'f')))
                        bUnmappedPassword.Append('3');
                    if (((pcPassword >= 'G') && (pcPassword <= 'I')) ||
                        ((pcPassword >= 'g') && (pcPassword <= 'i')))
                        bUnmappedPassword.Append('4');
                    if (((pcPassword >= 'J') && (pcPassword <= 'L')) ||
                        ((pcPassword >= 'j') && (pcPassword <= 'l')))
                        bUnmappedPassword.Append('5');
                    if (((pcPassword >= 'M') && (pcPassword <= 'O')) ||
                        ((pcPassword >= 'm') && (pcPassword <= 'o')))
                        bUnmappedPassword.Append('6');
                    if (((pcPassword >= 'P') && (pcPassword <= 'S')) ||
                        ((pcPassword >= 'p') && (pcPassword <= 's')))
                        bUnmappedPassword.Append('7');
                    if (((pcPassword >= 'T') && (pcPassword <= 'V')) ||
                        ((pcPassword >= 't') && (pcPassword <= 'v')))
                        bUnmappedPassword.Append('8');
                    if (((pcPassword >= 'W') && (pcPassword <= 'Z')) ||
                        ((pcPassword >= 'w') && (pcPassword <= 'z')))
                        bUnmappedPassword.Append('9');

                    continue;
                }

                if (bMapPunctuation)
                {
                    bUnmappedPassword.Append('*');
                }
            }

            return bUnmappedPassword.ToString().ConvertToSecureString();
        }

        /// <summary>
        /// Computes one half of the munged password.
        /// </summary>
        private string MungeMakePasswordHalf(string name, SecureString input, bool isDtmf)
        {
            string unsecureInput = input.ConvertToUnsecureString();

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            int cbNameBytes = System.Text.Encoding.Unicode.GetByteCount(name);
            int cbInputBytes = System.Text.Encoding.Unicode.GetByteCount(unsecureInput);
            int cchMunge = isDtmf ? 1 : 0;
            // The two extra 2-byte slots stay zero from allocation; they separate the name from
            // the input and end the buffer.
            byte[] bytes = new byte[cbNameBytes + (2 + (cbInputBytes + 2) + cchMunge)];

            if (isDtmf)
            {
                bytes[0] = (byte)'D';
            }

            System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(name), 0, bytes, cchMunge, cbNameBytes);
            System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(unsecureInput), 0, bytes, (cbNameBytes + 2) + cchMunge, cbInputBytes);

            byte[] hash = MungeZeroExtend(md5.ComputeHash(bytes), 16, 18);

            return MungeHashToString(hash);
        }

        /// <summary>
        /// MungeMakePassword munges a password so it can be compared against a "munged" 4.0 password.
        /// </summary>
        private string MungeMakePassword(string name, SecureString input)
        {
            if (input == null)
            {
                return null;
            }

            if (input.Length == 0)
            {
                return string.Empty;
            }

            // The name is lowercased before hashing, so user-name case does not change the munged
            // password; the result is two 22-character halves, 44 characters in all.
            string lowerName = name.ToLower();
            // The second half hashes the keypad-mapped password with the 'D' prefix, so both
            // halves depend on the same name but on different forms of the input.
            return MungeMakePasswordHalf(lowerName, input, false) + MungeMakePasswordHalf(lowerName, MungeKeyMap(input), true);
        }
    }
}
