using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinFlipGame : MonoBehaviour
{
    [SerializeField] GameObject BlockButtons;
    [SerializeField] Casino casino;
    int timerrr = 3;
    [SerializeField] PlayerStats ps;
    [SerializeField] PlayerStats PS;
    [SerializeField] GameObject CoinInterface;
    [SerializeField] Sprite[] CoinSprites;
    [SerializeField] InputField BetField;
    int StavkaCoin = 3;
    [SerializeField] GameObject gs;
    bool GameStarted;
    [SerializeField] GameObject coin;
    [SerializeField] Image[] CoinsHao;
    [SerializeField] Transform Galochka;
    Animator animka;
    int win;
    bool hibeba;
    int ThisCoinBet;
    void Start()
    {
        animka = coin.GetComponent<Animator>();
    }
    public void PlayOfTheGame()
    {
        // A round needs a positive bet that the balance covers and a side already chosen;
        // StavkaCoin starts at 3 so nothing plays until ChangeStackaCoin sets 0 or 1.
        if (ThisCoinBet > 0 && StavkaCoin < 3 && ThisCoinBet <= ps.BP.GetInt())
        {
            gs.SetActive(false);
            // The bet is taken up front; Winner later pays back double on a win, so a loss simply
            // keeps the deduction.
            ps.SubtractionBalance(ThisCoinBet);
            BlockButtons.SetActive(true);
            casino.GameHasStarted = true;
            CoinInterface.SetActive(true);
            InizializeGame();
            // Range(0, 100) gives 0..99; below 50 lands on side 0, so each side has exactly 50
            // chances.
            win = Random.Range(0, 100);
            StartCoroutine(StartFlip());
        }
    }
    IEnumerator StartFlip()
    {
        // Reset before each countdown so a second round starts again from 3.
        timerrr = 3;
        coin.transform.parent.gameObject.SetActive(false);
        CoinInterface.transform.GetChild(6).gameObject.SetActive(true);
        CoinInterface.transform.GetChild(6).GetComponent<Animator>().Play("Loadinggg");
        CoinInterface.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = "3";
        StartCoroutine(KrasiviyTimer());
        yield return new WaitForSeconds(3);
        CoinInterface.transform.GetChild(6).gameObject.SetActive(false);
        FlipCoin();
    }
    /// <summary>
    /// Ticks once per second and restarts itself until the text reaches 1, matching the 3-second
    /// wait in StartFlip.
    /// </summary>
    IEnumerator KrasiviyTimer()
    {
        yield return new WaitForSeconds(1);
        if (timerrr > 1)
        {
            timerrr--;
            CoinInterface.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = timerrr.ToString();
            StartCoroutine(KrasiviyTimer());
        }
    }
    public void FlipCoin()
    {
        coin.transform.parent.gameObject.SetActive(true);
        Animator cat = coin.transform.parent.GetComponent<Animator>();
        if (win < 50)
        {
            animka.Play("flipp"); cat.Play("overlay"); hibeba = true;
        }
        else
        {
            animka.Play("flippp"); cat.Play("overlay2"); hibeba = false;
        }
        StartCoroutine(CloseOtherWindows());
    }
    IEnumerator CloseOtherWindows()
    {
        // The payout and unlock happen as soon as the flip animation starts; only the result
        // screen waits 3 seconds.
        Winner();
        casino.GameHasStarted = false;
        BlockButtons.SetActive(false);
        yield return new WaitForSeconds(3);
        CoinInterface.SetActive(false);
        gs.SetActive(true);
    }
    void Winner()
    {
        if (StavkaCoin == 0 && win < 50)
        {
            // A 10 BP bet on side 0 with win 30 pays back 20 BP, a net gain of 10.
            ps.SummBalance(ThisCoinBet * 2);
        }
        else if (StavkaCoin == 1 && win >= 50)
        {
            ps.SummBalance(ThisCoinBet * 2);
        }
    }
    void InizializeGame()
    {
        CoinInterface.transform.GetChild(2).GetComponent<Text>().text = "Bet: " + ThisCoinBet + " BP";
        CoinInterface.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "Bet: " + ThisCoinBet + " BP";
        // Puts the chosen side's sprite in the first slot so the result screen shows the player's
        // pick first.
        if (StavkaCoin == 0)
        {
            CoinsHao[0].sprite = CoinSprites[0];
            CoinsHao[1].sprite = CoinSprites[1];
        }
        else
        {
            CoinsHao[0].sprite = CoinSprites[1];
            CoinsHao[1].sprite = CoinSprites[0];
        }
    }
    public void ChangeStackaCoin(int sc)
    {
        StavkaCoin = sc;
        if (sc == 0)
        {
            Galochka.transform.localPosition = new Vector2(-200f, 90f);
        }
        else
        {
            Galochka.transform.localPosition = new Vector2(200f, 90f);
        }
    }
    public void SdelatBet()
    {
        // On text that is not a number, TryParse leaves ThisCoinBet at 0, which PlayOfTheGame then
        // refuses.
        int.TryParse(BetField.text, out ThisCoinBet);
    }
}
