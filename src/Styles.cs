namespace WelleVex
{
    public class Styles
    {
        public Styles()
        {
        }

        /// <summary>
        /// All sizes are set together; the parameterless constructor leaves them at 0. The weekday
        /// names and the second font are two points below the main font.
        /// </summary>
        public Styles(double mainFontSize, double textBlockHeight, double calWeekNumWidth, double textBlockWidth)
        {
            WeekDayFontSize = mainFontSize - 2;
            MainFontSize = mainFontSize;
            SecondFontSize = mainFontSize - 2;
            TextBlockHeight = textBlockHeight;
            CalWeekNumWidth = calWeekNumWidth;
            TextBlockWidth = textBlockWidth;
        }

        public double WeekDayFontSize { get; set; }
        public double MainFontSize { get; set; }
        public double SecondFontSize { get; set; }
        public double TextBlockWidth { get; set; }
        public double TextBlockHeight { get; set; }
        public double CalWeekNumWidth { get; set; }
    }
}
