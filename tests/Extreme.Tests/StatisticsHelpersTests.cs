using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Extreme.Tests
{
    public class StatisticsHelpersTests
    {
        // The helpers below are internal to the library, so they are reached through reflection.
        static readonly Assembly Library = typeof(Extreme.Statistics.Filter).Assembly;

        static MethodInfo Internal(string typeName, string methodName, Type firstParameter)
        {
            return Library.GetType(typeName, true).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == methodName && m.GetParameters()[0].ParameterType == firstParameter);
        }

        [Fact]
        public void CategoricalScale_ExtractFromColumnWithNullCellKeepsItMissing()
        {
            var table = new DataTable();
            DataColumn column = table.Columns.Add("c", typeof(string));
            table.Rows.Add("b");
            table.Rows.Add(DBNull.Value);
            table.Rows.Add("a");

            MethodInfo extract = Internal("Extreme.Statistics.CategoricalScale", "Extract", typeof(DataColumn));
            Type sortOrder = extract.GetParameters()[1].ParameterType;
            foreach (string order in new[] { "Ascending", "Descending" })
            {
                var args = new object[] { column, Enum.Parse(sortOrder, order), null };
                extract.Invoke(null, args);
                // Levels sorted a, b (or b, a); the null cell stays missing (-1).
                int[] expected = order == "Ascending" ? new[] { 1, -1, 0 } : new[] { 0, -1, 1 };
                Assert.Equal(expected, (int[])args[2]);
            }
        }

        [Fact]
        public void DataVector_IndexOfThroughIndexFilterSkipsNullElement()
        {
            Type type = Library.GetType("Extreme.Statistics.DataVector`1", true).MakeGenericType(typeof(string));
            object vector = Activator.CreateInstance(type, new object[] { new string[] { null, "a", "b" } });
            var filter = new Extreme.Statistics.Filter(3, new[] { 0, 2, 1 });
            MethodInfo indexOf = type.GetMethod("IndexOf", new[] { typeof(string), typeof(Extreme.Statistics.Filter) });

            Assert.Equal(1, (int)indexOf.Invoke(vector, new object[] { "b", filter }));
            Assert.Equal(-1, (int)indexOf.Invoke(vector, new object[] { "c", filter }));
        }

        [Fact]
        public void DateTimeHelper_CompleteAndIncludeEndsAtTheCompletingBoundary()
        {
            MethodInfo getBounds = Internal("Extreme.Statistics.DateTimeHelper", "GetBounds", typeof(DateTime));
            ParameterInfo[] p = getBounds.GetParameters();
            var bounds = (DateTime[])getBounds.Invoke(null, new object[] {
                new DateTime(2024, 1, 1), new DateTime(2024, 1, 3, 12, 0, 0), 1,
                Enum.Parse(p[3].ParameterType, "Day"),
                Enum.Parse(p[4].ParameterType, "Include"), Enum.Parse(p[5].ParameterType, "CompleteAndInclude"),
                0, Enum.Parse(p[7].ParameterType, "None") });

            // Days 1, 2 and 3 are covered; the last interval is completed by day 4, with no empty one after it.
            Assert.Equal(new[] { new DateTime(2024, 1, 1), new DateTime(2024, 1, 2), new DateTime(2024, 1, 3), new DateTime(2024, 1, 4) }, bounds);
        }
    }
}
