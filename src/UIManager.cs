/*
 * Slides the main-menu panels in and out with DOTween: each button handler tweens the panel being
 * left to an off-screen anchored position and the target panel to Vector2.zero over 0.25 seconds.
 * The path runs Menu, then Dificulty, then two pages per difficulty; Dificulty leaves upward for
 * easy, downward for normal and right for hard. Start also initializes Mobile Ads and requests a
 * bottom banner, which OnDestroy releases.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public RectTransform Menu;
    public RectTransform Dificulty;
    public RectTransform Easylevel1;
    public RectTransform Easylevel2;
    public RectTransform NormalLevel1;
    public RectTransform NormalLevel2;
    public RectTransform HardLevel1;
    public RectTransform HardLevel2;

    private BannerView bannerView;

    // Start is called before the first frame update


    void Start()
    {
        // Vector2.zero is the on-screen spot every panel tweens to when shown.
        Menu.DOAnchorPos(Vector2.zero, 0.25f);
        // Called before RequestBanner so the SDK is initialized before the first ad request.
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        RequestBanner();
    }
    public void PlayBtn()
    {

       // -500 is the parking spot shared by Menu and Dificulty; BackBtn reverses exactly this pair
       // of moves.
       Menu.DOAnchorPos(new Vector2(-500, 0), 0.25f);
       Dificulty.DOAnchorPos(Vector2.zero, 0.25f);
        
    }

    public void BackBtn()
    {
        Menu.DOAnchorPos(Vector2.zero, 0.25f);
        Dificulty.DOAnchorPos(new Vector2(-500, 0), 0.25f);
    }
    public void BackBtn1()
    {
        Dificulty.DOAnchorPos(Vector2.zero, 0.25f);
        // SetDelay holds the page's exit until Dificulty's 0.25 s return has finished; the page
        // parks at (0, 820), where EasyLevel1 put Dificulty.
        Easylevel1.DOAnchorPos(new Vector2(0, 820f), 0.25f).SetDelay(0.25f);
    }
    public void BackBtn2()
    {
        Easylevel1.DOAnchorPos(Vector2.zero, 0.25f);
        // (977, 3) is the same spot NextBtn sends Easylevel1 to.
        Easylevel2.DOAnchorPos(new Vector2(977, 3), 0.25f).SetDelay(0.25f);

    }
    public void BackBtn3()
    {
        Dificulty.DOAnchorPos(Vector2.zero, 0.25f);
        // Unlike BackBtn1 there is no delay, so both panels move at once.
        NormalLevel1.DOAnchorPos(new Vector2(0, -820f), 0.25f);

    }
    public void BackBtn4()
    {
        NormalLevel2.DOAnchorPos(new Vector2(-977, 3), 0.25f);
        NormalLevel1.DOAnchorPos(Vector2.zero, 0.25f);

    }
    public void BackBtn5()
    {
        Dificulty.DOAnchorPos(Vector2.zero, 0.25f);
        HardLevel1.DOAnchorPos(new Vector2(1460, 0f), 0.25f);

    }
    public void BackBtn6()
    {
        HardLevel1.DOAnchorPos(Vector2.zero, 0.25f);
        HardLevel2.DOAnchorPos(new Vector2(-1460f, 0f), 0.25f);

    }

    public void EasyLevel1()
    {
        // Each difficulty button parks Dificulty at its own offset, and its back button (BackBtn1,
        // BackBtn3, BackBtn5) tweens it home from there.
        Dificulty.DOAnchorPos(new Vector2(0, 820f), 0.25f);
        Easylevel1.DOAnchorPos(Vector2.zero, 0.25f);
    }
    public void NextBtn()
    {
        Easylevel1.DOAnchorPos(new Vector2(977, 3f), 0.25f);
        Easylevel2.DOAnchorPos(Vector2.zero, 0.25f);
    }
    public void NextBtn1()
    {
        NormalLevel2.DOAnchorPos(Vector2.zero, 0.25f);
        NormalLevel1.DOAnchorPos(new Vector2(-977, 3), 0.25f);

    }

    public void NextBtn2()
    {
        HardLevel2.DOAnchorPos(Vector2.zero, 0.25f);
        HardLevel1.DOAnchorPos(new Vector2(-1460, 0), 0.25f);

    }

    public void NormalLvl1()
    {
        Dificulty.DOAnchorPos(new Vector2(0, -820f), 0.25f);
        NormalLevel1.DOAnchorPos(Vector2.zero, 0.25f);

    }

    public void Hardlvl1()
    {
        Dificulty.DOAnchorPos(new Vector2(1460, 0), 0.25f);
        HardLevel1.DOAnchorPos(Vector2.zero, 0.25f);

    }



    /// <summary>
    /// The banner is requested once, when the menu starts, and destroyed with the menu.
    /// </summary>
    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

      
            bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        
    }

    private void OnDestroy()
    {
        bannerView.Destroy();
    }
}
