/*
 * Pairs the first day of a month with the model that the creator builds for it. It also marks
 * today's day number in that model when the month is the current one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelleVex
{
    public class DateAndMonthModel
    {
        public DateTime DateTime { get; private set; }
        public MonthModel Model { get; private set; }
        public static DateAndMonthModel Create(ModelCreator creator, DateTime date)
        {
            DateAndMonthModel dam = new DateAndMonthModel();
            dam.DateTime = new DateTime(date.Year, date.Month, 1);
            MonthModel mm = creator.CreateModel(dam.DateTime);
            dam.Model = mm;
            DateTime now = DateTime.Now;
            // Today holds a day number only for the current month. Every other month gets -1.
            if (mm.Month == now.Month && mm.Year == now.Year)
            {
                mm.Today = now.Day;
            }
            else
            {
                mm.Today = -1;
            }
            return dam;
        }
    }
}
