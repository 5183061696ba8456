/*
 * Holds the player's balance (BP), XP, level and keys, and keeps their UI text in sync. BP lives
 * in a SecureInt, which stores the number shifted by a random offset and draws a new offset on
 * every add or subtract. Each frame Update turns surplus XP into levels, calls LvlUp and clamps
 * the level. Every method that changes these values ends by calling RefreshText. Key buying runs
 * through a dialog: AddKeyDialogue opens it at one key, KeyCountOper adjusts the count, and
 * BuyKeys charges 700 BP per key, adds the keys and closes the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

 /// <summary>
 /// A default-constructed value has both fields at zero, so it reads as 0.
 /// </summary>
 public  struct SecureInt{

    int value;
    int offset;

    public SecureInt(int value) {
        // Random.Range with ints excludes the max, so the offset is in [-1000, 999]; e.g. 500 with
        // offset 37 is stored as 537 and GetInt returns 500.
        offset= UnityEngine.Random.Range(-1000,1000);
        this.value=value+offset;
    }
    public int GetInt() {
        return value-offset;
    }
         
    public static SecureInt operator +(SecureInt d1, SecureInt d2)
    {
        return new SecureInt(d1.GetInt()+d2.GetInt());
    }
    public static SecureInt operator -(SecureInt d1, SecureInt d2)
    {
        return new SecureInt(d1.GetInt()-d2.GetInt());
    }
 }
public class PlayerStats : MonoBehaviour
{
    public int Keys;
    [SerializeField] private int MaxXP = 1000;
    [SerializeField] private int MaxLevel = 99;
    public SecureInt BP;
    public int XP;
    public int Level;
    
    [SerializeField] private string lvlUpText;
    [SerializeField] private Text BPText;
    [SerializeField] private Text LevelText;
    [SerializeField] private Text KeysText;
    [SerializeField] private Image fillLevelXp;
    [SerializeField] private Sprite lvlUpSprite;
    [SerializeField] private MessageWindow messageWindow;
    [SerializeField] private Sprite[] KeysSpries;
    [SerializeField] private Image KeysPikcha;
    [SerializeField] private AchivmentManager achivmentManager;
    [SerializeField] private Transform Panelka;
    [SerializeField] private int val;

    [SerializeField] private GameObject KeyDialoguePrefab;
    private int KeyBuyCount;


    private void Start()
    {
        // When the key exists, BP is not set here and keeps its default value.
        if (!PlayerPrefs.HasKey("BP"))
        {
           BP=new SecureInt(15000);
        }
        RefreshText();
        StartCoroutine(SwapKeyImage());
    }
    
    void Update()
    {
        // Only one level is gained per frame: XP 2500 with MaxXP 1000 becomes 1500 and then 500
        // over two frames, adding two levels.
        if (XP >= MaxXP)
        {
            XP-=MaxXP;
            Level++;
            LvlUp();
            RefreshText();

        }
        if (Level>MaxLevel)
        {
            Level=MaxLevel;
            RefreshText();
        }
        
    }

    public void LvlUp()
    {
        messageWindow.MessageWindowOn(lvlUpSprite,lvlUpText);
        achivmentManager.CheckAchivments(achivmentManager.achivmentsLvL,Level);
        // Child 2 of Panelka shows the next level, Level + 1.
        Panelka.GetChild(2).GetComponent<Text>().text = (Level + 1).ToString();
    }
    
    public void RefreshText()
    {
        Panelka.GetChild(1).GetComponent<Text>().text = XP+"/"+MaxXP;
        BPText.text =BP.GetInt().ToString();
        LevelText.text = Level.ToString();
        KeysText.text = "Keys: "+Keys;
        // The fill uses a fixed 0.001 scale, so 250 XP gives a quarter bar.
        fillLevelXp.fillAmount =XP*0.001f;
    }

    public bool CheckBalance( int checkInt)
    {
        return BP.GetInt() >= checkInt;
    }

    public void NewVal()
    {
        val = Random.Range(-1000, 1000);
    }

    public void SummBalance(int summInt)
    {
        BP += new SecureInt(summInt);
        RefreshText();
    }

    public void SummXP(int summInt)
    {
        XP += summInt;
        RefreshText();
    }

    
    
    public void SubtractionBalance(int summInt)
    {
        // When the balance is short, nothing is subtracted and the call only logs.
        if (BP.GetInt() >= summInt)
        {
            BP-=new SecureInt(summInt);
            RefreshText();
        }
        else
        {
            Debug.Log("roflanEbalo");
        }
    }
    
    
    public void AddKeyDialogue()
    {
        KeyDialoguePrefab.SetActive(true);
        KeyBuyCount = 1;
        RefreshKeyInfo();

    }

    private void RefreshKeyInfo()
    {
        // The price is 700 BP per key; e.g. three keys cost 2100.
        var price =KeyBuyCount*700;
        KeyDialoguePrefab.transform.GetChild(4).GetComponent<Text>().text = KeyBuyCount.ToString();
        KeyDialoguePrefab.transform.GetChild(5).GetChild(0).GetComponent<Text>().text="Buy ("+price+" BP)";
    }

    public void BuyKeys()
    {
        var price =KeyBuyCount*700;
        if (price <= BP.GetInt())
        {
            SubtractionBalance(price);
            AddKey(KeyBuyCount);
            CloseKeyDialogue();
        }
        
        
    }
    public void KeyCountOper(bool increase)
    {
        if (increase)
        {
            KeyBuyCount++;
        }
        else
        {
            // The count never drops below 1, and increases have no upper bound.
            if (KeyBuyCount > 1)
            {
                KeyBuyCount--;
            }
           
        }

        RefreshKeyInfo();
    }
    
    public void CloseKeyDialogue()
    {
        KeyDialoguePrefab.SetActive(false);
    }
    

    
    public void AddKey(int count)
    {
        Keys+=count;
        RefreshText();
    }
    
    
    IEnumerator SwapKeyImage() {
        yield return new WaitForSeconds(1f);

        KeysPikcha.sprite = KeysSpries[Random.Range(0, KeysSpries.Length)];
        // Each run starts a new run, so the sprite changes once a second while the object is
        // active.
        StartCoroutine(SwapKeyImage());
    }

   
}
