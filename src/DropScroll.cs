/*
 * Slides this object sideways at OpenCase.ScrollSpeed units per second; it needs an object tagged
 * co_obj that holds an OpenCase.
 */
using UnityEngine;

public class DropScroll : MonoBehaviour
{
    OpenCase oc;
    void Start()
    {
        oc = GameObject.FindGameObjectWithTag("co_obj").GetComponent<OpenCase>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(new Vector2(oc.ScrollSpeed, 0) * Time.deltaTime);
    }
}
