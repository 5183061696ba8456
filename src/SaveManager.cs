/*
 * Keeps player progress between sessions. Integer stats and achievement counters are encoded with
 * a per-install key k and kept in PlayerPrefs, reward state is stored as strings, and the
 * inventory list is written with BinaryFormatter to data.sv under persistentDataPath. Awake
 * settles k before anything is read and loads only when a BP entry exists. Save runs on pause and
 * on quit, and LoadSave refills the same components before refreshing text and achievement checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public PlayerStats playerStats;
    public AchivmentManager achivmentManager;
    public InventoryManager inventoryManager;
    public RewardsManager rewardsManager;
    public int k;
    private string SavePath;
    void Awake()
    {
        if (!PlayerPrefs.HasKey("k"))
        {
            // Integer Range excludes the top, so k is 1 to 99; it is stored once and reused
            // because decoding only works with the key that encoded.
            k = Random.Range(1, 100);
            PlayerPrefs.SetInt("k", k);
        }
        else
        {
            k = PlayerPrefs.GetInt("k");
        }


        // Every Save writes BP, so its presence shows a save exists; otherwise the components keep
        // the values they start with.
        if (PlayerPrefs.HasKey("BP"))
        {
            LoadSave();
        }
    }

    public void Save()
    {
       
        PlayerPrefs.SetInt("BP", Coder(k, playerStats.BP.GetInt()));
        PlayerPrefs.SetInt("XP", Coder(k, playerStats.XP));
        PlayerPrefs.SetInt("Level", Coder(k, playerStats.Level));
        PlayerPrefs.SetInt("Keys", Coder(k, playerStats.Keys));

        //ачивки
        PlayerPrefs.SetInt("CaseOpenedCount", Coder(k, achivmentManager.CaseOpenedCount));
        PlayerPrefs.SetInt("CasePayCount", Coder(k, achivmentManager.CasePayCount));
        PlayerPrefs.SetInt("XpCount", Coder(k, achivmentManager.XpCount));
        PlayerPrefs.SetInt("BlueItemsCount", Coder(k, achivmentManager.BlueItemsCount));
        PlayerPrefs.SetInt("PurpleItemsCount", Coder(k, achivmentManager.PurpleItemsCount));
        PlayerPrefs.SetInt("RozItemsCount", Coder(k, achivmentManager.RozItemsCount));
        PlayerPrefs.SetInt("RedItemsCount", Coder(k, achivmentManager.RedItemsCount));
        PlayerPrefs.SetInt("GoldItemsCount", Coder(k, achivmentManager.GoldItemsCount));

        PlayerPrefs.SetString("FirstApproachs", rewardsManager.FirstApproachs.ToString());
        PlayerPrefs.SetString("NextDailyRewards", rewardsManager.ConvertString());


        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create truncates any earlier file, so each save replaces the whole inventory.
        FileStream fs = new FileStream(Application.persistentDataPath + "/data.sv", FileMode.Create);
        formatter.Serialize(fs, inventoryManager.InvItems);
        fs.Close();
                
    }

    public void LoadSave()
    {
        // BP is wrapped in a new SecureInt, while the other stats stay plain ints.
        playerStats.BP = new SecureInt( decoder(k, PlayerPrefs.GetInt("BP")));
        playerStats.XP = decoder(k, PlayerPrefs.GetInt("XP"));
        playerStats.Level = decoder(k, PlayerPrefs.GetInt("Level"));
        playerStats.Keys = decoder(k, PlayerPrefs.GetInt("Keys"));

       

        //ачивки
        achivmentManager.CaseOpenedCount = decoder(k, PlayerPrefs.GetInt("CaseOpenedCount"));
        achivmentManager.CasePayCount = decoder(k, PlayerPrefs.GetInt("CasePayCount"));
        achivmentManager.XpCount = decoder(k, PlayerPrefs.GetInt("XpCount"));
        achivmentManager.BlueItemsCount = decoder(k, PlayerPrefs.GetInt("BlueItemsCount"));
        achivmentManager.PurpleItemsCount = decoder(k, PlayerPrefs.GetInt("PurpleItemsCount"));
        achivmentManager.RozItemsCount = decoder(k, PlayerPrefs.GetInt("RozItemsCount"));
        achivmentManager.RedItemsCount = decoder(k, PlayerPrefs.GetInt("RedItemsCount"));
        achivmentManager.GoldItemsCount = decoder(k, PlayerPrefs.GetInt("GoldItemsCount"));

        rewardsManager.FirstApproachs = System.Convert.ToBoolean(PlayerPrefs.GetString("FirstApproachs"));
        // ConvertDateTime is given the string that ConvertString produced in Save.
        rewardsManager.NextDailyRewards = rewardsManager.ConvertDateTime(PlayerPrefs.GetString("NextDailyRewards"));

        if (File.Exists(Application.persistentDataPath + "/data.sv"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream fs = new FileStream(Application.persistentDataPath + "/data.sv", FileMode.Open);
            try
            {
                // The as cast yields null rather than throwing if the file holds another type; on
                // a read error the assignment is skipped and the current list stays.
                inventoryManager.InvItems = formatter.Deserialize(fs) as List<InventoryItem>;
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
            }
            finally
            {
                // Closing in finally releases the file even when deserializing throws.
                fs.Close();
            }
        }
        else
        {
        Debug.Log("Ti dura4ek mm ne slyshu?");
        }




        // Runs after every field is set, so the display and the achievement checks see loaded
        // values; each check pairs an achievement group with its counter.
        playerStats.RefreshText();
        achivmentManager.StartCheckAchivments(achivmentManager.achivmentsLvL, playerStats.Level);
        achivmentManager.StartCheckAchivments(achivmentManager.achivmentsBP, achivmentManager.CasePayCount);
        achivmentManager.StartCheckAchivments(achivmentManager.achivmentsCase, achivmentManager.CaseOpenedCount);
        achivmentManager.StartCheckAchivments(achivmentManager.achivmentsXP, achivmentManager.XpCount);
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    // A value too large to multiply by the key is stored as its complement, which lies below -key,
    // the lowest code of any value of zero or more.
    int Coder(int key, int i)
    {
        // With key 5, 10 is stored as 50 - 5 = 45 and 0 as -5; with key 50, 100000000 times 50
        // passes int.MaxValue, so it is stored as ~100000000 = -100000001.
        return (long)i * key > int.MaxValue ? ~i : (i * key) - key;
    }

    int decoder(int key, int i)
    {
        // Reverses Coder: 45 with key 5 gives (45 + 5) / 5 = 10, -5 is not below -5 and gives 0,
        // and -100000001 is below -50 so ~ restores 100000000.
        return i < -key ? ~i : (i + key) / key;
    }

    void OnApplicationPause(bool ispaused)
    {
        // Only pausing saves; resuming does nothing.
        if (ispaused)
        {
            Save();
        }
    }
}
