/*
 * Checks the quarter pivot, which shows three months in a row. It covers the month and year steps
 * and where they stop in the trial and paid versions, the go-to page and its digit highlights, and
 * how `SelectMonthPage` holds a year as four digits.
 */
using System;
using System.Linq;
using Xunit;

namespace WelleVex.Tests
{
    public class QuarterTests
    {
        [Fact]
        public void TrialQuarterStaysWithinLastMonthAndTenMonthsBack()
        {
            using (Run run = new Run())
            {
                run.Do("tap quarter");
                // In the trial, the quarter starts one month back, the latest start whose three
                // months all fall inside the 12 built months.
                Assert.Equal(new[] { Run.Title(-1), Run.Title(0), Run.Title(1) }, run.Titles());
                // One month forward would reach past the last built month, so the start stays one
                // month back. The same holds for a year forward and back.
                Assert.Equal(Run.Title(-1), run.Do("tap +1") == null ? null : run.Titles()[0]);
                Assert.Equal(Run.Title(-1), run.Do("tap +12", "tap -12") == null ? null : run.Titles()[0]);
                Assert.Equal(Run.Title(-2), run.Do("tap -1") == null ? null : run.Titles()[0]);
                // One more tap plus nine reaches ten months back, the first built month. Today
                // then returns to the trial's latest start.
                for (int i = 0; i < 9; i++) run.Do("tap -1");
                Assert.Equal(Run.Title(-10), run.Titles()[0]);
                Assert.Equal(Run.Title(-1), run.Do("tap today") == null ? null : run.Titles()[0]);
            }
        }

        [Fact]
        public void FullQuarterStepsByMonthsAndYearsWithinItsBounds()
        {
            using (Run run = new Run(paid: true))
            {
                run.Do("tap quarter");
                // The paid version has no such limit, so the quarter starts at the current month
                // and steps freely by one and twelve months.
                Assert.Equal(new[] { Run.Title(0), Run.Title(1), Run.Title(2) }, run.Titles());
                Assert.Equal(Run.Title(12), run.Do("tap +12") == null ? null : run.Titles()[0]);
                Assert.Equal(Run.Title(11), run.Do("tap -1") == null ? null : run.Titles()[0]);
                Assert.Equal(Run.Title(-1), run.Do("tap -12") == null ? null : run.Titles()[0]);
                // From -1, +1 gives 0 and -12 gives -12. Today then brings the start back to the
                // current month.
                Assert.Equal(Run.Title(0), run.Do("tap +1", "tap -12", "tap today") == null ? null : run.Titles()[0]);

                // Go to year 0001, January: taken as February of year 1, the lower bound.
                run.Do("tap go to", "tap 0 1", "tap 0 2", "tap 0 3", "tap 1 4", "tap 1 5", "back");
                // Titles read month / year / month name.
                Assert.Equal(new[] { "2 / 1 / February", "3 / 1 / March", "4 / 1 / April" }, run.Titles());
                // Neither a month nor a year back moves below February of year 1.
                Assert.Equal("2 / 1 / February", run.Do("tap -1", "tap -12") == null ? null : run.Titles()[0]);

                // Go to 3999, June: a year forward lands on December 3999, the upper bound.
                run.Do("tap go to", "tap 3 1", "tap 9 1", "tap 9 2", "tap 9 3", "tap 6 4", "back");
                Assert.Equal("6 / 3999 / June", run.Titles()[0]);
                // From June 3999, a year forward clamps to December 3999, and further steps stay
                // there.
                Assert.Equal("12 / 3999 / December", run.Do("tap +12") == null ? null : run.Titles()[0]);
                Assert.Equal("12 / 3999 / December", run.Do("tap +1", "tap +12") == null ? null : run.Titles()[0]);
            }
        }

        [Fact]
        public void GoToHighlightsTheChosenDigitsAndIsOffInTheTrial()
        {
            using (Run run = new Run())
            {
                run.Do("tap quarter", "tap go to");
                DateTime last = DateTime.Now.AddMonths(-1);
                string[] lines = run.Screen.Split('\n');
                // The go-to page shows the year, one month back, as plain text on its third line.
                // The thousands digit and the month are highlighted as [*d*].
                Assert.Equal(last.Year.ToString(), lines[2].Trim());
                Assert.Contains("[*" + last.Year / 1000 + "*]", lines[3]);
                Assert.Contains("[*" + last.Month + "*]", string.Join(" ", lines.Skip(8)));

                run.Do("tap 1 1", "tap 9 2");
                lines = run.Screen.Split('\n');
                // After the taps, the year reads 1, the old hundreds digit, 9 and the old units
                // digit. For example, 2025 becomes 1095. The new digits are highlighted on their
                // rows.
                Assert.Equal("1" + (last.Year / 100 % 10) + "9" + (last.Year % 10), lines[2].Trim());
                Assert.Contains("[*1*]", lines[3]);
                Assert.Contains("[*9*]", lines[5]);

                run.Do("back");
                // In the trial, leaving go-to only shows a message, and the quarter keeps its
                // three months.
                Assert.Contains("MessageBox: In a trial version the goto function is disabled.", run.Screen);
                Assert.Equal(new[] { Run.Title(-1), Run.Title(0), Run.Title(1) }, run.Titles());
            }
        }

        [Fact]
        public void YearIsKeptAsFourDigits()
        {
            using (Run run = new Run())
            {
                SelectMonthPage page = new SelectMonthPage();
                page.Year = 2013;
                // The four digit properties split the year from thousands down to units.
                Assert.Equal(new[] { 2, 0, 1, 3 }, new[] { page.YXXX, page.XYXX, page.XXYX, page.XXXY });
                // Setting the hundreds digit to 9 rebuilds 2013 as 2913.
                page.XYXX = 9;
                Assert.Equal(2913, page.Year);
                page.Year = 12345;
                // A year with more than four digits keeps only its last four, so 12345 is stored
                // as 2345.
                Assert.Equal(2345, page.Year);
            }
        }
    }
}
