/*
 * Runs the PELMEDEX.Data helpers against an in-memory SQLite database and against plain objects.
 * DbConnectionScope must hand out one shared open connection per factory and connection string,
 * and close it when disposed. StoredProcedureProvider reads SQL bodies from the XML stream set in
 * its static ResourceStream, so that stream has to be set before any body is looked up.
 * ObjectAdapter and SqlInjectionDetector are checked without a database.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using PELMEDEX.Data;
using PELMEDEX.Data.SqlClient;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class DataTests
    {
        /// <summary>
        /// The stored query holds two statements, so one reader yields two result sets. &amp;gt; is
        /// the XML escape for &gt; inside the body.
        /// </summary>
        private const string Procedures = "<root><procedures><procedure name='OlderThan'><comment>people above an age</comment>"
            + "<body>SELECT name FROM people WHERE age &gt; @age ORDER BY name; SELECT count(*) AS total FROM people</body></procedure></procedures></root>";

        [Fact]
        public void ScopeSharesOneSqliteConnectionAndStoredQueriesFillADataSet()
        {
            // Mono.Data.Sqlite is listed in Mono's machine.config; it needs libsqlite3.
            DbProviderFactory factory = DbProviderFactories.GetFactory("Mono.Data.Sqlite");
            StoredProcedureProvider.ResourceStream = new MemoryStream(Encoding.UTF8.GetBytes(Procedures));
            DbConnection connection;
            DataSet result;
            using (var scope = new DbConnectionScope())
            {
                connection = scope.GetOpenConnection(factory, "Data Source=:memory:");
                // The same factory and connection string give back the same open connection
                // through Current. This matters because every SQLite :memory: connection has its
                // own database, so the table created below exists only on this connection.
                Assert.Same(connection, DbConnectionScope.Current.GetOpenConnection(factory, "Data Source=:memory:"));
                Execute(connection, "CREATE TABLE people (name TEXT, age INTEGER); INSERT INTO people VALUES ('Ann', 40), ('Bob', 20), ('Cy', 33)");

                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = StoredProcedureProvider.GetProcedureBodyFromEmbeddedResource("OlderThan");
                    DbParameter age = command.CreateParameter();
                    age.ParameterName = "@age";
                    age.Value = 30;
                    command.Parameters.Add(age);
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // One DataTable per result set: Tables[0] holds the names of people over
                        // 30, and Tables[1] holds the single count row.
                        result = DataUtilities.ConvertDataReaderToDataSet(reader);
                    }
                }

                using (DbCommand command = connection.CreateCommand())
                {
                    // Both result columns are named name. Ordering by both puts the 40-year-old
                    // paired with the 20-year-old first, which shows the conversion keeps both
                    // same-named columns readable by index.
                    command.CommandText = "SELECT a.name, b.name FROM people a JOIN people b ON b.age < a.age ORDER BY a.name, b.name";
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        DataTable joined = DataUtilities.ConvertDataReaderToDataSet(reader).Tables[0];
                        Assert.Equal("Ann Bob", joined.Rows[0][0] + " " + joined.Rows[0][1]);
                    }
                }
            }

            // Disposing the scope clears Current and closes the connection it handed out.
            Assert.Null(DbConnectionScope.Current);
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Equal(new[] { "Ann", "Cy" }, result.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["name"]).ToArray());
            // Convert.ToInt32 accepts whichever integer type the provider returns for count(*).
            Assert.Equal(3, Convert.ToInt32(result.Tables[1].Rows[0]["total"]));
            // The procedure's comment element is kept with it and can be reached by name through
            // StoredProcedureProvider.Current.
            Assert.Equal("people above an age", StoredProcedureProvider.Current["OlderThan"].Comment);
        }

        [Fact]
        public void DisposingASuppressScopeGivesTheOuterScopeBack()
        {
            using (var outer = new DbConnectionScope())
            {
                // Suppress hides the outer scope while it lives. Disposing it must restore the
                // outer scope, not leave Current empty.
                using (new DbConnectionScope(DbConnectionScopeOption.Suppress))
                {
                    Assert.Null(DbConnectionScope.Current);
                }

                Assert.Same(outer, DbConnectionScope.Current);
            }

            Assert.Null(DbConnectionScope.Current);
        }

        private static void Execute(DbConnection connection, string sql)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        public class Unloaded
        {
            /// <summary>
            /// The getter throws on every call, to check how ObjectAdapter reports a property it
            /// cannot read.
            /// </summary>
            public string Name { get { throw new InvalidOperationException("not loaded"); } }
        }

        [Fact]
        public void ObjectAdapterFillsATableFromObjects()
        {
            var ds = new DataSet();
            new ObjectAdapter().Fill(ds, "people", new[] { new Person { Name = "Ann", Age = 40 }, new Person { Name = "Bob", Age = 20 } });

            DataTable table = ds.Tables["people"];
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Bob", table.Rows[1]["Name"]);
            // Columns are filled as strings: age 40 reads back as the text "40".
            Assert.Equal("40", table.Rows[0]["Age"]);

            // Filling the same table name again appends a third row, and the unset Name is stored
            // as DBNull.
            new ObjectAdapter().Fill(ds, "people", new[] { new Person { Age = 30 } });
            Assert.Equal(DBNull.Value, table.Rows[2]["Name"]);
            Assert.Equal("30", table.Rows[2]["Age"]);
            // The throwing getter surfaces as a DataException.
            Assert.Throws<DataException>(() => new ObjectAdapter().Fill(new DataTable(), new Unloaded()));
        }

        [Fact]
        public void InjectionDetectorFlagsStatementsButNotPlainFilters()
        {
            // The optional second argument is a sort expression, and it is checked too. A plain
            // comparison filter with a DESC sort passes, while a semicolon-separated statement or
            // a -- comment in the sort text is flagged.
            Assert.False(SqlInjectionDetector.DetectSqlInjection("name = 'Ann' AND age > 3", "name DESC"));
            Assert.True(SqlInjectionDetector.DetectSqlInjection("name = 'x'; drop table people"));
            Assert.True(SqlInjectionDetector.DetectSqlInjection("age > 3", "name -- comment"));
        }
    }
}
