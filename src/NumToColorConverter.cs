/*
 * Turns an int into the title brush when it equals the int parsed from the converter parameter,
 * and into the transparent brush otherwise. Conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WelleVex
{
    public class NumToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush;
            // value must be a boxed int and parameter a numeric string, or the cast or parse
            // throws.
            int num = (int)value;
            int ch = int.Parse(parameter as string);
            if (num == ch)
            {
                brush = MonthView.BrushForTitle;
            }
            else
            {
                brush = MonthView.TransparentBrush;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
