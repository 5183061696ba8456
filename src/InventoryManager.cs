/*
 * Keeps the player's items in InvItems and rebuilds a grid of cells under InventoryBank from that
 * list whenever it changes. AddItemTo and Sell change the list and then call UpdateInventoryItems.
 * That method clears the old cells, refreshes the count text and the Craft lists, and fills one
 * CellPrefab per item through FillCell. Each cell stores its list index so its DropItemMono can
 * report back to this manager. Sell uses SellItemBP and SellItemID, which must be set before it is
 * called, and RefreshWindow fills the sale dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Its order is the index space used by each cell's inventID and by SellItemID.
    /// </summary>
    public List<InventoryItem> InvItems = new List<InventoryItem>();
    [SerializeField] private GameObject CellPrefab;
    [SerializeField] private Transform InventoryBank;
    [SerializeField] private Text ItemsCountText;
    [SerializeField] private int MaxInventorySlots;
    [HideInInspector] public int ItemsCount;
    public OpenCase OC;
    /// <summary>
    /// These are set from outside before Sell runs: the balance paid out and the InvItems index
    /// that gets removed.
    /// </summary>
    public int SellItemBP, SellItemID;
    [SerializeField] private Craft craft;

    [SerializeField] private GameObject SellItemWindow;
    [SerializeField] private Text TextWindow, BPTextWindow;
    [SerializeField] private Image ImageWindow, ColorWindow;
    [SerializeField] private PlayerStats playerStats;
    [SerializeField] private SaveManager SM;

    private void Start()
    {
        UpdateItemsCount();
    }
    /// <summary>
    /// A value of 1 keeps list order. Any other value, including the default 0, groups the cells by
    /// rarity.
    /// </summary>
    private int SortItem;
    [SerializeField] private Dropdown SortDropDown;
    [SerializeField] private AchivmentManager achivmentManager;
    /// <summary>
    /// Every cell is destroyed and recreated, so on-screen order can change while each cell's
    /// inventID still names the same list entry.
    /// </summary>
    public void UpdateInventoryItems()
    {
        if(SortItem == 1)
        {
            ClearInventoryChilds();
            UpdateItemsCount();
            craft.RefreshInvent();
            craft.Refresh();
            for (int i = 0; i < InvItems.Count; i++)
            {
                GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                FillCell(a, i);
            }
            // Count / 6 is integer division, so 13 items give rows = 2 and a height of 165 * 2 +
            // 165 = 495.
            float rows = Mathf.Ceil((InvItems.Count / 6));
            InventoryBank.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(4.5f, 165 * rows + 165);
        }
        else
        {
            // Five passes run for rarities 4 down to 0, so higher rarities come first. An item
            // with any other Rare value gets no cell in this view.
            ClearInventoryChilds();
            UpdateItemsCount();
            craft.RefreshInvent();
            craft.Refresh();
            for (int i = 0; i < InvItems.Count; i++)
            {
                if (InvItems[i].Rare == 4)
                {
                    GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                    FillCell(a, i);
                }
            }
            for (int i = 0; i < InvItems.Count; i++)
            {
                if (InvItems[i].Rare == 3)
                {
                    GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                    FillCell(a, i);
                }
            }
            for (int i = 0; i < InvItems.Count; i++)
            {
                if (InvItems[i].Rare == 2)
                {
                    GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                    FillCell(a, i);
                }
            }
            for (int i = 0; i < InvItems.Count; i++)
            {
                if (InvItems[i].Rare == 1)
                {
                    GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                    FillCell(a, i);
                }
            }
            for (int i = 0; i < InvItems.Count; i++)
            {
                if (InvItems[i].Rare == 0)
                {
                    GameObject a = Instantiate(CellPrefab, InventoryBank.position, Quaternion.identity, InventoryBank);
                    FillCell(a, i);
                }
            }
            float rows = Mathf.Ceil((InvItems.Count / 6));
            InventoryBank.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(4.5f, 165 * rows + 165);
        }

    }

    /// <summary>
    /// The dropped item's data is copied into a new entry at the end of the list. The grid is then
    /// rebuilt and SM.Save is called after each addition.
    /// </summary>
    public void AddItemTo(DropItemMono dd)
    {
        InvItems.Add(new InventoryItem());
        InventoryItem item = InvItems[InvItems.Count - 1];

        // Stored as a path because FillCell loads it back with Resources.Load, so the sprite must
        // sit under a Resources folder in the case's folder.
        item.ItemImg = OC.CaseFolderName[dd.CaseID] + "/" + dd.DDI.ItemImg.name;
        item.ItemName = dd.DDI.ItemName;
        item.BPprice = dd.DDI.BPprice;
        item.Rare = dd.RareItem;
        item.CaseID = dd.CaseID;
        ClearInventoryChilds();
        UpdateInventoryItems();
        SM.Save();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount stays fixed during the
    /// loop and every child is reached.
    /// </summary>
    public void ClearInventoryChilds()
    {
        if (InventoryBank.transform.childCount != 0)
        {
            for (int i = 0; i < InventoryBank.transform.childCount; i++)
            {
                Destroy(InventoryBank.transform.GetChild(i).gameObject);
            }
        }
    }

    private void UpdateItemsCount()
    {
        ItemsCount = InvItems.Count;
        ItemsCountText.text = "Items: " + ItemsCount;
    }

    public void Close()
    {
        SellItemWindow.SetActive(false);
    }

    public void RefreshWindow(string text, int bp, Sprite sprite, int colorID)
    {
        TextWindow.text = text;
        BPTextWindow.text = bp + "BP";
        ImageWindow.sprite = sprite;
        // colorID indexes OC.DropColors, so it must be a valid rarity index.
        ColorWindow.color = OC.DropColors[colorID];
        SellItemWindow.SetActive(true);
    }

    public void Sell()
    {
        playerStats.SummBalance(SellItemBP);
        // SellItemBP / 20 is integer division, so 250 BP yields 12 XP and anything under 20 BP
        // yields none.
        int XP = Mathf.RoundToInt(SellItemBP/20);
        playerStats.XP += XP;
        achivmentManager.XpCount += XP;
        achivmentManager.CheckAchivments(achivmentManager.achivmentsXP, achivmentManager.XpCount);
        // SellItemID must be an index into InvItems. FillCell sets inventID to the list index, not
        // the on-screen position, so this stays correct in the grouped view.
        InvItems.RemoveAt(SellItemID);
        playerStats.RefreshText();
        Close();
        SellItemID = 0;
        SellItemBP = 0;
        UpdateInventoryItems();
    }

    public void UpdateSortType()
    {
        SortItem = SortDropDown.value;
        UpdateInventoryItems();
    }

    /// <summary>
    /// CellPrefab needs an icon Image as child 0, a rarity Image as child 1 and a DropItemMono on
    /// its root. The sprite is reloaded from the stored path each time.
    /// </summary>
    private void FillCell(GameObject ThisCell, int i)
    {
        ThisCell.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(InvItems[i].ItemImg);
        ThisCell.transform.GetChild(1).GetComponent<Image>().color = OC.DropColors[InvItems[i].Rare];
        ThisCell.GetComponent<DropItemMono>().DDI = new DropItem();
        ThisCell.GetComponent<DropItemMono>().RareItem = InvItems[i].Rare;
        ThisCell.GetComponent<DropItemMono>().CaseID = InvItems[i].CaseID;
        ThisCell.GetComponent<DropItemMono>().DDI.ItemImg = Resources.Load<Sprite>(InvItems[i].ItemImg);
        ThisCell.GetComponent<DropItemMono>().DDI.ItemName = InvItems[i].ItemName;
        ThisCell.GetComponent<DropItemMono>().DDI.BPprice = InvItems[i].BPprice;
        // Cells call back into this manager, and inventID ties each ThisCell to its InvItems entry.
        ThisCell.GetComponent<DropItemMono>().inventoryManager = gameObject.GetComponent<InventoryManager>();
        ThisCell.GetComponent<DropItemMono>().inventID = i;
    }
}
