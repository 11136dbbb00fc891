// Stand-in for the phone's app-store launcher, which this machine lacks: it opens nothing and only
// records the links asked for, in order.
using System.Collections.Generic;

namespace Stubs
{
    public static class StoreLauncher
    {
        public static readonly List<string> OpenedLinks = new List<string>();

        public static void Open(string link)
        {
            OpenedLinks.Add(link);
            System.Console.Error.WriteLine("store link: " + link);
        }
    }
}
