/*
 * Checks each control scheme by building a playing round with a chosen control type and tap
 * action, driving it with host commands or the held mouse flag, and stepping frames before reading
 * the ball and the pivot.
 */
using UnityEngine;
using Xunit;

public class ControlTests
{
    [Fact]
    public void Slide_TiltsThePivot_GoesOnFromTheLastTilt_AndStopsAtMaxX()
    {
        GameScene scene = GameTests.Playing();
        scene.Run("drag 200");
        scene.Frames(60);
        float first = scene.ball.transform.position.x;
        Assert.True(scene.pivot.rotation.z > 0);
        Assert.True(first > 1.5f);

        scene.Run("release");
        scene.Run("drag 50");
        scene.Frames(60);
        Assert.True(scene.ball.transform.position.x > first + 0.1f);

        // A drag far longer than needed shows the slide stopping at x = 2.5 however far the finger
        // goes.
        scene.Run("drag 3000");
        scene.Frames(60);
        Assert.Equal(2.5f, scene.ball.transform.position.x, 0.001);
    }

    [Fact]
    public void TapJump_LiftsTheBall_AndItLands()
    {
        GameScene scene = GameTests.Playing(1, 0);
        scene.Run("tap");
        float highest = 0;
        for (int i = 0; i < 60; i++)
        {
            scene.Frames(1);
            highest = System.Math.Max(highest, scene.ball.transform.position.y);
        }

        Assert.True(highest > GameScene.Ground + 1);
        Assert.Equal(GameScene.Ground, scene.ball.transform.position.y, 0.001);
    }

    [Fact]
    public void TapSwitch_MovesToTheMirroredSide_OneSwitchAtATime()
    {
        GameScene scene = GameTests.Playing(1, 1);
        scene.Run("tap");
        scene.Frames(5);
        // The expected x is a move of 7 units a second for five frames of 1/60 s from x = 1: 1 -
        // 35/60, about 0.417.
        Assert.Equal(1 - 7 * 5 / 60f, scene.ball.transform.position.x, 0.001);

        // A tap while the switch is still under way does not turn it back: the ball still ends at
        // -1.
        scene.Run("tap");
        scene.Frames(60);
        Assert.Equal(-1, scene.ball.transform.position.x, 0.001);

        scene.Run("tap");
        scene.Frames(60);
        Assert.Equal(1, scene.ball.transform.position.x, 0.001);
    }

    [Fact]
    public void Press_RisesUpToTheMaxVelocity_AndAddsItsForceOnRelease()
    {
        GameScene scene = GameTests.Playing(2);
        float fastest = 0;
        Input.mouseHeld = true;
        for (int i = 0; i < 30; i++)
        {
            scene.Frames(1);
            fastest = System.Math.Max(fastest, scene.ball.velocity.y);
        }
        Assert.Equal(4, fastest, 0.001);
        Assert.True(scene.ball.transform.position.y > GameScene.Ground + 1);

        scene.Run("release");
        // Release reads back the cap of 4, less 20/60, plus 3: about 6.67 in all.
        Assert.Equal(4 - 20 / 60f + 3, scene.ball.velocity.y, 0.001);
        scene.Frames(120);
        Assert.Equal(GameScene.Ground, scene.ball.transform.position.y, 0.001);
    }
}
