/*
 * Holds plain auto-properties with no logic or validation; each value keeps its type default until
 * set.
 */
using System;

namespace WelleVex
{
    public class SettingsData2
    {
        public DateTime Day1 { get; set; }

        public DateTime Day2 { get; set; }

        public DateTime Day1B { get; set; }

        public bool Minus { get; set; }

        public int DiffBw { get; set; }

        public int DiffBd { get; set; }
        public bool Forward { get; set; }
    }
}
