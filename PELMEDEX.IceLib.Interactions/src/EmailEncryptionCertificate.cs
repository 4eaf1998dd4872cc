using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	#region EmailEncryptionCertificate

	/// <summary>
	/// Certificate and encryption status information.
	/// </summary>
	public class EmailEncryptionCertificate
	{
		/// <summary>
		/// Encrytion Status of this email.
		/// </summary>
		private readonly EmailEncryptionStatus _Status;

		/// <summary>
		/// X509Certificate for the encryption done on this email.
		/// </summary>
		private readonly X509Certificate2 _Certificate;

		/// <summary>
		/// Algorithm used to encrypt this message.
		/// </summary>
		private readonly string _Algorithm = string.Empty;

		/// <summary>
		/// Default Constructor.
		/// </summary>
		private EmailEncryptionCertificate()
		{ }

		/// <summary>
		/// Internal constructor.
		/// </summary>
		internal EmailEncryptionCertificate(XmlEmailEncryptionInfo src)
		{
			// A null source leaves status None, an empty algorithm and no certificate.
			if (src == null)
			{
				return;
			}

			_Status = IntToEncryptionStatus(src.EncryptionStatus);
			_Algorithm = src.Algorithm;

			// The certificate text is turned into bytes as ASCII, so it must be an ASCII encoding
			// such as PEM or Base64.
			if (src.IssuerSignature != null && src.IssuerSignature.X509 != null && src.IssuerSignature.X509.Length != 0)
			{
				var asci = Encoding.ASCII;
				_Certificate = new X509Certificate2(asci.GetBytes(src.IssuerSignature.X509));
			}
		}

		/// <summary>
		/// This converts the status from email settings to our enumeration EncryptionStatus.
		/// </summary>
		private static EmailEncryptionStatus IntToEncryptionStatus(int src)
		{
			// Wire codes: 1 means Ok, 2 Denied, 3 Failed, and any other value means None.
			switch (src)
			{
				case 1:
					return EmailEncryptionStatus.Ok;
				case 3:
					return EmailEncryptionStatus.Failed;
				case 2:
					return EmailEncryptionStatus.Denied;
				default:
					return EmailEncryptionStatus.None;
			}
		}

		/// <summary>Overridden hash function.</summary>
		/// <returns>The hash for this object.</returns>
		public override int GetHashCode()
		{
			if (_Certificate != null)
			{
				return _Certificate.GetHashCode();
			}
			return base.GetHashCode();
		}

		/// <summary>
		/// Override Object.equals.
		/// </summary>
		/// <param name="obj">Other object to compare</param>
		/// <returns>is the same or not</returns>
		public override bool Equals(object obj)
		{
			try
			{
				var cmpTo = obj as EmailEncryptionCertificate;
				if (cmpTo == null)
				{
					return false;
				}

				// Compare algorithem
				if (cmpTo._Algorithm != _Algorithm)
				{
					return false;
				}

				// Compare state.
				if (cmpTo._Status != _Status)
				{
					return false;
				}

				// Compare certificate
				if (cmpTo._Certificate == null && _Certificate == null)
				{
					return true;
				}

				if (cmpTo._Certificate == null || _Certificate == null)
				{
					return false;
				}

				if (!cmpTo._Certificate.Equals(_Certificate))
				{
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				TraceTopics.Interactions.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Gets the encryption status.
		/// </summary>
		public EmailEncryptionStatus Status
		{
			get { return _Status; }
		}

		/// <summary>
		/// Gets the algorithm used.
		/// </summary>
		public string Algorithm
		{
			get { return _Algorithm; }
		}

		/// <summary>
		/// Gets the certificate.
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

					// Each read returns a new certificate built from the raw bytes, so callers
					// cannot change the stored one.
					return new X509Certificate2(_Certificate.RawData);
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e);
					throw;
				}
			}
		}
	}
	#endregion
}
