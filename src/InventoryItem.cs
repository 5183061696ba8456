/*
 * Serializable inventory record; ItemImg is a Resources path loaded as a Sprite.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public string ItemName;
    public string ItemImg;
    public int BPprice;
    public int Rare;
    public int CaseID;
}
