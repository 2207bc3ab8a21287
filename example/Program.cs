/*
 * Runs a console demo of the service layer. ConsoleLogger prints what layer exceptions log, and it
 * is assigned before any such exception can be built. A unit of work stores two people and a
 * country with one SaveChanges. A KernelService for Person then lists people, filters them by a
 * sample through a QueryManager, and flags Ann as deleted and restores her. Last, it updates a
 * person that does not exist and prints the DalException that results. Its log callback counts the
 * lines that begin with "-- Executing", and that count is printed after the service is disposed.
 */
using BLL.Service.Basis;
using BLL.Service.EasierMVC.EF;
using BLL.Service.EasierMVC.Test;
using Data.Entity.Test;
using Infra.CustomException;
using Infra.Utils.ExpressionTree;
using System;
using System.Globalization;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Writes what the layer exceptions log to the console.
    /// </summary>
    public class ConsoleLogger : LoggerManager
    {
        public override void Error(Exception exception) { Console.WriteLine("log: " + exception.Message); }
        /// <summary>
        /// Prints only the exception's Message, with no type name or stack trace.
        /// </summary>
        public override void Error(string message, Exception exception) { Console.WriteLine("log: " + message + ": " + exception.Message); }
        public override void Error(object message) { Console.WriteLine("log: " + message); }
    }

    public static class Program
    {
        public static void Main()
        {
            // Logger is static and is shared by every layer exception. The exception tests show
            // these exceptions log when they are constructed, so it is set before any of them can
            // arise.
            BaseException.Logger = new ConsoleLogger();
            var factory = new RepositoryFactory();

            // The unit holds the three inserts back until SaveChanges. Leaving the using block
            // disposes the unit after the save.
            using (var unit = new TestUnitOfWork(factory, null))
            {
                unit.Person.Insert(new Person { Name = "Ann" });
                unit.Person.Insert(new Person { Name = "Ben" });
                unit.Country.Insert(new Country { Name = "Norway" });
                unit.SaveChanges();
            }

            var commands = 0;
            // The callback receives log text. Only lines starting with "-- Executing" are counted,
            // and the total is printed once the block ends.
            using (var people = new KernelService<Person>(factory, s => { if (s.StartsWith("-- Executing")) commands++; }))
            {
                Console.WriteLine("people: " + string.Join(", ", people.All().Select(p => p.Id + " " + p.Name)));

                var querymanager = new QueryManager(new DefaultValueRule(), new QueryGenerator());
                querymanager.AddFilter("Name", MethodType.StringContain);
                Console.WriteLine("names containing 'nn': " + string.Join(", ",
                    people.Filter(new Person { Name = "nn" }, querymanager).Select(p => p.Id + " " + p.Name)));

                var ann = people.Find(p => p.Name == "Ann");
                // Person implements IDelete, so the row stays and only its flag changes.
                // Find(ann.Id) therefore still returns it and prints True, and after Restore it
                // prints False.
                people.Delete(ann);
                Console.WriteLine("person " + ann.Id + " deleted: " + people.Find(ann.Id).IsDeleted);
                people.Restore(ann);
                Console.WriteLine("person " + ann.Id + " restored, deleted: " + people.Find(ann.Id).IsDeleted);

                try
                {
                    // No row has Id -1, so saving this update changes no row. The database tests
                    // expect this to come out as a DalException around
                    // DbUpdateConcurrencyException.
                    people.Update(new Person { Id = -1, Name = "Nobody" });
                }
                catch (DalException e)
                {
                    Console.WriteLine("DalException around " + e.InnerException.GetType().Name
                        + ", message for users: '" + e.GetMessage(CultureInfo.CurrentCulture) + "'");
                }
            }
            Console.WriteLine("SQL commands logged: " + commands);
        }
    }
}
