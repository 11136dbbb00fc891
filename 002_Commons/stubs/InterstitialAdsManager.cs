// Stand-in for the AdMob interstitial ad service, which this machine lacks: no ad is ever ready,
// so nothing is shown.
namespace MonoGame.Samples.AdMob
{
    public class InterstitialAdsManager
    {
        public static InterstitialAdsManager Instance { get; } = new InterstitialAdsManager();

        public void ShowAdIfReady()
        {
        }
    }
}
