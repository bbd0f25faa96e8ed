/*
 * Builds a scrolling list of month models and a grouping of them into threes, binds both through a
 * shared context object, and keeps the current-day mark up to date. OnNavigatedTo orders the
 * button panels by handedness and rebuilds the models only when the culture, start year, length or
 * trial status differs from the snapshot kept from the last build, then restarts the timer that
 * OnNavigatedFrom stops. The timer's tick moves the today mark when the date rolls over, and
 * Loaded scrolls to the current month on first load only. The quarter pivot is driven by a
 * QuarterManager that is set up when that pivot item first loads and set up again if the culture
 * name changes.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Globalization;
using System.Threading;

namespace WelleVex
{
    /*
     * Calendar Model
     */
    public partial class MainPage : PhoneApplicationPage
    {
        #region Fields

        // Models
        public ObservableCollection<MonthModel> Models = null;

        // "Used" of local variables.
        private SettingsData mSettingsDataUsed = new SettingsData();
        /// <summary>
        /// Together with mSettingsDataUsed, holds the values the current Models were built from;
        /// OnNavigatedTo compares them with the live settings to decide whether to rebuild.
        /// </summary>
        private bool mIsTrialUsed = false;

        // Timer
        private System.Windows.Threading.DispatcherTimer mTimer =
            new System.Windows.Threading.DispatcherTimer();

        // Scroller
        private ScrollViewer mScrollViewer = null;

        // Today
        private DateTime mToday = DateTime.Now;
        /// <summary>
        /// Index in Models of the current month, or -1 when the built range doesn't contain it;
        /// GotoToday passes it straight to ScrollToVerticalOffset.
        /// </summary>
        private int mNowPosition = 0;

        // Initializer
        private bool mInitial = true;

        // Context: (Used by Data Binding)
        private MainContext mMainContext = new MainContext();

        // Quarter View
        private QuarterManager mQuarterManager = new QuarterManager();
        /// <summary>
        /// Set once the quarter manager has been initialised by MainPivot_LoadedPivotItem; until
        /// then OnNavigatedTo skips reapplying the quarter start.
        /// </summary>
        private bool mInit = false;
        /// <summary>
        /// Culture name in effect at the last quarter initialisation, compared so a culture change
        /// triggers a fresh Init.
        /// </summary>
        private string mPivot4CultureName;
        #endregion Fields

        #region Constructor

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Interval timer.
            mTimer.Interval = new TimeSpan(0, 0, 5);
            // The timer is only configured here; OnNavigatedTo starts it.
            mTimer.Tick += new EventHandler(mTimer_Tick);

            // Click on the today's mark.
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        #endregion Constructor

        #region Today Markers

        /// <summary>
        /// Compares the date parts only, so 08:00 and 23:59 on the same day count as equal.
        /// </summary>
        private bool SameDay(DateTime dt1, DateTime dt2)
        {
            return (dt1.Year == dt2.Year) && (dt1.Month == dt2.Month) && (dt1.Day == dt2.Day);
        }

        private void mTimer_Tick(object sender, EventArgs e)
        {
            if (Models != null)
            {
                DateTime now = DateTime.Now;
                // Ticks every 5 seconds during 23:58 and 23:59 and every 60 seconds otherwise, so
                // the rollover past midnight is seen within about 5 seconds; at 12:30 the interval
                // becomes 60.
                mTimer.Interval = new TimeSpan(0, 0, now.Hour >= 23 && now.Minute >= 58 ? 5 : 60);
                // Only on a day change is every model rewritten: the matching month gets the new
                // day number, all others -1, and mNowPosition follows the matching index or stays
                // -1.
                if (!SameDay(now, mToday))
                {
                    mToday = now;
                    mNowPosition = -1;
                    for(int i = 0; i < Models.Count; ++i)
                    {
                        MonthModel model = Models[i];
                        if ((model.Month == now.Month) && (model.Year == now.Year))
                        {
                            model.Today = now.Day;
                            mNowPosition = i;
                        }
                        else
                        {
                            model.Today = -1;
                        }
                    }
                }
            }
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes the first visual child of ListBox1 as its ScrollViewer; if it isn't one, the
            // as-cast yields null and the scroll and paging handlers do nothing.
            mScrollViewer = (VisualTreeHelper.GetChild(ListBox1, 0) as ScrollViewer);
            // Scrolling to today happens on the first load only, so coming back from another page
            // keeps the user's scroll position.
            if (mInitial)
            {
                GotoToday();
                mInitial = false;
            }
        }
        #endregion Today Markers

        #region Initialize

        // Event: Navigated-From:mTimer.Stop()
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.WriteLine("OnNavigated-From MainPage");
            // The timer is stopped while the page is hidden; OnNavigatedTo resets the interval to
            // 5 seconds and restarts it.
            this.mTimer.Stop();
        }

        // Event: Navigated-To: InitModels(), when needed.
        // Event: Navigated-To: mTimer.Start()
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.WriteLine("OnNavigated-To   MainPage");
            try
            {
                SettingsData sd = App.SettingsData;

                // ---------- Buttons ----------

                // Move Buttons.
                // .....left-handed....
                if (sd.LeftHanded)
                {
                    // Left-handed: ButtonPanel is moved to the end so ListBox1 comes first;
                    // right-handed does the opposite, moving ListBox1 to the end.
                    if (ButtonsListBoxPanel.Children.IndexOf(ListBox1) != 0)
                    {
                        ButtonsListBoxPanel.Children.Remove(ButtonPanel);
                        ButtonsListBoxPanel.Children.Add(ButtonPanel);
                    }
                }
                else
                {
                    if (ButtonsListBoxPanel.Children.IndexOf(ButtonPanel) != 0)
                    {
                        ButtonsListBoxPanel.Children.Remove(ListBox1);
                        ButtonsListBoxPanel.Children.Add(ListBox1);
                    }
                }
                // -------- Quarter --------
                if (!sd.LeftHanded)
                {
                    // The quarter pivot uses the opposite order: right-handed keeps QuarterPanel
                    // first, left-handed puts ButtonPanel4 first.
                    if (ButtonsListBoxPanel4.Children.IndexOf(QuarterPanel) != 0)
                    {
                        ButtonsListBoxPanel4.Children.Remove(ButtonPanel4);
                        ButtonsListBoxPanel4.Children.Add(ButtonPanel4);
                    }
                }
                else
                {
                    if (ButtonsListBoxPanel4.Children.IndexOf(ButtonPanel4) != 0)
                    {
                        ButtonsListBoxPanel4.Children.Remove(QuarterPanel);
                        ButtonsListBoxPanel4.Children.Add(QuarterPanel);
                    }
                }

                // ---------- Models ----------

                // No changes.
                if ((mSettingsDataUsed.ExplicitCulture == sd.ExplicitCulture) &&
                    (mSettingsDataUsed.UseExplicitCulture == sd.UseExplicitCulture) &&
                    (mSettingsDataUsed.StartYear == sd.StartYear) &&
                    (mSettingsDataUsed.Length == sd.Length) &&
                    (mIsTrialUsed == App.IsTrial))
                {
                    // Nothing changed.
                }
                // Data changed.
                else
                {
                    // HowTo Change Region and Language
                    // http://stackoverflow.com/questions/574734/change-wpf-language-on-the-fly
                    if (App.SettingsData.UseExplicitCulture)
                    {
                        try
                        {
                            // The CultureInfo constructor throws for a name the platform doesn't
                            // know; the catch informs the user and falls back to the thread's
                            // current culture.
                            App.Culture = new CultureInfo(App.SettingsData.ExplicitCulture);
                        }
                        catch
                        {
                            MessageBox.Show("MESSAGE: The region format you chose is not supported by this phone. Please go to the App's Settings page.");
                            App.Culture = Thread.CurrentThread.CurrentCulture;
                        }
                    }
                    else
                    {
                        App.Culture = Thread.CurrentThread.CurrentCulture;
                    }

                    // Reset so the first month that matches today in the loop below sets it; if
                    // none matches it stays -1.
                    mNowPosition = -1;

                    // Start year and months.
                    DateTime dt = DateTime.Now;
                    // mToday is reset to build time so the timer's day-change check starts from
                    // this build.
                    mToday = dt;
                    DateTime start;
                    int months;

                    // Trial version => 12 months starting ten months ago.
                    if (App.IsTrial)
                    {
                        // Ten months back from today, taken from the first of that month, for 12
                        // months: in March the range runs from May through April, with the current
                        // month at index 10.
                        DateTime dt2 = dt.AddMonths(-10);
                        start = new DateTime(dt2.Year, dt2.Month, 1);
                        months = 12;
                    }
                    // Standard version => 12 months x years.
                    else
                    {
                        // Starts on 1 January of StartYear and covers whole years; a Length of 3
                        // gives 36 months, and a Length of 0 gives an empty list with mNowPosition
                        // left at -1.
                        start = new DateTime(App.SettingsData.StartYear, 1, 1);
                        months = App.SettingsData.Length * 12;
                    }

                    MainPivot.Title = App.IsTrial ? "[FP]  FLOWING CALENDAR  (Trial: With limitations)" : "[FP]  FLOWING CALENDAR";

                    ModelCreator creator = new ModelCreator();
                    Models = new ObservableCollection<MonthModel>();
                    ObservableCollection<Quarter> quarters = new ObservableCollection<Quarter>();

                    // Create all months.
                    Quarter q = null;
                    // start is always the first of a month, so AddMonths never has to clamp a day
                    // and each step lands on the next month.
                    for (int i = 0; i < months; ++i, start = start.AddMonths(1))
                    {
                        // Create.
                        MonthModel model = creator.CreateModel(start);

                        // Today's mark
                        if ((dt.Year == start.Year) && (dt.Month == start.Month))
                        {
                            // Keeps only the first matching index, although with consecutive
                            // months at most one can match.
                            if (mNowPosition < 0)
                            {
                                mNowPosition = i;
                            }
                            model.Today = dt.Day;
                        }

                        // Add
                        Models.Add(model);
                        // Every run of three consecutive models becomes one Quarter, counted from
                        // the start month; in standard mode that is January, so groups match
                        // calendar quarters, while in trial mode they follow the trial start.
                        switch (i % 3)
                        {
                            case 0:
                                q = new Quarter();
                                quarters.Add(q);
                                q.M1 = model;
                                break;
                            case 1:
                                q.M2 = model;
                                break;
                            case 2:
                                q.M3 = model;
                                break;
                        }
                    }

                    // Update bindings.
                    DataContext = null;
                    // DataContext is cleared before being set back to the same mMainContext
                    // instance so the bindings pick up the new collections.
                    mMainContext.ModelsA = Models;
                    mMainContext.ModelsB = quarters;
                    DataContext = mMainContext;

                    // Update "used" values.
                    mSettingsDataUsed.ExplicitCulture = sd.ExplicitCulture;
                    // The snapshot is updated only after a complete rebuild; if an exception
                    // escapes earlier, the old values remain and the next navigation tries again.
                    mSettingsDataUsed.UseExplicitCulture = sd.UseExplicitCulture;
                    mSettingsDataUsed.StartYear = sd.StartYear;
                    mSettingsDataUsed.Length = sd.Length;
                    mIsTrialUsed = App.IsTrial;

                    // Visibility.
                    Buy.Visibility = App.IsTrial ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
            }

            // Quarter Preferences.
            if (mInit)
            {
                // On return from another page the quarter start is reapplied from settings, but
                // only once the manager exists; before that the pivot's load handler does it.
                mQuarterManager.SetFirstMonth(App.SettingsData.QuarterDate);
            }

            // Timer
            this.mTimer.Interval = new TimeSpan(0, 0, 5);
            // The first tick comes after 5 seconds; mTimer_Tick then sets its own interval.
            this.mTimer.Start();
        }
        #endregion Initialize

        #region Actions

        // Go-to-Today
        private void GotoToday()
        {
            // Needs both the scroll viewer from Loaded and a current month inside the built range.
            if ((mScrollViewer != null) && (mNowPosition >= 0))
            {
                mScrollViewer.ScrollToVerticalOffset(mNowPosition);
            }
        }

        // Event: Go-to-Today
        private void Button_Click_Now(object sender, RoutedEventArgs e)
        {
            GotoToday();
        }

        // Event: De-select
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            // Clearing the selection at once keeps a tapped month from staying highlighted.
            lb.SelectedItem = null;
        }

        // Event: Page-Up
        private void Button_Click_Minus(object sender, RoutedEventArgs e)
        {
            if (mScrollViewer != null)
            {
                // Floor after subtracting a small amount moves to the previous whole offset even
                // from an exact one: 5 becomes 4, 5.4 becomes 5.
                mScrollViewer.ScrollToVerticalOffset(Math.Floor(mScrollViewer.VerticalOffset - 0.0001));
            }
        }

        // Event: Page-Down
        private void Button_Click_Plus(object sender, RoutedEventArgs e)
        {
            if (mScrollViewer != null)
            {
                // Ceiling after adding a small amount moves to the next whole offset: 5 becomes 6,
                // 5.4 becomes 6.
                mScrollViewer.ScrollToVerticalOffset(Math.Ceiling(mScrollViewer.VerticalOffset + 0.0001));
            }
        }

        // Event: GOTO-Settings
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The buy button leads to the same settings page as the settings button.
        /// </summary>
        private void Button_Click_Buy(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        // Event: GOTO-Start
        private void Button_Click_LiveTile(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/LiveTilePage.xaml", UriKind.Relative));
        }

        #endregion Actions

        #region Pivot

        private void MainPivot_LoadedPivotItem(object sender, PivotItemEventArgs e)
        {
            switch(e.Item.Name)
            {
                case "Pivot2":
                    // The lists in the second and third pivot items are made visible when their
                    // item loads.
                    ListBox2a.Visibility = Visibility.Visible;
                    ListBox2b.Visibility = Visibility.Visible;
                    break;
                case "Pivot3":
                    ListBox3.Visibility = Visibility.Visible;
                    break;
                case "Pivot4":
                    // Because !mInit is tested first, the culture-name comparison runs only once
                    // mPivot4CultureName has been set.
                    if (!mInit || (String.Compare(App.Culture.Name, mPivot4CultureName) != 0))
                    {
                        this.mQuarterManager.Init(QuarterPanel);
                        this.mQuarterManager.SetFirstMonth(App.SettingsData.QuarterDate);
                        mPivot4CultureName = App.Culture.Name;
                        mInit = true;
                    }
                    break;
            }
        }

        private void Button_Click_Pivot4(object sender, RoutedEventArgs e)
        {
            // The RepeatButton's name selects the step passed to Increment: P1 +1, M1 -1, P12 +12,
            // M12 -12; any other name does nothing.
            switch ((sender as System.Windows.Controls.Primitives.RepeatButton).Name)
            {
                case "P1":
                    mQuarterManager.Increment(1);
                    break;
                case "M1":
                    mQuarterManager.Increment(-1);
                    break;
                case "P12":
                    mQuarterManager.Increment(12);
                    break;
                case "M12":
                    mQuarterManager.Increment(-12);
                    break;
            }

        }

        private void Button_Click_Pivot4_Today(object sender, RoutedEventArgs e)
        {
            // The full version starts the quarter view at the current month; the trial version
            // starts it one month earlier.
            if (!App.IsTrial)
            {
                this.mQuarterManager.SetFirstMonth(DateTime.Now);
            }
            else
            {
                this.mQuarterManager.SetFirstMonth(DateTime.Now.AddMonths(-1));
            }
        }

        private void Button_Click_Pivot4_Goto(object sender, RoutedEventArgs e)
        {
            // Opens the month picker; on return OnNavigatedTo reapplies QuarterDate from settings
            // if the quarter manager is initialised.
            this.NavigationService.Navigate(new Uri("/SelectMonthPage.xaml", UriKind.Relative));
        }
        #endregion Pivot



    }

}
