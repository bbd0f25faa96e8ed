/*
 * Keeps a window of three consecutive months and shows them in the MonthViews of a StackPanel.
 * Init must run first, then SetFirstMonth, because Increment and SetView rely on both the panel
 * and the models. Every change goes through SetView, which pushes the models into the views and
 * stores the first month in App.SettingsData.QuarterDate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelleVex
{
    public class QuarterManager
    {
        const int cCount = 3;

        StackPanel mPanel;

        DateAndMonthModel[] mDateAndModels = new DateAndMonthModel[cCount];

        ModelCreator mCreator = new ModelCreator();

        public QuarterManager()
        {
        }

        public void Init(StackPanel panel)
        {
            this.mPanel = panel;
            panel.Children.Clear();
            for (int i = 0; i < cCount; i++)
            {
                // SetView casts children 0 to cCount-1 to MonthView, so these views must stay at
                // those positions.
                panel.Children.Add(new MonthView());
            }
        }

        public void SetFirstMonth(DateTime time)
        {
            DateTime t1 = new DateTime(time.Year, time.Month, 1);
            for (int i = 0; i < cCount; i++)
            {
                mDateAndModels[i] = DateAndMonthModel.Create(mCreator, t1.AddMonths(i));
            }
            SetView();
        }

        private void SetView()
        {
            App.SettingsData.QuarterDate = mDateAndModels[0].DateTime;
            for (int i = 0; i < cCount; i++)
            {
                (mPanel.Children[i] as MonthView).Model = mDateAndModels[i].Model;
            }
        }

        private void IncrementP1()
        {
            // Shifting reuses the two models still in view and builds only the new end month.
            mDateAndModels[0] = mDateAndModels[1];
            mDateAndModels[1] = mDateAndModels[2];
            mDateAndModels[2] = DateAndMonthModel.Create(mCreator, mDateAndModels[2].DateTime.AddMonths(1));
            SetView();
        }

        private void IncrementM1()
        {
            mDateAndModels[2] = mDateAndModels[1];
            mDateAndModels[1] = mDateAndModels[0];
            mDateAndModels[0] = DateAndMonthModel.Create(mCreator, mDateAndModels[0].DateTime.AddMonths(-1));
            SetView();
        }

        private DateTime FirstOf(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        /// <summary>
        /// inc is 1 or -1 for one month, and 12 or -12 for one year; 0 and any other value do
        /// nothing. Outside trial mode, the first month is kept between February of year 1 and
        /// December 3999.
        /// </summary>
        public void Increment(int inc)
        {
            DateTime dt1 = mDateAndModels[0].DateTime;
            switch (inc)
            {
                case 0:
                    break;
                case 1: // plus
                    if (App.IsTrial)
                    {
                        // In trial mode, take N as the current month. A step forward happens only
                        // while the first month is before N-1 (dtm9), and a step back only while
                        // it is after N-10 (dtm10). As a result, the last shown month reaches N+1
                        // at most. Year jumps are ignored in trial mode.
                        DateTime dtm10 = FirstOf(DateTime.Now.AddMonths(-10));
                        DateTime dtm9 = dtm10.AddMonths(9);
                        DateTime dt1f = FirstOf(dt1);
                        if (dt1f < dtm9)
                        {
                            IncrementP1();
                        }
                    }
                    else
                    {
                        // A step is allowed from November 3999 or earlier, so the first month
                        // peaks at December 3999.
                        if (dt1 <= new DateTime(3999, 11, 1))
                        {
                            IncrementP1();
                        }
                    }
                    break;
                case -1: // minus
                    if (App.IsTrial)
                    {
                        DateTime dtm10 = FirstOf(DateTime.Now.AddMonths(-10));
                        DateTime dt1f = FirstOf(dt1);
                        if (dtm10 < dt1f)
                        {
                            IncrementM1();
                        }
                    }
                    else
                    {
                        // Steps back only from March of year 1 or later, so the first month never
                        // drops below February of year 1.
                        if (dt1 > new DateTime(1, 2, 1))
                        {
                            IncrementM1();
                        }
                    }
                    break;
                case 12: // plus year
                case -12: // minus year
                    if (!App.IsTrial)
                    {
                        if (inc == 12)
                        {
                            // A year forward from December 3998 or earlier lands at December 3999
                            // at most, and later months clamp there. Example: October 3999 becomes
                            // December 3999.
                            if (dt1 <= new DateTime(3998, 12, 1))
                            {
                                SetFirstMonth(dt1.AddMonths(12));
                            }
                            else
                            {
                                SetFirstMonth(new DateTime(3999, 12, 1));
                            }
                        }
                        else
                        {
                            // Any first month up to January of year 2 clamps to February of year
                            // 1. Example: June of year 1 becomes February.
                            if (dt1 > new DateTime(2, 1, 1))
                            {
                                SetFirstMonth(dt1.AddMonths(-12));
                            }
                            else
                            {
                                SetFirstMonth(new DateTime(1, 2, 1));
                            }
                        }
                    }
                    break;
            }
        }
    }
}
