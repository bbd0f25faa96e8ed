using System.Collections.ObjectModel;

namespace WelleVex
{
    /// <summary>
    /// The main page's DataContext: the months for the month lists, the quarters for the year list.
    /// </summary>
    public class MainContext
    {
        public ObservableCollection<MonthModel> ModelsA { get; set; }
        public ObservableCollection<Quarter> ModelsB { get; set; }
    }
}
