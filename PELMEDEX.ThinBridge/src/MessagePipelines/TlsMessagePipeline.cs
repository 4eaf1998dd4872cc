/*
 * Carries bridge messages over a TLS-encrypted stream layered on the network layer's stream.
 * Construction first reads three on/off flags from app settings or the registry, then applies the
 * options, which may write an unencrypted upgrade header, then runs the client handshake unless it
 * is skipped or a read is already running. During the handshake the validation callback decides
 * whether a flawed server certificate is accepted and signals a wait handle. After that, Send
 * writes framed messages through the TLS stream, and reads go through it so incoming bytes arrive
 * decrypted.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Security;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using PELMEDEX.Diagnostics;
using PELMEDEX.Security;
using Microsoft.Win32;

namespace PELMEDEX.ThinBridge.MessagePipelines
{
    internal class TlsMessagePipeline : MessagePipeline
    {
        #region App Setting - TLS Related
        private const string _CheckCertificateRevocationAppSettingKey = "checkTLSCertificateRevocation";                    // If set, will check certificate revocation during the handshake
        private const string _EnforceTlsCertificateChecksAppSettingKey = "enforceTLSCertificateChecks";                    // If set, will drop the connection on policy errors of the server certificate
        /// <summary>
        /// Only consulted when enforceTLSCertificateChecks is also on; it then lets a name mismatch
        /// fall through to the IgnoreCertificateErrors decision instead of dropping the connection.
        /// </summary>
        private const string _IgnoreCertificateNameMismatchAppSettingKey = "ignoreTLSCertificateNameMismatch"; 
        #endregion

        /// <summary>
        /// Subkey read under both the current-user and local-machine hives by IsAppSettingSet.
        /// </summary>
        private const string _SettingRegistryLocation = "SOFTWARE\\SeltaVia\\CommonApplication";

        private readonly SslStream _SslStream;

        /// <summary>
        /// Filled by SetOptions and passed to the handshake, so SetOptions must run before
        /// PerformHandshakeIfDesired.
        /// </summary>
        private SslProtocols _SupportedProtocols;

        /// <summary>
        ///     Wait handle which is set when the certificate validation has occurred.
        /// </summary>
        internal WaitHandle CertificateValidationCompletedHandle
        {
            get { return _CertificateValidationCompletedHandle; }
        }
        /// <summary>
        /// Starts unsignalled; the callback sets it on every outcome and nothing here resets it, so
        /// once set it stays set.
        /// </summary>
        private readonly ManualResetEvent _CertificateValidationCompletedHandle = new ManualResetEvent(false);

        /// <summary>
        /// Assigned once at construction, so later changes to config or registry do not affect an
        /// existing instance.
        /// </summary>
        private readonly bool _CheckCertificateRevocation;
        private readonly bool _EnforceCertificateChecks;
        private readonly bool _IgnoreCertificateNameMismatchError;

        public TlsMessagePipeline(NetworkAbstractionLayer networkLayer, IBridgeClientEvents events)
            : this(networkLayer, events, TlsMessagePipelineOptions.None)
        {
        }

        public TlsMessagePipeline(NetworkAbstractionLayer networkLayer, IBridgeClientEvents events, TlsMessagePipelineOptions options)
            : this(Version.MSGVERSION_TLS, networkLayer, events)
        {
            // leaveInnerStreamOpen is true, so disposing the TLS stream leaves the network layer's
            // stream open.
            _SslStream = new SslStream(networkLayer.Stream, true, CertificateVerficationCallback);
            // Order matters: SetOptions may write the plain upgrade header, which must precede the
            // handshake bytes, and it fills the protocol set the handshake uses.
            SetOptions(options);
            PerformHandshakeIfDesired(networkLayer, options);
        }

        /// <summary>
        ///     Creates an instance used for testing.
        /// </summary>
        public TlsMessagePipeline(NetworkAbstractionLayer networkLayer, IBridgeClientEvents events, SslStream sslStream, TlsMessagePipelineOptions options)
            : this(Version.MSGVERSION_TLS, networkLayer, events)
        {
            // The injected stream is used as given; unlike the other constructor, no certificate
            // callback is attached here.
            _SslStream = sslStream;
            SetOptions(options);
            PerformHandshakeIfDesired(networkLayer, options);
        }

        /// <summary>
        /// Runs before either public constructor body, so the three flags are in place before the
        /// handshake can invoke the callback.
        /// </summary>
        private TlsMessagePipeline(int messageVersion, NetworkAbstractionLayer networkLayer, IBridgeClientEvents events)
            : base(messageVersion, networkLayer, events)
        {
            _CheckCertificateRevocation = IsAppSettingSet(_CheckCertificateRevocationAppSettingKey);
            _EnforceCertificateChecks = IsAppSettingSet(_EnforceTlsCertificateChecksAppSettingKey);
            _IgnoreCertificateNameMismatchError = IsAppSettingSet(_IgnoreCertificateNameMismatchAppSettingKey);
        }

        private static bool IsAppSettingSet(string settingName)
        {
            // A setting is on if the config value is "true" in any case, or the registry value
            // equals 1 under the current user, then local machine; checks stop at the first hit.
            // Example: config "TRUE" gives true without touching the registry.
            return "true".Equals(ConfigurationManager.AppSettings[settingName], StringComparison.OrdinalIgnoreCase) ||
                GetAppSettingValueFromRegistry(settingName, 0, Registry.CurrentUser) == 1 ||
                GetAppSettingValueFromRegistry(settingName, 0, Registry.LocalMachine) == 1;
        }

        /// <summary>
        /// Returns defaultValue when the subkey or value is missing, access is denied, or the
        /// stored value is not of type T: the unboxing cast throws and the general catch swallows
        /// it, so a string "1" read as int yields 0.
        /// </summary>
        private static T GetAppSettingValueFromRegistry<T>(string settingName, T defaultValue, RegistryKey baseRegistryKey)
        {
            T returnValue = defaultValue;
            try
            {
                var applicationSettingKey = baseRegistryKey.OpenSubKey(_SettingRegistryLocation);
                if (applicationSettingKey != null)
                {
                    var value = applicationSettingKey.GetValue(settingName, defaultValue);
                    returnValue = (T)value;
                }
            }
            catch (SecurityException)
            {
                TraceTopics.BridgeClient.warning("SecurityException caught when trying to read {}, user must not have rights.",
                    baseRegistryKey);
            }
            catch (Exception exception)
            {
                TraceTopics.BridgeClient.exception(exception);
            }
            return returnValue;
        }
        private void SetOptions(TlsMessagePipelineOptions options)
        {
            if ((options & TlsMessagePipelineOptions.SendUpgradeToTlsBridgeHeaderAsFirstBytes) == TlsMessagePipelineOptions.SendUpgradeToTlsBridgeHeaderAsFirstBytes)
            {
                // Runs before the handshake during construction, so the peer receives this header
                // unencrypted ahead of any TLS traffic.
                SendUpgradeToTlsBridgeClientHeader();
            }

            if ((options & TlsMessagePipelineOptions.IgnoreCertificateErrors) == TlsMessagePipelineOptions.IgnoreCertificateErrors)
            {
                // The callback reads this property; setting it later only affects validations that
                // run afterwards.
                IgnoreCertificateErrors = true;
            }

            // Computed even when the handshake is skipped, so the field is ready for any later
            // authentication.
            _SupportedProtocols = SslProtocolVersion.GetAllowedSslProtocolVersion();
            TraceTopics.BridgeClient.note("Supported protocols: {}", _SupportedProtocols.ToString("F"));
        }

        private void PerformHandshakeIfDesired(NetworkAbstractionLayer networkLayer, TlsMessagePipelineOptions options)
        {
            // On either condition the stream is left unauthenticated by this constructor.
            if ((options & TlsMessagePipelineOptions.SkipHandshake) == TlsMessagePipelineOptions.SkipHandshake || networkLayer.ReadOperationRunning)
            {
                return;
            }

            // Holding StreamLocker keeps other holders of this lock off the stream while handshake
            // bytes are exchanged.
            lock (networkLayer.StreamLocker)
            {
                try
                {
                    // The endpoint address is the target host, so the name check compares the
                    // certificate against it; no client certificates are offered.
                    // CertificateVerficationCallback runs inside this call.
                    _SslStream.AuthenticateAsClient(networkLayer.EndpointInfo.Address, new X509CertificateCollection(), _SupportedProtocols, _CheckCertificateRevocation);
                }
                catch (ArgumentException e)
                {
                    TraceTopics.BridgeClient.exception(e);
                    // The original exception survives only in the trace.
                    throw new NotSupportedException("The requested SSL protocol is unavailable for use.");
                }

                // Example: allowed Tls|Tls12 with Tls negotiated gives the warning; with Tls12
                // negotiated, only a note.
                if ((_SupportedProtocols & (SslProtocols.Tls11 | SslProtocols.Tls12)) != 0 && _SslStream.SslProtocol == SslProtocols.Tls)
                {
                    TraceTopics.BridgeClient.warning("Negotiated protocol is lower than expected! Got {}. Make sure .Net Framework 4.5.2 is installed on this machine.", _SslStream.SslProtocol);
                }
                else
                {
                    TraceTopics.BridgeClient.note("Negotiated protocol: {}", _SslStream.SslProtocol);
                }
            }
        }

        private void SendUpgradeToTlsBridgeClientHeader()
        {
            // Zero payload size: the header alone announces the TLS message version, and it goes
            // to the raw network stream, not the TLS stream.
            BridgeHeader upgradeHeader = new BridgeHeader((byte)MessageVersion, 0);
            WriteToNetworkLayer(NetworkLayer.Stream, upgradeHeader);
        }

        public override void Send(Message message)
        {
            base.Send(message);

            var header = new BridgeHeader((byte)MessageVersion, message.GetSize());
            // Both header and payload pass through the TLS stream, so both are encrypted.
            WriteToNetworkLayer(_SslStream, header, message);

            PerformAfterSendProcessing(message);
        }

        internal override void ReadFromNetworkStreamAsync(byte[] buffer, ReadFromStreamAsyncCallback callback, object state)
        {
            // Reading through the TLS stream hands the callback decrypted bytes.
            NetworkLayer.ReadFromNetworkStreamAsync(_SslStream, buffer, callback, state);
        }

        public override Message GetMessageFromBytes(BridgeHeader header, byte[] bytes, ref Exception disconnectedException)
        {
            Message message = new Message();

            // Tracing and parsing both take header.PayloadSize as the length, not bytes.Length.
            MessageTracer.TraceMessagePayload(MessageTracer.MessageDirection.In, bytes, header.PayloadSize, null, ShouldSuppressSensitiveDataTracingFunc());

            message.FromArray(bytes, header.PayloadSize);
            return message;
        }

        public bool IgnoreCertificateErrors { get; set; }

        /// <summary>
        /// Called by SslStream during the handshake; true accepts the server certificate. Accepting
        /// despite any policy error requires IgnoreCertificateErrors, while the enforcement setting
        /// can only add rejections.
        /// </summary>
        private bool CertificateVerficationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // https://msdn.microsoft.com/en-us/library/office/ee534257.aspx
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                _CertificateValidationCompletedHandle.Set();
                return true;
            }

            var chainErrorsOccurred = (sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors;
            var nameMismatchOccurred = (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch;
            // Covers any bit besides chain and name errors, such as RemoteCertificateNotAvailable.
            var otherErrorsOccurred = (sslPolicyErrors & ~(SslPolicyErrors.RemoteCertificateChainErrors|SslPolicyErrors.RemoteCertificateNameMismatch)) != SslPolicyErrors.None;

            // Trace Chain Information
            var chainStringBuilder = new StringBuilder();
            if (chain != null)
            {
                chainStringBuilder.AppendLine("Chain Information:");
                foreach (var chainElement in chain.ChainElements)
                {
                    chainStringBuilder.AppendLine("Certificate: ");
                    chainStringBuilder.AppendLine(chainElement.Certificate.ToString());
                    chainStringBuilder.Append("Information: ");
                    chainStringBuilder.AppendLine(chainElement.Information);
                    // A null status array is treated as empty.
                    foreach (var status in chainElement.ChainElementStatus ?? new X509ChainStatus[0])
                    {
                        chainStringBuilder.AppendLine("Status:");
                        chainStringBuilder.AppendLine(status.Status.ToString());
                        chainStringBuilder.AppendLine(status.StatusInformation);
                    }
                }
            }

            TraceTopics.BridgeClient.status("Remote TLS certificate:\n\n{}\n\n could not be verified: {}\n with chain:\n{}\n.", certificate, sslPolicyErrors, chainStringBuilder);

            // Set before the accept-or-reject decision, so waiters are released even when the
            // connection is dropped.
            _CertificateValidationCompletedHandle.Set();

            // If desired (through application settings), enforce certificate and chain errors checking
            if (_EnforceCertificateChecks)
            {
                // Under enforcement the rejection order is chain errors, then name mismatch unless
                // overridden, then other errors. Example: NameMismatch only, override set,
                // IgnoreCertificateErrors true gives acceptance; without the override, rejection.
                if (chainErrorsOccurred)
                {
                    TraceTopics.BridgeClient.warning("Certificate enforcement application setting ('{}') is enabled and there is a certificate chain error, thus the connection will be dropped due to policy errors ({})", _EnforceTlsCertificateChecksAppSettingKey, sslPolicyErrors);
                    return false;
                }
            }

            if (_EnforceCertificateChecks)
            {
                if (nameMismatchOccurred && !_IgnoreCertificateNameMismatchError)
                {
                    TraceTopics.BridgeClient.warning("Certificate enforcement application setting ('{}') is enabled and there is certificate name mismatch with no override setting ('{}'), thus the connection will be dropped due to policy errors ({})", _EnforceTlsCertificateChecksAppSettingKey, _IgnoreCertificateNameMismatchAppSettingKey, sslPolicyErrors);
                    return false;
                }
            }
             
            if (_EnforceCertificateChecks)
            {
                if (otherErrorsOccurred)
                {
                    TraceTopics.BridgeClient.warning("Certificate enforcement application setting ('{}') is enabled and a policy error occurred ({}). The connection will be dropped.", _EnforceTlsCertificateChecksAppSettingKey, sslPolicyErrors);

                    return false;
                }
            }

            TraceTopics.BridgeClient.verbose("IgnoreCertificateErrors = {}. Policy errors = {}", IgnoreCertificateErrors, sslPolicyErrors);

            // Returns default behavior when validation was not successful.
            return IgnoreCertificateErrors;
        }
    }
}
