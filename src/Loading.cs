/*
 * On Start, loads the scene at build index 1 asynchronously and shows its progress as LogoBar's
 * fill amount each frame until the load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] private Image LogoBar;

    private void Start()
    {
        StartCoroutine(AsyncLoad());
    }

    IEnumerator AsyncLoad()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(1);

        while (!op.isDone)
        {
            LogoBar.fillAmount = op.progress;
            yield return null;
        }
    }
}
