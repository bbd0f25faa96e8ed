/*
 * A compact MonthView for tiles. Its smaller sizes come from SetStyles, which the base constructor
 * applies first. This constructor then sets a secondary title font size and, under the light
 * theme, a light-gray background.
 */
using System.Windows;
using System.Windows.Media;

namespace WelleVex
{
    public class MonthViewForTile : MonthView
    {
        public MonthViewForTile()
        {
            InitializeComponent();
            mMonthTitel.FontSize = TheStyles.SecondFontSize;
            if (App.IsLightTheme)
            {
                this.Background = new SolidColorBrush(Colors.LightGray);
            }
        }

        private void InitializeComponent()
        {
        }

        protected override void SetStyles()
        {
            TheStyles = new Styles(
                mainFontSize: 13,
                textBlockHeight: 16,
                calWeekNumWidth: 15,
                textBlockWidth: 20
            );
        }
    }
}
