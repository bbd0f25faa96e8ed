/*
 * Checks the main calendar page in the trial version. It covers the months it builds and the now,
 * minus and plus scrolling. It also checks that tapped months are deselected, the left-handed
 * layout, the list and year pivots, and the timer that moves the today mark. `LineWith` picks the
 * first screen line holding a text, so layout checks can look at what starts that line.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Xunit;

namespace WelleVex.Tests
{
    public class MainPageTests
    {
        private static string LineWith(string screen, string text)
        {
            return screen.Split('\n').First(l => l.Contains(text)).Trim();
        }

        [Fact]
        public void TrialMonthsStartTenMonthsBackWithTodaysMonthOnTop()
        {
            using (Run run = new Run())
            {
                MainPage page = (MainPage)run.Phone.Frame.Content;
                // The trial builds 12 months, starting ten months before the current one, so the
                // current month is the eleventh.
                Assert.Equal(12, page.Models.Count);
                Assert.Equal(DateTime.Now.AddMonths(-10).Month, page.Models[0].Month);
                Assert.Equal(Run.Title(0), run.Titles()[0]);
                Assert.Contains(Run.Today, run.Screen);
                Assert.Contains("[FP]  FLOWING CALENDAR  (Trial: With limitations)", run.Screen);
                Assert.Contains("[buy]", run.Screen);
                // Runs of spaces on the screen are collapsed, so the weekday headers can be
                // matched as one space-separated sequence.
                Assert.Contains(string.Join(" ", App.WeekDayNames), string.Join(" ", run.Screen.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            }
        }

        [Fact]
        public void NowMinusPlusScrollByMonthsAndStopAtTheFirst()
        {
            using (Run run = new Run())
            {
                // Do runs before Titles is read. A null screen makes the assertion fail rather
                // than throw.
                Assert.Equal(Run.Title(-1), run.Do("tap -") == null ? null : run.Titles()[0]);
                // From one month back, two plus taps land on next month.
                run.Do("tap +", "tap +");
                Assert.Equal(Run.Title(1), run.Titles()[0]);
                run.Do("tap now");
                Assert.Equal(Run.Title(0), run.Titles()[0]);
                // Eleven minus taps from now would be eleven months back, but the first built
                // month is ten back, so scrolling stops there.
                for (int i = 0; i < 11; i++) run.Do("tap -");
                Assert.Equal(Run.Title(-10), run.Titles()[0]);
            }
        }

        [Fact]
        public void TappedMonthsAreDeselectedInEveryList()
        {
            using (Run run = new Run())
            {
                FrameworkElement page = (FrameworkElement)run.Phone.Frame.Content;
                run.Do("tap " + Run.Title(0));
                run.Do("tap list", "tap " + Run.Title(-10), "tap " + Run.Title(-9) + " 2");
                run.Do("tap year", "tap " + Run.Title(-7));
                foreach (string name in new[] { "ListBox1", "ListBox2a", "ListBox2b", "ListBox3" })
                {
                    // After a tap in the months, list and year pivots, no list box keeps a
                    // selection, so the same month can be tapped again.
                    Assert.Null(((ListBox)page.FindName(name)).SelectedItem);
                }
            }
        }

        [Fact]
        public void LeftHandedSwapsButtonsAndListsOnMonthsAndQuarter()
        {
            using (Run run = new Run())
            {
                // By default the line with the now button starts with that button. On the quarter
                // pivot, the month list comes before the -12 button.
                Assert.StartsWith("[now]", LineWith(run.Screen, "[now]"));
                Assert.StartsWith(Run.Title(-1), LineWith(run.Do("tap quarter"), "[-12]"));
                run.Do("tap months", "tap settings", "check chkLeftHanded", "tap OK");
                Assert.StartsWith(Run.Title(0), LineWith(run.Screen, "[now]"));
                // With left-handed checked, both layouts are mirrored: the month title leads the
                // now line, and the -12 button leads its line on the quarter pivot.
                Assert.StartsWith("[-12]", LineWith(run.Do("tap quarter"), "[-12]"));
            }
        }

        [Fact]
        public void ListPivotShowsTwoColumnsAndYearPivotQuarters()
        {
            using (Run run = new Run())
            {
                // The list pivot's two columns both begin at the first built month, ten months
                // back.
                Assert.Equal(new[] { Run.Title(-10), Run.Title(-10) }, run.Do("tap list") == null ? null : run.Titles().Take(2));
                Assert.Equal(new[] { Run.Title(-10), Run.Title(-9), Run.Title(-8), Run.Title(-7) }, run.Do("tap year") == null ? null : run.Titles().Take(4));
                // On the year pivot, months sit side by side, separated by two spaces. The line
                // holding the first month also holds the next one.
                Assert.Equal(Run.Title(-10) + "  " + Run.Title(-9), string.Join("  ", LineWith(run.Screen, Run.Title(-10)).Split(new[] { "  " }, StringSplitOptions.RemoveEmptyEntries).Take(2).Select(s => s.Trim())));
            }
        }

        [Fact]
        public void MidnightTimerMovesTheTodayMark()
        {
            using (Run run = new Run())
            {
                MainPage page = (MainPage)run.Phone.Frame.Content;
                DateTime yesterday = DateTime.Now.AddDays(-1);
                // As if the page had been built yesterday: yesterday marked, "now" at the first month.
                typeof(MainPage).GetField("mToday", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, yesterday);
                typeof(MainPage).GetField("mNowPosition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, 0);
                foreach (MonthModel model in page.Models)
                {
                    // Only the model for yesterday's month and year gets yesterday's day as its
                    // today mark. Every other model gets -1, meaning no mark.
                    model.Today = model.Month == yesterday.Month && model.Year == yesterday.Year ? yesterday.Day : -1;
                }
                Assert.Contains("[" + yesterday.Day + "]", run.Do("screen"));
                run.Do("tap now");
                // With the now position at 0, tapping now goes to the first month, ten back,
                // instead of the current one.
                Assert.Equal(Run.Title(-10), run.Titles()[0]);

                // Once the timer has run, now goes back to the current month, today is marked, and
                // yesterday's mark is gone.
                run.Do("wait 6", "tap now");
                Assert.Equal(Run.Title(0), run.Titles()[0]);
                Assert.Contains(Run.Today, run.Screen);
                Assert.DoesNotContain("[" + yesterday.Day + "]", run.Screen);
            }
        }
    }
}
