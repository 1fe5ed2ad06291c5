using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SAP.Inventory.Application
{
    /// <summary>The SQLite database of the import.</summary>
    public static class Database
    {
        public static string ConnectionString { get; set; } = "Data Source=inventory.db";

        private static readonly string Schema = new StreamReader(typeof(Database).Assembly.GetManifestResourceStream("Schema.sql")).ReadToEnd();

        /// <summary>Opens a connection, creating the schema where it is missing.</summary>
        public static SqliteConnection Open()
        {
            var connection = new SqliteConnection(ConnectionString);
            connection.Open();
            Command(connection, Schema).ExecuteNonQuery();
            return connection;
        }

        /// <summary>A command in the connection's transaction, if any, with the values as parameters @0, @1, ...</summary>
        public static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
