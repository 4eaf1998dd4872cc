/*
 * Turns the signature record carried with an email into a status and an optional X.509
 * certificate. The status comes from a numeric code mapped to EmailSignatureStatus flags, and the
 * certificate from the record's X509 text. Callers only ever get copies of the certificate.
 * Equality and hashing look at status and certificate together.
 */
using System.Security.Cryptography.X509Certificates;
using System.Text;

using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a valid or invalid signature for an email.
    /// </summary>
    public class EmailSignatureCertificate
    {
        /// <summary>
        /// Stays Unknown with no certificate when the object is built from a null record.
        /// </summary>
        private readonly EmailSignatureStatus _Status = EmailSignatureStatus.Unknown;
        private readonly X509Certificate2 _Certificate = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        private EmailSignatureCertificate()
        {
        }

        internal EmailSignatureCertificate(XmlEmailSignature src)
        {
            if (src == null)
            {
                return;
            }

            _Status = IntToSignatureStatus(src.Status);
            // An empty X509 string means the signature carried no certificate, and Certificate
            // then returns null.
            if (src.X509.Length != 0)
            {
                Encoding encoding = Encoding.ASCII;
                // The text is turned into ASCII bytes and handed to the X509Certificate2
                // byte-array constructor to decode.
                _Certificate = new X509Certificate2(encoding.GetBytes(src.X509));
            }
        }

        /// <summary>
        /// 0 means Ok and 255 means Unknown. Other codes are read as bits: 1 adds MessageModified,
        /// 2 adds CertificateNotTrusted and 4 adds EmailHeaderMismatch, so 5 gives MessageModified
        /// plus EmailHeaderMismatch.
        /// </summary>
        private EmailSignatureStatus IntToSignatureStatus(int src)
        {
            if (src == 0)
            {
                return EmailSignatureStatus.Ok;
            }
            if (src == 255)
            {
                return EmailSignatureStatus.Unknown;
            }

            EmailSignatureStatus dest = EmailSignatureStatus.Ok;
            if ((src & 1) != 0)
            {
                dest |= EmailSignatureStatus.MessageModified;
            }
            if ((src & 2) != 0)
            {
                dest |= EmailSignatureStatus.CertificateNotTrusted;
            }
            if ((src & 4) != 0)
            {
                dest |= EmailSignatureStatus.EmailHeaderMismatch;
            }

            // A combination whose integer value is zero is reported as Unknown.
            return (int)dest == 0 ? EmailSignatureStatus.Unknown : dest;
        }

        /// <summary>
        /// Gets the signature status.
        /// </summary>
        public EmailSignatureStatus Status
        {
            get { return _Status; }
        }

        /// <summary>
        /// Gets a copy of the <see cref="X509Certificate"/>, if any, that was
        /// referenced in the signed e-mail.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get
            {
                try
                {
                    if (_Certificate == null)
                    {
                        return null;
                    }
                    // Each call builds a new certificate from the raw bytes, so callers never hold
                    // the stored instance.
                    return new X509Certificate2(_Certificate.RawData);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Generates a hash code for the X509 certificate contained in this email signature.
        /// </summary>
        public override int GetHashCode()
        {
            // With a certificate present the hash comes from it alone; otherwise from the status.
            if(_Certificate != null)
            {
                return _Certificate.GetHashCode();
            }

            // status only
            return _Status.GetHashCode();
        }

        
        /// <summary>
        /// Determines whether the specified <see cref="EmailSignatureCertificate"/> instance is
        /// considered the same as the current instance.
        /// </summary>
        /// <param name="obj">The <see cref="EmailSignatureCertificate"/> to compare with the current instance.</param>
        public override bool Equals(object obj)
        {
            try
            {
                EmailSignatureCertificate objSignatureCertificate = obj as EmailSignatureCertificate;
                if (objSignatureCertificate == null)
                {
                    return false;
                }

                if (objSignatureCertificate._Status != _Status)
                {
                    return false;
                }

                // Two signatures with the same status and no certificate are equal.
                if (objSignatureCertificate._Certificate == null && _Certificate == null)
                {
                    return true;
                }

                if (objSignatureCertificate._Certificate == null || _Certificate == null)
                {
                    return false;
                }

                // Uses X509Certificate.Equals against a fresh copy from the Certificate property,
                // so a match depends on certificate contents, not on reference identity.
                if (!objSignatureCertificate._Certificate.Equals(Certificate))
                {
                    return false;
                }

                return true;
            }

            catch (System.Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }
    }
}
