/*
 * Holds one month's display data and builds its title, adding the Japanese era and era year when
 * the app culture is Japanese. The era is found by comparing a date against five fixed start
 * dates, and the JapaneseCalendar supplies the year within that era. Today raises PropertyChanged
 * only when its value actually changes, so bound views redraw; the other properties raise nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;

namespace WelleVex
{
    public class MonthModel : INotifyPropertyChanged
    {
        private static JapaneseCalendar sJapaneseCalendar = new JapaneseCalendar();

        /// <summary>
        /// Indexed by era - 1, so the order must match the era numbers returned by GetEra (1 to 5).
        /// </summary>
        private static string[] eraStrings = {"M", "T", "S", "H", "R"};
        /// <summary>
        /// These are the lower bounds of eras 1 to 5, which GetEra checks newest first. A date
        /// equal to a bound belongs to the newer era.
        /// </summary>
        private static DateTime dateM = new DateTime(1868, 9, 8);
        private static DateTime dateT = new DateTime(1912, 7, 12);
        private static DateTime dateS = new DateTime(1926, 12, 25);
        private static DateTime dateH = new DateTime(1989,  1,  8);
        private static DateTime dateR = new DateTime(2019,  5,  1);

        /// <summary>
        /// Returns 0 for dates before dateM, otherwise 1 to 5 for the era the date falls in.
        /// </summary>
        public static int GetEra(DateTime date)
        {
            int era;
            if (date >= dateR) {
                era = 5;
            } else if (date >= dateH) {
                era = 4;
            } else if (date >= dateS) {
                era = 3;
            } else if (date >= dateT) {
                era = 2;
            } else if (date >= dateM) {
                era = 1;
            } else {
                era = 0;
            }
            return era;
        }
        /// <summary>
        /// Leaves year untouched when the era is 0. The calendar is therefore only asked for the
        /// year of dates on or after dateM.
        /// </summary>
        public static void GetEraAndYear(DateTime date, ref int era, ref int year)
        {
            era = GetEra(date);
            if (era > 0) {
                year = sJapaneseCalendar.GetYear(date);
            }
        }
        public static string GetEraAndYear(DateTime date)
        {
            int era = 0;
            int year = 0;
            GetEraAndYear(date, ref era, ref year);
            // Example: a date with era 4 and calendar year 5 gives "H5". Any date before dateM
            // gives "-".
            return (era > 0) ? string.Format("{0}{1}", eraStrings[era - 1], year) : "-";
        }

        public int[] The42Days { get; set; }
        public int[] The6Weeks { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }

        private int mToday;
        public int Today
        {
            get
            {
                return mToday;
            }
            set
            {
                if (mToday != value)
                {
                    mToday = value;
                    OnChanged("Today");
                }
            }
        }
        public string Title
        {
            get
            {
                // Month must be 1 to 12. This lookup runs before the try, so any other value
                // throws out of the getter.
                string monthStr = App.Culture.DateTimeFormat.MonthNames[Month - 1];
                if (App.IsJapaneseCulture)
                {
                    try
                    {
                        DateTime t = new DateTime(Year, Month, 1);
                        string eraAndYear = GetEraAndYear(t);

                        // Only months that start before dateH can contain an era change here, so
                        // the title adds ", " and the era of the month's last day. January 1989:
                        // the 1st is at or after dateS ("S") and the 31st is at or after dateH
                        // ("H"). A month starting on dateR needs no second part.
                        if (t < dateH) {
                            if (Year == 1989 && Month == 1) {
                                eraAndYear += ", ";
                                eraAndYear += GetEraAndYear(new DateTime(Year, Month, 31));
                            } else if (Year == 1926 && Month == 12) {
                                eraAndYear += ", ";
                                eraAndYear += GetEraAndYear(new DateTime(Year, Month, 31));
                            } else if (Year == 1912 && Month == 7) {
                                eraAndYear += ", ";
                                eraAndYear += GetEraAndYear(new DateTime(Year, Month, 31));
                            } else if (Year == 1868 && Month == 9) {
                                eraAndYear += ", ";
                                eraAndYear += GetEraAndYear(new DateTime(Year, Month, 30));
                            }
                        }
                        return string.Format("{0} / {1} / {2}", Year, eraAndYear, monthStr);
                    }
                    catch { }
                }
                // Reached for non-Japanese cultures and whenever building the Japanese title
                // throws. It shows the month number, the year and the month name.
                return string.Format("{0} / {1} / {2}", Month, Year, monthStr);
            }
        }

        public MonthModel()
        {
            // -1 is the same "not the current month" value that DateAndMonthModel assigns.
            this.mToday = -1;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
