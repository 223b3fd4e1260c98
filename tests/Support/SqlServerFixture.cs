using System;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;

namespace LorlaVel.Tests.Support
{
    /// <summary>
    /// The SQL Server stand-in on a free port of 127.0.0.1, over a new SQLite file.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly TdsServer _server;
        /// <summary>
        /// A new GUID in the file name gives each fixture its own database, so fixtures never share
        /// rows.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N") + ".db");

        public SqlServerFixture()
        {
            _server = new TdsServer(_file);
            _server.Start(0);
        }

        /// <summary>
        /// The port is read back from the running server, so this is only valid after the
        /// constructor has started it.
        /// </summary>
        public string ConnectionString => "Data Source=127.0.0.1," + _server.Port + ";Initial Catalog=store;User ID=sa;Password=pw";

        /// <summary>
        /// Each call opens and closes its own connection and returns the first column of the first
        /// row. ExecuteScalar returns null when there are no rows.
        /// </summary>
        public object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                foreach (var p in parameters) command.Parameters.AddWithValue(p.Name, p.Value);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // Pooled connections are closed first so none stays open when the server shuts down
            // and its file is deleted.
            SqlConnection.ClearAllPools();
            _server.Dispose();
            File.Delete(_file);
        }
    }
}
