/*
 * Code-behind for the settings page. On arrival it copies App.SettingsData into the start-year and
 * length boxes, the culture selector and the check boxes. On leaving it writes them back, but only
 * when the OK button set SettingsData.OK. Three validity flags, refreshed by the text and culture
 * handlers, enable the OK button through SetBtnOK. A list box opens to pick the explicit culture
 * and closes after a tap. In trial mode the year fields are disabled and a buy button is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Tasks;

namespace WelleVex
{
    public partial class SettingsPage
    {
        /// <summary>
        /// Each flag holds one check's result; SetBtnOK enables OK only when all three are true.
        /// </summary>
        bool mIsOKStart, mIsOKLength, mIsOKCulture;
        /// <summary>
        /// Cleared before opening the About page, so the trial message is skipped on return; reset
        /// to true after each arrival.
        /// </summary>
        bool mShowRemarks = true;

        public SettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK is set before GoBack so that OnNavigatedFrom, which runs during the navigation,
        /// commits the values.
        /// </summary>
        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                App.SettingsData.OK = true;
                NavigationService.GoBack();
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.WriteLine("OnNavigated-From Page1");
            // Any other departure, such as the back key or opening another page, leaves the
            // settings untouched, because OnNavigatedTo reset OK to false. The parses rely on OK
            // having been enabled only while TestTextBoxes accepted both texts.
            if (App.SettingsData.OK)
            {
                App.SettingsData.StartYear = int.Parse(txtStartYear.Text);
                App.SettingsData.Length = int.Parse(txtLength.Text);
                App.SettingsData.ExplicitCulture = (ExplicitCulture.Content as Culture).Name;
                // IsChecked is nullable; null is treated as unchecked.
                App.SettingsData.UseExplicitCulture = chkUseExplicit.IsChecked.HasValue && chkUseExplicit.IsChecked.Value;
                App.SettingsData.LeftHanded = chkLeftHanded.IsChecked.HasValue && chkLeftHanded.IsChecked.Value;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.WriteLine("OnNavigated-To   Page1");
            if (App.IsTrial && mShowRemarks)
            {
                MessageBox.Show("MESSAGE: You're using a trial version with limited contents of the calendars. (limited to 12 months)");
            }
            mShowRemarks = true;
            if (DataContext == null)
            {
                DataContext = Application.Current;
            }
            App.SettingsData.OK = false;
            txtStartYear.Text = App.SettingsData.StartYear.ToString();
            txtLength.Text = App.SettingsData.Length.ToString();
            ExplicitCulture.Content = (Application.Current as App).FindCulture(App.SettingsData.ExplicitCulture);
            chkUseExplicit.IsChecked = App.SettingsData.UseExplicitCulture;
            chkLeftHanded.IsChecked = App.SettingsData.LeftHanded;
            // Validates the restored values so the OK button's state matches them immediately.
            TestTextBoxes();
            TestExplicitCulture();
            txtStartYear.IsEnabled = !App.IsTrial;
            txtLength.IsEnabled = !App.IsTrial;
            Buy_App.Visibility = App.IsTrial ? Visibility.Visible : Visibility.Collapsed;
        }

        private void TextBox_KeyDn(object sender, KeyEventArgs e)
        {
            // Key presses with platform key code 190 are marked handled, so the text box never
            // receives them.
            if (e.PlatformKeyCode == 190) e.Handled = true;
        }

        private void SetBtnOK()
        {
            btnOK.IsEnabled = mIsOKStart && mIsOKLength && mIsOKCulture;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TestTextBoxes();
        }

        private void chkUseExplicit_Unchecked(object sender, RoutedEventArgs e)
        {
            TestExplicitCulture();
        }

        private void chkUseExplicit_Checked(object sender, RoutedEventArgs e)
        {
            TestExplicitCulture();
        }

        private void ExplicitCulture_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TestExplicitCulture();
        }

        private void TestTextBoxes()
        {
            // The -1 defaults fail the range checks. If the start year does not parse, length is
            // never parsed, stays -1, and both flags become false.
            int yStart = -1;
            int length = -1;
            try {
                yStart = int.Parse(txtStartYear.Text);
                length = int.Parse(txtLength.Text);
            }
            catch {}
            // Start year must be 1 to 3000 and length 1 to 102 years, both inclusive.
            mIsOKStart = 0 < yStart && yStart <= 3000;
            mIsOKLength = 0 < length && length <= 102;
            SetBtnOK();
        }

        private void TestExplicitCulture()
        {
            // Returns without changing the flag while the check box field is not yet set.
            if (chkUseExplicit == null) return;
            if (chkUseExplicit.IsChecked.HasValue && chkUseExplicit.IsChecked.Value)
            {
                try
                {
                    var c = ExplicitCulture.Content as Culture;
                    // CultureInfo throws for a name the platform does not support; a null
                    // selection also throws here. Both cases land in the catch and keep OK
                    // disabled.
                    new System.Globalization.CultureInfo(c.Name); //test culture
                    mIsOKCulture = true;
                }
                catch
                {
                    MessageBox.Show("MESSAGE: The region format you chose is not supported by this phone.");
                    mIsOKCulture = false;
                }
            }
            else
            {
                // Without an explicit culture, the choice in the selector does not matter.
                mIsOKCulture = true;
            }
            SetBtnOK();
        }

        private void Button_Click_Count_days(object sender, RoutedEventArgs e)
        {
            App.SettingsData2.Forward = true;
            NavigationService.Navigate(new Uri("/CountDays.xaml", UriKind.Relative));
        }

        private void Button_Click_About_App(object sender, RoutedEventArgs e)
        {
            // Suppresses the trial message when the page is reached again after About.
            mShowRemarks = false;
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void Button_Click_Buy_App(object sender, RoutedEventArgs e)
        {
            // Any exception from opening the marketplace task is ignored.
            try
            {
                MarketplaceDetailTask mt = new MarketplaceDetailTask();
                mt.Show();
            }
            catch
            { }
        }

        private void Button_Click_Review_App(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceReviewTask mt = new MarketplaceReviewTask();
                mt.Show();
            }
            catch
            { }
        }

        private void ExplicitCulture_Tap(object sender, GestureEventArgs e)
        {
            // Opens the list with the current culture preselected. UpdateLayout runs before
            // ScrollIntoView so the list is laid out before scrolling.
            LbExplicitCulture.Visibility = Visibility.Visible;
            LbExplicitCulture.SelectedItem = ExplicitCulture.Content;
            LbExplicitCulture.UpdateLayout();
            LbExplicitCulture.ScrollIntoView(ExplicitCulture.Content);
        }

        private void LbExplicitCulture_Tap(object sender, GestureEventArgs e)
        {
            // The Content becomes null if nothing is selected; TestExplicitCulture then reports
            // the culture as invalid while the explicit box is checked.
            ExplicitCulture.Content = LbExplicitCulture.SelectedItem as Culture;
            LbExplicitCulture.Visibility = Visibility.Collapsed;
            TestExplicitCulture();
        }
    }
}
