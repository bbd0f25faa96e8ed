/*
 * A MonthView with narrower day cells and week-number column; only the sizes returned by SetStyles
 * differ from the base view.
 */
using System.Windows;

namespace WelleVex
{
    public class MonthViewSmall : MonthView
    {
        public MonthViewSmall()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        protected override void SetStyles()
        {
            TheStyles = new Styles(
                mainFontSize: 16,
                textBlockHeight: 18,
                calWeekNumWidth: 17,
                textBlockWidth: 26
            );
        }
    }
}
