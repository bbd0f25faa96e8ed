using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Phone.Marketplace;
using WelleVex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelleVex.Tests
{
    /// <summary>
    /// A new run of the app in the emulator, on a phone with the en-US region format and no stored
    /// settings; paid only where the test says so.
    /// </summary>
    public class Run : IDisposable
    {
        public Run(bool paid = false, bool light = false, bool keepSettings = false)
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            LicenseInformation.TestPaid = paid;
            if (!keepSettings)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists("__ApplicationSettings")) store.DeleteFile("__ApplicationSettings");
                }
            }
            typeof(App).GetField("sSettingsData2", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Phone = new Emulator.Phone(light);
            Screen = Phone.StartOutput + Phone.Screen();
        }

        public Emulator.Phone Phone { get; private set; }

        /// <summary>What the last command printed, with the screen after it.</summary>
        public string Screen { get; private set; }

        public static string Today { get { return "[" + DateTime.Now.Day + "]"; } }

        /// <summary>A month's title in the en-US region format, months from this one.</summary>
        public static string Title(int months)
        {
            DateTime d = DateTime.Now.AddMonths(months);
            return d.Month + " / " + d.Year + " / " + d.ToString("MMMM");
        }

        public string Do(params string[] commands)
        {
            foreach (string command in commands) Screen = Phone.Command(command);
            return Screen;
        }

        /// <summary>The month titles on the screen, top to bottom.</summary>
        public string[] Titles()
        {
            return Regex.Matches(Screen, @"\d+ / \S+ / \S+").Select(m => m.Value).ToArray();
        }

        public void Dispose()
        {
            if (!Phone.Closed) Phone.Close();
            LicenseInformation.TestPaid = false;
        }
    }
}
