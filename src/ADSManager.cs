/*
 * Gates ads on the saved remove-ads flag: banner and interstitial calls reach AdService only while
 * isRemoveAds is false. Hiding the banner and rewarded videos are not gated, and the rewarded
 * callback grants coins through UIManager only when the video finished.
 */
using UnityEngine;
using Ads;

/// <summary>
/// 배너, 전면, 보상형 광고 싱글톤 (광고 제거를 샀으면 배너와 전면은 안 나옴)
/// </summary>
public class ADSManager : MonoBehaviour
{
    private static ADSManager sInstance = null;
    public static ADSManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    public void LineBannerOn()
    {
        if (PlayerInfo.Instance.myData.isRemoveAds == false)
            AdService.ShowBanner();
    }

    /// <summary>
    /// Not gated, so a banner already showing can still be hidden after remove-ads is bought.
    /// </summary>
    public void LineBannerOff()
    {
        AdService.HideBanner();
    }

    public void ShowInterstitial()
    {
        if (PlayerInfo.Instance.myData.isRemoveAds == false)
            AdService.ShowInterstitial();
    }

    // 끝까지 본 경우에만 보상
    public void ShowRewardVideo()
    {
        AdService.ShowRewardedVideo((finished) =>
        {
            if (finished)
                UIManager.Instance.ShowAdsSuccessGetCoin();
        });
    }
}
