using DAL.Database.EasierMVC.Migrations;
using Data.Entity.Test;
using Infra.CustomException;
using System;
using System.Data.Entity;

namespace DAL.Database.EasierMVC.DB.EF.Schema {
     public class DatabaseContext: DbContext {
          /// <summary>
          /// The first use of each database brings its schema to the model by automatic migration.
          /// </summary>
          static DatabaseContext() {
               System.Data.Entity.Database.SetInitializer(new MigrateDatabaseToLatestVersion<DatabaseContext, Configuration>(true));
          }

          /// <summary>
          /// Uses the configuration entry named DatabaseContext.
          /// </summary>
          public DatabaseContext(Action<string> log)
              : this("DatabaseContext", log) {
               // yan connection string ang yan
          }

          public DatabaseContext(string connectionstring, Action<string> log)
              : base(connectionstring) {
               // A null log leaves Database.Log unset, so no SQL is logged.
               if(log != null) {
                    Database.Log = s => log(s); //simple lambda expression
               }

          }

          private DbSet<Person> _person;
          private DbSet<Country> _country;

          public DbSet<Person> Person { get=> _person; set=>_person=value; }
          public DbSet <Country> Country { get => _country; set => _country = value; }

          /// <summary>
          /// Save failures, including validation and concurrency errors, surface as DalException
          /// with the original as inner exception.
          /// </summary>
          public override int SaveChanges() {
               try {
                    return base.SaveChanges(); //yan para yan ang magpaexecute
               }
               catch(Exception e) {
                    throw new DalException(e);

               }
          }



          protected override void OnModelCreating(DbModelBuilder modelBuilder) {
               base.OnModelCreating(modelBuilder);
          }
     }
}
