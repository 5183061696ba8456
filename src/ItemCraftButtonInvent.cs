/*
 * Moves its item into the craft selection, which holds at most ten, and at ten a click does
 * nothing. The first item added while NotCaseIdSetting is set fixes CaseIDSetting to its case.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCraftButtonInvent : MonoBehaviour
{
    public Craft craft;
    public InventoryItem inventoryItem;

    public void OnClick()
    {
        if(craft.craftItems.Count<10)
        {
            craft.inventoryItems.Remove(inventoryItem);
            craft.craftItems.Add(inventoryItem);
            if (craft.NotCaseIdSetting)
            {
                craft.CaseIDSetting = inventoryItem.CaseID;
                craft.NotCaseIdSetting = false;
            }
            craft.Refresh();
            Destroy(gameObject);
        }
    }
}
