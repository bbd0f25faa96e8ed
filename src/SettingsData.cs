/*
 * Stores the app's settings as plain properties. Each one just stores and returns its value, with
 * no checks and no change notification.
 */
using System;

namespace WelleVex
{
    public class SettingsData
    {
        public bool OK { get; set; }

        private int mStartYear;
        public int StartYear { get { return mStartYear; } set { mStartYear = value; } }

        private int mLength;
        public int Length { get { return mLength; } set { mLength = value; } }

        private bool mUseExplicitCulture;
        public bool UseExplicitCulture
        {
            get
            {
                return mUseExplicitCulture;
            }
            set
            {
                mUseExplicitCulture = value;
            }
        }

        private string mExplicitCulture;
        public string ExplicitCulture
        {
            get
            {
                return mExplicitCulture;
            }
            set
            {
                mExplicitCulture = value;
            }
        }

        private bool mLeftHanded;
        public bool LeftHanded
        {
            get
            {
                return mLeftHanded;
            }
            set
            {
                mLeftHanded = value;
            }
        }

        /// <summary>
        /// First month of the three-month window. QuarterManager.SetView writes it on every change,
        /// and SelectMonthPage reads it on arrival and writes the chosen month when the page is
        /// left.
        /// </summary>
        private DateTime mQuarterDate;
        public DateTime QuarterDate
        {
            get
            {
                return mQuarterDate;
            }
            set
            {
                mQuarterDate = value;
            }
        }
    }
}
