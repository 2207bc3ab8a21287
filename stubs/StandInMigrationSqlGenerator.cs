// Stand-in for SQL Server: the SQL for what EF6 migrations ask when they bring a SQLite file to the model.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;

namespace SqlServerStandIn
{
    public class StandInMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            var services = new StandInProviderServices();
            var manifest = services.GetProviderManifest(providerManifestToken);
            foreach (var operation in migrationOperations)
            {
                if (operation is CreateTableOperation table)
                {
                    yield return new MigrationStatement { Sql = CreateTable(table) };
                }
                else if (operation is HistoryOperation history)
                {
                    foreach (var tree in history.CommandTrees)
                    {
                        yield return new MigrationStatement { Sql = Inline(services.CreateCommandDefinition(manifest, tree).CreateCommand()) };
                    }
                }
                else
                {
                    // Any other operation throws here. EF's SQL Server generator also writes SQL
                    // for operations such as added columns, indexes and foreign keys.
                    throw new NotSupportedException(operation.GetType().Name);
                }
            }
        }

        private static string CreateTable(CreateTableOperation table)
        {
            // Column types shrink to TEXT, BLOB or NUMERIC, ignoring lengths, precision and
            // defaults, where SQL Server gets types such as nvarchar.
            var columns = table.Columns.Select(c => "[" + c.Name + "] " + (c.IsIdentity
                ? "INTEGER PRIMARY KEY AUTOINCREMENT"
                : (c.Type == PrimitiveTypeKind.String ? "TEXT" : c.Type == PrimitiveTypeKind.Binary ? "BLOB" : "NUMERIC")
                    + (c.IsNullable == false ? " NOT NULL" : ""))).ToList();
            if (!table.Columns.Any(c => c.IsIdentity))
            {
                columns.Add("PRIMARY KEY ([" + string.Join("], [", table.PrimaryKey.Columns) + "])");
            }
            // SQLite has no schemas, so "dbo.People" is the table People.
            return "CREATE TABLE [" + table.Name.Substring(table.Name.LastIndexOf('.') + 1) + "] (" + string.Join(", ", columns) + ")";
        }

        /// <summary>
        /// A migration statement has no parameters, so their values are written into the SQL.
        /// </summary>
        private static string Inline(DbCommand command)
        {
            var sql = command.CommandText;
            foreach (var parameter in command.Parameters.Cast<DbParameter>().OrderByDescending(p => p.ParameterName.Length))
            {
                var value = parameter.Value;
                sql = sql.Replace(parameter.ParameterName,
                    value is string text ? "'" + text.Replace("'", "''") + "'"
                    : value is byte[] bytes ? "X'" + Convert.ToHexString(bytes) + "'"
                    : value == null || value is DBNull ? "NULL"
                    : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return sql;
        }
    }
}
