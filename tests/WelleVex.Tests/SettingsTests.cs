/*
 * Checks the settings page. In the trial it shows the trial message and locks the start year and
 * length, and the about page does not show the message again. The tests also cover the input
 * checks that enable or disable OK, the explicit region format, which only takes effect through
 * OK, and settings that survive a pause and a restart. Buy and review open the store.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace WelleVex.Tests
{
    public class SettingsTests
    {
        private const string TrialMessage = "MessageBox: MESSAGE: You're using a trial version with limited contents of the calendars. (limited to 12 months)";

        [Fact]
        public void TrialSettingsShowTheMessageAndLockTheRangeButNotAfterAbout()
        {
            using (Run run = new Run())
            {
                Assert.Contains(TrialMessage, run.Do("tap buy"));
                Assert.Contains("settings", run.Screen);
                // In the trial, the start year and length boxes are disabled, so typing into them
                // is refused.
                Assert.Contains("is no enabled text box", run.Do("type txtStartYear 2000"));
                Assert.Contains("is no enabled text box", run.Do("type txtLength 2"));
                string about = run.Do("tap about");
                Assert.Contains("FLOW CALENDAR", about);
                Assert.Contains("about", about);
                // Coming back from the about page does not show the trial message again.
                Assert.DoesNotContain("MessageBox", run.Do("back"));
                Assert.Contains("[OK]", run.Screen);
            }
        }

        [Fact]
        public void OkIsDisabledForBadStartYearOrLengthAndTheDotKeyIsIgnored()
        {
            using (Run run = new Run(paid: true))
            {
                run.Do("tap settings");
                // The dot is dropped, so 20.26 reads as 2026. Brackets on OK mean it is enabled,
                // and parentheses mean it is disabled.
                Assert.Contains("|2026|", run.Do("type txtStartYear 20.26"));
                Assert.Contains("[OK]", run.Screen);
                // Empty text, 0, 3001 and a value with a letter all disable OK, while 3000 is
                // accepted next.
                foreach (string bad in new[] { "type txtStartYear", "type txtStartYear 0", "type txtStartYear 3001", "type txtStartYear 12a" })
                {
                    Assert.Contains("(OK)", run.Do(bad));
                }
                run.Do("type txtStartYear 3000");
                // Lengths of 0 and 103 disable OK, while 102 enables it. Tapping a disabled OK
                // only reports it.
                Assert.Contains("(OK)", run.Do("type txtLength 103"));
                Assert.Contains("(OK)", run.Do("type txtLength 0"));
                Assert.Contains("[OK]", run.Do("type txtLength 102"));
                Assert.Contains("OK is disabled", run.Do("type txtLength", "tap OK"));
            }
        }

        [Fact]
        public void RegionFormatIsUsedOnlyWhenCheckedAndSavedOnlyByOk()
        {
            using (Run run = new Run())
            {
                run.Do("tap settings", "tap ExplicitCulture");
                Assert.Equal("English (United States)", run.Screen.Split('\n').SkipWhile(l => !l.StartsWith("[English (United States)]")).ElementAt(1).Trim());
                run.Do("tap German (Germany)");
                Assert.Contains("[German (Germany)]", run.Screen);
                // German (Germany) can be selected, while German (Austria) does not appear in the
                // list.
                Assert.DoesNotContain("German (Austria)", run.Screen);

                run.Do("check chkUseExplicit", "back");
                // Checking the box and going back without OK saves nothing, so the titles still
                // hold the English "December".
                Assert.Contains("December", string.Join(" ", run.Titles()));

                run.Do("tap settings", "tap ExplicitCulture", "tap German (Germany)", "check chkUseExplicit", "tap OK");
                DateTime now = DateTime.Now;
                run.Do("tap now");
                // Once saved with OK, titles use the German month names, and the week starts on
                // Monday.
                Assert.Equal(now.Month + " / " + now.Year + " / " + new CultureInfo("de-DE").DateTimeFormat.MonthNames[now.Month - 1], run.Titles()[0]);
                Assert.Contains("Mo. Di. Mi. Do. Fr. Sa. So.", run.Screen);
                foreach (MonthModel model in ((MainPage)run.Phone.Frame.Content).Models)
                {
                    DateTime first = new DateTime(model.Year, model.Month, 1);
                    // This steps back to the Monday on or before the first of the month. A first
                    // on a Sunday (DayOfWeek 0) goes back (7 + 0 - 1) % 7 = 6 days, and one on a
                    // Monday goes back 0.
                    DateTime monday = first.AddDays(-((7 + (int)first.DayOfWeek - 1) % 7));
                    // In German format, the six week numbers of each month are ISO weeks counted
                    // from that Monday.
                    Assert.Equal(Enumerable.Range(0, 6).Select(w => ISOWeek.GetWeekOfYear(monday.AddDays(7 * w))), model.The6Weeks);
                }

                // Unchecking and saving brings back English names and the Sunday-first header.
                run.Do("tap settings", "check chkUseExplicit", "tap OK", "tap now");
                Assert.Equal(Run.Title(0), run.Titles()[0]);
                Assert.Contains("Su Mo Tu We Th Fr Sa", run.Screen);
            }
        }

        [Fact]
        public void SettingsLiveAcrossPauseAndRestart()
        {
            using (Run run = new Run(paid: true))
            {
                run.Do("tap settings", "type txtStartYear 2020", "type txtLength 2", "check chkLeftHanded", "tap OK");
                // A start of 2020 with a length of 2 builds 2 × 12 = 24 months.
                Assert.Equal(24, ((MainPage)run.Phone.Frame.Content).Models.Count);
                run.Do("pause", "resume");
                Assert.Equal(24, ((MainPage)run.Phone.Frame.Content).Models.Count);
                run.Do("tap quarter", "tap go to", "tap 2 1", "tap 0 2", "tap 2 3", "tap 0 4", "tap 3 5", "back");
            }
            // A new run that keeps settings restores the start year, the length, the left-handed
            // choice and the quarter's go-to month of March 2020.
            using (Run run = new Run(paid: true, keepSettings: true))
            {
                MainPage page = (MainPage)run.Phone.Frame.Content;
                Assert.Equal(24, page.Models.Count);
                Assert.Equal(2020, page.Models[0].Year);
                Assert.True(App.SettingsData.LeftHanded);
                Assert.Equal("3 / 2020 / March", run.Do("tap quarter") == null ? null : run.Titles()[0]);
            }
            // Left-handed carries over into the trial, but the quarter falls back to the trial's
            // own start, one month back.
            using (Run run = new Run(keepSettings: true))
            {
                Assert.True(App.SettingsData.LeftHanded);
                Assert.Equal(Run.Title(-1), run.Do("tap quarter") == null ? null : run.Titles()[0]);
            }
        }

        [Fact]
        public void BuyAndReviewOpenTheStorePages()
        {
            using (Run run = new Run())
            {
                run.Do("tap settings");
                Assert.Contains("Marketplace: the app's detail page would open (buy).", run.Do("tap buy"));
                Assert.Contains("Marketplace: the app's review page would open.", run.Do("tap review"));
            }
        }
    }
}
