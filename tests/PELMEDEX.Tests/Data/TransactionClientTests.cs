/*
 * Runs stored procedures through TransactionClient on a notes table the fixture's server holds.
 * Call, In and Out build TransactionData with positional parameters. Each result set keeps one row
 * per parameter in table 0, in the order given, and the procedure's rows in table 1. The tests
 * cover synchronous, async, Begin/End and out-of-band execution, refused calls, and license checks
 * on the data source.
 */
using System;
using System.Data;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Data
{
    /// <summary>TransactionClient's stored procedure calls against the stand-in's notes table.</summary>
    public class TransactionClientTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// xUnit shares this fixture across the class, so notes added in one test remain for later
        /// tests.
        /// </summary>
        private readonly StandInFixture _Fixture;

        public TransactionClientTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Uses the procedure name as the transaction name too, and adds the parameters in order,
        /// which sets their position on the call.
        /// </summary>
        private static TransactionData Call(string procedure, params TransactionParameter[] parameters)
        {
            var data = new TransactionData { ProcedureName = procedure, TransactionName = procedure };
            data.Parameters.AddRange(parameters);
            return data;
        }

        /// <summary>
        /// Builds a string input parameter.
        /// </summary>
        private static TransactionParameter In(string value)
        {
            return new TransactionParameter { Type = ParameterType.In, DataType = ParameterDataType.String, Value = value };
        }

        /// <summary>
        /// Builds an integer output parameter with no value; the count or the new id comes back in
        /// the result set.
        /// </summary>
        private static TransactionParameter Out()
        {
            return new TransactionParameter { Type = ParameterType.Out, DataType = ParameterDataType.Integer };
        }

        /// <summary>
        /// Table 0 holds one row per parameter in order, so for (In owner, Out count) row 1 is the
        /// output and its "Value" column is the count.
        /// </summary>
        private static int CountNotes(TransactionClient client, string owner)
        {
            var data = Call("CountNotes", In(owner), Out());
            Assert.True(client.Execute(ref data));
            return int.Parse(data.ResultSet.Tables[0].Rows[1]["Value"].ToString());
        }

        [Fact]
        public void ExecuteWritesReadsAndCountsATable()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var client = new TransactionClient(session);
                // The count is read first because the shared fixture may already hold notes added
                // by other tests.
                int before = CountNotes(client, "alice");

                // The quotes and the pipe check that the text reaches storage and comes back
                // unchanged.
                var add = Call("AddNote", In("alice"), In("Water the \"big\" plant | twice"), Out());
                Assert.True(client.Execute(ref add));
                Assert.Equal(0, add.ReturnCode);
                // AddNote has parameters (In, In, Out), so row 2 of table 0 holds the new note's
                // id.
                string id = add.ResultSet.Tables[0].Rows[2]["Value"].ToString();
                Assert.Equal(before + 1, CountNotes(client, "alice"));

                // Row-set metadata is asked for so that table 1 carries the column names checked
                // below.
                client.TransactionSettingsTransactionScope.IncludeRowSetMetadata = true;
                var read = Call("GetNotes", In("alice"));
                Assert.True(client.Execute(ref read));
                DataTable notes = read.ResultSet.Tables[1];
                Assert.Equal(new[] { "NoteId", "Owner", "Text" }, notes.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(before + 1, notes.Rows.Count);
                // The note is found by its id because other notes by the same owner may be listed
                // too.
                Assert.Equal("Water the \"big\" plant | twice", notes.Rows.Cast<DataRow>().Single(r => (string)r["NoteId"] == id)["Text"]);
            }
        }

        [Fact]
        public void ExecuteReportsUnknownProceduresAndRefusedCalls()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var client = new TransactionClient(session);
                var unknown = Call("NoSuchProcedure", In("x"));
                Assert.False(client.Execute(ref unknown));
                // An unknown procedure makes Execute return false, sets ReturnCode to -1 and puts
                // the procedure's name in the warning.
                Assert.Equal(-1, unknown.ReturnCode);
                Assert.Contains("NoSuchProcedure", unknown.WarningMessage);

                // The procedure itself refuses empty text, so its message comes back as the
                // warning.
                var empty = Call("AddNote", In("bob"), In(string.Empty), Out());
                Assert.False(client.Execute(ref empty));
                Assert.Equal(-1, empty.ReturnCode);
                Assert.Equal("A note needs a text.", empty.WarningMessage);
            }
        }

        [Fact]
        public void ExecuteAsyncAndBeginExecuteComplete()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var client = new TransactionClient(session);
                ExecuteCompletedEventArgs completed = null;
                // The callback gets the user state passed here; the test polls because it runs on
                // another thread.
                client.ExecuteAsync(Call("GetNotes", In("bob")), (sender, e) => completed = e, "state");
                Assert.True(StandInFixture.WaitFor(() => completed != null));
                Assert.True(completed.Success);
                Assert.Equal("state", completed.UserState);
                // Row 1, column 2 is the text of the second note in the table of rows.
                Assert.Equal("Order toner", completed.TransactionData.ResultSet.Tables[1].Rows[1][2]);

                // EndExecute waits for the call from BeginExecute and returns its data through the
                // out parameter.
                IAsyncResult pending = client.BeginExecute(Call("CountNotes", In(string.Empty), Out()), null, null);
                TransactionData counted;
                Assert.True(client.EndExecute(pending, out counted));
                Assert.True(int.Parse(counted.ResultSet.Tables[0].Rows[1]["Value"].ToString()) >= 3);
            }
        }

        [Fact]
        public void OutOfBandCallsCompleteThroughTheCompletionEvent()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var client = new TransactionClient(session);
                var read = Call("GetNotes", In("bob"));
                // Even when forced out of band, Execute returns with results and sets a
                // transaction token.
                read.ForceOutOfBand = true;
                Assert.True(client.Execute(ref read));
                Assert.False(string.IsNullOrEmpty(read.TransactionToken));
                Assert.Equal("Order toner", read.ResultSet.Tables[1].Rows[1][2]);
                var empty = Call("AddNote", In("carol"), In(string.Empty), Out());
                empty.ForceOutOfBand = true;
                Assert.False(client.Execute(ref empty));
                Assert.Equal("A note needs a text.", empty.WarningMessage);

                // Parameter metadata adds a "Name" column to table 0, so row 2 can be checked as
                // "@p3".
                client.TransactionSettingsTransactionScope.IncludeParameterMetadata = true;
                ExecuteCompletedEventArgs completed = null;
                var add = Call("AddNote", In("carol"), In("Book the room"), Out());
                add.ForceOutOfBand = true;
                // CompletedAction gets the completion of this call, and it carries the token that
                // Execute set.
                add.CompletedAction = e => completed = e;
                Assert.True(client.Execute(ref add));
                Assert.True(StandInFixture.WaitFor(() => completed != null));
                Assert.True(completed.Success);
                Assert.Equal(add.TransactionToken, completed.TransactionData.TransactionToken);
                Assert.Equal("@p3", completed.TransactionData.ResultSet.Tables[0].Rows[2]["Name"]);
                // Only the note with text was stored for this owner; the empty one was refused.
                Assert.Equal(1, CountNotes(client, "carol"));
            }
        }

        [Fact]
        public void DefaultDataSourceComesFromTheServerAndAnUnlicensedOneIsRefused()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var client = new TransactionClient(session);
                // The default connection information comes from the server, not from the client's
                // settings.
                Assert.Equal("ICDS:Stand-In Tracker", client.GetDefaultConnectionInformation());

                // A global-scope setting overrides that default, and the server refuses the
                // source, naming the missing license in the exception.
                client.TransactionSettingsGlobalScope.ConnectionInformation = "ICDS:Old Tracker";
                var read = Call("GetNotes", In(string.Empty));
                var refused = Assert.Throws<IceLibLicenseException>(() => client.Execute(ref read));
                Assert.Contains("I3_LICENSE_TRACKER", refused.FailedLicenses);
            }
        }
    }
}
