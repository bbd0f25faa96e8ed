using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelleVex
{
    /// <summary>
    /// One row of a month grid: the week number and seven days, or the weekday names. MonthView
    /// places the controls in its grid.
    /// </summary>
    public class WeekPanel
    {
        public TextBlock CalWeekNumControl { get; private set; }
        public TextBlock[] DayControls { get; private set; }

        /// <summary>
        /// The row of weekday names.
        /// </summary>
        public WeekPanel() : this(-1)
        {
        }

        /// <summary>
        /// Week row index, 0 to 5.
        /// </summary>
        public WeekPanel(int index)
        {
            CalWeekNumControl = new TextBlock();
            DayControls = new TextBlock[7];
            for (int i = 0; i < DayControls.Length; i++)
            {
                DayControls[i] = new TextBlock();
            }
        }

        public void SetTexts(string[] names, Styles styles)
        {
            SetSize(styles);
            for (int i = 0; i < DayControls.Length; i++)
            {
                DayControls[i].Text = names[i];
                DayControls[i].FontSize = styles.WeekDayFontSize;
            }
        }

        /// <summary>
        /// A previous month's day (negative) and a next month's (over 100) show as their day of
        /// month in the subtle brush.
        /// </summary>
        public void SetTexts(int weekOfYear, int[] days, Styles styles)
        {
            SetSize(styles);
            CalWeekNumControl.Text = weekOfYear.ToString();
            CalWeekNumControl.FontSize = styles.WeekDayFontSize;
            CalWeekNumControl.Foreground = Application.Current.Resources["PhoneSubtleBrush"] as Brush;
            for (int i = 0; i < DayControls.Length; i++)
            {
                int day = days[i];
                bool other = day < 0 || day > 100;
                DayControls[i].Text = (day < 0 ? -day : day > 100 ? day - 100 : day).ToString();
                DayControls[i].FontSize = styles.MainFontSize;
                DayControls[i].Foreground = Application.Current.Resources[other ? "PhoneSubtleBrush" : "PhoneForegroundBrush"] as Brush;
            }
        }

        /// <summary>
        /// Puts the border in the cell of day index.
        /// </summary>
        public void Highlight(int index, Border border)
        {
            border.SetValue(Grid.RowProperty, DayControls[index].GetValue(Grid.RowProperty));
            border.SetValue(Grid.ColumnProperty, DayControls[index].GetValue(Grid.ColumnProperty));
        }

        private void SetSize(Styles styles)
        {
            CalWeekNumControl.Width = styles.CalWeekNumWidth;
            CalWeekNumControl.Height = styles.TextBlockHeight;
            foreach (TextBlock day in DayControls)
            {
                day.Width = styles.TextBlockWidth;
                day.Height = styles.TextBlockHeight;
            }
        }
    }
}
