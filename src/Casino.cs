/*
 * Casino menu window that hands off to the arcade games. Opening a game hides this window and
 * shows that game's panel under ArcadeGames, with child 0 for the coin flip and child 1 for the
 * roulette. Closing reverses this and is refused while GameHasStarted is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Casino : MonoBehaviour
{
    [HideInInspector] public bool GameHasStarted;
    [SerializeField] private GameObject ArcadeGames;
    [SerializeField] private Roulette rl;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rocks the first child between -5 and 5 degrees; the sine is scaled by 5, so the clamp at
        // ±6 never takes effect.
        transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Clamp(Mathf.Sin(Time.time * 5) * 5, -6,6)));
    }
    public void CoinFlipp()
    {
        ShowWindow(false);
        ArcadeGames.transform.GetChild(0).gameObject.SetActive(true);
    }
    public void CloseFlip()
    {
        if (!GameHasStarted)
        {
            ArcadeGames.transform.GetChild(0).gameObject.SetActive(false);
            ShowWindow(true);
        }
    }
    public void OpenRoll()
    {
        ShowWindow(false);
        ArcadeGames.transform.GetChild(1).gameObject.SetActive(true);
        rl.ResetStrip();
    }
    public void CloseRoll()
    {
        if (!GameHasStarted)
        {
            ArcadeGames.transform.GetChild(1).gameObject.SetActive(false);
            ShowWindow(true);
            rl.ResetStrip();
        }
    }

    private void ShowWindow(bool show)
    {
        gameObject.SetActive(show);
    }
}
