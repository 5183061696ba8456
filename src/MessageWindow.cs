/*
 * Shows queued pop-up messages one at a time, each with a sprite and text. MessageWindowOn pushes
 * onto messages and plays a sound; while nothing shows, Update starts NextMessageTimer, which
 * after TimerTime takes the newest entry via MessageWindowActive and sets Active. Update mirrors
 * Active into the Animator bool and shows panel while that bool is set. It hides panel once the
 * animator reaches the MessageWindowDontActive state, and the Timer coroutine clears Active again
 * after TimerTime.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class Message
{
    public Sprite MesSprite;
    public string MesText;

    public Message(Sprite sprite, string text)
    {
        MesSprite = sprite;
        MesText = text;
    }
}
public class MessageWindow : MonoBehaviour
{
    public string Message;
    [SerializeField] private float TimerTime;
    public Sprite ImageSprite;
    [SerializeField] private Text MessageText;
    [SerializeField] private Image MessageImage;
    [SerializeField] private Animator AnimWindow;
    [SerializeField] private GameObject panel;
    [SerializeField] private List<Message> messages;
    // Мы имеем два состояния - оно или активно или не активно
    // Актив - запущен какоето сообщение
    // не актив - показывать нечего или показ закончен
    public bool Active;

    // Update is called once per frame
    void Update()
    {
        if (Active)
        {
            AnimWindow.SetBool("Active", Active);
            // This runs every frame while Active, so several Timer coroutines overlap; the first
            // one started clears Active TimerTime seconds after activation.
            StartCoroutine(Timer());
        }
        else
        {
            AnimWindow.SetBool("Active", Active);
        }
        if (AnimWindow.GetCurrentAnimatorStateInfo(0).IsName("MessageWindowDontActive"))
        {
            OffWindow();
        }
        if (AnimWindow.GetBool("Active"))
        {
            OnWindow();
        }

        if(messages.Count>0 && panel.activeSelf == false && !Active)
        {
            StartCoroutine(NextMessageTimer());
        }
    }
    //метод указания текста окна
    public void MessageWindowOn(Sprite sprite,string text)
    {
        messages.Add(new Message(sprite,text));
        GetComponent<AudioSource>().Play();
    }
    //метод активирования окна
    public void MessageWindowActive()
    {
        // The panel check keeps a message from replacing one still on screen; the list is read
        // from its end, so the newest message shows first.
        if (!panel.activeSelf)
        {
            Active = true;
            this.Message = messages[messages.Count - 1].MesText;
            ImageSprite = messages[messages.Count-1].MesSprite;
            messages.RemoveAt(messages.Count - 1);
            RefreshText();
        }
    }
    //обновление текста в UI
    public void RefreshText()
    {
        MessageText.text = Message;
        MessageImage.sprite = ImageSprite;
    }
    //timer для активации окна
    IEnumerator Timer()
    {
        yield return new WaitForSeconds(TimerTime);
        Active = false;
    }

    IEnumerator NextMessageTimer()
    {
        yield return new WaitForSeconds(TimerTime);
        MessageWindowActive();
    }

    void OffWindow()
    {
        panel.SetActive(false);
    }
    void OnWindow()
    {
        panel.SetActive(true);
    }
}
