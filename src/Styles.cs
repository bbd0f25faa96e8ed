namespace WelleVex
{
    public class Styles
    {
        public Styles()
        {
        }

        /// <summary>
        /// All four sizes are set together; the parameterless constructor leaves them at 0.
        /// </summary>
        public Styles(double weekDayFontSize, double mainFontSize, double secondFontSize, double textBlockWidth)
        {
            WeekDayFontSize = weekDayFontSize;
            MainFontSize = mainFontSize;
            SecondFontSize = secondFontSize;
            TextBlockWidth = textBlockWidth;
        }

        public double WeekDayFontSize { get; set; }
        public double MainFontSize { get; set; }
        public double SecondFontSize { get; set; }
        public double TextBlockWidth { get; set; }
    }
}
