/*
 * Shows a rating prompt once TimeOpenWindow has elapsed while the prompt is hidden and not
 * disabled, then restarts the wait. Ok opens URL, and both Ok and Never set never, which stops
 * further prompts. Close only hides the prompt, so it comes back after another wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FiveStarsWindow : MonoBehaviour
{
    public bool never;
    [SerializeField] private GameObject Window;
    [SerializeField] private float TimeOpenWindow;
    [SerializeField] private string URL;
    private float time;
    void Start()
    {
        time = TimeOpenWindow;
    }

    // Update is called once per frame
    void Update()
    {
        if (!never && !Window.activeSelf)
        {
            StartCoroutine(Timer());
            if(time <= 0)
            {
                WindowShow();
                time = TimeOpenWindow;
            }
        }
    }

    public void Ok()
    {
        // Ok acts only once; later calls do nothing.
        if (!never)
        {
            never = true;
            WindowClose();
            Application.OpenURL(URL);
        }
    }
    public void Close()
    {
        WindowClose();
    }
    public void Never()
    {
        never = true;
        WindowClose();
    }

    void WindowClose()
    {
        Window.SetActive(false);
    }
    public void WindowShow()
    {
        Window.SetActive(true);
    }

    IEnumerator Timer()
    {
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return new WaitForSeconds(TimeOpenWindow);
        }
        yield return null;
    }
}
