using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace WelleVex
{
    /// <summary>
    /// Part A counts the days from Day1 to Day2; part B moves Day1B by DiffBw weeks and DiffBd
    /// days, back when Minus is checked. The values live in App.SettingsData2.
    /// </summary>
    public partial class CountDays : PhoneApplicationPage
    {
        public CountDays()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forward is set by the settings page: the boxes are filled from SettingsData2. Coming
        /// back from elsewhere keeps them as they were.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            SettingsData2 sd = App.SettingsData2;
            if (sd.Forward)
            {
                sd.Forward = false;
                // Minus first, because each box's TextChanged stores the check box's state.
                Minus.IsChecked = sd.Minus;
                Day1.Text = sd.Day1.ToString("d", App.Culture);
                Day2.Text = sd.Day2.ToString("d", App.Culture);
                Day1B.Text = sd.Day1B.ToString("d", App.Culture);
                DiffBw.Text = sd.DiffBw.ToString(App.Culture);
                DiffBd.Text = sd.DiffBd.ToString(App.Culture);
            }
            Update();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Update();
        }

        private void Minus_Changed(object sender, RoutedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Stores each value whose text parses; a part with any text that doesn't shows "-".
        /// </summary>
        private void Update()
        {
            SettingsData2 sd = App.SettingsData2;
            DateTime date;
            int number;
            bool okA = true;
            bool okB = true;
            if (DateTime.TryParse(Day1.Text, App.Culture, DateTimeStyles.None, out date)) sd.Day1 = date.Date; else okA = false;
            if (DateTime.TryParse(Day2.Text, App.Culture, DateTimeStyles.None, out date)) sd.Day2 = date.Date; else okA = false;
            if (DateTime.TryParse(Day1B.Text, App.Culture, DateTimeStyles.None, out date)) sd.Day1B = date.Date; else okB = false;
            if (int.TryParse(DiffBw.Text, NumberStyles.Integer, App.Culture, out number)) sd.DiffBw = number; else okB = false;
            if (int.TryParse(DiffBd.Text, NumberStyles.Integer, App.Culture, out number)) sd.DiffBd = number; else okB = false;
            sd.Minus = Minus.IsChecked == true;

            ResultA.Text = okA ? (sd.Day2 - sd.Day1).Days.ToString(App.Culture) : "-";
            ResultB.Text = "-";
            if (okB)
            {
                try
                {
                    int days = 7 * sd.DiffBw + sd.DiffBd;
                    ResultB.Text = sd.Day1B.AddDays(sd.Minus ? -days : days).ToString("d", App.Culture);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // The moved date lies outside the calendar.
                }
            }
        }
    }
}
