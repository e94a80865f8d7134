using UnityEngine;
using UnityEngine.UI;
using EndlessManager;

/// <summary>
/// Runs the flow from the menu to a run and back: play, game over and retry, finish and next level.
/// </summary>
public class Game_Controller : MonoBehaviour {

    public enum GameState { MENU, GAME, GAMEOVER }
    public static GameState gameState;

    [Header(" Score ")]
    public static int SCORE;
    public static int COINS;

    [Header(" Managers ")]
    public Chunk_Manager chunkManager;
    public Player_Controller playerController;
    public Camera_Behavior cameraBehavior;
    public Shop_Balls_Manager shopBallsManager;

    [Header(" Panels ")]
    public GameObject menuPanel;
    public GameObject gameoverPanel;
    public GameObject newBallText;

    [Header(" Texts ")]
    public Text scoreText;
    public Text coinsText;
    public Text perfectText;

    [Header(" Buttons ")]
    public Button playButton;
    public Button retryButton;

    [Header(" Sound ")]
    public bool soundEnabled = true;

    // Use this for initialization
    void Start () {
        gameState = GameState.MENU;
        COINS = PlayerPrefs.GetInt ("COINS");
        UpdateTexts ();

        playButton.onClick.AddListener (Play);
        retryButton.onClick.AddListener (Retry);
    }

    void Play () {
        gameState = GameState.GAME;
        SCORE = 0;
        UpdateScore ();

        menuPanel.SetActive (false);
        playerController.StartRolling ();
    }

    public void AnimatePerfectText (int perfectsInARow) {
        perfectText.text = "Perfect x" + perfectsInARow;
        perfectText.GetComponent<Animator> ().SetBool ("Animate", true);
    }

    public void UpdateScore () {
        scoreText.text = SCORE.ToString ();
    }

    public void UpdateTexts () {
        coinsText.text = COINS.ToString ();
        PlayerPrefs.SetInt ("COINS", COINS);
    }

    public void SetGameover () {
        gameState = GameState.GAMEOVER;
        playerController.GetComponent<Rigidbody> ().velocity = Vector3.zero;
        playerController.StopRolling ();

        // The shop reads the best score under this key.
        if (SCORE > PlayerPrefs.GetInt ("BESTSCORE")) {
            PlayerPrefs.SetInt ("BESTSCORE", SCORE);
        }

        shopBallsManager.UpdateProgress ();
        gameoverPanel.SetActive (true);
    }

    void Retry () {
        chunkManager.ResetChunks ();
        ResetRun ();
    }

    public void SetNextLevel () {
        chunkManager.SetNextLevel ();
        shopBallsManager.UpdateProgress ();
        ResetRun ();
    }

    /// <summary>
    /// Ball and camera back at the start, the ball still until play.
    /// </summary>
    void ResetRun () {
        gameState = GameState.MENU;
        playerController.ResetPosition ();
        playerController.GetComponent<Rigidbody> ().velocity = Vector3.zero;
        playerController.StopRolling ();

        cameraBehavior.stopFollowing = false;
        cameraBehavior.StopShaking ();

        gameoverPanel.SetActive (false);
        menuPanel.SetActive (true);
        newBallText.SetActive (shopBallsManager.IsNewBallAvailable ());
    }
}
