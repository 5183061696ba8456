/*
 * Moves its item from the craft selection back to the available list, refreshes Craft and removes
 * this button.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCraftButton : MonoBehaviour
{
    public Craft craft;
    public InventoryItem inventoryItem;

    public void OnClick()
    {
        craft.craftItems.Remove(inventoryItem);
        craft.inventoryItems.Add(inventoryItem);
        craft.Refresh();
        Destroy(gameObject);
    }
}
