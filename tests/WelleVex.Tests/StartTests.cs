/*
 * Checks the first view of the quarter pivot in the trial. The quarter tab is marked as selected,
 * three months from last month to next month are shown, today is marked and the go-to button is
 * present.
 */
using System;
using Xunit;

namespace WelleVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void QuarterPivotShowsThreeMonthGridsWithTodayMarked()
        {
            using (Run run = new Run())
            {
                string screen = run.Do("tap quarter");
                // The bracketed pivot name is the one shown.
                Assert.Contains("months  [quarter]  list  year", screen);
                Assert.Equal(new[] { Run.Title(-1), Run.Title(0), Run.Title(1) }, run.Titles());
                Assert.Contains(Run.Today, screen);
                Assert.Contains("[go to]", screen);
            }
        }
    }
}
