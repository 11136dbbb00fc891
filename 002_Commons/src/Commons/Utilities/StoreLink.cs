/*
 * Builds store links, one from an application id and one from the fixed publisher name, and passes
 * them to StoreLauncher.Open. BaseScreen's rate-me and more-games buttons call these.
 */
using Stubs;

namespace Commons.Utilities
{
    /// <summary>Store pages that the rate-me and more-games buttons open.</summary>
    public static class StoreLink
    {
        public const string Publisher = "TelviLia";

        public static void OpenApplication(string applicationId)
        {
            StoreLauncher.Open("market://details?id=" + applicationId);
        }

        public static void OpenMoreGames()
        {
            StoreLauncher.Open("market://search?q=pub:" + Publisher);
        }
    }
}
