using BLL.Service.Basis;
using BLL.Service.EasierMVC.EF;
using BLL.Service.EasierMVC.Test;
using DAL.Database.EasierMVC.DB.EF;
using Data.Entity.Test;
using Infra.CustomException;
using Infra.Utils.ExpressionTree;
using SqlServerStandIn;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs on the SQL Server stand-in; each run starts with fresh database files.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// This file is created by the factory test and deleted by the static constructor.
        /// </summary>
        private const string GivenDatabase = "Data Source=given.db";
        private readonly RepositoryFactory _factory = new RepositoryFactory();

        static DatabaseTests()
        {
            // Must run before any context is created: EF6 takes its code configuration once, at
            // first use. A static constructor runs once, before the first test instance.
            DbConfiguration.SetConfiguration(new StandInConfiguration());
            Database.Delete("DatabaseContext");
            Database.Delete(GivenDatabase);
        }

        private T Stored<T>(params object[] keys) where T : class, new()
        {
            // Reads through a fresh service rather than the one under test, and disposes it right
            // after the read.
            using (var service = new KernelService<T>(_factory, null))
                return service.Find(keys);
        }

        private bool Stored<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            using (var service = new KernelService<T>(_factory, null))
                return service.Contains(predicate);
        }

        [Fact]
        public void KernelServiceSavesEachWrite()
        {
            using (var service = new KernelService<Person>(_factory, null))
            {
                var ann = service.Insert(new Person { Name = "Ann" });
                // Stored sees the row straight after Insert, so KernelService has already saved
                // it, and ann.Id holds the generated key.
                Assert.Equal("Ann", Stored<Person>(ann.Id).Name);
                // A key-only sample finds the instance the service already tracks, not a copy.
                Assert.Same(ann, service.Find(new Person { Id = ann.Id }));

                ann.Name = "Anna";
                service.Update(ann);
                Assert.Equal("Anna", Stored<Person>(ann.Id).Name);

                foreach (var name in new[] { "Page a", "Page b", "Page c" })
                    service.Insert(new Person { Name = name });
                // The three pages get ids above ann.Id, so total is 3. Page index 1 with size 2
                // skips two rows in key order and leaves only "Page c".
                var page = service.Filter(p => p.Id > ann.Id, out int total, 1, 2).ToList();
                Assert.Equal(3, total);
                Assert.Equal("Page c", Assert.Single(page).Name);
            }
        }

        [Fact]
        public void InsertIfNotExistAndInsertOrUpdateInsertOnlyWhatIsNotStored()
        {
            using (var service = new KernelService<Country>(_factory, null))
            {
                var chad = service.InsertIfNotExist(c => c.Name == "Chad", new Country { Name = "Chad" });
                // The second call finds the saved Chad by predicate. EF gives back the instance it
                // already tracks, so nothing new is inserted.
                Assert.Same(chad, service.InsertIfNotExist(c => c.Name == "Chad", new Country { Name = "Chad" }));
                // The lookup is by key only, so Name "Other" is ignored and never stored.
                Assert.Same(chad, service.InsertIfNotExist(new Country { Id = chad.Id, Name = "Other" }));
                Assert.Same(chad, service.InsertOrUpdate(c => c.Name == "Chad", new Country { Name = "Chad" }, c => c.Name = "Tchad"));

                var peru = service.InsertOrUpdate(c => c.Name == "Peru", new Country { Name = "Peru" }, c => c.Name = "Never");
                service.Update(c => c.Id == peru.Id, c => c.Name = "Lima");
                Assert.Equal("Tchad", Stored<Country>(chad.Id).Name);
                Assert.Equal("Lima", Stored<Country>(peru.Id).Name);
                Assert.False(Stored<Country>(c => c.Name == "Chad" || c.Name == "Other" || c.Name == "Never"));
            }
        }

        [Fact]
        public void UnitOfWorkHoldsWritesBackUntilItsSaveChanges()
        {
            // No using block, because the test needs the unit after Dispose.
            var unit = new TestUnitOfWork(_factory, null);
            unit.Person.Insert(new Person { Name = "Unit person" });
            unit.Country.Insert(new Country { Name = "Unit country" });
            // The inserts are only tracked in the unit's context, so a separate service does not
            // see them yet.
            Assert.False(Stored<Person>(p => p.Name == "Unit person"));
            Assert.False(Stored<Country>(c => c.Name == "Unit country"));

            unit.SaveChanges();
            Assert.True(Stored<Person>(p => p.Name == "Unit person"));
            Assert.True(Stored<Country>(c => c.Name == "Unit country"));

            unit.Dispose();
            // Count queries through the disposed context, which throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => unit.Person.Count);
        }

        [Fact]
        public void PeopleAreFlaggedAndRestoredWhileCountriesAreRemoved()
        {
            using (var people = new KernelService<Person>(_factory, null))
            using (var countries = new KernelService<Country>(_factory, null))
            {
                var bob = people.Insert(new Person { Name = "Bob" });
                people.Delete(bob);
                // Person implements IDelete, so the row survives with IsDeleted set. Country does
                // not, so its delete by predicate removes the row and Find returns null.
                Assert.True(Stored<Person>(bob.Id).IsDeleted);
                people.Restore(bob);
                Assert.False(Stored<Person>(bob.Id).IsDeleted);

                var land = countries.Insert(new Country { Name = "Land" });
                countries.Delete(c => c.Name == "Land");
                Assert.Null(Stored<Country>(land.Id));
            }
        }

        [Fact]
        public void ServiceFiltersStoredRowsBySample()
        {
            using (var service = new KernelService<Person>(_factory, null))
            {
                service.Insert(new Person { Name = "Sample Carl" });
                service.Insert(new Person { Name = "Sample Dora" });
                var querymanager = new QueryManager(new DefaultValueRule(), new QueryGenerator());
                querymanager.AddFilter("Name", MethodType.StringContain);
                // IsDeleted false and Id 0 are defaults and add no condition. "Carl" then matches
                // by substring only "Sample Carl".
                Assert.Equal("Sample Carl", Assert.Single(service.Filter(new Person { Name = "Carl" }, querymanager)).Name);
            }
        }

        [Fact]
        public void AFailedSaveIsADalExceptionWithEFsExceptionInside()
        {
            using (var service = new KernelService<Person>(_factory, null))
            {
                // No row has key int.MaxValue, so the save changes zero rows. EF reports that as
                // DbUpdateConcurrencyException, which the service wraps in a DalException.
                var e = Assert.Throws<DalException>(() => service.Update(new Person { Id = int.MaxValue, Name = "Nobody" }));
                Assert.IsType<DbUpdateConcurrencyException>(e.InnerException);
            }
        }

        [Fact]
        public void FactoryTakesAConnectionStringAndALog()
        {
            var log = new StringBuilder();
            // This repository does not save on its own, hence the explicit SaveChanges. The log
            // callback receives the generated SQL, which includes the INSERT.
            using (var repository = _factory.Create<Country>(GivenDatabase, m => log.Append(m)))
            {
                repository.Insert(new Country { Name = "Given" });
                repository.SaveChanges();
            }
            Assert.Contains("INSERT", log.ToString());
            Assert.True(System.IO.File.Exists("given.db"));
            // An empty connection string is rejected as a DalException.
            Assert.Throws<DalException>(() => DbContextFactory.Create(""));
        }

        [Fact]
        public void FirstUseMigratesTheSchemaByTheConfiguration()
        {
            // An empty file is a database without tables: only the migration makes them.
            System.IO.File.WriteAllBytes("empty.db", new byte[0]);
            // A count of 0 rather than an error shows that the Person table exists. The history
            // row shows that the migrations configuration named below created it.
            using (var context = DbContextFactory.Create("Data Source=empty.db"))
            {
                Assert.Equal(0, context.Set<Person>().Count());
                Assert.Contains("DAL.Database.EasierMVC.Migrations.Configuration",
                    context.Database.SqlQuery<string>("SELECT ContextKey FROM __MigrationHistory").ToList());
            }
        }
    }
}
