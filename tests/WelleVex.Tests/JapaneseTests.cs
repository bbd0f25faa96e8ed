/*
 * Checks Japanese era labels, both in the calendar title under an explicit Japanese culture and
 * directly through `MonthModel.GetEraAndYear` at the days where one era ends and the next begins.
 */
using System;
using Xunit;

namespace WelleVex.Tests
{
    public class JapaneseTests
    {
        [Fact]
        public void JapaneseTitleShowsTheReiwaYear()
        {
            using (Run run = new Run())
            {
                run.Do("tap settings", "tap ExplicitCulture", "tap Japanese (Japan)", "check chkUseExplicit", "tap OK", "tap now");
                // Reiwa 1 is 2019, so the era year is the Gregorian year minus 2018, shown as "R"
                // plus that number between the year and the month name.
                Assert.StartsWith(DateTime.Now.Year + " / R" + (DateTime.Now.Year - 2018) + " / ", run.Titles()[0]);
            }
        }

        [Theory]
        [InlineData(1868, 9, 7, "-")]
        [InlineData(1989, 1, 7, "S64")]
        [InlineData(1989, 1, 8, "H1")]
        [InlineData(2019, 4, 30, "H31")]
        [InlineData(2019, 5, 1, "R1")]
        public void EraAndYearAtTheErasEdges(int year, int month, int day, string expected)
        {
            // Each pair of rows brackets an era change: Showa 64 ends on 1/7/1989 and Heisei 1
            // starts the next day, and Heisei 31 ends on 4/30/2019 with Reiwa 1 on 5/1. The 1868
            // date gives a dash.
            Assert.Equal(expected, MonthModel.GetEraAndYear(new DateTime(year, month, day)));
        }
    }
}
