/*
 * Serializable drop entry with display name, sprite and BP sell price.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DropItem
{
    public string ItemName;
    public Sprite ItemImg;
    public int BPprice;
}
