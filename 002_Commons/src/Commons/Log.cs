using System;

namespace Commons
{
    /// <summary>Writes game messages to the console's error stream.</summary>
    public static class Log
    {
        public static void AddInfo(string message)
        {
            Console.Error.WriteLine("info: " + message);
        }

        public static void AddError(Exception ex)
        {
            Console.Error.WriteLine("error: " + ex);
        }
    }
}
