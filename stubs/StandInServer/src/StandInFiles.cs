// Part of the stand-in for the Interaction Center server: its file store. Files go up and down
// through the session (put-file 171, get-file 170 and its blocks 154) or over HTTP on a loopback
// listener whose address the file-transfer-URL request (805) hands out; a problem report (823)
// names an uploaded file and is kept as the e-mail the server would send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.StandIn
{
    using Error = PELMEDEX.IceLib.Internal.Messages.Error;

    public partial class StandInServer
    {
        private const int PutFileFirstFlag = 0x1;
        private const int PutFileLastFlag = 0x2;

        private readonly Dictionary<string, byte[]> _Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _ProblemReports = new List<string>();
        private HttpListener _Http;
        private string _HttpPrefix;

        /// <summary>The content of a stored file, or null.</summary>
        public byte[] GetFile(string name)
        {
            lock (_Files)
            {
                byte[] content;
                return _Files.TryGetValue(name, out content) ? content : null;
            }
        }

        /// <summary>Stores a file, as if it had been put on the server.</summary>
        public void PutFile(string name, byte[] content)
        {
            lock (_Files)
            {
                _Files[name] = content;
            }
        }

        /// <summary>The problem reports received: summary, description and file, one a line each.</summary>
        public string[] ProblemReports
        {
            get { lock (_ProblemReports) return _ProblemReports.ToArray(); }
        }

        private void StartHttp()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _HttpPrefix = string.Format("http://127.0.0.1:{0}/files/", port);
            _Http = new HttpListener();
            _Http.Prefixes.Add(_HttpPrefix);
            _Http.Start();
            new Thread(HttpLoop) { IsBackground = true, Name = "StandIn HTTP" }.Start();
        }

        private void StopHttp()
        {
            if (_Http != null)
            {
                _Http.Close();
            }
        }

        /// <summary>GET sends a stored file (404 when there is none); PUT stores the body.</summary>
        private void HttpLoop()
        {
            while (!_Stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = _Http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring("/files/".Length));
                    if (context.Request.HttpMethod == "PUT")
                    {
                        using (var body = new MemoryStream())
                        {
                            context.Request.InputStream.CopyTo(body);
                            PutFile(name, body.ToArray());
                        }
                        context.Response.StatusCode = (int)HttpStatusCode.Created;
                    }
                    else
                    {
                        byte[] content = GetFile(name);
                        if (content == null)
                        {
                            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                        }
                        else
                        {
                            context.Response.ContentLength64 = content.Length;
                            context.Response.OutputStream.Write(content, 0, content.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Stand-in HTTP request failed: {0}", ex.Message);
                    context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private bool AnswerFileJob(Connection connection, Message request, Message reply)
        {
            var reader = request.Payload.Reader;
            var writer = reply.Payload.Writer;
            switch ((int)request.EventID)
            {
                case InternalThinManagerEventIds.eThinManagerReq_PrepareFileTransferURL:
                {
                    var prepare = new PrepareFileTransferURLRequest();
                    prepare.ReadFrom(null, reader);
                    // An upload gets a fresh name under its file type, save application settings, which replace the
                    // file that a download of their name reads; a download names a stored file.
                    string name = prepare.IsDownload || prepare.FileType == HttpFileType.ApplicationSettings ? prepare.BareName : prepare.FileType + "/" + Guid.NewGuid().ToString("N") + "_" + prepare.BareName;
                    if (prepare.IsDownload && GetFile(name) == null)
                    {
                        new PrepareFileTransferURLResponse { Error = Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, "The file is not on this server: " + name) }.SendTo(null, writer);
                        break;
                    }
                    new PrepareFileTransferURLResponse { ServerUrl = _HttpPrefix + Uri.EscapeDataString(name), ServerFileName = name }.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_PutUserFile:
                {
                    string name = reader.ReadString();
                    int flags = reader.ReadInt32();
                    int length = reader.ReadInt32();
                    byte[] chunk = Slice(request, reader.BaseStream.Position, length);
                    if ((flags & PutFileFirstFlag) != 0)
                    {
                        connection.Upload = new MemoryStream();
                    }
                    connection.Upload.Write(chunk, 0, chunk.Length);
                    if ((flags & PutFileLastFlag) != 0)
                    {
                        PutFile(name, connection.Upload.ToArray());
                        connection.Upload = null;
                    }
                    Error.Success.SendTo(null, writer);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_GetUserFile:
                {
                    byte[] content = GetFile(reader.ReadString());
                    if (content == null)
                    {
                        Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, "The file is not on this server.").SendTo(null, writer);
                        break;
                    }
                    connection.Download = new MemoryStream(content);
                    connection.DownloadBlockSize = reader.ReadInt32();
                    Error.Success.SendTo(null, writer);
                    writer.Write(1u).Write(1u).Write((uint)content.Length);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_DownloadComponentBlock:
                {
                    var block = new byte[connection.Download == null ? 0 : connection.DownloadBlockSize];
                    int read = connection.Download == null ? 0 : connection.Download.Read(block, 0, block.Length);
                    Error.Success.SendTo(null, writer);
                    writer.Write((uint)read);
                    writer.PutData(block, read);
                    break;
                }
                case InternalThinManagerEventIds.eThinManagerReq_SendProblemReportEmail:
                {
                    var report = new SendProblemReportEmailRequest();
                    report.ReadFrom(null, reader);
                    if (GetFile(report.FilePath) == null)
                    {
                        new SendProblemReportEmailResponse { Error = Failure(InternalHRESULTs.E_I3ERR_FILE_NOT_FOUND, "The report's file was not uploaded.") }.SendTo(null, writer);
                        break;
                    }
                    lock (_ProblemReports)
                    {
                        _ProblemReports.Add(report.Summary + "\n" + report.Description + "\n" + report.FilePath);
                    }
                    new SendProblemReportEmailResponse().SendTo(null, writer);
                    break;
                }
                default:
                    return AnswerPart(connection, request, reply);
            }
            Send(connection, reply);
            return true;
        }

        private partial class Connection
        {
            public MemoryStream Upload;
            public MemoryStream Download;
            public int DownloadBlockSize;
        }
    }
}
