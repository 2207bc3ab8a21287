/*
 * Enables automatic migrations for DatabaseContext, whose static constructor applies this
 * configuration so each database is brought to the model on first use.
 */
namespace DAL.Database.EasierMVC.Migrations {
     using DAL.Database.EasierMVC.DB.EF.Schema;
     using System.Data.Entity;
     using System.Data.Entity.Migrations;

     internal sealed class Configuration: DbMigrationsConfiguration<DatabaseContext> {
          public Configuration() {
               AutomaticMigrationsEnabled = true;
          }

          protected override void Seed(DatabaseContext context) {
               // Failures surface as DalException through the context's SaveChanges override.
               context.SaveChanges();
          }
     }
}
