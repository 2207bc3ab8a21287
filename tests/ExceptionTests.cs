using Infra.CustomException;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

// The logger is shared by every exception, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ExceptionTests
    {
        private class RecordingLogger : LoggerManager
        {
            public readonly List<object> Entries = new List<object>();
            public override void Error(Exception exception) { Entries.Add(exception); }
            public override void Error(string message, Exception exception) { Entries.Add(exception); }
            public override void Error(object message) { Entries.Add(message); }
        }

        [Fact]
        public void MessagesForUsersComeFromTheResourcesByKey()
        {
            var culture = CultureInfo.GetCultureInfo("en-US");
            Assert.Equal("This record already exists.", new DalException("duplicate_key").GetMessage(culture));
            Assert.Equal("A required value is missing.", new UtilException(new NullReferenceException()).GetMessage(culture));
            Assert.Equal("", new UtilException(new InvalidOperationException()).GetMessage(culture));
        }

        [Fact]
        public void LayerExceptionsLogThemselvesWhenALoggerIsAssigned()
        {
            var logger = new RecordingLogger();
            var cause = new InvalidOperationException("broken");
            BaseException.Logger = logger;
            try
            {
                new DalException(cause);
                Assert.Equal(new object[] { cause }, logger.Entries);

                logger.Entries.Clear();
                new UtilException(cause);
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
