/*
 * Checks how QueryManager turns a sample Record into conditions that WhereAll applies to an
 * in-memory array. A property left at its default value adds no condition. A set property without
 * a filter matches by equality here, and AddFilter changes how the named property is compared.
 * Conditions on several properties must all hold.
 */
using Infra.Utils.ExpressionTree;
using System.Linq;
using Xunit;

namespace Tests
{
    public class QueryTests
    {
        public class Record
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        private static readonly Record[] Records =
        {
            new Record { Name = "Alice", Age = 30 },
            new Record { Name = "Alan", Age = 41 },
            new Record { Name = "Bob", Age = 30 },
        };

        private static string[] Names(QueryManager querymanager, Record sample)
        {
            return Records.WhereAll(querymanager.Get(sample)).Select(r => r.Name).ToArray();
        }

        [Fact]
        public void FilledInPropertiesOfASampleBecomeConditions()
        {
            var querymanager = new QueryManager(new DefaultValueRule(), new QueryGenerator());
            // Name null and Age 0 are both defaults, so no condition applies and all three records
            // pass.
            Assert.Equal(new[] { "Alice", "Alan", "Bob" }, Names(querymanager, new Record()));
            Assert.Equal(new[] { "Alice", "Bob" }, Names(querymanager, new Record { Age = 30 }));

            querymanager.AddFilter("Name", MethodType.StringContain);
            // "Al" is contained in "Alice" and "Alan" but not in "Bob".
            Assert.Equal(new[] { "Alice", "Alan" }, Names(querymanager, new Record { Name = "Al" }));

            querymanager.AddFilter("Age", MethodType.Greater);
            // Age 30 now means Age greater than 30, and it must hold together with the Name
            // condition: only Alan, aged 41, passes.
            Assert.Equal(new[] { "Alan" }, Names(querymanager, new Record { Name = "Al", Age = 30 }));
        }
    }
}
