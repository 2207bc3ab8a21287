namespace DAL.Database.EasierMVC.Migrations {
     using System.Data.Entity;
     using System.Data.Entity.Migrations;

     /// <summary>
     /// Automatic migrations let schema changes apply without explicit migration classes;
     /// data-losing changes still fail unless also allowed.
     /// </summary>
     internal sealed class Configuration: DbMigrationsConfiguration<System.Data.Entity.DbContext> {
          public Configuration() {
               AutomaticMigrationsEnabled = true;
          }

          protected override void Seed(System.Data.Entity.DbContext context) {
               context.SaveChanges();
          }
     }
}
