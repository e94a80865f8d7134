/*
 * Keeps one shop item's progress and unlock flag in PlayerPrefs under keys prefixed with
 * objectName. The item shows a slider while locked and an arrow once unlocked. UpdateSlider saves
 * progress and unlocks the item once the value reaches the maximum set by SetupSlider.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_Button : MonoBehaviour
{
    [Header(" Button Variables ")]
    public string objectName;
    public Image objectImage;
    public Slider progressSlider;
    public GameObject arrowImage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A locked item gets the goal as slider maximum and its last saved progress as value.
    /// </summary>
    public void SetupSlider(int maxValue)
    {
        if (PlayerPrefs.GetInt(objectName + "UNLOCKED") == 1)
        {
            progressSlider.gameObject.SetActive(false);
            arrowImage.SetActive(true);
        }
        else
        {
            progressSlider.maxValue = maxValue;
            progressSlider.value = PlayerPrefs.GetInt(objectName + "PROGRESS");
            arrowImage.SetActive(false);
        }
    }

    public void SetupImage(Sprite sprite)
    {
        objectImage.sprite = sprite;
    }

    public void UpdateSlider(int value)
    {
        progressSlider.value = value;
        // Progress is saved on every call, so the next SetupSlider shows it.
        PlayerPrefs.SetInt(objectName + "PROGRESS", value);
        // A value at or past the maximum unlocks the item; with a maximum of 100, a value of 120
        // unlocks it.
        if (progressSlider.value >= progressSlider.maxValue)
        {
            UnlockObject();
        }
    }

    public void UnlockObject()
    {
        PlayerPrefs.SetInt(objectName + "UNLOCKED", 1);
        progressSlider.gameObject.SetActive(false);
        arrowImage.SetActive(true);
    }

    public bool IsUnlocked()
    {
        // Only a stored 1 counts as unlocked; a missing key reads as 0.
        if (PlayerPrefs.GetInt(objectName + "UNLOCKED") == 1)
        {
            return true;
        }

        return false;
    }
}
