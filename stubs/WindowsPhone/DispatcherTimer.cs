// Stand-in for the phone's runtime: timers that tick in real time when the emulator's loop
// runs the due ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private static List<DispatcherTimer> sRunning = new List<DispatcherTimer>();
        private DateTime mDue;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            mDue = DateTime.Now + Interval;
            if (!sRunning.Contains(this)) sRunning.Add(this);
        }

        public void Stop()
        {
            sRunning.Remove(this);
        }

        /// <summary>Emulator: when the next running timer is due, or null.</summary>
        public static DateTime? NextDue
        {
            get { return sRunning.Count == 0 ? (DateTime?)null : sRunning.Min(t => t.mDue); }
        }

        /// <summary>Emulator: ticks each running timer that is due and starts its next interval.</summary>
        public static void RunDue()
        {
            foreach (DispatcherTimer t in sRunning.ToList())
            {
                if (t.mDue <= DateTime.Now && sRunning.Contains(t))
                {
                    if (t.Tick != null) t.Tick(t, EventArgs.Empty);
                    t.mDue = DateTime.Now + t.Interval;
                }
            }
        }

        /// <summary>Emulator: the process ends, and its timers with it.</summary>
        public static void StopAll()
        {
            sRunning.Clear();
        }
    }
}
