/*
 * Shows a Unity Ads rewarded video from a button and turns a completed view into a revive. Start
 * hooks the button to ShowAd and initializes the SDK where the platform supports it. Update keeps
 * the button clickable only while the placement is ready, and HandleShowResult calls Revive only
 * when the video finished; skipped or failed views just log.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public partial class AdManager : MonoBehaviour {

    public Button m_Button;

    [Header(" Player Stuff ")]
    public EndlessManager.Player_Controller playerController;

    [Header(" UI Stuff ")]
    public GameObject revivePanel;
    public Image circularCounter;

    /// <summary>
    /// countdownStopped is static, so every AdManager shares it; the revive countdown stops early
    /// once it is set.
    /// </summary>
    [Header(" Ad Stuff ")]
    public static bool countdownStopped;
    string gameId = "YOUR_UNITY_ADS_GAME_ID";
    public string placementId = "rewardedVideo";

    void Start () {

        if (m_Button) m_Button.onClick.AddListener (ShowAd);

        if (Advertisement.isSupported)
            Advertisement.Initialize (gameId, false);
    }

    void Update () {
        if (m_Button) m_Button.interactable = Advertisement.IsReady (placementId);
    }

    public void ShowAd () {

        StopCoroutine ("DecreaseCircularCounter");
        StopCoroutine ("WaitForRealSeconds");
        // Stops every coroutine on this component, which ends the revive countdown so it cannot
        // kill the player while the ad plays.
        StopAllCoroutines ();

        var options = new ShowOptions ();
        options.resultCallback = HandleShowResult;
        Advertisement.Show (placementId, options);
    }

    void HandleShowResult (ShowResult result) {
        if (result == ShowResult.Finished) {
            Debug.Log ("Video completed - Offer a reward to the player");
            Revive ();

        } else if (result == ShowResult.Skipped) {
            Debug.LogWarning ("Video was skipped - Do NOT reward the player");

        } else if (result == ShowResult.Failed) {
            Debug.LogError ("Video failed to show");
        }
    }}
