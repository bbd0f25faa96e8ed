/*
 * Holds app-wide static state for a phone application. Settings are loaded from isolated storage
 * on launch or activation, given defaults, and written back on deactivation or closing, while a
 * second settings object is built on demand with today's date. The Culture setter caches calendar
 * data and also sets FirstDayOfWeek, which fills the week-day arrays created in the static
 * constructor, so Culture must be set before FirstDayOfWeek or GetCalendarWeek is used. A fixed
 * table of culture codes and display names is copied into an observable collection at construction
 * and searched by exact name.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using System.Windows.Controls;
using System.Globalization;

namespace WelleVex
{
    public partial class App : Application
    {
        /// <summary>
        /// Backing field for SettingsData2; stays null until the property is first read.
        /// </summary>
        private static SettingsData2 sSettingsData2 = null;

        public static SettingsData SettingsData { get; set; }
        public static SettingsData2 SettingsData2
        {
            get
            {
                // The first read builds the instance with all three dates at midnight of the
                // current local day, Minus false and both differences zero; every later read
                // returns that same instance.
                if (sSettingsData2 == null)
                {
                    DateTime now = DateTime.Now;
                    // Drops the time of day, so a call at 2:35 pm yields the same calendar day at
                    // 00:00.
                    DateTime curDay = new DateTime(now.Year, now.Month, now.Day);
                    sSettingsData2 = new SettingsData2();
                    sSettingsData2.Day1 = curDay;
                    sSettingsData2.Day2 = curDay;
                    sSettingsData2.Day1B = curDay;
                    sSettingsData2.Minus = false;
                    sSettingsData2.DiffBw = 0;
                    sSettingsData2.DiffBd = 0;
                }
                return sSettingsData2;
            }
        }

        #region --- const ---

        /// <summary>
        /// Null until Culture is assigned, so the Culture getter returns null before then.
        /// </summary>
        private static CultureInfo mCulture;
        /// <summary>
        /// Culture day number (0 = Sunday) shown in the first week-day column.
        /// </summary>
        private static int mFirstDayOfWeek;
        public static string[] WeekDayNames { get; private set; }
        public static int[] WeekDayNums { get; private set; }

        /// <summary>
        /// These four fields are cached by the Culture setter and read by GetCalendarWeek, which
        /// needs Culture to have been set first.
        /// </summary>
        private static CalendarWeekRule TheCalendarWeekRule;
        private static DayOfWeek TheFirstDayOfWeek;
        private static Calendar TheCalendar;
        private static bool IsFirstFourDayWeek;

        public static bool IsJapaneseCulture { get; private set; }
        /// <summary>
        /// Compares the phone theme resource PhoneLightThemeVisibility with Visible to tell whether
        /// the light theme is active.
        /// </summary>
        public static bool IsLightTheme
        {
            get
            {
                return (Visibility)Application.Current.Resources["PhoneLightThemeVisibility"]
                    == System.Windows.Visibility.Visible;
            }
        }

        public static CultureInfo Culture
        {
            get { return mCulture; }

            set
            {
                // mCulture is assigned first because the FirstDayOfWeek setter on the next line
                // reads its day names.
                mCulture = value;

                FirstDayOfWeek = (int)mCulture.DateTimeFormat.FirstDayOfWeek;
                TheCalendarWeekRule = mCulture.DateTimeFormat.CalendarWeekRule;
                TheFirstDayOfWeek = mCulture.DateTimeFormat.FirstDayOfWeek;
                TheCalendar = mCulture.Calendar;
                // True only for the ISO 8601 combination (Gregorian calendar, first-four-day-week
                // rule, Monday start); this enables the late-December correction in
                // GetCalendarWeek.
                IsFirstFourDayWeek = (TheCalendar is GregorianCalendar) && TheCalendarWeekRule == CalendarWeekRule.FirstFourDayWeek && TheFirstDayOfWeek == DayOfWeek.Monday;

                // Exact name comparison, so only the specific ja-JP culture sets the flag, not
                // other Japanese culture names.
                IsJapaneseCulture = mCulture.Name == "ja-JP";
            }
        }

        public static int FirstDayOfWeek
        {
            get { return mFirstDayOfWeek; }

            set
            {
                // Expects a value from 0 to 6 and an assigned Culture; a negative value would give
                // a negative index below.
                mFirstDayOfWeek = value;
                string[] shortestDayNames = mCulture.DateTimeFormat.ShortestDayNames;
                for (int i = 0; i < 7; i++)
                {
                    // Rotates the week to start at the chosen day. For value 1 (Monday),
                    // WeekDayNums becomes 1,2,3,4,5,6,0 and WeekDayNames runs from Monday's
                    // shortest name to Sunday's.
                    int k = (value + i) % 7;
                    WeekDayNums[i] = k;
                    WeekDayNames[i] = shortestDayNames[k];
                }
            }
        }

        public static int GetCalendarWeek(int year, int month, int day)
        {
            // Builds a DateTime from the parts, which throws for an invalid date such as month 13
            // or February 30.
            return GetCalendarWeek(new DateTime(year, month, day));
        }

        public static int GetCalendarWeek(DateTime day)
        {
            // The .NET GetWeekOfYear counts late-December days in the year they fall in, so with
            // the ISO rule a day that ISO puts in week 1 of the next year can come back as week
            // 53.
            int woy = TheCalendar.GetWeekOfYear(day, TheCalendarWeekRule, TheFirstDayOfWeek);

            if (IsFirstFourDayWeek)
            {
                int date = day.Day;
                // Converts DayOfWeek, where Sunday is 0, to ISO numbering with Monday 1 through
                // Sunday 7.
                int isoDayOfWeek = day.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)day.DayOfWeek;
                // A late-December day belongs to next year's week 1 when its week's Thursday falls
                // in January. Example: December 30 on a Tuesday gives 2 <= 30 - 28, so woy becomes
                // 1; December 31 on a Thursday gives 4 <= 3, false, so the computed week is kept.
                if (day.Month == 12 && 29 <= date && date <= 31 && isoDayOfWeek <= date - 28)
                {
                    woy = 1;
                }
            }

            return woy;
        }

        /// <summary>
        /// Culture code and display name pairs; LoadData copies them into Cultures in this order,
        /// which is also the order FindCulture searches.
        /// </summary>
        private static Culture[] mCultureArray = new Culture[] {
            new Culture("af-ZA", "Afrikaans (South Africa)"),
new Culture("sq-AL", "Albanian (Albania)"),
new Culture("az-Cyrl-AZ", "Azeri (Cyrillic, Azerbaijan)"),
new Culture("az-Latn-AZ", "Azeri (Latin, Azerbaijan)"),
new Culture("eu-ES", "Basque (Basque)"),
new Culture("be-BY", "Belarusian (Belarus)"),
new Culture("bg-BG", "Bulgarian (Bulgaria)"),
new Culture("ca-ES", "Catalan (Catalan)"),
new Culture("zh-CN", "Chinese (People's Republic of China)"),
new Culture("zh-SG", "Chinese (Singapore)"),
new Culture("zh-HK", "Chinese (Hong Kong S.A.R.)"),
new Culture("zh-MO", "Chinese (Macao S.A.R.)"),
new Culture("zh-TW", "Chinese (Taiwan)"),
new Culture("hr-HR", "Croatian (Croatia)"),
new Culture("cs-CZ", "Czech (Czech Republic)"),
new Culture("da-DK", "Danish (Denmark)"),
new Culture("nl-BE", "Dutch (Belgium)"),
new Culture("nl-NL", "Dutch (Netherlands)"),
new Culture("en-AU", "English (Australia)"),
new Culture("en-BZ", "English (Belize)"),
new Culture("en-CA", "English (Canada)"),
new Culture("en-029", "English (Caribbean)"),
new Culture("en-IN", "English (India)"),
new Culture("en-IE", "English (Ireland)"),
new Culture("en-JM", "English (Jamaica)"),
new Culture("en-MY", "English (Malaysia)"),
new Culture("en-NZ", "English (New Zealand)"),
new Culture("en-PH", "English (Republic of the Philippines)"),
new Culture("en-SG", "English (Singapore)"),
new Culture("en-ZA", "English (South Africa)"),
new Culture("en-TT", "English (Trinidad and Tobago)"),
new Culture("en-GB", "English (United Kingdom)"),
new Culture("en-US", "English (United States)"),
new Culture("en-ZW", "English (Zimbabwe)"),
new Culture("et-EE", "Estonian (Estonia)"),
new Culture("fo-FO", "Faroese (Faroe Islands)"),
new Culture("fil-PH", "Filipino (Philippines)"),
new Culture("fi-FI", "Finnish (Finland)"),
new Culture("fr-BE", "French (Belgium)"),
new Culture("fr-CA", "French (Canada)"),
new Culture("fr-FR", "French (France)"),
new Culture("fr-LU", "French (Luxembourg)"),
new Culture("fr-MC", "French (Principality of Monaco)"),
new Culture("fr-CH", "French (Switzerland)"),
new Culture("gl-ES", "Galician (Galician)"),
new Culture("de-AT", "German (Austria)"),
new Culture("de-DE", "German (Germany)"),
new Culture("de-LI", "German (Liechtenstein)"),
new Culture("de-LU", "German (Luxembourg)"),
new Culture("de-CH", "German (Switzerland)"),
new Culture("el-GR", "Greek (Greece)"),
new Culture("hu-HU", "Hungarian (Hungary)"),
new Culture("is-IS", "Icelandic (Iceland)"),
new Culture("id-ID", "Indonesian (Indonesia)"),
new Culture("it-IT", "Italian (Italy)"),
new Culture("it-CH", "Italian (Switzerland)"),
new Culture("ja-JP", "Japanese (Japan)"),
new Culture("sw-KE", "Kiswahili (Kenya)"),
new Culture("ko-KR", "Korean (Korea)"),
new Culture("ky-KG", "Kyrgyz (Kyrgyzstan)"),
new Culture("lv-LV", "Latvian (Latvia)"),
new Culture("lt-LT", "Lithuanian (Lithuania)"),
new Culture("mk-MK", "Macedonian (Former Yugoslav Republic of Macedonia)"),
new Culture("ms-BN", "Malay (Brunei Darussalam)"),
new Culture("ms-MY", "Malay (Malaysia)"),
new Culture("mn-MN", "Mongolian (Cyrillic, Mongolia)"),
new Culture("nb-NO", "Norwegian, Bokmål (Norway)"),
new Culture("nn-NO", "Norwegian, Nynorsk (Norway)"),
new Culture("pl-PL", "Polish (Poland)"),
new Culture("pt-BR", "Portuguese (Brazil)"),
new Culture("pt-PT", "Portuguese (Portugal)"),
new Culture("ro-RO", "Romanian (Romania)"),
new Culture("ru-RU", "Russian (Russia)"),
new Culture("sr-Cyrl-ME", "Serbian (Cyrillic, Montenegro)"),
new Culture("sr-Cyrl-CS", "Serbian (Cyrillic, Serbia)"),
new Culture("sr-Cyrl-RS", "Serbian (Cyrillic, Serbia)"),
new Culture("sr-Latn-ME", "Serbian (Latin, Montenegro)"),
new Culture("sr-Latn-CS", "Serbian (Latin, Serbia)"),
new Culture("sr-Latn-RS", "Serbian (Latin, Serbia)"),
new Culture("sk-SK", "Slovak (Slovakia)"),
new Culture("sl-SI", "Slovenian (Slovenia)"),
new Culture("es-AR", "Spanish (Argentina)"),
new Culture("es-VE", "Spanish (Venezuela)"),
new Culture("es-BO", "Spanish (Bolivia)"),
new Culture("es-CL", "Spanish (Chile)"),
new Culture("es-CO", "Spanish (Colombia)"),
new Culture("es-CR", "Spanish (Costa Rica)"),
new Culture("es-DO", "Spanish (Dominican Republic)"),
new Culture("es-EC", "Spanish (Ecuador)"),
new Culture("es-SV", "Spanish (El Salvador)"),
new Culture("es-GT", "Spanish (Guatemala)"),
new Culture("es-HN", "Spanish (Honduras)"),
new Culture("es-MX", "Spanish (Mexico)"),
new Culture("es-NI", "Spanish (Nicaragua)"),
new Culture("es-PA", "Spanish (Panama)"),
new Culture("es-PY", "Spanish (Paraguay)"),
new Culture("es-PE", "Spanish (Peru)"),
new Culture("es-PR", "Spanish (Puerto Rico)"),
new Culture("es-ES", "Spanish (Spain)"),
new Culture("es-US", "Spanish (United States)"),
new Culture("es-UY", "Spanish (Uruguay)"),
new Culture("sv-FI", "Swedish (Finland)"),
new Culture("sv-SE", "Swedish (Sweden)"),
new Culture("tt-RU", "Tatar (Russia)"),
new Culture("tr-TR", "Turkish (Turkey)"),
new Culture("uk-UA", "Ukrainian (Ukraine)"),
new Culture("uz-Cyrl-UZ", "Uzbek (Cyrillic, Uzbekistan)"),
            new Culture("uz-Latn-UZ", "Uzbek (Latin, Uzbekistan)"),
        };

        #endregion

        public static void WriteLine(string text)
        {
        }

        /// <summary>
        /// Created in InitializePhoneApplication and made the RootVisual on its first navigation.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        #region Settings File

        /// <summary>
        /// Returns null when the SettingsData key is absent or when the stored value is not a
        /// SettingsData, because of the as cast.
        /// </summary>
        private SettingsData LoadFromStorage()
        {
            SettingsData settingsData;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("SettingsData"))
            {
                settingsData = IsolatedStorageSettings.ApplicationSettings["SettingsData"] as SettingsData;
            }
            else
            {
                settingsData = null;
            }

            return settingsData;
        }

        private void StoreToStorage(SettingsData value)
        {
            // Overwrites any earlier value under the same key in the application settings
            // dictionary.
            IsolatedStorageSettings.ApplicationSettings["SettingsData"] = value;
        }
        
        #endregion

        static App()
        {
            // Allocates both seven-slot arrays before any FirstDayOfWeek assignment writes into
            // them.
            WeekDayNums = new int[7];
            WeekDayNames = new string[7];
        }

        /// <summary>
        /// Cultures is filled before InitializeComponent and phone initialization, so the
        /// collection exists from the start of construction.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Initialize languages
            LoadData();

            // Standard Silverlight/XNA initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        private void DetermineIsTrial()
        {
            LicenseInformation licenseInfo = new LicenseInformation();
            // Reads the trial state from the Marketplace license; Init calls this before applying
            // the defaults that depend on it.
            IsTrial = licenseInfo.IsTrial();
        }

        public static bool IsTrial { get; private set; }

        /// <summary>
        /// Runs on both launch and activation. It loads the stored settings or creates new ones,
        /// then fills unset values: StartYear 0 becomes the current year, Length 0 becomes 10, and
        /// an empty ExplicitCulture becomes en-US. It does not assign Culture.
        /// </summary>
        private void Init()
        {
            DetermineIsTrial();
            SettingsData = LoadFromStorage();
            if (SettingsData == null)
            {
                SettingsData = new SettingsData();
            }
            DateTime now = DateTime.Now;
            if (SettingsData.StartYear == 0)
            {
                SettingsData.StartYear = now.Year;
            }
            if (SettingsData.Length == 0)
            {
                SettingsData.Length = 10;
            }
            if (string.IsNullOrEmpty(SettingsData.ExplicitCulture))
            {
                SettingsData.ExplicitCulture = "en-US";
            }

            // In trial mode QuarterDate is reset to one month before now on every Init, replacing
            // any stored value; otherwise it is set to now only while it still holds
            // DateTime.MinValue.
            if (IsTrial)
            {
                SettingsData.QuarterDate = now.AddMonths(-1);
            }
            else if (SettingsData.QuarterDate == DateTime.MinValue)
            {
                SettingsData.QuarterDate = now;
            }
        }
    
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            WriteLine("Application_Launching");
            Init();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            WriteLine("Application_Activated");
            Init();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            WriteLine("Application_Deactivated");
            // Settings are stored on deactivation as well as on closing, since each event runs in
            // its own case and neither handler runs for the other.
            StoreToStorage(SettingsData);
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            WriteLine("Application_Closing");
            StoreToStorage(SettingsData);
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guard so a second call does not create another frame or attach the handlers twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The frame becomes RootVisual only after its first navigation, and that handler then
            // detaches itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

        /// <summary>
        /// Instance collection filled once by LoadData from the static culture table.
        /// </summary>
        public ObservableCollection<Culture> Cultures { get; set; }

        private void LoadData()
        {
            Cultures = new ObservableCollection<Culture>();
            foreach (Culture c in App.mCultureArray)
            {
                Cultures.Add(c);
            }
        }

        /// <summary>
        /// Linear search that returns the first culture whose Name equals the argument under the
        /// case-sensitive, ordinal string comparison, or null when nothing matches.
        /// </summary>
        public Culture FindCulture(string name)
        {
            Culture theCulture = null;
            foreach (Culture c in Cultures)
            {
                if (c.Name == name)
                {
                    theCulture = c;
                    break;
                }
            }
            return theCulture;
        }
    }
}
