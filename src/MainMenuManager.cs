/*
 * Runs the main menu: it switches which page panel is visible, toggles global sound and wires the
 * Appodeal ad service into the game. Start sets up Appodeal with interstitial, banner and rewarded
 * video support, registers this object for both callback sets and shows a bottom banner. The case
 * screen raises CaseOpened after each paid opening and calls CommercialBreak once a roll stops, so
 * every fifth case brings an interstitial. A rewarded video runs as a chain: its load callback
 * opens CBwindow, and finishing it calls GiveReward, which credits ps and opens RewardWindow until
 * CloseRewardWindow hides it.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener
{
    #region MenuPages
    public GameObject[] Pages;
    [SerializeField] private GameObject CaseMenu;
    [SerializeField] private InventoryManager IM;
    private AudioSource As;
    #endregion

    /// <summary>
    /// Index 0 is the icon shown while sound is on and index 1 while muted; ChangeVolume reads
    /// both, so the array needs at least two entries.
    /// </summary>
    [SerializeField] private Sprite[] volumess;
    [SerializeField] private Image VolumeIMG;
    private bool SoundON = true;
    [SerializeField] private GameObject CBwindow;
    [SerializeField] private GameObject RewardWindow;
    /// <summary>
    /// Balance added for each completed rewarded video, passed to ps.SummBalance in GiveReward.
    /// </summary>
    private int RewardForSeeAd=5000;
    [SerializeField] private PlayerStats ps;

    public int CaseOpened;

    private void Awake()//disable location permission check for Appodeal
    {
        Appodeal.disableLocationPermissionCheck();
    }

    void Start()
    {
        #region Appodeal Init
        As = GetComponent<AudioSource>(); 
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableNetwork("inmobi");
        Appodeal.disableNetwork("yandex");
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setSmartBanners(false);
        Appodeal.show(Appodeal.BANNER_BOTTOM);
        #endregion
    }

    /// <summary>
    /// Hides CaseMenu and every page, then shows only Pages[PageID]; PageID must be a valid index
    /// into Pages or the last step throws.
    /// </summary>
    public void CloseOtherPages(int PageID)
    {
        As.Play();
        if (CaseMenu.activeInHierarchy)
        {
            CaseMenu.SetActive(false);
        }
        for (int i = 0; i < Pages.Length; i++)
        {
            if (Pages[i].activeInHierarchy)
            {
                Pages[i].SetActive(false);
            }
        }
        Pages[PageID].SetActive(true);
    }
    public void OpenInv()
    {
        As.Play();
        CloseOtherPages(1);
        IM.UpdateInventoryItems();
    }

    public void ChangeVolume()//switch volume
    {
        if (SoundON)
        {
            VolumeIMG.sprite = volumess[1];
            // AudioListener.volume is global, so this mutes every AudioSource in the scene, not
            // just this menu's.
            AudioListener.volume = 0;
            SoundON = false;
        }
        else
        {
            VolumeIMG.sprite = volumess[0];
            AudioListener.volume = 1;
            SoundON = true;
        }

    }

    public void CommercialBreak() //break after every 5 case opened
    {
        // Only an exact count of 5 triggers the ad and resets the counter to 0; OpenCase
        // increments it once per opening.
        if (CaseOpened == 5)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
            CaseOpened = 0;
        }
    }
    public void SeeRewardedVideo()//show rewarded video
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    private void PageAdIsLoaded()//if the ad is loaded, activate the window with the reward take
    {
        CBwindow.SetActive(true);
    }

    #region Callbacks
    public void onInterstitialLoaded(bool isPrecache) { print("Interstitial opened"); }
    public void onInterstitialFailedToLoad() { print("Interstitial opened"); }
    public void onInterstitialShown() { print("Interstitial opened"); }
    public void onInterstitialClosed() { print("Interstitial opened"); }
    public void onInterstitialClicked() { print("Interstitial clicked"); }

     

    public void onRewardedVideoLoaded() { print("Interstitial opened"); PageAdIsLoaded(); }
    public void onRewardedVideoFailedToLoad() { print("Interstitial opened"); }
    public void onRewardedVideoShown() { print("Video shown"); }
    public void onRewardedVideoClosed(bool finished) { print("Video shown"); }
    public void onRewardedVideoFinished(int amount, string name)
    {
        GiveReward();
    }
    #endregion

    #region AwaiteVIdeoFunctions

    void GiveReward()
    {
        CBwindow.SetActive(false);
        ps.SummBalance(RewardForSeeAd);
        RewardWindow.SetActive(true);
    }
    void CloseCB()
    {
        CBwindow.SetActive(false);
    }
    public void CloseRewardWindow()
    {
        RewardWindow.SetActive(false);
    }

    #endregion
}
