/*
 * Checks the day-counting page reached from settings. Two typed dates give a signed day count, and
 * a start date moved by typed weeks and days gives a new date. Each test drives the app through
 * `Run.Do`, which returns the screen text. It then strips carriage returns so the asserted newline
 * patterns match.
 */
using System;
using Xunit;

namespace WelleVex.Tests
{
    public class CountDaysTests
    {
        private static string[] Lines(string screen)
        {
            return screen.Replace("\r", "").Split('\n');
        }

        [Fact]
        public void CountsTheDaysBetweenTwoDatesOverALeapDay()
        {
            using (Run run = new Run())
            {
                string start = run.Do("tap settings", "tap count days");
                string today = DateTime.Now.ToString("M/d/yyyy");
                // Both date boxes open on today's date in M/d/yyyy form, each boxed in bars, and
                // the count is 0.
                Assert.Contains("|" + today + "|\nto\n|" + today + "|\ndays\n0\n", start.Replace("\r", ""));
                // 2024 is a leap year. 2/27/2024 to 2/27/2025 is 366 days, and four more to
                // 3/3/2025 gives 370.
                Assert.Contains("\ndays\n370\n", run.Do("type Day1 2/27/2024", "type Day2 3/3/2025").Replace("\r", ""));
                // Swapping the two dates gives the same span with a minus sign.
                Assert.Contains("\ndays\n-370\n", run.Do("type Day1 3/3/2025", "type Day2 2/27/2024").Replace("\r", ""));
            }
        }

        [Fact]
        public void MovesADateByWeeksAndDaysForwardOrBack()
        {
            using (Run run = new Run())
            {
                run.Do("tap settings", "tap count days", "type Day1B 2/25/2024", "type DiffBw 1", "type DiffBd 3");
                // 2/25/2024 plus 1 week and 3 days is 10 days: four days reach the leap day 2/29,
                // and six more reach 3/6/2024.
                Assert.EndsWith("\ndate\n3/6/2024", run.Screen.Replace("\r", "").TrimEnd());
                // With Minus checked, the same 10 days go back from 2/25 to 2/15/2024.
                Assert.EndsWith("\ndate\n2/15/2024", run.Do("check Minus").Replace("\r", "").TrimEnd());
            }
        }

        [Fact]
        public void WrongInputShowsADashAndKeepsTheLastValue()
        {
            using (Run run = new Run())
            {
                run.Do("tap settings", "tap count days", "type Day1 2/27/2024", "type Day2 3/3/2025", "type DiffBd 3");
                // Text that is not a date shows a dash in place of the count.
                Assert.Contains("\ndays\n-\n", run.Do("type Day2 tomorrow").Replace("\r", ""));
                Assert.EndsWith("\ndate\n-", run.Do("type DiffBd three").Replace("\r", "").TrimEnd());
                // A rejected entry does not overwrite the stored value, so DiffBd stays 3.
                Assert.Equal(3, App.SettingsData2.DiffBd);

                // Leaving the page and opening it again refills the boxes from the last valid
                // values, not the rejected text.
                string again = run.Do("back", "tap count days").Replace("\r", "");
                Assert.Contains("|2/27/2024|\nto\n|3/3/2025|\ndays\n370\n", again);
                Assert.Contains("|3|", again);
            }
        }
    }
}
