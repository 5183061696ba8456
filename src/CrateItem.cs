/*
 * Serializable case definition holding a name, image, price, key flag and one drop pool per
 * rarity.
 */
using UnityEngine;

[System.Serializable]
public class CrateItem
{
    public string CrateName;
    public Sprite CrateImg;
    public int CratePrice;
    public bool UseKey;
    public DropItem[] BlueItems;
    public DropItem[] PurpleItems;
    public DropItem[] RozItems;
    public DropItem[] RedItems;
    public DropItem[] GoldItems;
}
