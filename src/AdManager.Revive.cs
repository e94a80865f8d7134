/*
 * Runs the revive offer shown when the player dies. ShowRevivePanel freezes scaled time, blocks
 * control and starts a three-second countdown that drains circularCounter on real time. If the
 * countdown expires with countdownStopped still clear, the player dies and the panel closes. Die
 * ends the offer by raising that shared flag and killing the player one frame later, while Revive
 * restores time and control and starts the player's invincibility coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class AdManager : MonoBehaviour {

    public void ShowRevivePanel () {

        Time.timeScale = 0;
        EndlessManager.Player_Controller.canControl = false;

        circularCounter.fillAmount = 1;
        revivePanel.SetActive (true);
        StartCoroutine (DecreaseCircularCounter (3.0f));
    }

    public void Die () {
        Time.timeScale = 1;
        playerController.reviveAsked = false;
        StartCoroutine ("WaitAndDie");
        revivePanel.SetActive (false);
    }

    public IEnumerator WaitForRealSeconds (float delay) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + delay && !countdownStopped) {
            // Real time is used because timeScale is 0 here; with delay 3 and 1.5 seconds gone,
            // fill is 1 - 1.5 / 3 = 0.5.
            circularCounter.fillAmount = 1 - ((Time.realtimeSinceStartup - start) / delay);
            yield return null;
        }
    }

    IEnumerator DecreaseCircularCounter (float delay) {

        countdownStopped = false;
        yield return StartCoroutine (WaitForRealSeconds (delay));

        // Skipped when countdownStopped was set during the wait, so an ended offer does not also
        // kill the player.
        if (!countdownStopped) {

            playerController.Die ();
            playerController.reviveAsked = false;
            revivePanel.SetActive (false);
        }
    }

    /// <summary>
    /// Ends the countdown that is still running, so that only this death is counted.
    /// </summary>
    IEnumerator WaitAndDie () {
        countdownStopped = true;
        yield return null;
        playerController.Die ();
    }

    public void Revive () {
        StopCoroutine ("DecreaseCircularCounter");
        StopCoroutine ("WaitForRealSeconds");

        EndlessManager.Player_Controller.canControl = true;
        Time.timeScale = 1;
        revivePanel.SetActive (false);
        playerController.StartCoroutine ("ReviveInvincibleCoroutine");
    }
}
