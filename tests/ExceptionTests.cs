/*
 * Checks how the layer exceptions behave. A DalException finds a SqlException passed directly or
 * nested two levels inside EF's update exceptions, and turns known error numbers into resource
 * messages. Both exception types also look messages up by key. Building any layer exception logs
 * to the static BaseException.Logger. A SqlException with a chosen error number is built by
 * reflection. The assembly-wide attribute keeps a test that sets the shared logger from running
 * while others construct exceptions.
 */
using Infra.CustomException;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using Xunit;

// The logger is shared by every exception, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ExceptionTests
    {
        private class RecordingLogger : LoggerManager
        {
            /// <summary>
            /// Keeps entries in call order. The message overload records only its exception, so
            /// string entries come from Error(object).
            /// </summary>
            public readonly List<object> Entries = new List<object>();
            public override void Error(Exception exception) { Entries.Add(exception); }
            public override void Error(string message, Exception exception) { Entries.Add(exception); }
            public override void Error(object message) { Entries.Add(message); }
        }

        // SqlException has no public constructor: build one with a single error of the given number.
        private static SqlException SqlServerError(int number)
        {
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var error = typeof(SqlError).GetConstructor(flags, null, new[] { typeof(int), typeof(byte), typeof(byte),
                typeof(string), typeof(string), typeof(string), typeof(int), typeof(Exception) }, null)
                .Invoke(new object[] { number, (byte)0, (byte)14, "server", "error " + number, "", 0, null });
            var errors = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
            typeof(SqlErrorCollection).GetMethod("Add", flags).Invoke(errors, new[] { error });
            return (SqlException)typeof(SqlException).GetConstructor(flags, null, new[] { typeof(string),
                typeof(SqlErrorCollection), typeof(Exception), typeof(Guid) }, null)
                .Invoke(new object[] { "error " + number, errors, null, Guid.Empty });
        }

        // A failed SaveChanges wraps the SqlException in EF's update exceptions.
        private static Exception FailedSave(int number)
        {
            // Builds the chain DbUpdateException, then UpdateException, then SqlException. The
            // SqlException is reached as InnerException.InnerException.
            return new DbUpdateException("save", new UpdateException("update", SqlServerError(number)));
        }

        [Fact]
        public void SqlServerTimeoutAndDuplicateKeyNumbersMapToMessages()
        {
            var culture = CultureInfo.GetCultureInfo("en-US");
            // -2 is passed bare and 2627 is wrapped, yet both map to messages. 547 has no mapping,
            // so GetMessage gives an empty string.
            Assert.Equal("The database did not answer in time. Please try again.", new DalException(SqlServerError(-2)).GetMessage(culture));
            Assert.Equal("This record already exists.", new DalException(FailedSave(2627)).GetMessage(culture));
            Assert.Equal("", new DalException(FailedSave(547)).GetMessage(culture));
        }

        [Fact]
        public void MessagesForUsersComeFromTheResourcesByKey()
        {
            var culture = CultureInfo.GetCultureInfo("en-US");
            // The string constructor takes a resource key, the same key that error 2627 maps to.
            Assert.Equal("This record already exists.", new DalException("duplicate_key").GetMessage(culture));
            // A NullReferenceException cause maps to the missing-value message. Other causes, such
            // as InvalidOperationException, give an empty string.
            Assert.Equal("A required value is missing.", new UtilException(new NullReferenceException()).GetMessage(culture));
            Assert.Equal("", new UtilException(new InvalidOperationException()).GetMessage(culture));
        }

        [Fact]
        public void LayerExceptionsLogThemselvesWhenALoggerIsAssigned()
        {
            var logger = new RecordingLogger();
            var cause = new InvalidOperationException("broken");
            // Set inside try and cleared in finally, so exceptions built by other tests are not
            // recorded.
            BaseException.Logger = logger;
            try
            {
                // Construction alone logs: one entry, the cause itself.
                new DalException(cause);
                Assert.Equal(new object[] { cause }, logger.Entries);

                logger.Entries.Clear();
                var failedSave = FailedSave(2627);
                new DalException(failedSave);
                // A wrapped save logs three entries. The second is the inner SqlException, and the
                // third is a string holding its "error 2627" message.
                Assert.Equal(3, logger.Entries.Count);
                Assert.Same(failedSave.InnerException.InnerException, logger.Entries[1]);
                Assert.Contains("error 2627", (string)logger.Entries[2]);

                logger.Entries.Clear();
                new UtilException(cause);
                // A UtilException logs its cause twice, then a string with "Utils Error" and the
                // cause's message.
                Assert.Equal(3, logger.Entries.Count);
                Assert.Same(cause, logger.Entries[0]);
                Assert.Same(cause, logger.Entries[1]);
                Assert.Contains("Utils Error", (string)logger.Entries[2]);
                Assert.Contains("broken", (string)logger.Entries[2]);
            }
            finally
            {
                BaseException.Logger = null;
            }
        }
    }
}
