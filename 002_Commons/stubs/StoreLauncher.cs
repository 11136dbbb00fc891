// Stand-in for the phone's app-store launcher, which this machine lacks: it opens nothing and only
// writes the link asked for to standard error.
namespace Stubs
{
    public static class StoreLauncher
    {
        public static void Open(string link)
        {
            System.Console.Error.WriteLine("store link: " + link);
        }
    }
}
