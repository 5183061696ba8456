using UnityEngine;

/// <summary>
/// One achievement entry: AchivProgInt counts toward AchivTarget, AchivProg is that as a 0..1 fraction.
/// </summary>
[System.Serializable]
public class Achivment
{
    public string AchivName;
    public string AchivDescript;
    public Sprite AchivSprite;
    public int AchivTarget;
    [HideInInspector] public float AchivProg;
    [HideInInspector] public int AchivProgInt;
    [HideInInspector] public bool unLock;

    public void CheckProgress()
    {
        AchivProg = Mathf.Min(1, (float)AchivProgInt / AchivTarget);
    }

    /// <summary>
    /// Unlocks the entry once the target is reached; a notice is posted only when asked and only the
    /// time the entry unlocks.
    /// </summary>
    public void CheckTargetAchiv(MessageWindow messageWindow, bool showMessage)
    {
        if (!unLock && AchivProgInt >= AchivTarget)
        {
            unLock = true;
            if (showMessage)
            {
                messageWindow.MessageWindowOn(AchivSprite, AchivName);
            }
        }
    }
}
