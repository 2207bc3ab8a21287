// Stand-in for SQL Server: EF6 provider services whose SQL comes from the System.Data.SQLite EF6
// provider and runs on Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite.EF6;
using System.IO;

namespace SqlServerStandIn
{
    public class StandInProviderServices : DbProviderServices
    {
        private static readonly DbProviderServices Sqlite =
            (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "ISO8601";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return Sqlite.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new StandInCommandDefinition(Sqlite.CreateCommandDefinition(providerManifest, commandTree).CreateCommand());
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return File.Exists(FileOf(connection));
        }

        /// <summary>
        /// An empty file is an empty SQLite database; the tables come from migrations.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            File.WriteAllBytes(FileOf(connection), new byte[0]);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            SqliteConnection.ClearAllPools();
            File.Delete(FileOf(connection));
        }

        private static string FileOf(DbConnection connection)
        {
            return new SqliteConnectionStringBuilder(connection.ConnectionString).DataSource;
        }

        /// <summary>
        /// Each command is a Microsoft.Data.Sqlite command with the generated SQL text and parameters.
        /// </summary>
        private class StandInCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommand _prototype;

            public StandInCommandDefinition(DbCommand prototype)
            {
                _prototype = prototype;
            }

            public override DbCommand CreateCommand()
            {
                // last_rows_affected() is defined only by System.Data.SQLite's native library; changes() is SQLite's own.
                var command = new SqliteCommand(_prototype.CommandText.Replace("last_rows_affected()", "changes()"));
                foreach (DbParameter parameter in _prototype.Parameters)
                {
                    command.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
                }
                return command;
            }
        }
    }
}
