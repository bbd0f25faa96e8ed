/*
 * Builds a MonthModel for the month that starts at a given date: 42 day slots in six rows of
 * seven, and a calendar week number for each row. Leading days from the previous month are stored
 * negated, days of the month as 1..n, and trailing days of the next month as 101, 102 and so on.
 * CreateModel resets the fields, CalcDaysOfLastMonth counts the leading days, and GetPositions
 * fills both arrays. The steps pass state through fields, so they must run in that order.
 */
using System;
using System.Globalization;

namespace WelleVex
{
    public class ModelCreator
    {
        private DateTime mFirstOfMonth;
        /// <summary>
        /// Null when the month begins on the first weekday and has no leading days.
        /// </summary>
        private DateTime? mFirstDayOfLastMonth;

        private static readonly GregorianCalendar sGregorianCalendar = new GregorianCalendar();

        public int DayOfWeekOfFirst { get; set; }

        public int DaysOfLastMonth { get; set; }

        public MonthModel CreateModel(DateTime firstOfMonth)
        {
            var model = new MonthModel();
            mFirstOfMonth = firstOfMonth;
            // Cleared because CalcDaysOfLastMonth sets it only when there are leading days;
            // without this, a value left from an earlier call would be used.
            mFirstDayOfLastMonth = null;

            DayOfWeekOfFirst = (int)mFirstOfMonth.DayOfWeek;

            CalcDaysOfLastMonth();

            model.Month = mFirstOfMonth.Month;
            model.Year = mFirstOfMonth.Year;

            GetPositions(model.The42Days = new int[42], model.The6Weeks = new int[6]);

            return model;
        }

        private void GetPositions(int[] the42Days, int[] the6Weeks)
        {
            var p42 = -1;
            var p6 = -1;

            if (mFirstDayOfLastMonth.HasValue)
            {
                // Starts one below the first leading day so the pre-increment writes that day
                // itself; leading days 29, 30 and 31 become -29, -30 and -31.
                var day = mFirstDayOfLastMonth.Value.Day - 1;
                for (var i = 0; i < DaysOfLastMonth; i++)
                    the42Days[++p42] = (++day) * -1;

                // The first row's week number is taken from its first slot, which is a day of the
                // previous month.
                the6Weeks[++p6] = App.GetCalendarWeek(mFirstDayOfLastMonth.Value);
            }

            var daysInMonth = sGregorianCalendar.GetDaysInMonth(mFirstOfMonth.Year, mFirstOfMonth.Month);

            var year = mFirstOfMonth.Year;
            var month = mFirstOfMonth.Month;
            var d = 0;
            while (d < daysInMonth)
            {
                the42Days[++p42] = ++d;
                // A slot index divisible by 7 starts a row; with no leading days, day 1 at slot 0
                // supplies the first row's week number.
                if (p42 % 7 == 0)
                    the6Weeks[++p6] = App.GetCalendarWeek(year, month, d);
            }

            // Offset of 100 marks days of the next month, so day 2 is stored as 102; dd - 100
            // recovers the real day for the week lookup.
            var dd = 100;
            var firstOfNextMonth = mFirstOfMonth.AddMonths(1);
            year = firstOfNextMonth.Year;
            month = firstOfNextMonth.Month;

            // Runs until index 41 is written, so all 42 slots are filled whatever the month's
            // length.
            while (p42 < 41)
            {
                the42Days[++p42] = ++dd;
                if (p42 % 7 == 0)
                    the6Weeks[++p6] = App.GetCalendarWeek(year, month, dd - 100);
            }


        }

        protected virtual void CalcDaysOfLastMonth()
        {
            // Counts the leading days. With App.FirstDayOfWeek 1 and a month starting on Sunday
            // (0): (7 + 0 - 1) % 7 = 6. A month starting on that same weekday gives 0.
            DaysOfLastMonth = (7 + DayOfWeekOfFirst - App.FirstDayOfWeek) % 7;

            if (DaysOfLastMonth > 0)
            {
                mFirstDayOfLastMonth = mFirstOfMonth.AddDays(DaysOfLastMonth * -1);
            }
        }
    }
}
