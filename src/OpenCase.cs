/*
 * Runs the case opening roulette. UpdateCaseMenu shows the chosen case, fills DropList with every
 * item per tier and sets the key icon and warning window. OpenCaseID checks key and price, charges
 * the player, updates achievement counters, then fills DropRuletka with 40 random entries and sets
 * IsOpened. While IsOpened, Update slows ScrollSpeed to zero and raycasts at Selectorr; the entry
 * under it when speed hits zero becomes FinalDrop, and ShowFinalDropWindow presents it and clears
 * IsOpened. The player then keeps it with TakeFinalDrop or turns it into balance and XP with
 * SellFinalDrop.
 */
using UnityEngine.UI;
using UnityEngine;

public class OpenCase : MonoBehaviour
{

    public AchivmentManager achivmentManager;
    private int DropCount = 40;
    // 0=blue 1=purple 2=rose 3=red 4=gold
    public GameObject[] pref;
    public GameObject[] PreIcons;
    [SerializeField] private Transform DropRuletka;
    [SerializeField] private Transform DropList;
    [SerializeField] private GameObject OpenButton;
    [SerializeField] private Transform Selectorr;
    [HideInInspector] public bool IsOpened;
    /// <summary>
    /// Reset to -2500 by each opening; Update moves it toward 0, and the roll counts as stopped
    /// only when it equals 0 exactly.
    /// </summary>
    [HideInInspector] public float ScrollSpeed = -2500;
    [SerializeField] private GameObject ocp;

    private float Braking;
    public CrateItem[] CI;

    [HideInInspector] public DropItemMono FinalDrop;
    [SerializeField] private GameObject FinalDropPrefab;

    private AudioSource As;
    [SerializeField] private AudioClip[] CaseSounds;
    [SerializeField] private PlayerStats Ps;

    [SerializeField] private InventoryManager Inventory;
    [SerializeField] private Image CaseIcon;
    [SerializeField] private Image KeyIcon;
    [SerializeField] private GameObject LockWindow;

    [SerializeField] private MainMenuManager MMM;

    [SerializeField] private GameObject WarningWindow;
    public Color32[] DropColors;
    /// <summary>
    /// Set after the tick sound plays for an entry and cleared when the selector reaches an entry
    /// with another name, so each entry ticks once.
    /// </summary>
    private bool PlaySelectorSound;

    public string[] CaseFolderName;
    private string ThisItemName;

    private RaycastHit2D hit;
    private int thisitemprice;
    private bool finalDropShown;
    private bool rollStopped;
    private int caseid;
    private bool swingItem;

    void Start()
    {
        As = GetComponent<AudioSource>();
    }

    void Update()
    {
        Debug.DrawLine(Selectorr.position, Vector2.up, Color.red);
        if (IsOpened)
        {

            // A zero direction makes this a point test at the selector's position, limited to
            // layer 8 and depth -1 to 1, so hit is whichever roulette entry's collider sits under
            // the selector this frame.
            hit = Physics2D.Raycast(Selectorr.position, Vector2.zero, 1, 1 << 8, -1, 1);

            // Linear slowdown: with Braking 550 it takes 2500 / 550 ≈ 4.5 s to stop, and the
            // 525..574 range gives about 4.4 to 4.8 s.
            ScrollSpeed = Mathf.MoveTowards(ScrollSpeed, 0, Braking * Time.deltaTime);

            // finalDropShown opens the result window once per stop instead of every frame at speed zero.
            if (ScrollSpeed == 0) { rollStopped = true; if (!finalDropShown) { ShowFinalDropWindow(); As.PlayOneShot(CaseSounds[2]); finalDropShown = true; } }
            else { finalDropShown = false; rollStopped = false; }
            if (!PlaySelectorSound && hit.collider != null) { As.PlayOneShot(CaseSounds[0]); ThisItemName = hit.collider.gameObject.name; PlaySelectorSound = true; }
            // Entry names are unique (prefab name plus index), so a name change means the selector
            // has reached the next entry.
            if (hit.collider != null) { if (ThisItemName != hit.collider.gameObject.name) { PlaySelectorSound = false; } }

        }
        if (swingItem)
        {
            // Rocks the result image about z by sin(time*5)*5 degrees, between -5 and 5, with one
            // swing cycle taking about 1.26 s.
            FinalDropPrefab.transform.GetChild(1).GetChild(0).rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Clamp(Mathf.Sin(Time.time * 5) * 5, -6, 6)));
        }
    }

    public void OpenCaseID()
    {
        bool hasKey = false;
        // A key is needed only for cases with UseKey, and it is spent only once the price check
        // also passes.
        if (CI[caseid].UseKey)
        {
            if (Ps.Keys > 0) { hasKey = true; }
        }
        else { hasKey = true; }
        if (CI[caseid].CratePrice <= Ps.BP.GetInt() && hasKey)
        {
            if (CI[caseid].UseKey) { Ps.Keys--; }
            WarningWindow.SetActive(false);
            // Counts toward MainMenuManager's every-fifth-case interstitial, which is shown after
            // the roll stops.
            MMM.CaseOpened++;
            achivmentManager.CaseOpenedCount++;
            achivmentManager.CasePayCount += CI[caseid].CratePrice;
            achivmentManager.CheckAchivments(achivmentManager.achivmentsBP, achivmentManager.CasePayCount);
            achivmentManager.CheckAchivments(achivmentManager.achivmentsCase, achivmentManager.CaseOpenedCount);

            LockWindow.SetActive(false);
            Ps.SubtractionBalance(CI[caseid].CratePrice);
            // Destroy is deferred to the end of the frame, so the old entries still exist while
            // the new 40 are added beside them this frame.
            if (DropRuletka.childCount > 0) { RuletkaDestroyChilds(); }
            ScrollSpeed = -2500;
            IsOpened = true;
            Braking = Random.Range(525, 575);
            int itemIndex = 0;
            for (int i = 0; i < DropCount; i++)
            {
                // Random.Range with ints excludes the upper bound, so roll is 0..999: 751 values
                // give blue (75.1%), 150 purple (15%), 50 rose (5%), 45 red (4.5%) and 996..999
                // gold (0.4%).
                int roll = Random.Range(0, 1000);
                int rare = 0;
                Sprite DropIMG = null;

                if (roll >= 0 && roll <= 750) { itemIndex = Random.Range(0, CI[caseid].BlueItems.Length); rare = 0; DropIMG = CI[caseid].BlueItems[itemIndex].ItemImg; }//COMMON
                else if (roll > 750 && roll <= 900) { itemIndex = Random.Range(0, CI[caseid].PurpleItems.Length); rare = 1; DropIMG = CI[caseid].PurpleItems[itemIndex].ItemImg; }//Свежее
                else if (roll > 900 && roll <= 950) { itemIndex = Random.Range(0, CI[caseid].RozItems.Length); rare = 2; DropIMG = CI[caseid].RozItems[itemIndex].ItemImg; }
                else if (roll > 950 && roll <= 995) { itemIndex = Random.Range(0, CI[caseid].RedItems.Length); rare = 3; DropIMG = CI[caseid].RedItems[itemIndex].ItemImg; }
                else if (roll > 995 && roll <= 1000) { itemIndex = Random.Range(0, CI[caseid].GoldItems.Length); rare = 4; DropIMG = CI[caseid].GoldItems[itemIndex].ItemImg; }//GOLD
                // pref is indexed by rarity, so it needs one prefab per tier in the 0..4 order.
                GameObject item = Instantiate(pref[rare], DropRuletka.position, Quaternion.identity, DropRuletka);
                item.transform.GetChild(0).GetComponent<Image>().sprite = DropIMG;

                DropItemMono D = item.GetComponent<DropItemMono>();
                D.RareItem = rare;
                D.CaseID = caseid;
                // itemIndex indexes the same tier array chosen above, so the entry's data
                // matches its sprite.
                switch (rare)
                {
                    case 0:
                        D.DDI = CI[caseid].BlueItems[itemIndex];
                        break;
                    case 1:
                        D.DDI = CI[caseid].PurpleItems[itemIndex];
                        break;
                    case 2:
                        D.DDI = CI[caseid].RozItems[itemIndex];
                        break;
                    case 3:
                        D.DDI = CI[caseid].RedItems[itemIndex];
                        break;
                    case 4:
                        D.DDI = CI[caseid].GoldItems[itemIndex];
                        break;
                }

                item.transform.localScale = new Vector2(1, 1);
                // The index suffix makes each entry's name unique, which the selector sound logic
                // relies on.
                item.transform.name = pref[rare].name + i.ToString();
            }

            // The open button stays disabled until ShowFinalDropWindow re-enables it, which blocks
            // a second opening mid-spin.
            OpenButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            WarningWindow.SetActive(true);
        }


    }

    /// <summary>
    /// Shows the page for case id and rebuilds the item preview list, the key icon and the warning
    /// state.
    /// </summary>
    public void UpdateCaseMenu(int id)
    {
        bool hasKey = false;
        ocp.SetActive(false);
        caseid = id;

        this.gameObject.SetActive(true);
        DestroyDropList();
        // rollStopped stays true after a finished roll, so reopening any case page then shows
        // LockWindow until the next OpenCaseID hides it.
        if (rollStopped)
        {
            LockWindow.SetActive(true);
        }

        
        if (!CI[caseid].UseKey)
        {
            // Alpha 0 hides the key icon for cases that open without a key.
            KeyIcon.color = new Color32(255, 255, 255, 0);
            hasKey = true;
        }
        else
        {
            KeyIcon.color = new Color32(255, 255, 255, 255);
            if (Ps.Keys > 0) { hasKey = true; }
        }
        // Same price and key test as OpenCaseID, used here only to show or hide the warning before
        // any attempt.
        if (Ps.BP.GetInt() >= CI[id].CratePrice && hasKey) { WarningWindow.SetActive(false); }
        else { WarningWindow.SetActive(true); }
        if(CI[caseid].CrateImg!=null)
            CaseIcon.sprite = CI[caseid].CrateImg;

        // Preview icons are added tier by tier from blue to gold, one per item; PreIcons follows
        // the same 0..4 order as pref.
        for (int i = 0; i < CI[caseid].BlueItems.Length; i++)
        {
            GameObject item = Instantiate(PreIcons[0], DropList.position, Quaternion.identity, DropList);
            item.transform.GetChild(1).GetComponent<Image>().sprite = CI[caseid].BlueItems[i].ItemImg;
        }
        for (int i = 0; i < CI[caseid].PurpleItems.Length; i++)
        {
            GameObject item = Instantiate(PreIcons[1], DropList.position, Quaternion.identity, DropList);
            item.transform.GetChild(1).GetComponent<Image>().sprite = CI[caseid].PurpleItems[i].ItemImg;
        }
        for (int i = 0; i < CI[caseid].RozItems.Length; i++)
        {
            GameObject item = Instantiate(PreIcons[2], DropList.position, Quaternion.identity, DropList);
            item.transform.GetChild(1).GetComponent<Image>().sprite = CI[caseid].RozItems[i].ItemImg;
        }
        for (int i = 0; i < CI[caseid].RedItems.Length; i++)
        {
            GameObject item = Instantiate(PreIcons[3], DropList.position, Quaternion.identity, DropList);
            item.transform.GetChild(1).GetComponent<Image>().sprite = CI[caseid].RedItems[i].ItemImg;
        }
        for (int i = 0; i < CI[caseid].GoldItems.Length; i++)
        {
            GameObject item = Instantiate(PreIcons[4], DropList.position, Quaternion.identity, DropList);
            item.transform.GetChild(1).GetComponent<Image>().sprite = CI[caseid].GoldItems[i].ItemImg;
        }
    }

    private void RuletkaDestroyChilds()
    {
        // Destroy only takes effect at frame end, so childCount stays fixed during the loop and
        // every child is removed.
        for (int i = 0; i < DropRuletka.childCount; i++)
        {
            Destroy(DropRuletka.GetChild(i).gameObject);
        }
    }

    private void DestroyDropList()
    {
        for (int i = 0; i < DropList.childCount; i++)
        {
            Destroy(DropList.GetChild(i).gameObject);
        }
    }

    public void SellFinalDrop()
    {
        Ps.SummBalance(thisitemprice);
        // thisitemprice / 20 is integer division, so the fraction is dropped before rounding: a
        // price of 399 gives 19 XP.
        int xpadd = Mathf.RoundToInt(thisitemprice / 20);
        Ps.XP += xpadd;
        achivmentManager.XpCount += xpadd;
        achivmentManager.CheckAchivments(achivmentManager.achivmentsXP, achivmentManager.XpCount);
        Ps.RefreshText();
        FinalDropPrefab.SetActive(false);
        swingItem = false;

    }
    public void TakeFinalDrop()
    {
        Inventory.AddItemTo(FinalDrop);
        FinalDropPrefab.SetActive(false);
        swingItem = false;
    }

    private void ShowFinalDropWindow()
    {
        OpenButton.GetComponent<Button>().interactable = true;

        // Uses the hit from this frame's raycast, so an entry must be under the selector when
        // ScrollSpeed reaches zero.
        FinalDrop = hit.collider.gameObject.GetComponent<DropItemMono>();
        FinalDropPrefab.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = FinalDrop.DDI.ItemImg;
        FinalDropPrefab.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Sell (" + FinalDrop.DDI.BPprice + "BP)";
        FinalDropPrefab.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = FinalDrop.DDI.ItemName;
        swingItem = true;
        // DropColors is indexed by rarity 0..4 to tint the object holding the item name.
        FinalDropPrefab.transform.GetChild(4).GetComponent<Image>().color = DropColors[FinalDrop.RareItem];
        thisitemprice = FinalDrop.DDI.BPprice;
        FinalDropPrefab.SetActive(true);
        MMM.CommercialBreak();
        // Clearing IsOpened stops Update's slowdown and raycasts, so this window opens once per
        // roll.
        IsOpened = false;
    }

    public void CloseCasePage()
    {
        Debug.Log("closed");
        // The page can be closed only while no roll is spinning.
        if (!IsOpened)
        {
            DestroyDropList();
            this.gameObject.SetActive(false);
            ocp.SetActive(true);
        }
    }

}
