using UnityEngine;

public class RollCubik : MonoBehaviour
{
    Roulette roulette;
    // Start is called before the first frame update
    void Start()
    {
        roulette = GameObject.FindGameObjectWithTag("roll_obj").GetComponent<Roulette>();
    }

    // Update is called once per frame
    void Update()
    {
       
        // Moves sideways by the roulette's ScrollSpeed per second, independent of frame rate.
        transform.Translate(new Vector2(roulette.ScrollSpeed,0) * Time.deltaTime);
    }
}
