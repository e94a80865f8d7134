// The host's part, done here as the game's scene and the Unity player would do it: builds from the
// real classes what the scene holds, steps frames at 60 per second on the engine stand-in (stubs/)
// and hands the game the player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EndlessManager;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// The ball's height when it rests on the track.
    /// </summary>
    public const float Ground = 0.5f;

    /// <summary>
    /// Track pieces, each thing as "kind x z" within a piece 20 long: the start piece first, then
    /// easy, normal, hard and extreme pieces, the finish piece last.
    /// </summary>
    static readonly string[] Pieces =
    {
        "",
        "Gate 1 -6, Diamond 1 0, Perfect 1 6",
        "Gate 1.5 -6, Enemy -1 0, Moving 1 6",
        "Enemy -1 -6, Gate 1 0, Diamond 1 6",
        "Moving 1 -6, Enemy -1 6",
        "Enemy -1 -6, Perfect 1 0, Enemy -1 6",
        "Moving 1.5 -6, Diamond 1 0, Enemy -1 6",
        "Enemy -1 -6, Gate 1 0, Enemy -1 6",
        "End 0 0, Finish 0 5",
    };

    public Game_Controller game;
    public Player_Controller player;
    public Rigidbody ball;
    public Transform pivot;
    public Camera_Behavior cameraBehavior;
    public Color_Manager colors;
    public Chunk_Manager chunks;
    public AdManager ads;
    public Button noThanksButton;
    public Shop_Balls_Manager shop;
    public Character_Shop characterItem;

    public GameScene(int controlType = 0, int tapAction = 0)
    {
        Engine.Reset();
        // What a new start of the game holds.
        Player_Controller.canControl = true;

        Transform canvas = Make("Canvas", null).transform;
        game = Add<Game_Controller>("Game Controller", null);
        game.menuPanel = Make("Menu Panel", canvas);
        game.playButton = Add<Button>("Play Button", game.menuPanel.transform);
        game.newBallText = Make("New Ball Text", game.menuPanel.transform);
        game.newBallText.SetActive(false);
        game.gameoverPanel = Make("Gameover Panel", canvas);
        game.gameoverPanel.SetActive(false);
        game.retryButton = Add<Button>("Retry Button", game.gameoverPanel.transform);
        game.scoreText = Add<Text>("Score Text", canvas);
        game.coinsText = Add<Text>("Coins Text", canvas);
        game.perfectText = Add<Text>("Perfect Text", canvas);
        game.perfectText.gameObject.AddComponent<Perfect_Text>();
        game.perfectText.gameObject.AddComponent<Animator>();

        pivot = Make("Pivot", null, 0, 50 + Ground).transform;
        GameObject ballObject = Make("Ball", pivot, 1, -50, 0, "Player");
        ball = ballObject.AddComponent<Rigidbody>();
        ballObject.AddComponent<Collider>();
        ballObject.AddComponent<Animator>();
        player = ballObject.AddComponent<Player_Controller>();
        game.playerController = player;
        player.direction = 2;
        player.speed = 15;
        player.controlType = controlType;
        player.tapAction = tapAction;
        player.jumpForce = 8;
        player.sideSpeed = 5;
        player.pressUpForce = 3;
        player.pressMaxVelocity = 4;
        player.maxX = 2.5f;
        player.moveSpeedCoef = 0.05f;
        player.rotationCenter = pivot;
        player.gravity = new Vector3(0, -20, 0);
        player.meshRotationCoef = 20;
        player.sphereMesh = Add<MeshRenderer>("Mesh", ballObject.transform);
        player.sphereMesh.material = new Material();
        player.diamondParticles = Add<ParticleSystem>("Diamond Particles", null);
        player.hitParticles = new[] { Add<ParticleSystem>("Hit Particles", ballObject.transform) };
        GameObject sounds = Make("Sounds", null);
        player.gateSound = sounds.AddComponent<AudioSource>();
        player.perfectSound = sounds.AddComponent<AudioSource>();
        player.diamondSound = sounds.AddComponent<AudioSource>();
        player.endGateSound = sounds.AddComponent<AudioSource>();
        player.pianoSoundsParent = Make("Piano Notes", null).transform;
        for (int i = 0; i < 3; i++)
        {
            Add<AudioSource>("Note " + i, player.pianoSoundsParent);
        }

        Transform cameraParent = Make("Camera Parent", null, 0, 6, -10).transform;
        GameObject cameraObject = Make("Main Camera", cameraParent, 0, 0, 0, "MainCamera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>().enabled = false;
        cameraBehavior = cameraObject.AddComponent<Camera_Behavior>();
        cameraBehavior.target = ballObject.transform;
        cameraBehavior.cameraParent = cameraParent;
        game.cameraBehavior = cameraBehavior;

        colors = Add<Color_Manager>("Color Manager", null);
        colors.mainCamera = cameraObject.GetComponent<Camera>();
        colors.groundMaterial = new Material();
        colors.ballMaterial = player.sphereMesh.material;
        colors.textsToColor = new[] { game.scoreText, game.perfectText };
        colors.levelColors = new[] { new Color(0.9f, 0.6f, 0.5f), new Color(0.5f, 0.8f, 0.9f), new Color(0.6f, 0.9f, 0.6f), new Color(0.8f, 0.7f, 0.9f) };
        colors.ballnGatesColors = new[] { new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.8f), new Color(0.2f, 0.6f, 0.2f), new Color(0.5f, 0.2f, 0.7f) };

        chunks = Add<Chunk_Manager>("Chunk Manager", null);
        game.chunkManager = chunks;
        chunks.colorManager = colors;
        chunks.endlessMode = 2;
        chunks.initialPosition = new Vector3(0, 0, 10);
        chunks.firstNormalChunk = 3;
        chunks.firstHardChunk = 5;
        chunks.firstExtremeChunk = 7;
        chunks.levelSlider = Add<Slider>("Level Slider", canvas);
        colors.sliderFill = Add<Image>("Fill", chunks.levelSlider.transform);
        chunks.actualLevelText = Add<Text>("Level Text", canvas);
        chunks.nextLevelText = Add<Text>("Next Level Text", canvas);
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        chunks.chunksPrefabs = Pieces.Select((piece, i) => MakeChunk("Chunk " + i, piece, prefabs)).ToArray();

        ads = Add<AdManager>("Ad Manager", null);
        ads.playerController = player;
        player.adManager = ads;
        ads.revivePanel = Make("Revive Panel", canvas);
        ads.revivePanel.SetActive(false);
        ads.circularCounter = Add<Image>("Counter", ads.revivePanel.transform);
        ads.m_Button = Add<Button>("Ad Button", ads.revivePanel.transform);
        noThanksButton = Add<Button>("No Thanks Button", ads.revivePanel.transform);
        noThanksButton.onClick.AddListener(ads.Die);

        shop = Add<Shop_Balls_Manager>("Ball Shop", canvas);
        game.shopBallsManager = shop;
        shop.gameObject.AddComponent<Animator>();
        shop.playerMeshRenderer = player.sphereMesh;
        shop.infoPanel = Make("Info Panel", canvas);
        shop.infoPanel.AddComponent<Animator>();
        shop.infoText = Add<Text>("Info Text", shop.infoPanel.transform);
        shop.ballsSprites = new Sprite[0];
        shop.ballsTextures = new Texture[30];
        for (int i = 0; i < 30; i++)
        {
            shop.ballsTextures[i] = new Texture { name = "Ball " + i };
            Shop_Button button = Add<Shop_Button>("Ball " + i, shop.transform);
            button.gameObject.AddComponent<Button>();
            button.objectName = "Ball" + i;
            button.objectImage = Add<Image>("Image", button.transform);
            button.progressSlider = Add<Slider>("Progress", button.transform);
            button.arrowImage = Make("Arrow", button.transform);
        }

        characterItem = Add<Character_Shop>("Character Item", canvas);
        characterItem.price = 250;
        Add<Text>("Price", Make("Price Tag", characterItem.transform).transform);
    }

    static Chunk MakeChunk(string name, string piece, Transform parent)
    {
        Chunk chunk = Add<Chunk>(name, parent);
        chunk.xSize = 6;
        chunk.ySize = 4;
        chunk.zSize = 20;
        foreach (string thing in piece.Split(", ", StringSplitOptions.RemoveEmptyEntries))
        {
            string[] words = thing.Split(' ');
            float x = float.Parse(words[1], CultureInfo.InvariantCulture);
            float z = float.Parse(words[2], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "Diamond":
                    Trigger(Make("Diamond", chunk.transform, x, Ground, z, "Diamond"), Vector3.one);
                    break;
                case "Enemy":
                    Make("Enemy", chunk.transform, x, Ground, z, "Enemy").AddComponent<Collider>();
                    break;
                case "End":
                    Make("End Gate", chunk.transform, x, 0, z);
                    break;
                case "Finish":
                    Trigger(Make("Finish", chunk.transform, x, Ground, z, "Finish"), new Vector3(10, 10, 1));
                    break;
                default:
                    MakeGate(chunk.transform, x, z, words[0]);
                    break;
            }
        }
        return chunk;
    }

    /// <summary>
    /// A gate under its swing pivot: a top bar that the ball can hit, two posts, and its opening, a
    /// trigger tagged Gate (Perfect for a Perfect gate). A Moving gate swings.
    /// </summary>
    public static Gate MakeGate(Transform parent, float x, float z, string kind)
    {
        Transform gatePivot = Make("Gate Pivot", parent, x, 0, z).transform;
        GameObject gateObject = Make("Gate", gatePivot, 0, 2.5f, 0);
        gateObject.AddComponent<Collider>().size = new Vector3(3, 0.5f, 0.5f);
        gateObject.AddComponent<Animator>();
        Gate gate = gateObject.AddComponent<Gate>();
        gate.circleParticle = gateObject.AddComponent<ParticleSystem>();
        gate.explodeMagnitude = 5;
        gate.doMove = kind == "Moving";
        Make("Left Post", gateObject.transform, -1.5f, -1.5f, 0);
        Make("Right Post", gateObject.transform, 1.5f, -1.5f, 0);
        Trigger(Make("Opening", gateObject.transform, 0, -2, 0, kind == "Perfect" ? "Perfect" : "Gate"), new Vector3(1, 2, 0.5f));
        return gate;
    }

    static void Trigger(GameObject thing, Vector3 size)
    {
        Collider trigger = thing.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = size;
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var thing = new GameObject(name) { tag = tag };
        thing.transform.SetParent(parent, false);
        thing.transform.localPosition = new Vector3(x, y, z);
        return thing;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(1 / 60f);
            // The track holds the ball up where Unity's ground would.
            Vector3 pos = ball.transform.position;
            if (pos.y < Ground)
            {
                pos.y = Ground;
                ball.transform.position = pos;
                ball.velocity = new Vector3(ball.velocity.x, Math.Max(0, ball.velocity.y), ball.velocity.z);
            }
        }
    }

    /// <summary>
    /// Plays one command and says what the game shows after it.
    /// </summary>
    public string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = words.Length > 1 && int.TryParse(words[1], out int value) ? value : 0;
        switch (words.FirstOrDefault())
        {
            case "play":
                Click(game.playButton);
                break;
            case "frames":
                Frames(n);
                break;
            case "drag":
                if (!Input.mouseHeld)
                {
                    Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                    Input.mouseHeld = true;
                    Frames(1);
                }
                Input.mousePosition.x += n;
                Frames(1);
                break;
            case "release":
                Input.mouseHeld = false;
                Frames(1);
                break;
            case "tap":
                Input.mouseHeld = true;
                Frames(1);
                Input.mouseHeld = false;
                Frames(1);
                break;
            case "hold":
                Input.mouseHeld = true;
                Frames(n);
                break;
            case "ad":
                Click(ads.m_Button);
                break;
            case "nothanks":
                Click(noThanksButton);
                break;
            case "retry":
                Click(game.retryButton);
                break;
            case "shop" when n >= 0 && n < shop.transform.childCount:
                Click(shop.transform.GetChild(n).GetComponent<Button>());
                Frames(10);
                break;
            case "hide":
                shop.HideInfoPanel();
                Frames(1);
                break;
            default:
                return "unknown command: " + command;
        }
        return Status();
    }

    void Click(Button button)
    {
        if (button.interactable && button.gameObject.activeInHierarchy)
        {
            button.onClick.Invoke();
        }
        Frames(1);
    }

    public string Status()
    {
        Vector3 pos = ball.transform.position;
        string panel = ads.revivePanel.activeSelf ? "revive " + F(ads.circularCounter.fillAmount)
            : game.gameoverPanel.activeSelf ? "gameover"
            : game.menuPanel.activeSelf ? (game.newBallText.activeSelf ? "menu newball" : "menu")
            : "none";
        string info = shop.infoPanel.GetComponent<Animator>().GetBool("Bump") ? " info \"" + shop.infoText.text.Replace('\n', ' ') + "\"" : "";
        Transform next = Ahead();
        string ahead = next == null ? "none" : next.tag + " " + F(next.position.x) + " " + F(next.position.z);
        Texture skin = player.sphereMesh.material.mainTexture;
        return $"{Game_Controller.gameState} level {chunks.level + 1} ball {F(pos.x)} {F(pos.y)} {F(pos.z)} score {Game_Controller.SCORE} coins {Game_Controller.COINS} panel {panel}{info} ahead {ahead}" + (skin ? " skin " + skin.name : "");
    }

    static string F(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// The nearest thing of the track ahead of the ball, of the tag given or of any.
    /// </summary>
    public Transform Ahead(string tag = null)
    {
        return Tagged(chunks.transform).Where(t => (tag == null || t.tag == tag) && t.position.z > ball.transform.position.z).OrderBy(t => t.position.z).FirstOrDefault();
    }

    static IEnumerable<Transform> Tagged(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).SelectMany(child => Tagged(child).Prepend(child)).Where(t => t.tag != "Untagged");
    }
}
