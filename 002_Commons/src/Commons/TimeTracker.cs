using System.Diagnostics;

namespace Commons
{
    /// <summary>Measures the time since it was created or last reset.</summary>
    public class TimeTracker
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public double TotalMiliseconds { get { return watch.Elapsed.TotalMilliseconds; } }

        public void Reset()
        {
            watch.Restart();
        }
    }
}
