/*
 * Runs a roulette-style bet. The player builds a stake, picks one of three outcomes, and StartRoll
 * takes the stake from the balance, spawns cube prefabs and sets a negative scroll speed. Update
 * brakes that speed to zero, and DetectFinalCube then reads the number under the selector, pays
 * out and unlocks the interface. Every bet method shares ThisBet and BetChoice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Roulette : MonoBehaviour
{
    [SerializeField] private GameObject CubikiContainer;
    [SerializeField] private InputField Bet;
    [SerializeField] private Transform[] betButtons; 
    [SerializeField] private GameObject PanelBlocker;
    [SerializeField] private PlayerStats ps;
    [SerializeField] private Casino Casino;
    [SerializeField] private GameObject cubikPrefab;
    [SerializeField] private Transform Selectorr;
    [SerializeField] private Text LastGames;
    [SerializeField] private AudioClip[] ac;
    private AudioSource As;
    /// <summary>
    /// Indexes betButtons 0 to 2 once an outcome is picked; the starting 3 means no choice yet,
    /// which StartRoll and UpdateBetField both check.
    /// </summary>
    private int BetChoice = 3;
    private int ThisBet;
    private bool IsRolling;
    [HideInInspector] public float ScrollSpeed;
    private int Braking;
    private RaycastHit2D hit;
    private int ResultChoice;
    void Start()
    {
        As = GetComponent<AudioSource>();
        ResetStrip();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsRolling)
        {
            // Braking is speed lost per second, so a roll from -2500 lasts about 2500/599 ≈ 4.2 s
            // up to 2500/425 ≈ 5.9 s.
            ScrollSpeed = Mathf.MoveTowards(ScrollSpeed, 0, Braking * Time.deltaTime);
            // Recast every frame, so on the frame the speed reaches zero, hit holds the layer 5
            // collider under the selector's point.
            hit = Physics2D.Raycast(Selectorr.position, Vector2.zero, 1, 1 << 5);
            if (ScrollSpeed == 0)
            {
                DetectFinalCube();
            }
          
        }
    }

    public void StartRoll()
    {
        // A roll needs a positive stake, a picked outcome and a stake no larger than the balance;
        // otherwise nothing happens.
        if (ThisBet > 0 && BetChoice < 3 && ThisBet <= ps.BP.GetInt())
        {
            ps.SubtractionBalance(ThisBet);
            DestroyRollChilds();
            HideOtherElements(true);
            As.PlayOneShot(ac[1]);
            ScrollSpeed = -2500;  
            IsRolling = true;
            // Integer Range excludes its upper bound, so braking is 425 to 599.
            Braking = UnityEngine.Random.Range(425, 600);
            for (int i = 0; i < 5; i++)
            {
                Instantiate(cubikPrefab, CubikiContainer.transform.position, Quaternion.identity, CubikiContainer.transform);
            }
        }     

    }

    public void SdelatBet(int bet)
    {
        ThisBet += bet;
        UpdateBetField();
    }

   public void OdnaVtoraya()
    {
        if(ThisBet > 1)
        {
            // Integer division turns 7 into 3; a stake of 1 is left alone so halving never reaches
            // 0.
            ThisBet = ThisBet / 2;
        }
        UpdateBetField();
    }

    public void IksDva()
    {
        if(ThisBet > 0)
        {
            ThisBet = ThisBet * 2;
        }
        UpdateBetField();
    }

    public void ClearBet()
    {
        ThisBet = 0;
        UpdateBetField();
    }

    public void VaBank()
    {
        ThisBet = ps.BP.GetInt();
        UpdateBetField();
    }

    public void StavkaTo(int st)
    {
        BetChoice = st;
        // All labels return to their payout text first, so only the picked button shows the stake;
        // index 1 is the zero outcome.
        betButtons[0].GetChild(0).GetComponent<Text>().text = "X2"; 
        betButtons[1].GetChild(0).GetComponent<Text>().text = "X14";
        betButtons[2].GetChild(0).GetComponent<Text>().text = "X2";
        betButtons[BetChoice].GetChild(0).GetComponent<Text>().text = ThisBet + " BP";
    }

    private void UpdateBetField()
    {
        Bet.text = ThisBet.ToString();    
        if(BetChoice != 3)
        {
            betButtons[BetChoice].GetChild(0).GetComponent<Text>().text = ThisBet + " BP";
        }
    }

    public  void ResetStrip()
    {
        DestroyRollChilds();
        Instantiate(cubikPrefab, CubikiContainer.transform.position, Quaternion.identity, CubikiContainer.transform);
    }

    private void DestroyRollChilds()
    {
        if(CubikiContainer.transform.childCount > 0 )
        {
            for (int i = 0; i < CubikiContainer.transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed during
                // the loop and every child is reached.
                Destroy(CubikiContainer.transform.GetChild(i).gameObject);
            }
        }
    }

    private void DetectFinalCube()
    {
        int number = int.Parse(hit.collider.transform.GetChild(0).GetComponent<Text>().text);
        // Zero maps to outcome 1, 8 and above to 2, and 1 to 7 to 0, matching the button indexes
        // in StavkaTo.
        if(number == 0)
        {
            ResultChoice = 1;
        }
        else if(number > 7)
        {
            ResultChoice = 2;
        }
        else if(number != 0 && number < 8)
        {
            ResultChoice = 0;
        }

        // The stake was already taken in StartRoll, so a win returns the total: 100 BP on outcome
        // 0 landing 5 adds 200, on outcome 1 landing 0 adds 1400.
        if(BetChoice == ResultChoice && number > 0)
        {
            ps.SummBalance(ThisBet * 2);
            As.PlayOneShot(ac[0]);
        }
        else if (BetChoice == ResultChoice && number == 0)
        {
            ps.SummBalance(ThisBet * 14);
            As.PlayOneShot(ac[0]);
        }


        LastGames.text = LastGames.text + number.ToString() + ", ";

        HideOtherElements(false);
        // Clearing this stops Update from calling DetectFinalCube again on later frames.
        IsRolling = false;
    }

    private void HideOtherElements(bool started)
    {
        Casino.GameHasStarted = started;
        PanelBlocker.SetActive(started);   
    }

    public void SetCustomBetValue()
    {
        // On text that is not a number, TryParse leaves ThisBet at 0, which StartRoll then refuses.
        int.TryParse(Bet.text, out ThisBet);
        UpdateBetField();
    }
}
