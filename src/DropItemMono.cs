/*
 * Inventory cell data: ClickItem shows the item in the inventory manager's detail window and
 * stores its BP price and inventID as the item to sell.
 */
using UnityEngine;
using UnityEngine.UI;
public class DropItemMono: MonoBehaviour
{
    public DropItem DDI;
    public int RareItem;
    public int CaseID;
    public InventoryManager inventoryManager;
    public int inventID;
    public void ClickItem()
    {
        inventoryManager.RefreshWindow(DDI.ItemName, DDI.BPprice, DDI.ItemImg, RareItem);
        inventoryManager.SellItemBP = DDI.BPprice;
        inventoryManager.SellItemID = inventID;
    }
}
