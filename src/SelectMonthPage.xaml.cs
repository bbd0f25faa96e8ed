/*
 * Lets the user pick a month and a four-digit year, with one group of buttons per digit. The
 * choice is written back to App.SettingsData.QuarterDate when the page is left. Year is not
 * stored: it is computed from the four digit properties, and setting it splits the value into
 * them. Each digit setter also reports a Year change, so bindings to the whole year refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace WelleVex
{
    public partial class SelectMonthPage : PhoneApplicationPage, INotifyPropertyChanged
    {
        public SelectMonthPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These are the year's digits: Year multiplies mYXXX by 1000, mXYXX by 100, mXXYX by 10
        /// and mXXXY by 1.
        /// </summary>
        int mYXXX;
        int mXYXX;
        int mXXYX;
        int mXXXY;
        int mMonth;
        
        public int Month
        {
            get
            {
                return mMonth;
            }
            set
            {
                mMonth = value;
                OnChanged("Month");
            }
        }
        public int YXXX
        {
            get
            {
                return mYXXX;
            }
            set
            {
                mYXXX = value;
                OnChanged("YXXX");
                OnChanged("Year");
            }
        }
        public int XYXX
        { get { return mXYXX; } set { mXYXX = value; OnChanged("XYXX"); OnChanged("Year"); } }
        public int XXYX
        { get { return mXXYX; } set { mXXYX = value; OnChanged("XXYX"); OnChanged("Year"); } }
        public int XXXY
        { get { return mXXXY; } set { mXXXY = value; OnChanged("XXXY"); OnChanged("Year"); } }

        public int Year
        {
            get
            {
                // Example: digits 2, 0, 1, 9 give 2019.
                return YXXX * 1000 + XYXX * 100 + XXYX * 10 + XXXY;
            }
            set
            {
                // Splits the value with repeated % 10 and / 10, so 2019 sets XXXY 9, XXYX 1, XYXX
                // 0 and YXXX 2. Digits above the thousands are dropped. Each assignment raises
                // Year again, so listeners see four Year changes.
                XXXY = value % 10;
                value /= 10;
                XXYX = value % 10;
                value /= 10;
                XYXX = value % 10;
                value /= 10;
                YXXX = value % 10;

            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            this.Year = App.SettingsData.QuarterDate.Year;
            this.Month = App.SettingsData.QuarterDate.Month;
            // Year and Month are loaded first, so the bound controls show the stored first month.
            base.DataContext = this;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (!App.IsTrial)
            {
                // Year 0 becomes 1, and January of year 1 becomes February. This matches the lower
                // limit that QuarterManager.Increment keeps.
                this.Year = Math.Max(this.Year, 1);
                if (this.Year == 1)
                {
                    this.Month = Math.Max(this.Month, 2);
                }
                App.SettingsData.QuarterDate = new DateTime(this.Year, this.Month, 1);
            }
            else
            {
                // In trial mode the choice is discarded and the stored QuarterDate stays as it
                // was.
                MessageBox.Show("In a trial version the goto function is disabled.");
            }
        }

        private void Button_Month_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Each button's label is the number it sets, so Content must be a numeric string or
            // int.Parse throws.
            Button button = sender as Button;
            string str = button.Content as string;
            this.Month = int.Parse(str);
        }
        private void Button_YXXX_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            Button button = sender as Button;
            string str = button.Content as string;
            this.YXXX = int.Parse(str);
        }
        private void Button_XYXX_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Button button = sender as Button;
            string str = button.Content as string;
            this.XYXX = int.Parse(str);
        }
        private void Button_XXYX_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Button button = sender as Button;
            string str = button.Content as string;
            this.XXYX = int.Parse(str);
        }
        private void Button_XXXY_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Button button = sender as Button;
            string str = button.Content as string;
            this.XXXY = int.Parse(str);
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
