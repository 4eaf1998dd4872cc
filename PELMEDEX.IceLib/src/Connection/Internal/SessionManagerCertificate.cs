using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// The certificates that the session manager trusts for file transfers. When the session comes
    /// up the list is asked for (and watched); each new-list event replaces it, and it is emptied
    /// when the session goes down. <see cref="FileTransfer"/> accepts a server certificate that
    /// fails the usual checks only when this list holds it.
    /// </summary>
    internal class SessionManagerCertificate
    {
        private readonly Session _Session;
        private readonly object _Lock = new object();
        private X509Certificate2[] _CertificateList = new X509Certificate2[0];

        internal SessionManagerCertificate(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            _Session = session;
            _Session.RegisterInternalConnectionStateChangedHandler(SessionConnectionStateChanged);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_NewFileTransferCertList, HandleNewFileTransferCertList);
        }

        /// <summary>
        /// Gets a copy of the current list.
        /// </summary>
        internal IEnumerable<X509Certificate2> CertificateList
        {
            get
            {
                lock (_Lock)
                {
                    return (X509Certificate2[])_CertificateList.Clone();
                }
            }
        }

        private void SessionConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e.State == ConnectionState.Up)
            {
                // The request waits for its reply, so it is not sent on the thread that reports
                // the state change.
                ThreadPool.QueueUserWorkItem(state => WatchCertificates());
            }
            else if (e.State == ConnectionState.Down)
            {
                SetCertificates(null);
            }
        }

        private void WatchCertificates()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    var request = new WatchFileTransferCertificatesRequest { StartWatch = true };
                    var response = _Session.SendMessageAndThrowIfError<WatchFileTransferCertificatesRequest, WatchFileTransferCertificatesResponse>(request);
                    SetCertificates(response.Certificates);
                }
                catch (Exception e)
                {
                    // Without the list, only certificates that pass the usual checks are accepted.
                    TraceTopics.Session.exception(e, "Could not watch the file transfer certificates.");
                }
            }
        }

        private void HandleNewFileTransferCertList(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    var certListEvent = new NewFileTransferCertListEvent();
                    certListEvent.ReadFrom(_Session, e.Message.Payload.Reader);
                    SetCertificates(certListEvent.Certificates);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "Could not read the new file transfer certificate list.");
                }
            }
        }

        /// <summary>
        /// Replaces the list with the given certificates, each base64 DER or PEM text; one that
        /// cannot be read is traced and left out.
        /// </summary>
        private void SetCertificates(IEnumerable<string> certificates)
        {
            var list = new List<X509Certificate2>();
            if (certificates != null)
            {
                foreach (string certificate in certificates)
                {
                    try
                    {
                        string base64 = certificate
                            .Replace("-----BEGIN CERTIFICATE-----", string.Empty)
                            .Replace("-----END CERTIFICATE-----", string.Empty);
                        list.Add(new X509Certificate2(Convert.FromBase64String(base64.Trim())));
                    }
                    catch (Exception e) when (e is FormatException || e is CryptographicException)
                    {
                        TraceTopics.Session.warning("Skipping a file transfer certificate that cannot be read: {}", e.Message);
                    }
                }
            }
            lock (_Lock)
            {
                _CertificateList = list.ToArray();
            }
            TraceTopics.Session.note("File transfer certificates: {}", list.Count);
        }
    }
}
