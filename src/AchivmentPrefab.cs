/*
 * Achievement list entry view: RefreshAchiv copies name, description and icon into its UI elements
 * and sets the progress image's fill, which Unity clamps to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivmentPrefab : MonoBehaviour
{
    [SerializeField] private Text AchivNameText;
    [SerializeField] private Text AchivDescriptText;
    [SerializeField] private Image AchivImage;
    [SerializeField] private Image AchivImageProg;
    public void RefreshAchiv(string AchivName, string AchivDescript, float AchivProg, Sprite AchivSprite)
    {
        AchivNameText.text = AchivName;
        AchivDescriptText.text = AchivDescript;
        AchivImageProg.fillAmount = AchivProg;
        AchivImage.sprite = AchivSprite;
    }
}
