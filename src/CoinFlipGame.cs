/*
 * Runs a coin-flip bet: SdelatBet reads the stake, ChangeStackaCoin picks side 0 or 1, and
 * PlayOfTheGame deducts the stake, shows BlockButtons and sets casino.GameHasStarted so the window
 * cannot close mid-round. A three-second countdown runs before FlipCoin plays the animation
 * matching the roll. CloseOtherWindows then pays out, releases the lock and, three seconds later,
 * hides the coin view and restores gs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinFlipGame : MonoBehaviour
{
    [SerializeField] GameObject BlockButtons;
    [SerializeField] Casino casino;
    int countdown = 3;
    [SerializeField] PlayerStats ps;
    [SerializeField] PlayerStats PS;
    [SerializeField] GameObject CoinInterface;
    [SerializeField] Sprite[] CoinSprites;
    [SerializeField] InputField BetField;
    int ChosenSide = 3;
    [SerializeField] GameObject gs;
    bool GameStarted;
    [SerializeField] GameObject coin;
    [SerializeField] Image[] CoinsHao;
    [SerializeField] Transform Galochka;
    Animator coinAnimator;
    int roll;
    bool landedOnSideZero;
    int ThisCoinBet;
    void Start()
    {
        coinAnimator = coin.GetComponent<Animator>();
    }
    public void PlayOfTheGame()
    {
        // A round needs a positive bet that the balance covers and a side already chosen;
        // ChosenSide starts at 3 so nothing plays until ChangeStackaCoin sets 0 or 1.
        if (ThisCoinBet > 0 && ChosenSide < 3 && ThisCoinBet <= ps.BP.GetInt())
        {
            gs.SetActive(false);
            ps.SubtractionBalance(ThisCoinBet);
            BlockButtons.SetActive(true);
            casino.GameHasStarted = true;
            CoinInterface.SetActive(true);
            InitializeGame();
            // Values 0 to 49 land on side 0 and 50 to 99 on side 1, an even split.
            roll = Random.Range(0, 100);
            StartCoroutine(StartFlip());
        }
    }
    IEnumerator StartFlip()
    {
        countdown = 3;
        coin.transform.parent.gameObject.SetActive(false);
        // Child 6 of CoinInterface is the countdown overlay, and its first child holds the number
        // text.
        CoinInterface.transform.GetChild(6).gameObject.SetActive(true);
        CoinInterface.transform.GetChild(6).GetComponent<Animator>().Play("Loadinggg");
        CoinInterface.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = countdown.ToString();
        // CountdownTick reschedules itself each second, so the label reads 3, 2, 1 while this
        // coroutine waits three seconds.
        StartCoroutine(CountdownTick());
        yield return new WaitForSeconds(3);
        CoinInterface.transform.GetChild(6).gameObject.SetActive(false);
        FlipCoin();
    }
    IEnumerator CountdownTick()
    {
        yield return new WaitForSeconds(1);
        // Stops at 1, so the chain makes two decrements and ends on its third wake-up.
        if (countdown > 1)
        {
            countdown--;
            CoinInterface.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = countdown.ToString();
            StartCoroutine(CountdownTick());
        }
    }
    public void FlipCoin()
    {
        coin.transform.parent.gameObject.SetActive(true);
        Animator overlayAnimator = coin.transform.parent.GetComponent<Animator>();
        if (roll < 50)
        {
            coinAnimator.Play("flipp"); overlayAnimator.Play("overlay"); landedOnSideZero = true;
        }
        else
        {
            coinAnimator.Play("flippp"); overlayAnimator.Play("overlay2"); landedOnSideZero = false;
        }
        StartCoroutine(CloseOtherWindows());
    }
    IEnumerator CloseOtherWindows()
    {
        // Payout and unlock happen as the animation starts rather than when it ends; only hiding
        // the interface waits three seconds.
        Winner();
        casino.GameHasStarted = false;
        BlockButtons.SetActive(false);
        yield return new WaitForSeconds(3);
        CoinInterface.SetActive(false);
        gs.SetActive(true);
    }
    void Winner()
    {
        if (ChosenSide == 0 && roll < 50)
        {
            // A 10 BP bet on side 0 with roll 30 pays back 20 BP, a net gain of 10.
            ps.SummBalance(ThisCoinBet * 2);
        }
        else if (ChosenSide == 1 && roll >= 50)
        {
            ps.SummBalance(ThisCoinBet * 2);
        }
    }
    void InitializeGame()
    {
        CoinInterface.transform.GetChild(2).GetComponent<Text>().text = "Bet: " + ThisCoinBet + " BP";
        CoinInterface.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "Bet: " + ThisCoinBet + " BP";
        // The first coin image shows the player's chosen face and the second shows the other one.
        if (ChosenSide == 0)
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
        ChosenSide = sc;
        if (sc == 0)
        {
            // Moves the check mark over the chosen side; any value other than 0 places it on the
            // right.
            Galochka.transform.localPosition = new Vector2(-200f, 90f);
        }
        else
        {
            Galochka.transform.localPosition = new Vector2(200f, 90f);
        }
    }
    public void SdelatBet()
    {
        // A failed parse leaves ThisCoinBet at 0, which PlayOfTheGame rejects.
        int.TryParse(BetField.text, out ThisCoinBet);
    }
}
