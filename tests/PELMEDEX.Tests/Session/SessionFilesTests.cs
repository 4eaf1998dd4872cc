/*
 * Tests moving files between a local temporary folder and the StandInFixture's server.
 * FileTransfer uploads and downloads over HTTP, RemoteFileHelper copies a large file through the
 * session, and ProblemReporter uploads a trace and submits a report. CommonCredentials stores
 * credentials that then connect a session. Each test instance gets its own folder, created in the
 * constructor and deleted with its contents in Dispose; LocalFile writes test input there.
 * Server-side results are read back through the fixture's Server object.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using Xunit;

namespace PELMEDEX.Tests.Session
{
    /// <summary>Files (over HTTP and through the session), problem reports and stored credentials against the stand-in.</summary>
    public class SessionFilesTests : IClassFixture<StandInFixture>, IDisposable
    {
        private readonly StandInFixture _Fixture;
        /// <summary>
        /// xUnit creates a new class instance for each test, so the GUID gives every test its own
        /// folder.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "pelmedex-files-" + Guid.NewGuid().ToString("N"));

        public SessionFilesTests(StandInFixture fixture)
        {
            _Fixture = fixture;
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            // Recursive delete removes every file the test wrote, including the downloaded copy.
            Directory.Delete(_Folder, true);
        }

        /// <summary>
        /// Overwrites any file of that name and returns the full path for the API under test.
        /// </summary>
        private string LocalFile(string name, string text)
        {
            string path = Path.Combine(_Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void FileTransferUploadsAndDownloadsOverHttp()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            using (var transfer = new FileTransfer(session))
            {
                // The name on the server is taken from the upload result and used for every later
                // lookup of this file.
                var upload = transfer.UploadFile(new FileTransferSettings { FilePath = LocalFile("notes.txt", "uploaded over http"), FileType = ServerFileType.Email });
                string serverName = upload.ServerFilePath.ServerFileName;
                Assert.Equal("uploaded over http", Encoding.UTF8.GetString(_Fixture.Server.GetFile(serverName)));

                var where = transfer.GetDownloadFilePath(serverName, ServerFileType.Email, true);
                using (var copy = new MemoryStream())
                {
                    // The ServerUrl from GetDownloadFilePath becomes the FilePath of the download,
                    // with the ETag check turned off.
                    transfer.DownloadFileToStream(new FileTransferSettings { FilePath = where.ServerUrl, IgnoreETagCheck = true }, copy);
                    Assert.Equal("uploaded over http", Encoding.UTF8.GetString(copy.ToArray()));
                }
                // A destination that can't take the file (full): the download fails instead of waiting forever.
                var full = Task.Run(() => transfer.DownloadFileToStream(new FileTransferSettings { FilePath = where.ServerUrl, IgnoreETagCheck = true }, new MemoryStream(new byte[4])));
                // Wait returns false if the task has not finished within 30 seconds, which fails
                // the test instead of letting it hang.
                Assert.True(full.Wait(30000));
                // The failed download is reported as a null DownloadStream; if it had thrown,
                // Result would have rethrown the exception.
                Assert.Null(full.Result.DownloadStream);
                // A server file name that does not exist makes GetDownloadFilePath throw.
                Assert.ThrowsAny<IceLibException>(() => transfer.GetDownloadFilePath("missing.txt", ServerFileType.Email, true));
            }
        }

        [Fact]
        public void RemoteFileHelperPutsAndGetsFilesInBlocks()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var helper = new RemoteFileHelper(session);
                // Every character is ASCII, so the UTF-8 byte length equals the 120000-character
                // length and the server file can be compared by length.
                string content = new string('x', 120000);
                Assert.True(helper.UploadFile(LocalFile("big.txt", content), "bob/big.txt"));
                Assert.Equal(content.Length, _Fixture.Server.GetFile("bob/big.txt").Length);

                string copy = Path.Combine(_Folder, "copy.txt");
                // DownloadFile reports success as a bool: true here, and false below for a file
                // the server does not have.
                Assert.True(helper.DownloadFile("bob/big.txt", copy, null));
                Assert.Equal(content, File.ReadAllText(copy));
                Assert.False(helper.DownloadFile("bob/none.txt", Path.Combine(_Folder, "none.txt"), null));
                // An empty local file is refused with InvalidOperationException rather than a
                // false result.
                Assert.Throws<InvalidOperationException>(() => helper.UploadFile(LocalFile("empty.txt", string.Empty), "bob/empty.txt"));
            }
        }

        [Fact]
        public void ProblemReportIsUploadedAndSent()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                // Submit uploads the trace and records a report on the server, which is then read
                // back as the only report.
                new ProblemReporter(session, "Crash", "It crashed at start.", LocalFile("trace.log", "trace lines")).Submit();
                string report = _Fixture.Server.ProblemReports.Single();
                Assert.StartsWith("Crash\nIt crashed at start.\n", report);
                // The report is newline-separated: title, description, then the server name of the
                // uploaded trace at index 2 after Split.
                Assert.Equal("trace lines", Encoding.UTF8.GetString(_Fixture.Server.GetFile(report.Split('\n')[2])));

                string missing = Path.Combine(_Folder, "missing.log");
                // The constructor checks the trace path, so a missing file fails before Submit,
                // and the message names that path.
                var refused = Assert.Throws<IceLibException>(() => new ProblemReporter(session, "Crash", "No trace.", missing));
                Assert.Contains(missing, refused.Message);
            }
        }

        [Fact]
        public void StoredCredentialsConnectASession()
        {
            var host = new HostSettings(new HostEndpoint("127.0.0.1", _Fixture.Server.Port));
            // Named: under the C locale the UI culture (the default language) has no name, which a stored entry may not hold.
            var settings = new SessionSettings { IsoLanguage = "en-US" };
            // Stored under the application name that GetCredentials uses just below.
            CommonCredentials.SetCredentials(new StoredCredentials("PELMEDEX.Tests", settings, host, new ICAuthSettings("bob", "bob-secret"), new StationlessSettings(), true), false);

            var stored = CommonCredentials.GetCredentials("PELMEDEX.Tests");
            // The entry keeps the password, so the loaded settings alone are enough to connect
            // later.
            Assert.True(stored.HasPersistedPassword);
            // Another application's credentials are not the default ones (here the asking application's own).
            CommonCredentials.SetCredentials(new StoredCredentials("PELMEDEX.Tests.Other", settings, host, new ICAuthSettings("alice", "alice-secret"), new StationlessSettings(), true), true);
            Assert.NotEqual("PELMEDEX.Tests.Other", CommonCredentials.GetCredentials("PELMEDEX.Tests.Other", LoadFlags.OtherApplications, LoadPreference.Application).ApplicationName);
            using (var session = new IceLib.Connection.Session())
            {
                // Only values loaded from the store are used, and the user id confirms which
                // credentials connected.
                session.Connect(stored.SessionSettings, stored.HostSettings, stored.AuthSettings, stored.StationSettings);
                Assert.Equal("bob", session.UserId);
            }
            // A default-constructed StoredCredentials is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => CommonCredentials.SetCredentials(new StoredCredentials(), false));
        }
    }
}
