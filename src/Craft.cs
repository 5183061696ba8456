/*
 * Lets the player trade exactly ten inventory items of one rarity for a random item of the next
 * rarity. RefreshInvent fills inventoryItems from the inventory manager's list by rarity and, when
 * a case filter is on, by case. Refresh rebuilds both panels from inventoryItems and craftItems.
 * StartCraft removes the ten items, draws the result from the chosen case's next pool and shows a
 * window where TakeFinalDrop keeps it or SellFinalDrop turns it into BP and XP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Craft : MonoBehaviour
{
    /// <summary>
    /// True while the panels still need building; it flips on each opening and closing of
    /// CraftPage, so each branch in Update runs once per transition.
    /// </summary>
    [SerializeField] bool refresch;
    [SerializeField] InventoryManager inventoryManager;
    [SerializeField] Transform CraftPanel;
    public Transform InventoryPanel;
    [SerializeField] GameObject ItemInventPrefab;
    [SerializeField] GameObject ItemCraftPrefab;
    [SerializeField] GameObject CraftPage;
    [SerializeField] OpenCase openCase;
    [SerializeField] PlayerStats Ps;
    [SerializeField] AchivmentManager achivmentManager;
    [SerializeField] GameObject FinalDropWindow;
    int thisitemprice;
    DropItemMono FinalDrop = new DropItemMono();
    DropItem[] dropItems;
    public List<InventoryItem> craftItems;
    public List<InventoryItem> inventoryItems;
    public int RareSetting;
    public int CaseIDSetting;
    public Color32[] DropColors;
    /// <summary>
    /// True lists items from all cases; false limits the listing to CaseIDSetting.
    /// </summary>
    public bool NotCaseIdSetting = true;
    private void Update()
    {
        if (CraftPage.activeSelf && refresch)
        {
            refresch = false;
            RefreshInvent();
            Refresh();
        }
        if (!CraftPage.activeSelf && !refresch)
        {
            DestroyItems(CraftPanel);
            DestroyItems(InventoryPanel);
            ClearItems();
            refresch = true;
        }
        // When the craft slots empty while a case filter is on, the filter resets to case 0 and
        // all cases are listed again.
        if (craftItems.Count == 0 && !NotCaseIdSetting)
        {
            CaseIDSetting = 0;
            NotCaseIdSetting = true;
            RefreshInvent();
            Refresh();
        }
    }
    public void StartCraft()
    {
        // Only a full set of ten starts a craft; with any other count nothing happens.
        if (craftItems.Count == 10)
        {
            for (int i = 0; i <= craftItems.Count - 1; i++)
            {
                inventoryManager.InvItems.Remove(craftItems[i]);
            }
            FindDropItems();
            // Random.Range with int bounds excludes the maximum, so any index of the pool can be
            // drawn.
            FinalDrop.DDI = dropItems[Random.Range(0, dropItems.Length)];
            // The result is one rarity above the inputs; for example, inputs of rarity 0 draw from
            // PurpleItems and the result is stored as rarity 1.
            FinalDrop.RareItem = RareSetting + 1;
            FinalDrop.CaseID = CaseIDSetting;
            ShowFinalDropWindow();
            craftItems.Clear();
            Refresh();
            RefreshInvent();
            // Inventory cells hold list indexes, so they are rebuilt once the ten items are gone.
            inventoryManager.UpdateInventoryItems();
            dropItems = null;
        }
    }
    void FindDropItems()
    {
        // Rarities 0 to 3 have a next pool; gold (4) has none and leaves dropItems null.
        switch (RareSetting)
        {
            case 0:
                dropItems = openCase.CI[CaseIDSetting].PurpleItems;
                break;
            case 1:
                dropItems = openCase.CI[CaseIDSetting].RozItems;
                break;
            case 2:
                dropItems = openCase.CI[CaseIDSetting].RedItems;
                break;
            case 3:
                dropItems = openCase.CI[CaseIDSetting].GoldItems;
                break;
        }
    }
    /// <summary>
    /// Switching rarity drops the current selection and the case filter, then rebuilds both lists.
    /// </summary>
    public void EnterRareSetting(int rare)
    {
        NotCaseIdSetting = true;
        RareSetting = rare;
        craftItems.Clear();
        DestroyItems(InventoryPanel);
        RefreshInvent();
        Refresh();
    }
    public void RefreshSizeInvent()
    {
        // Count/4 is integer division, so 9 items give 2 rows and a height of 165*2+165 = 495.
        float rows = Mathf.Ceil(inventoryItems.Count/4);
        InventoryPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(4.5f, 165*rows+165);
    }
    public void Refresh()
    {
        DestroyItems(CraftPanel);
        DestroyItems(InventoryPanel);
        RefreshSizeInvent();
        if (inventoryItems.Count > 0)
        {
            UpdateItems(inventoryItems, InventoryPanel, ItemInventPrefab);
        }
        if (craftItems.Count > 0)
        {
            UpdateItems(craftItems, CraftPanel, ItemCraftPrefab);
        }
    }
    public void RefreshInvent()
    {
        // Rebuilt from scratch on each call so it mirrors InvItems for the current rarity and
        // filter.
        inventoryItems.Clear();
        for (int i = 0; i <= inventoryManager.InvItems.Count - 1; i++)
        {
            if(inventoryManager.InvItems[i].Rare == RareSetting)
            {
                if (!NotCaseIdSetting && inventoryManager.InvItems[i].CaseID == CaseIDSetting)
                {
                    inventoryItems.Add(inventoryManager.InvItems[i]);
                }
                else if(NotCaseIdSetting)
                {
                    inventoryItems.Add(inventoryManager.InvItems[i]);
                }
            }
        }
    }
    public void ClearItems()
    {
        craftItems.Clear();
        inventoryItems.Clear();
    }
    public void UpdateItems(List<InventoryItem> items, Transform panel, GameObject prefab)
    {
        for (int i = 0; i <= items.Count - 1; i++)
        {
            // Inventory cells honor the case filter, while craft cells are created for every item
            // given. Each cell loads its sprite from Resources by ItemImg, takes its color by
            // rarity and gets a reference back to this Craft and its item.
            if (prefab.GetComponent<ItemCraftButtonInvent>())
            {
                if (!NotCaseIdSetting && items[i].CaseID == CaseIDSetting)
                {
                    GameObject k = Instantiate(prefab, panel.position, Quaternion.identity, panel);
                    k.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(items[i].ItemImg);
                    k.transform.GetChild(1).GetComponent<Image>().color = inventoryManager.OC.DropColors[items[i].Rare];
                    k.GetComponent<ItemCraftButtonInvent>().craft = gameObject.GetComponent<Craft>();
                    k.GetComponent<ItemCraftButtonInvent>().inventoryItem = items[i];
                }
                else if (NotCaseIdSetting)
                {
                    GameObject k = Instantiate(prefab, panel.position, Quaternion.identity, panel);
                    k.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(items[i].ItemImg);
                    k.transform.GetChild(1).GetComponent<Image>().color = inventoryManager.OC.DropColors[items[i].Rare];
                    k.GetComponent<ItemCraftButtonInvent>().craft = gameObject.GetComponent<Craft>();
                    k.GetComponent<ItemCraftButtonInvent>().inventoryItem = items[i];
                }
            }
            if (prefab.GetComponent<ItemCraftButton>()){
                GameObject k = Instantiate(prefab, panel.position, Quaternion.identity, panel);
                k.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(items[i].ItemImg);
                k.transform.GetChild(1).GetComponent<Image>().color = inventoryManager.OC.DropColors[items[i].Rare];
                k.GetComponent<ItemCraftButton>().craft = gameObject.GetComponent<Craft>();
                k.GetComponent<ItemCraftButton>().inventoryItem = items[i];
            }
        }
    }
    public void DestroyItems(Transform panel)
    {
        // Destroy is deferred to the end of the frame, so the child count stays the same during
        // the loop and every child is reached.
        if (panel.childCount != 0){for (int i = 0; i <= panel.childCount - 1; i++){Destroy(panel.GetChild(i).gameObject);}}
    }
    public void SellFinalDrop()
    {
        Ps.SummBalance(thisitemprice);
        // The price is integer-divided before rounding, so a 250 BP item adds 250 BP and 12 XP to
        // both the player and the achievement counter.
        int xpadd = Mathf.RoundToInt(thisitemprice/20);
        Ps.XP += xpadd;
        achivmentManager.XpCount += xpadd;
        achivmentManager.CheckAchivments(achivmentManager.achivmentsXP, achivmentManager.XpCount);
        Ps.RefreshText();
        FinalDropWindow.SetActive(false);
    }
    public void TakeFinalDrop()
    {
        inventoryManager.AddItemTo(FinalDrop);
        FinalDropWindow.SetActive(false);
    }
    void ShowFinalDropWindow()
    {
        // Child indexes in FinalDropWindow are fixed: 1 holds the image, 3 the sell button label,
        // and 4 the name banner tinted by the result's rarity color.
        FinalDropWindow.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = FinalDrop.DDI.ItemImg;
        FinalDropWindow.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Sell (" + FinalDrop.DDI.BPprice.ToString() + "BP)";
        FinalDropWindow.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = FinalDrop.DDI.ItemName;
        FinalDropWindow.transform.GetChild(4).GetComponent<Image>().color = DropColors[RareSetting+1];
        thisitemprice = FinalDrop.DDI.BPprice;
        FinalDropWindow.SetActive(true);
    }
}
