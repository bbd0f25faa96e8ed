namespace WelleVex
{
    /// <summary>
    /// Three months in a row of the year list; the last quarter may leave M2 or M3 unset.
    /// </summary>
    public class Quarter
    {
        public MonthModel M1 { get; set; }
        public MonthModel M2 { get; set; }
        public MonthModel M3 { get; set; }
    }
}
