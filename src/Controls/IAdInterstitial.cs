/*
 * Declares one parameterless ShowAd call that implementers use to display an interstitial ad.
 */
namespace LanleRa.Controls
{
    public interface IAdInterstitial
    {
        void ShowAd();
    }
}
