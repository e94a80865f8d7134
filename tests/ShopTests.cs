/*
 * Drives a GameScene through text commands and frame steps to check that the shop applies ball
 * textures, shows a locked ball's requirement and progress, counts progress across runs and
 * unlocks the ball once it is earned.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void Shop_ShowsRequirements_UpdatesAfterRuns_AndUnlocksABall()
    {
        var scene = new GameScene();
        PlayerPrefs.SetInt("LEVELREACHED", 3);
        scene.Frames(1);
        // The shop's seventh child is the ball button whose progress slider is tracked.
        Shop_Button gatesBall = scene.shop.transform.GetChild(6).GetComponent<Shop_Button>();

        scene.Run("shop 0");
        Assert.Same(scene.shop.ballsTextures[0], scene.player.sphereMesh.material.mainTexture);

        scene.Run("shop 1");
        Assert.Equal("Reach level 5\n4/5", scene.shop.infoText.text);
        scene.Run("hide");
        Assert.False(scene.shop.infoPanel.GetComponent<Animator>().GetBool("Bump"));

        scene.Run("play");
        GameTests.RollThrough(scene, scene.Ahead("Gate"));
        GameTests.RollThrough(scene, scene.Ahead("Enemy"));
        scene.Frames(200);
        // One gate passed before the enemy leaves this run's progress at 1.
        Assert.Equal(1, gatesBall.progressSlider.value);
        scene.Run("retry");
        Assert.False(scene.game.newBallText.activeSelf);

        scene.Run("play");
        GameTests.RollThrough(scene, scene.Ahead("Gate"));
        GameTests.RollThrough(scene, scene.Ahead("Finish"));
        // Progress carries over the retry, so a second gate brings it to 2.
        Assert.Equal(2, gatesBall.progressSlider.value);
        Assert.True(scene.game.newBallText.activeSelf);
        scene.Run("shop 1");

        Assert.Equal("Unlocked !", scene.shop.infoText.text);
        Assert.Same(scene.shop.ballsTextures[1], scene.player.sphereMesh.material.mainTexture);
        // The unlock is stored as 1 under a per-ball key.
        Assert.Equal(1, PlayerPrefs.GetInt("Ball1UNLOCKED"));
    }
}
