/*
 * Tracks four groups of achievements against counters and the player's level, and builds a UI list
 * of them while the panel's window is shown. Start seeds every group's progress and tallies the
 * unlocked ones. Update builds the entries once each time the window opens and destroys them when
 * it closes, using the refresh flag to alternate. CheckAchivments is the path for later progress
 * updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchivmentManager : MonoBehaviour
{
    [SerializeField] PlayerStats playerStats;
    [SerializeField] MessageWindow messageWindow;

    [SerializeField] Sprite ReadySprite;

    public int CaseOpenedCount;
    public int CasePayCount;
    public int XpCount;
    public int BlueItemsCount;
    public int PurpleItemsCount;
    public int RozItemsCount;
    public int RedItemsCount;
    public int GoldItemsCount;

    public GameObject AchivPrefab;

    public List<GameObject> AchivGameObjects;


    public Transform AchivmentsPanel;

    public Achivment[] achivmentsLvL;
    public Achivment[] achivmentsBP;
    public Achivment[] achivmentsCase;
    public Achivment[] achivmentsXP;

    [SerializeField] Text achivmenProgress;
    [SerializeField] int AchivCount;
    [SerializeField] int AchivUnLockCount;

    /// <summary>
    /// True while no entries exist. Update flips it after building and after destroying, so each
    /// opening builds the list only once.
    /// </summary>
    [SerializeField] private bool refresh = true;

    void Start()
    {
        StartCheckAchivments(achivmentsLvL, playerStats.Level);
        StartCheckAchivments(achivmentsBP, CasePayCount);
        StartCheckAchivments(achivmentsCase, CaseOpenedCount);
        StartCheckAchivments(achivmentsXP, XpCount);
    }

    void Update()
    {
        // The panel's third ancestor is treated as the window; its activeSelf decides between
        // building and teardown.
        if (AchivmentsPanel.parent.parent.parent.gameObject.activeSelf && refresh)
        {
            CreateAchivments(achivmentsLvL);
            CreateAchivments(achivmentsXP);
            CreateAchivments(achivmentsBP);
            CreateAchivments(achivmentsCase);
            refresh = false;
            
        }
        else if (!AchivmentsPanel.parent.parent.parent.gameObject.activeSelf& !refresh)
        {
            DestroyAchivments();
            refresh = true;
        }     
    }

    /// <summary>
    /// Takes a group and its current counter. Only locked achievements receive the new value and
    /// are checked, with true passed to CheckTargetAchiv; unlocked ones just get ReadySprite.
    /// </summary>
    public void CheckAchivments(Achivment[] achivments, int AchivInt)
    {
        for (int i = 0; i <= achivments.Length-1; i++)
        {
            if (!achivments[i].unLock)
            {
                achivments[i].AchivProgInt = AchivInt;
                achivments[i].CheckProgress();
                achivments[i].CheckTargetAchiv(messageWindow, true);
            }else
            {
                achivments[i].AchivSprite = ReadySprite;
            }
        }
    }
    /// <summary>
    /// Unlike CheckAchivments, this updates every achievement, passes false to CheckTargetAchiv,
    /// and adds each unlocked one to AchivUnLockCount.
    /// </summary>
    public void StartCheckAchivments(Achivment[] achivments, int AchivInt)
    {
        for (int i = 0; i <= achivments.Length - 1; i++)
        {
            achivments[i].AchivProgInt = AchivInt;
            achivments[i].CheckProgress();
            achivments[i].CheckTargetAchiv(messageWindow, false);

            if (achivments[i].unLock)
            {
                AchivUnLockCount++;
                achivments[i].AchivSprite = ReadySprite;
            }
        }
    }
    /// <summary>
    /// This adds to the count without resetting it, so CreateAchivments zeroes it first.
    /// </summary>
    private void CheckAchivUnLockCount(Achivment[] achivments)
    {
        for (int i = 0; i <= achivments.Length - 1; i++)
        {
            if (achivments[i].unLock)
            {
                AchivUnLockCount ++;

            }
        }
    }

    /// <summary>
    /// Each call recounts unlocked and total achievements across all four groups and rewrites the
    /// progress text, for example "3/12", then instantiates entries for the given group only.
    /// Update calls it four times, so the text is recomputed each time with the same result.
    /// </summary>
    public void CreateAchivments(Achivment[] achivments)
    {
        AchivCount = 0;
        AchivUnLockCount = 0;

        AchivCount = achivmentsLvL.Length + achivmentsBP.Length + achivmentsCase.Length + achivmentsXP.Length;

        CheckAchivUnLockCount(achivmentsLvL);
        CheckAchivUnLockCount(achivmentsBP);
        CheckAchivUnLockCount(achivmentsCase);
        CheckAchivUnLockCount(achivmentsXP);

        achivmenProgress.text = AchivUnLockCount + "/" + AchivCount;


        for (int i = 0; i <= achivments.Length - 1; i++)
        {
            GameObject achiv = Instantiate(AchivPrefab, AchivmentsPanel.position, Quaternion.identity, AchivmentsPanel);
            achiv.GetComponent<AchivmentPrefab>().RefreshAchiv(achivments[i].AchivName, achivments[i].AchivDescript, achivments[i].AchivProg, achivments[i].AchivSprite);
            AchivGameObjects.Add(achiv);
        }
    }

    /// <summary>
    /// Destroys every entry built since the last teardown and empties the list so the next opening
    /// starts fresh.
    /// </summary>
    public void DestroyAchivments()
    {
        if(AchivGameObjects != null)
        {
            for (int i = 0; i <= AchivGameObjects.Count-1; i++)
            {
                Destroy(AchivGameObjects[i]);
            }
            AchivGameObjects.Clear();
        }
    }




}
