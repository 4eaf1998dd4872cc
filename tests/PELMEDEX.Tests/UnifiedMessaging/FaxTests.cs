/*
 * Tests UnifiedMessagingManager's fax features against the fixture's server: the list of received
 * faxes and how changes spread, saving attachments, sending faxes with their status updates,
 * reading fax server settings and envelopes, and the ILockBytes interop declaration. Fax events
 * arrive on other threads, so handlers fill locked collections and the tests poll them with
 * StandInFixture.WaitFor. The server can also be driven straight from a test, as ReceiveFax and
 * GetFile are here, which lets a test add a fax or read an uploaded file. xUnit builds a new class
 * instance for each test, so each test gets its own temporary folder, created in the constructor
 * and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.UnifiedMessaging;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.UnifiedMessaging
{
    /// <summary>Received faxes, sending a fax and the fax server through UnifiedMessagingManager against the stand-in.</summary>
    public class FaxTests : IClassFixture<StandInFixture>, IDisposable
    {
        /// <summary>
        /// This is the moniker of a fax that Alice already has on the server. It doubles as the key
        /// under which WatchFaxes stores that fax.
        /// </summary>
        private const string Contract = "um://standin/fax/{6F9619FF-8B86-D011-B42D-00C04FC96401}";

        private readonly StandInFixture _Fixture;
        /// <summary>
        /// The GUID keeps the folder unique for each test instance, so saved and sent files from
        /// different tests never collide.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "pelmedex-fax-" + Guid.NewGuid().ToString("N"));

        public FaxTests(StandInFixture fixture)
        {
            _Fixture = fixture;
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        /// <summary>A manager whose session watches the message light, so that the fax list comes.</summary>
        private static Dictionary<string, FaxMessage> WatchFaxes(UnifiedMessagingManager manager, List<string> removed)
        {
            // Faxes are keyed by moniker, so if the same fax is announced twice the entry is
            // replaced rather than counted twice. Both handlers are attached before
            // GetVoicemailSummary, so no fax that the call causes to be announced is missed.
            var faxes = new Dictionary<string, FaxMessage>();
            manager.FaxAdded += (s, e) => { lock (faxes) faxes[e.Message.Moniker] = e.Message; };
            manager.FaxRemoved += (s, e) => { lock (removed) removed.Add(e.Message.Moniker); };
            manager.GetVoicemailSummary();
            return faxes;
        }

        [Fact]
        public void FaxListArrivesAndChangesReachEachSession()
        {
            // Two sessions for the same user show that a change made through one reaches the
            // other.
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            using (var other = _Fixture.Connect("alice", "alice-secret"))
            {
                var removed = new List<string>();
                var faxes = WatchFaxes(new UnifiedMessagingManager(session), removed);
                var otherRemoved = new List<string>();
                var otherFaxes = WatchFaxes(new UnifiedMessagingManager(other), otherRemoved);
                // Alice starts with two faxes, one of them the contract.
                Assert.True(StandInFixture.WaitFor(() => { lock (faxes) return faxes.Count == 2; }));
                var contract = faxes[Contract];
                Assert.Equal("{6F9619FF-8B86-D011-B42D-00C04FC96401}", contract.Id);
                Assert.Equal("Signed contract", contract.Subject);
                Assert.Equal("contract.tif", contract.Attachments.Single().Name);
                Assert.Equal("{6F9619FF-8B86-D011-B42D-00C04FC964A1}", contract.Attachments[0].Id);

                // A fax is added on the server side while both sessions are watching. Its
                // attachment moniker is the fax's moniker followed by a further GUID.
                _Fixture.Server.ReceiveFax("alice", "um://standin/fax/{6F9619FF-8B86-D011-B42D-00C04FC96403}", "Acme", "Order",
                    "um://standin/fax/{6F9619FF-8B86-D011-B42D-00C04FC96403}/{6F9619FF-8B86-D011-B42D-00C04FC964A3}", Encoding.UTF8.GetBytes("II* order"));
                Assert.True(StandInFixture.WaitFor(() => { lock (faxes) return faxes.Count == 3; }));

                // The same new fax reaches the second session by itself, with no action taken
                // through it.
                Assert.True(StandInFixture.WaitFor(() => { lock (otherFaxes) return otherFaxes.Count == 3; }));
                contract.Delete();
                // The deleting session's FaxRemoved has already fired when Delete returns, which
                // is why this line does not poll.
                Assert.Equal(new[] { Contract }, removed.ToArray());
                Assert.True(StandInFixture.WaitFor(() => { lock (otherRemoved) return otherRemoved.Contains(Contract); }));
                // The second session's copy of the removed fax can no longer be deleted on the
                // server.
                Assert.Throws<IceLibException>(() => otherFaxes[Contract].Delete());
            }
        }

        [Fact]
        public void FaxAttachmentSavesToFileAndStream()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var faxes = WatchFaxes(new UnifiedMessagingManager(session), new List<string>());
                const string prices = "um://standin/fax/{6F9619FF-8B86-D011-B42D-00C04FC96402}";
                Assert.True(StandInFixture.WaitFor(() => { lock (faxes) return faxes.ContainsKey(prices); }));
                var fax = faxes[prices];
                var progress = new List<long>();
                // Progress events may come from other threads, so the byte counts are recorded
                // under a lock.
                fax.DownloadProgressChanged += (s, e) => { lock (progress) progress.Add(e.BytesTransferred); };

                string path = Path.Combine(_Folder, "prices.tif");
                Assert.True(fax.SaveAsFile(fax.Attachments[0], path, true));
                Assert.Equal("II* price pages", File.ReadAllText(path));
                // The attachment holds 15 bytes ("II* price pages"), and saving it raised a single
                // progress event for all 15.
                Assert.Equal(new long[] { 15 }, progress.ToArray());

                var stream = new MemoryStream();
                Assert.True(fax.SaveToStream(fax.Attachments[0], stream, false));
                // The stream is not rewound after the write, and ToArray still returns the whole
                // content whatever the position is.
                Assert.Equal(15, stream.Position); // the caller's stream is left open
                Assert.Equal("II* price pages", Encoding.UTF8.GetString(stream.ToArray()));
                // An empty target path throws ArgumentException before anything is downloaded.
                Assert.Throws<ArgumentException>(() => fax.SaveAsFile(fax.Attachments[0], string.Empty, false));
            }
        }

        [Fact]
        public void SentFaxMovesThroughItsStatesAndKeepsItsEnvelope()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = new UnifiedMessagingManager(session);
                var updates = new List<FaxStatus>();
                manager.FaxMonitorUpdate += (s, e) => { lock (updates) updates.Add(e.FaxStatus); };
                string file = Path.Combine(_Folder, "send.i3f");
                File.WriteAllText(file, "a fax file with its envelope and pages");

                // SendFax uploads the file to a user storage path on the server, which GetFile
                // reads back on the next lines to compare bytes.
                FaxResult result = manager.SendFax(file);
                Assert.StartsWith(@"PersonalStorage\Fax$\U_", result.FaxFile);
                Assert.Equal("a fax file with its envelope and pages", Encoding.UTF8.GetString(_Fixture.Server.GetFile(result.FaxFile)));
                // A single send produces four monitor updates, and the next line checks their
                // order.
                Assert.True(StandInFixture.WaitFor(() => { lock (updates) return updates.Count == 4; }));
                Assert.Equal(new[] { FaxStatusCode.QueuedForSend, FaxStatusCode.Connecting, FaxStatusCode.Transmitting, FaxStatusCode.Successful },
                    updates.Select(u => u.Code).ToArray());
                Assert.Equal(1, updates[3].PagesTransmitted);
                Assert.Equal("Sent", updates[3].Details);

                // The final update's EnvelopeId looks up the envelope of the fax that was just
                // sent.
                FaxEnvelopeProperties properties = manager.GetFaxEnvelopeProperties(updates[3].EnvelopeId);
                Assert.Equal(result.FaxId, properties.FaxId);
                Assert.Equal("bob", properties.SenderId);
                // The range accepts a minute on either side of the local clock, and TimeSent is
                // compared as a local time.
                Assert.InRange((DateTime.Now - properties.TimeSent).TotalMinutes, -1, 1);

                AsyncSendFaxCompletedEventArgs sent = null;
                manager.SendFaxAsync(file, (s, e) => sent = e, null);
                Assert.True(StandInFixture.WaitFor(() => sent != null));
                Assert.Null(sent.Error);
                // The second send gets the fax id right after the first one's.
                Assert.Equal(result.FaxId + 1, sent.FaxResult.FaxId);
                // Eight updates in all means the asynchronous send went through the same four
                // states.
                Assert.True(StandInFixture.WaitFor(() => { lock (updates) return updates.Count == 8; }));

                Assert.Throws<ArgumentException>(() => manager.SendFax(string.Empty));
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetFaxEnvelopeProperties(-1));
                // Envelope 8001 is readable in Alice's session in the next test, so Bob's refusal
                // comes from whose envelope it is.
                Assert.Throws<IceLibException>(() => manager.GetFaxEnvelopeProperties(8001)); // alice's
            }
        }

        [Fact]
        public void FaxServerSettingsAndAnEnvelopeAreRead()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = new UnifiedMessagingManager(session);
                FaxServerSettings settings = manager.GetFaxServerSettings();
                Assert.Equal(new[] { "Standard", "Confidential" }, settings.CoverPages.ToArray());
                Assert.Equal(new[] { "Default", "Sales" }, settings.FaxGroups.ToArray());
                Assert.Equal("Stand-In Fax", settings.PageHeader);
                Assert.Equal(14400, settings.TransmissionSpeed);
                Assert.Equal(3, settings.RetryAttempts);
                Assert.Equal("Standard", settings.DefaultCoverPage);

                AsyncGetFaxServerSettingsCompletedEventArgs read = null;
                manager.GetFaxServerSettingsAsync((s, e) => read = e, null);
                Assert.True(StandInFixture.WaitFor(() => read != null));
                // The asynchronous read returns the same settings object type, and it is checked
                // here on a field the synchronous call did not test.
                Assert.Equal(60, read.FaxServerSettings.AnswerTimeout);

                AsyncGetFaxPropertiesEventArgs envelope = null;
                manager.GetFaxEnvelopePropertiesAsync(8001, (s, e) => envelope = e, null);
                Assert.True(StandInFixture.WaitFor(() => envelope != null));
                Assert.Null(envelope.Error);
                var properties = envelope.FaxEnvelopeProperties;
                Assert.Equal(401, properties.FaxId);
                Assert.Equal("3175550199", properties.ToAddress.Fax);
                Assert.Equal("Acme Purchasing", properties.ToAddress.Name);
                Assert.Equal("Acme", properties.ToAddress.Company);
                Assert.Equal(1, properties.FailedAttempts);
                Assert.Equal("standin-fax-1", properties.FaxDeviceName);
                Assert.Equal(42, properties.Duration);
                // The expected value is converted from UTC to local time, so TimeSent is reported
                // in local time.
                Assert.Equal(new DateTime(2026, 11, 30, 15, 0, 0, DateTimeKind.Utc).ToLocalTime(), properties.TimeSent);
            }
        }

        /// <summary>
        /// These delegates give the signatures of the native vtable slots, and each one takes the
        /// object pointer as its first argument.
        /// </summary>
        private delegate int QueryInterfaceSlot(IntPtr self, ref Guid iid, out IntPtr ppv);
        private delegate int ReferenceSlot(IntPtr self);
        private delegate int ReadAtSlot(IntPtr self, long ulOffset, IntPtr pv, int cb, IntPtr pcbRead);

        /// <summary>A fax file's byte array as a native ILockBytes, read through the interop declaration.</summary>
        [Fact]
        public void FaxStorageBytesAreReadIntoTheCallersBuffer()
        {
            // The sector is 26 ASCII bytes, more than the 16 that the test reads.
            byte[] sector = Encoding.ASCII.GetBytes("compound file header bytes");
            var iidLockBytes = new Guid("0000000a-0000-0000-C000-000000000046");
            QueryInterfaceSlot queryInterface = (IntPtr self, ref Guid iid, out IntPtr ppv) =>
            {
                // Only these two IIDs are answered: they return the same pointer with code 0, and
                // any other IID gets a null pointer and a negative HRESULT.
                bool known = iid == iidLockBytes || iid == new Guid("00000000-0000-0000-C000-000000000046");
                ppv = known ? self : IntPtr.Zero;
                return known ? 0 : unchecked((int)0x80004002);
            };
            // One delegate fills both reference-count slots and always returns 1, so the runtime's
            // AddRef and Release calls do nothing to this object's lifetime.
            ReferenceSlot reference = self => 1;
            ReadAtSlot readAt = (self, ulOffset, pv, cb, pcbRead) =>
            {
                // With offset 0 and cb 16, count is min(16, 26 - 0) = 16, so exactly the first 16
                // bytes are copied.
                int count = Math.Min(cb, sector.Length - (int)ulOffset);
                Marshal.Copy(sector, (int)ulOffset, pv, count);
                // The count goes back only through pcbRead, and only when the caller passes a
                // pointer for it.
                if (pcbRead != IntPtr.Zero)
                    Marshal.WriteInt32(pcbRead, count);
                return 0;
            };
            // The vtable has four pointer-sized slots, in the order QueryInterface, AddRef,
            // Release, then ReadAt at index 3.
            IntPtr vtable = Marshal.AllocHGlobal(4 * IntPtr.Size);
            IntPtr native = Marshal.AllocHGlobal(IntPtr.Size);
            IntPtr buffer = Marshal.AllocHGlobal(16);
            Marshal.WriteIntPtr(vtable, 0, Marshal.GetFunctionPointerForDelegate(queryInterface));
            Marshal.WriteIntPtr(vtable, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(reference));
            Marshal.WriteIntPtr(vtable, 2 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(reference));
            Marshal.WriteIntPtr(vtable, 3 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(readAt));
            // The native object is just one pointer to the vtable, which is the layout the runtime
            // expects behind an IUnknown pointer.
            Marshal.WriteIntPtr(native, vtable);
            // Wrapping the pointer makes the runtime call the QueryInterface and reference slots,
            // which is why they are filled in before this line.
            object lockBytes = Marshal.GetObjectForIUnknown(native);
            try
            {
                // The slot itself returns 0, so the 16 the managed call returns is the count that
                // ReadAt wrote through pcbRead.
                Assert.Equal(16, ((ILockBytes)lockBytes).ReadAt(0, buffer, 16)); // the count read, not an HRESULT
                var read = new byte[16];
                Marshal.Copy(buffer, read, 0, 16);
                Assert.Equal("compound file he", Encoding.ASCII.GetString(read));
            }
            finally
            {
                // The COM wrapper is released before the native memory behind it is freed, so that
                // it never calls into freed slots.
                Marshal.ReleaseComObject(lockBytes);
                // The delegates must stay reachable while native code holds their function
                // pointers; if the GC collected them earlier, those pointers would dangle.
                GC.KeepAlive(queryInterface);
                GC.KeepAlive(reference);
                GC.KeepAlive(readAt);
                // The three unmanaged blocks are freed last, after nothing refers to them any
                // more.
                Marshal.FreeHGlobal(buffer);
                Marshal.FreeHGlobal(native);
                Marshal.FreeHGlobal(vtable);
            }
        }
    }
}
