/*
 * The smallest MonthView variant; it differs only in the font and cell sizes its SetStyles hands
 * the base constructor.
 */
using System.Windows;

namespace WelleVex
{
    public class MonthViewXtraSmall : MonthView
    {
        public MonthViewXtraSmall()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        protected override void SetStyles()
        {
            TheStyles = new Styles(
                mainFontSize: 12,
                textBlockHeight: 14,
                calWeekNumWidth: 13,
                textBlockWidth: 18
            );
        }
    }
}
