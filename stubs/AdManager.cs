// Stand-in for the ad network (rewarded videos and interstitials): it shows no ads.
// A rewarded video counts as watched at once, and an interstitial closes at once.
using UnityEngine;
using UnityEngine.Events;

public class AdManager : MonoBehaviour
{
    public bool IsRewadVideoLoaded
    {
        get { return true; }
    }

    public void ShowRewardVideo(UnityAction onRewarded)
    {
        Debug.Log("AdManager stand-in: rewarded video counted as watched");
        onRewarded();
    }

    public void ShowInterstitialIfPossible(UnityAction afterClose)
    {
        Debug.Log("AdManager stand-in: no interstitial shown");
        afterClose();
    }
}
