/*
 * Plays whole rounds through GameScene: each check builds a scene, steps frames, sends host
 * commands such as play or retry, and then reads the game's statics, the saved PlayerPrefs and
 * component fields. Started, Playing and RollThrough are shared with the other test classes.
 * Several checks lean on numbers the play check shows: the ball rolls about 15 units a second, and
 * the level's pieces sit 20 units apart.
 */
using System.Linq;
using EndlessManager;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// One frame is stepped so the scene's start-up runs and the level's pieces exist before a
    /// caller reads them; anything saved to PlayerPrefs before that frame, as in the colour check,
    /// is read by it.
    /// </summary>
    internal static GameScene Started(int controlType = 0, int tapAction = 0)
    {
        var scene = new GameScene(controlType, tapAction);
        scene.Frames(1);
        return scene;
    }

    internal static GameScene Playing(int controlType = 0, int tapAction = 0)
    {
        GameScene scene = Started(controlType, tapAction);
        scene.Run("play");
        return scene;
    }

    /// <summary>
    /// Puts the ball just before the thing, dx beside its centre, and lets it roll through.
    /// </summary>
    internal static void RollThrough(GameScene scene, Transform thing, float dx = 0)
    {
        // One unit short of the thing's z, ten frames at about 15 units a second carry the ball
        // some 2.5 units, past the thing's centre.
        scene.ball.transform.position = new Vector3(thing.position.x + dx, GameScene.Ground, thing.position.z - 1);
        scene.Frames(10);
    }

    [Fact]
    public void Play_RollsTheBallAlongZ_WithCameraAndSliderFollowing()
    {
        var scene = new GameScene();
        // Moved to z 5 before the first frame, so 60 frames at 15 units a second bring it to z 20,
        // with the camera parent 15 units behind.
        scene.ball.transform.position = new Vector3(1, GameScene.Ground, 5);
        scene.Frames(1);
        scene.Run("play");
        scene.Frames(60);

        Assert.Equal(Game_Controller.GameState.GAME, Game_Controller.gameState);
        Assert.Equal(20, scene.ball.transform.position.z, 0.01);
        Assert.Equal(1, scene.ball.transform.position.x, 0.01);
        Assert.NotEqual(0, scene.player.sphereMesh.transform.rotation.x);
        Assert.Equal(5, scene.cameraBehavior.cameraParent.position.z, 0.01);
        Assert.Equal(15, scene.chunks.levelSlider.value, 0.01);
        // 130 is the z of the last of level 0's seven pieces, placed at 10 + 20 × 6 as the placing
        // check expects.
        Assert.Equal(130, scene.chunks.levelSlider.maxValue, 0.01);
    }

    [Fact]
    public void GatePass_ScoresOne_AndPerfectPassesChain()
    {
        GameScene scene = Playing();
        AudioSource[] notes = Enumerable.Range(0, 3).Select(i => scene.player.pianoSoundsParent.GetChild(i).GetComponent<AudioSource>()).ToArray();

        Gate gate = scene.Ahead("Gate").GetComponentInParent<Gate>();
        RollThrough(scene, scene.Ahead("Gate"));
        Assert.Equal(new[] { true, false, false }, notes.Select(n => n.isPlaying));
        Assert.True(gate.GetComponent<Animator>().GetBool("Blink") && gate.circleParticle.isPlaying);
        RollThrough(scene, scene.Ahead("Gate"));
        RollThrough(scene, scene.Ahead("Gate"));
        // Each centred pass in a row scores one more than the one before: 1, then 2, then 3.
        Assert.Equal(1 + 2 + 3, Game_Controller.SCORE);
        Assert.Equal("Perfect x3", scene.game.perfectText.text);
        Assert.True(scene.game.perfectText.GetComponent<Animator>().GetBool("Animate"));
        Assert.All(notes, n => Assert.True(n.isPlaying));

        // Passing 0.5 off the centre breaks the chain and scores just 1, so 6 + 1 = 7.
        RollThrough(scene, scene.Ahead("Gate"), 0.5f);
        Assert.Equal(7, Game_Controller.SCORE);
        Assert.Equal("7", scene.game.scoreText.text);
        Assert.Equal(15.04f, scene.ball.velocity.z, 0.001);
    }

    [Fact]
    public void PerfectTrigger_DoublesTheScore()
    {
        GameScene scene = Playing();
        Game_Controller.SCORE = 5;

        RollThrough(scene, scene.Ahead("Perfect"));

        Assert.Equal(10, Game_Controller.SCORE);
    }

    [Fact]
    public void Diamond_AddsACoin_AndIsGone()
    {
        GameScene scene = Playing();
        Transform diamond = scene.Ahead("Diamond");

        RollThrough(scene, diamond);

        Assert.Equal(1, Game_Controller.COINS);
        Assert.Equal("1", scene.game.coinsText.text);
        Assert.True(scene.player.diamondParticles.isPlaying);
        Assert.Equal(diamond.position.z, scene.player.diamondParticles.transform.position.z);
        Assert.True(scene.player.diamondSound.isPlaying);
        // Ahead now finds another diamond and the old one has no parent, so the collected one left
        // the level.
        Assert.NotEqual(diamond, scene.Ahead("Diamond"));
        Assert.Null(diamond.parent);
    }

    [Fact]
    public void Death_ShowsGameover_ShakesTheCamera_AndRetryRebuildsTheLevel()
    {
        GameScene scene = Playing();
        Animator cameraAnimator = scene.cameraBehavior.GetComponent<Animator>();

        RollThrough(scene, scene.Ahead("Gate"));
        Transform enemy = scene.Ahead("Enemy");
        RollThrough(scene, enemy);
        // 200 frames outlast the revive countdown, which ReviveTests finds about half spent after
        // 90, so the round ends in game over.
        scene.Frames(200);

        Assert.Equal(Game_Controller.GameState.GAMEOVER, Game_Controller.gameState);
        Assert.True(scene.game.gameoverPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("GAMEOVERS"));
        Assert.Equal(1, PlayerPrefs.GetInt("GATESPASSED"));
        Assert.Equal(1, PlayerPrefs.GetInt("PERFECTS"));
        Assert.Equal(1, PlayerPrefs.GetInt("BESTSCORE"));
        Assert.True(scene.player.hitParticles[0].isPlaying);
        Assert.True(cameraAnimator.enabled && cameraAnimator.GetBool("Shake"));

        Transform oldFirstChunk = scene.chunks.transform.GetChild(0);
        scene.Run("retry");

        Assert.Equal(Game_Controller.GameState.MENU, Game_Controller.gameState);
        Assert.False(scene.game.gameoverPanel.activeSelf);
        Assert.False(cameraAnimator.GetBool("Shake"));
        // Seven pieces again, the count for level 0, and a new first one, so the level was built
        // afresh.
        Assert.Equal(7, scene.chunks.transform.childCount);
        Assert.NotEqual(oldFirstChunk, scene.chunks.transform.GetChild(0));
        // Compared as text, which rounds to two places, since Vector3 here has no equality
        // operator.
        Assert.Equal(new Vector3(1, GameScene.Ground, 0).ToString(), scene.ball.transform.position.ToString());
        Assert.Equal(-10, scene.cameraBehavior.cameraParent.position.z, 0.01);
        scene.Frames(30);
        Assert.Equal(0, scene.ball.transform.position.z, 0.01);

        scene.Run("play");
        RollThrough(scene, enemy);
        Assert.True(scene.ads.revivePanel.activeSelf);
    }

    [Fact]
    public void Finish_RaisesTheLevel_AndBuildsTheNext()
    {
        GameScene scene = Playing();

        RollThrough(scene, scene.Ahead("Gate"));
        RollThrough(scene, scene.Ahead("Finish"));

        Assert.Equal(1, PlayerPrefs.GetInt("LEVELREACHED"));
        Assert.Equal(1, PlayerPrefs.GetInt("GATESPASSED"));
        Assert.Equal(new[] { "2", "3" }, new[] { scene.chunks.actualLevelText.text, scene.chunks.nextLevelText.text });
        Assert.Equal(scene.colors.levelColors[1], scene.colors.mainCamera.backgroundColor);
        Assert.Equal(Game_Controller.GameState.MENU, Game_Controller.gameState);
        Assert.Equal(0, scene.ball.transform.position.z, 0.01);
        Assert.False(scene.cameraBehavior.stopFollowing);
        Assert.Equal("Chunk 0(Clone)", scene.chunks.transform.GetChild(0).gameObject.name);
    }

    /// <summary>
    /// Each level band gives the piece kinds allowed between the first two and the last piece, from
    /// low up to but not including high: at level 12, kinds 3 to 6.
    /// </summary>
    static (int, int) AllowedPieces(int level) =>
        level < 3 ? (1, 3) : level < 6 ? (1, 5) : level < 10 ? (3, 5) : level < 15 ? (3, 7) : level < 20 ? (5, 7) : level < 30 ? (5, 8) : (7, 8);

    [Fact]
    public void Levels_HaveTheirPieceCount_Ranges_AndPlacing()
    {
        GameScene scene = Started();
        for (int level = 0; level <= 32; level++)
        {
            Transform[] pieces = Enumerable.Range(0, scene.chunks.transform.childCount).Select(scene.chunks.transform.GetChild).ToArray();
            // A name such as Chunk 3(Clone) splits on the space and the bracket into Chunk, 3 and
            // Clone), so the second part is the kind.
            int[] kinds = pieces.Select(p => int.Parse(p.gameObject.name.Split(' ', '(')[1])).ToArray();
            (int low, int high) = AllowedPieces(level);

            // Seven pieces plus one for every two levels, by integer division, up to level 19,
            // then 17: level 5 has 9, level 19 has 16, level 20 has 17.
            Assert.Equal(level < 20 ? 7 + level / 2 : 17, pieces.Length);
            Assert.Equal(new[] { 0, 0 }, kinds.Take(2));
            Assert.Equal(8, kinds.Last());
            Assert.All(kinds.Skip(2).SkipLast(1), k => Assert.InRange(k, low, high - 1));
            Assert.All(pieces, (p, i) => Assert.Equal(10 + 20 * i, p.position.z, 0.01));
            scene.game.SetNextLevel();
        }

        // Placing by distance instead of a fixed step: after the reset each gap between neighbours
        // must fall from 25 to 30.
        scene.chunks.spawnByDistance = true;
        scene.chunks.minDistance = 25;
        scene.chunks.maxDistance = 30;
        scene.chunks.ResetChunks();
        Transform[] spread = Enumerable.Range(0, scene.chunks.transform.childCount).Select(scene.chunks.transform.GetChild).ToArray();
        Assert.All(spread.Skip(1).Zip(spread), pair => Assert.InRange(pair.First.position.z - pair.Second.position.z, 25, 30));
    }

    [Fact]
    public void Pieces_AreRemoved_ThreeLengthsBehindTheBall()
    {
        GameScene scene = Playing();
        Transform first = scene.chunks.transform.GetChild(0);
        Transform second = scene.chunks.transform.GetChild(1);

        // 60 × 71 / 15 = 284 frames, about 4.73 s at 15 units a second, take the ball from z 0 to
        // about z 71; the piece at z 10 is then 61 behind, past three 20-unit lengths, and goes,
        // while the one at z 30, 41 behind, stays.
        scene.Frames(60 * 71 / 15);

        Assert.Null(first.parent);
        Assert.Equal(scene.chunks.transform, second.parent);
    }

    [Fact]
    public void LevelColours_WrapRoundThePalette_AndResetToWhite()
    {
        var scene = new GameScene();
        // Saved before the first frame, so start-up colours level 5, which lands on entry 1 of
        // each palette.
        PlayerPrefs.SetInt("LEVELREACHED", 5);
        scene.Frames(1);
        Color_Manager colors = scene.colors;

        Assert.Equal(colors.levelColors[1], colors.mainCamera.backgroundColor);
        Assert.Equal(colors.levelColors[1], RenderSettings.fogColor);
        Assert.Equal(colors.levelColors[1], colors.groundMaterial.color);
        Assert.Equal(colors.ballnGatesColors[1], colors.ballMaterial.color);
        Assert.Equal(colors.ballnGatesColors[1], colors.sliderFill.color);
        Assert.All(colors.textsToColor, t => Assert.Equal(colors.ballnGatesColors[1], t.color));

        colors.ResetColor();

        Assert.Equal(Color.white, colors.mainCamera.backgroundColor);
        Assert.Equal(Color.white, RenderSettings.fogColor);
        Assert.Equal(Color.white, colors.groundMaterial.color);
    }

    [Fact]
    public void CharacterShopItem_ShowsItsPrice()
    {
        GameScene scene = Started();

        Assert.Equal("250", scene.characterItem.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void MovingGate_SwingsWithinItsMagnitude_AndExplodes()
    {
        GameScene scene = Started();
        Gate gate = GameScene.MakeGate(null, 0, 0, "Moving");
        float widest = 0;
        for (int i = 0; i < 120; i++)
        {
            scene.Frames(1);
            float z = gate.transform.parent.localEulerAngles.z;
            // localEulerAngles gives 0 to 360, so a tilt of -2 reads 358; angles over 180 are
            // shifted down to get its size, 2.
            widest = System.Math.Max(widest, Mathf.Abs(z > 180 ? z - 360 : z));
        }
        Assert.InRange(widest, 1, 2.5f + 1e-3f);

        // After Explode the gate's collider is off and every child piece is thrown upward and set
        // spinning about x.
        gate.Explode();

        Assert.False(gate.GetComponent<Collider>().enabled);
        for (int i = 0; i < gate.transform.childCount; i++)
        {
            Rigidbody piece = gate.transform.GetChild(i).GetComponent<Rigidbody>();
            Assert.True(piece.velocity.y > 0);
            Assert.NotEqual(0, piece.angularVelocity.x);
        }
    }

    [Fact]
    public void ChunkGizmos_DrawTheBoxInMagenta()
    {
        GameScene scene = Started();
        Chunk chunk = scene.chunks.transform.GetChild(0).GetComponent<Chunk>();

        Engine.DrawGizmos();
        Assert.Empty(Gizmos.lines);
        chunk.drawGizmos = true;
        Engine.DrawGizmos();

        // A box has 12 edges meeting at 8 corners; these lie at x ±3, y ±2 and z 0 or 20, a 6 by 4
        // by 20 box centred at z 10.
        Assert.Equal(12, Gizmos.lines.Count);
        Assert.All(Gizmos.lines, l => Assert.Equal(Color.magenta, l.color));
        Vector3[] corners = Gizmos.lines.SelectMany(l => new[] { l.from, l.to }).Distinct().ToArray();
        Assert.Equal(8, corners.Length);
        Assert.All(corners, c => Assert.True(Mathf.Abs(c.x) == 3 && Mathf.Abs(c.y) == 2 && Mathf.Abs(c.z - 10) == 10));
    }
}
