/*
 * Lets the player claim a daily BP reward once the stored claim time has passed. Every frame,
 * Update enables the button and shows the reward amount when a claim is due or none has been made
 * yet; otherwise it disables the button and shows the time left. DailyRewards credits PlayerStats
 * through SummBalance and moves the next claim time one day ahead. ConvertString and
 * ConvertDateTime turn that time into a string and back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardsManager : MonoBehaviour
{
    [SerializeField] private Button DailyRewardsButton;
    [SerializeField] private Text textButton;
    [SerializeField] private PlayerStats playerStats;


    [SerializeField] private int DailyRewardsBP;



    public DateTime NextDailyRewards;

    public TimeSpan LeftUntilDailyRewards;

    public bool FirstApproachs=true;

    [SerializeField] private GameObject RewardWendow;

    private string Vedosid;
    
    void Start()
    {
        
       
    }

    
    void Update()
    {
        if (NextDailyRewards.CompareTo(DateTime.Now)<=0|| FirstApproachs)
        {
            DailyRewardsButton.interactable = true;
            textButton.text = DailyRewardsBP + "BP";
        }
        else
        {
            RefreshLeftUntilDailyRewards();
            // Hours, Minutes and Seconds are separate components with no padding, so 5 h 3 min 9 s
            // shows as 5:3:9.
            textButton.text = LeftUntilDailyRewards.Hours + ":" + LeftUntilDailyRewards.Minutes + ":" +
                              LeftUntilDailyRewards.Seconds;
            DailyRewardsButton.interactable = false;
        }
    }
    
    public void RefreshLeftUntilDailyRewards()
    {
        LeftUntilDailyRewards = NextDailyRewards - System.DateTime.Now;
    }
    public void DailyRewards() 
    {
        // A call while the reward is locked does nothing.
        if (NextDailyRewards.CompareTo(DateTime.Now)<=0|| FirstApproachs)
        {
            playerStats.SummBalance(DailyRewardsBP);
            NextDailyRewards = DateTime.Now.AddDays(1);
            FirstApproachs = false;
        }
    }
    /// <summary>
    /// Uses current-culture formatting, and ConvertDateTime parses with the same culture, so the
    /// string round-trips only under an unchanged culture.
    /// </summary>
    public string ConvertString()
    {
        return NextDailyRewards.ToString();
    }
    public DateTime ConvertDateTime(string str)
    {
        return Convert.ToDateTime(str);
    }
}
