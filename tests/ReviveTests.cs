/*
 * Checks what an enemy hit leads to: with ads on offer, time stops and a revive panel counts down;
 * a finished ad revives once with a short pass through enemies, while a failed ad leaves the panel
 * waiting and declining ends the round.
 */
using EndlessManager;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ReviveTests
{
    [Fact]
    public void EnemyHit_StopsTime_AndOffersARevive_OrKillsAtOnceWithNoAds()
    {
        GameScene scene = GameTests.Playing();
        GameTests.RollThrough(scene, scene.Ahead("Enemy"));
        float z = scene.ball.transform.position.z;
        scene.Frames(90);

        Assert.True(scene.ads.revivePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Player_Controller.canControl);
        // Time.timeScale is 0, so ninety frames leave the ball where it was hit and record no game
        // over yet.
        Assert.Equal(z, scene.ball.transform.position.z);
        Assert.InRange(scene.ads.circularCounter.fillAmount, 0.4f, 0.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("GAMEOVERS"));

        scene = GameTests.Started();
        // With NOADS saved before play, the same hit ends the round at once, with no panel.
        PlayerPrefs.SetInt("NOADS", 10);
        scene.Run("play");
        GameTests.RollThrough(scene, scene.Ahead("Enemy"));

        Assert.Equal(Game_Controller.GameState.GAMEOVER, Game_Controller.gameState);
        Assert.False(scene.ads.revivePanel.activeSelf);
    }

    [Fact]
    public void FinishedAd_Revives_WithThreeSecondsThroughEnemies_ThenAHitKills()
    {
        GameScene scene = GameTests.Playing();
        Transform enemy = scene.Ahead("Enemy");
        GameTests.RollThrough(scene, enemy);
        Assert.True(scene.ads.m_Button.interactable);

        scene.Run("ad");

        Assert.Equal(1, Time.timeScale);
        Assert.True(Player_Controller.canControl);
        Assert.False(scene.ads.revivePanel.activeSelf);
        // Right after the revive the ball rolls through the same enemy and the round goes on.
        GameTests.RollThrough(scene, enemy);
        Assert.Equal(Game_Controller.GameState.GAME, Game_Controller.gameState);

        scene.ball.transform.position = new Vector3(1, GameScene.Ground, 0);
        // 200 frames, past the three seconds, turn the ball's collider back from a trigger, and
        // the next hit kills with no second offer.
        scene.Frames(200);
        Assert.False(scene.ball.GetComponent<Collider>().isTrigger);
        Assert.Equal(0, PlayerPrefs.GetInt("GAMEOVERS"));

        GameTests.RollThrough(scene, enemy);
        Assert.Equal(Game_Controller.GameState.GAMEOVER, Game_Controller.gameState);
        Assert.False(scene.ads.revivePanel.activeSelf);
    }

    [Fact]
    public void FailedAd_RevivesNothing()
    {
        GameScene scene = GameTests.Playing();
        // With ads not ready the button is off, and ShowAd leaves time frozen and the panel up
        // even 300 frames on.
        Advertisement.isInitialized = false;
        GameTests.RollThrough(scene, scene.Ahead("Enemy"));
        Assert.False(scene.ads.m_Button.interactable);

        scene.ads.ShowAd();
        scene.Frames(300);

        Assert.True(scene.ads.revivePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("GAMEOVERS"));
    }

    [Fact]
    public void Declining_GivesOneDeath()
    {
        GameScene scene = GameTests.Playing();
        GameTests.RollThrough(scene, scene.Ahead("Enemy"));

        scene.Run("nothanks");
        scene.Frames(300);

        Assert.Equal(Game_Controller.GameState.GAMEOVER, Game_Controller.gameState);
        Assert.False(scene.ads.revivePanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("GAMEOVERS"));
    }
}
