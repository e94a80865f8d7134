/*
 * Builds a ball-skin shop from the Shop_Button children of this object, giving each skin a goal
 * based on one player stat read from PlayerPrefs. Start collects the buttons, sets their sprites
 * and slider goals, unlocks the first skin, wires click handlers and takes a snapshot of which
 * skins are unlocked. UpdateProgress later rereads the stats and pushes them into the sliders,
 * which unlock a skin once its goal is reached, then wires the handlers again. Clicking an
 * unlocked skin puts its texture on the player mesh. Clicking a locked skin shows the info panel
 * with the goal and current progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs an Animator with a "ball" integer parameter on this object; a child's position in the
/// hierarchy is the skin index used throughout.
/// </summary>
public class Shop_Balls_Manager : MonoBehaviour
{

    [Header(" Player ")]
    public MeshRenderer playerMeshRenderer;

    [Header(" Shop Buttons ")]
    Shop_Button[] shopButtons;

    int level;
    int gatesPassed;
    int bestScore;
    int loseTimes;
    int perfectsMade;
    int daysPlayed;

    [Header(" Info Panel ")]
    public GameObject infoPanel;
    public Text infoText;


    Animator thisAnimator;

    [Header(" Balls Sprites ")]
    public Sprite[] ballsSprites;

    [Header(" Balls Textures ")]
    public Texture[] ballsTextures;

    [Header(" Balls Colors ")]
    public Color[] ballsColors;


    /// <summary>
    /// Filled at the end of Start and not refreshed afterwards, so it records the unlock state as
    /// the shop first loaded.
    /// </summary>
    bool[] ballsUnlockState;
    bool newBallAvailable;

    void Start()
    {
        thisAnimator = GetComponent<Animator>();

        StoreShopButtons();
        level = PlayerPrefs.GetInt("LEVELREACHED");
        gatesPassed = PlayerPrefs.GetInt("GATESPASSED");
        bestScore = PlayerPrefs.GetInt("BESTSCORE");
        loseTimes = PlayerPrefs.GetInt("GAMEOVERS");
        perfectsMade = PlayerPrefs.GetInt("PERFECTS");

        InitializeShopButtons();

        // Skin 0 is unlocked before AddListeners runs, so it gets the texture handler rather than
        // the info panel.
        shopButtons[0].UnlockObject();
        AddListeners();

        ballsUnlockState = new bool[shopButtons.Length];
        for (int i = 0; i < ballsUnlockState.Length; i++)
        {
            ballsUnlockState[i] = shopButtons[i].IsUnlocked();
        }
    }

    /// <summary>
    /// Reports whether any skin from index 1 up has changed unlock state since Start; returns false
    /// if Start has not run yet.
    /// </summary>
    public bool IsNewBallAvailable()
    {
        if (ballsUnlockState != null)
        {
            for (int i = 1; i < ballsUnlockState.Length; i++)
            {
                if (shopButtons[i].IsUnlocked() != ballsUnlockState[i])
                {
                    Debug.Log("Index : " + i + "   shopButton : " + shopButtons[i].IsUnlocked() + "   ballsUnlock : " + ballsUnlockState[i]);
                    return true;
                }
            }
        }
        return false;
    }

    void StoreShopButtons()
    {
        // Child order fixes the skin indices; a child without a Shop_Button leaves a null entry.
        shopButtons = new Shop_Button[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            shopButtons[i] = transform.GetChild(i).GetComponent<Shop_Button>();
        }
    }

    void InitializeShopButtons()
    {
        for (int i = 0; i < shopButtons.Length; i++)
        {
            // Buttons past the end of ballsSprites keep their current image.
            if (ballsSprites.Length > i)
            {
                shopButtons[i].SetupImage(ballsSprites[i]);
            }
        }

        shopButtons[0].SetupSlider(0);

        // Skins 1 to 5 need level 5*i, so skin 3 needs level 15.
        for (int i = 1; i < 6; i++)
        {
            shopButtons[i].SetupSlider(5 * i);
        }

        // Skins 6 to 10 need 2^(i+3) gates, from 512 for skin 6 up to 8192 for skin 10.
        for (int i = 6; i < 11; i++)
        {
            shopButtons[i].SetupSlider((int)Mathf.Pow(2, (i + 3)));
        }

        // Skins 11 to 15 need a best score of (i-9)*50, from 100 up to 300.
        for (int i = 11; i < 16; i++)
        {
            shopButtons[i].SetupSlider((i - 9) * 50);
        }

        // Skins 16 to 20 need 48*2^(i-15) losses, from 96 up to 1536.
        for (int i = 16; i < 21; i++)
        {
            shopButtons[i].SetupSlider(48 * (int)Mathf.Pow(2, (i - 15)));
        }

        // Skins 21 to 26 need (i-20)*500 perfects; these loops index up to 26, so at least 27
        // buttons are required.
        for (int i = 21; i < 27; i++)
        {
            shopButtons[i].SetupSlider((i - 20) * 500);
        }
    }

    public void UpdateProgress()
    {
        level = PlayerPrefs.GetInt("LEVELREACHED");
        gatesPassed = PlayerPrefs.GetInt("GATESPASSED");
        bestScore = PlayerPrefs.GetInt("BESTSCORE");
        loseTimes = PlayerPrefs.GetInt("GAMEOVERS");
        perfectsMade = PlayerPrefs.GetInt("PERFECTS");

        // The same skins as InitializeShopButtons; the level counts as shown, plus one.
        for (int i = 1; i < 6; i++)
        {
            shopButtons[i].UpdateSlider(level + 1);
        }
        for (int i = 6; i < 11; i++)
        {
            shopButtons[i].UpdateSlider(gatesPassed);
        }
        for (int i = 11; i < 16; i++)
        {
            shopButtons[i].UpdateSlider(bestScore);
        }
        for (int i = 16; i < 21; i++)
        {
            shopButtons[i].UpdateSlider(loseTimes);
        }
        for (int i = 21; i < 27; i++)
        {
            shopButtons[i].UpdateSlider(perfectsMade);
        }

        // A skin unlocked now gets its texture handler.
        AddListeners();
    }

    void AddListeners()
    {
        for (int i = 0; i < shopButtons.Length; i++)
        {
            // Old handlers are cleared first so that repeated calls from UpdateProgress don't
            // stack listeners.
            shopButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();

            // A per-iteration copy, so each lambda keeps its own index instead of the loop's final
            // value.
            int _i = i;

            if (shopButtons[i].IsUnlocked())
            {
                shopButtons[i].GetComponent<Button>().onClick.AddListener(() => { SetPlayerTexture(_i); });
            }
            else
            {
                shopButtons[i].GetComponent<Button>().onClick.AddListener(() => { ShowInformationPanel(_i); });
            }
        }
    }

    void SetPlayerTexture(int index)
    {
        infoText.text = "Unlocked !";
        if (ballsTextures.Length > index && ballsTextures[index] != null)
        {
            playerMeshRenderer.material.mainTexture = ballsTextures[index];
        }

        StartCoroutine(AnimateUIBallCoroutine(index));
    }

    IEnumerator AnimateUIBallCoroutine(int index)
    {
        // Setting "ball" to 0 and then to index+1 after 0.05 s means the parameter changes even
        // when the same ball is picked twice.
        thisAnimator.SetInteger("ball", 0);
        yield return new WaitForSeconds(0.05f);
        thisAnimator.SetInteger("ball", index + 1);
        yield return null;
    }

    void ShowInformationPanel(int index)
    {
        StartCoroutine(BumpInfoPanelCoroutine(index));
        StartCoroutine(AnimateUIBallCoroutine(index));
    }

    public void HideInfoPanel()
    {
        infoPanel.GetComponent<Animator>().SetBool("Bump", false);
    }

    IEnumerator BumpInfoPanelCoroutine(int index)
    {
        // Bump is lowered and the text changes only after 0.1 s, so a panel that is already shown
        // plays its animation again.
        infoPanel.GetComponent<Animator>().SetBool("Bump", false);

        yield return new WaitForSeconds(0.1f);

        if (index >= 1 && index < 6)
        {
            // The level is shown plus one; a stored level of 3 for skin 2 reads "4/10".
            infoText.text = "Reach level " + index * 5 + "\n" + (level + 1) + "/" + index * 5;
        }
        if (index >= 6 && index < 11)
        {
            // Uses the same goal as InitializeShopButtons; index 7 reads "Pass 1024 gates".
            infoText.text = "Pass " + (int)Mathf.Pow(2, (index + 3)) + " gates\n" + (gatesPassed) + "/" + (int)Mathf.Pow(2, (index + 3));
        }
        if (index >= 11 && index < 16)
        {
            infoText.text = "Score " + (index - 9) * 50 + "\n" + bestScore + "/" + (index - 9) * 50;
        }
        if (index >= 16 && index < 21)
        {
            infoText.text = "Lose " + 48 * (int)Mathf.Pow(2, (index - 15)) + " times\n" + loseTimes + "/" + 48 * (int)Mathf.Pow(2, (index - 15));
        }
        if (index >= 21 && index < 27)
        {
            infoText.text = "Make " + 500 * (index - 20) + " perfects\n" + perfectsMade + "/" + 500 * (index - 20);
        }
        // Indices 27 to 29 have no goal and just show "Soon!".
        if (index >= 27 && index < 30)
        {
            infoText.text = "Soon!";
        }
        infoPanel.GetComponent<Animator>().SetBool("Bump", true);
        infoPanel.GetComponent<Animator>().Play("Unlock Info Panel");
    }

    void Update()
    {

    }
}
