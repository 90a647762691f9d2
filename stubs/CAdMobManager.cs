// Stand-in for the ad service (AdMob): it shows no ads and only records whether the banner is shown.
using UnityEngine;

public class CAdMobManager : MonoBehaviour
{
    public static CAdMobManager s_oAdMobManager;

    public bool bannerShown = true;

    void Awake()
    {
        s_oAdMobManager = this;
    }

    public void hideBanner()
    {
        bannerShown = false;
    }

    public void showBanner()
    {
        bannerShown = true;
    }
}
