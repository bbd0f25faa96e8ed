/*
 * Pairs a culture name with an English display name, and shows the English name wherever the
 * object is rendered as text.
 */
namespace WelleVex
{
    public class Culture
    {
        public Culture(string name, string englishName)
        {
            Name = name;
            EnglishName = englishName;
        }

        public string Name { get; set; }

        public string EnglishName { get; set; }

        public override string ToString()
        {
            return EnglishName;
        }
    }
}
