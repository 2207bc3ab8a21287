// Stand-in for SQL Server: registers an EF6 provider that keeps the database in a SQLite file.
using Microsoft.Data.Sqlite;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace SqlServerStandIn
{
    /// <summary>
    /// Point an application at the stand-in with DbConfiguration.SetConfiguration(new StandInConfiguration())
    /// before the first context, or with the entityFramework section's codeConfigurationType.
    /// </summary>
    public class StandInConfiguration : DbConfiguration
    {
        public const string ProviderName = "Microsoft.Data.Sqlite";

        public StandInConfiguration()
        {
            SetProviderFactory(ProviderName, SqliteFactory.Instance);
            SetProviderServices(ProviderName, new StandInProviderServices());
            SetMigrationSqlGenerator(ProviderName, () => new StandInMigrationSqlGenerator());
            SetDefaultConnectionFactory(new StandInConnectionFactory());
        }
    }

    /// <summary>
    /// A bare name, such as a context's entry name that no config file holds, becomes a SQLite file of
    /// that name; a connection string becomes a connection.
    /// </summary>
    public class StandInConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new SqliteConnection(nameOrConnectionString.Contains("=")
                ? nameOrConnectionString
                : "Data Source=" + nameOrConnectionString);
        }
    }
}
