/*
 * Drives the player ball of an endless runner. Each frame it applies the configured gravity, moves
 * the body along one axis while the game state is GAME, rolls the mesh, and reads mouse or touch
 * input through one of three schemes: slide, tap or press. Triggers from gates, perfect zones,
 * diamonds and the finish update the static score and coins on Game_Controller, play sounds and
 * raise speed. Enemy collisions go through a one-time revive prompt before Die. Run totals of
 * gates and perfects are added to PlayerPrefs on finish or death and then zeroed, so each run is
 * counted once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EndlessManager
{
    /// <summary>
    /// Start reads the Rigidbody with GetComponent, and movement, jumping and press control all
    /// write its velocity or forces, so the attribute keeps one present.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class Player_Controller : MonoBehaviour
    {
        [Header(" Movement Management ")]
        public int direction;
        /// <summary>
        /// For the X and Y directions this is the per-frame Translate distance times 100. It is
        /// also the base that actualSpeed is reset to in Start and Die.
        /// </summary>
        public float speed;
        /// <summary>
        /// Forward velocity used only for the Z direction. Each gate raises it by 0.01 while it is
        /// below maxSpeed.
        /// </summary>
        private float actualSpeed;

        [Header(" Control Management ")]
        public int controlType;

        public float slideMaxX;
        private Vector3 slidePressedPos;
        private Vector3 slideReleasedPos;
        /// <summary>
        /// Holds the raw z component of rotationCenter's rotation quaternion at press time. The
        /// drag offset is added to it; it is not an angle.
        /// </summary>
        private float pressedXPos;

        [Header(" Tap settings ")]
        public int tapAction;

        [Header(" Jump Settings ")]
        public float jumpForce;

        [Header(" Switch Side Settings ")]
        public float sideSpeed;

        private bool isRightSide;
        /// <summary>
        /// Distance from centre to either side. ManageSwitchSide sets it from the starting x.
        /// </summary>
        private float switchSideMaxX;
        /// <summary>
        /// Guards SwitchSide so only one switch coroutine runs at a time.
        /// </summary>
        private bool switchSideCoroutineActive;

        [Header(" Press Management ")]
        // The force that will be added when player releases from screen
        public float pressUpForce;

        // The max velocity player can gain while holding key
        public float pressMaxVelocity;

        [Header(" Slide Settings ")]
        // Maximum x value that player can achieve
        public float maxX;

        /// <summary>
        /// Scales the drag, measured as a fraction of screen width, into the rotation target. See
        /// the worked example in ManageSlideControl.
        /// </summary>
        public float moveSpeedCoef;

        [Header(" Physics Settings ")]
        public Transform rotationCenter;

        /// <summary>
        /// ManageGravity copies this into the global Physics.gravity every frame, so it affects
        /// every rigidbody in the scene.
        /// </summary>
        public Vector3 gravity;
        private Rigidbody thisRigidbody;
        /// <summary>
        /// Remembers the Rigidbody's inspector useGravity. Start turns gravity off, and
        /// ManageGravity turns it back on only if this is true.
        /// </summary>
        private bool usesGravity;

        private Vector3 actualPos;
        private Vector3 previousPos;

        public MeshRenderer sphereMesh;
        public float meshRotationCoef;

        /// <summary>
        /// Bound on the slide rotation's z component. Start sets it to 30 degrees in radians, about
        /// 0.5236.
        /// </summary>
        private float maxRot;

        [Header(" Gameplay Settings ")]
        private Vector3 initialPosition;

        /// <summary>
        /// Static, so every instance shares it. The finish sets it false; Die and ResetPosition set
        /// it true.
        /// </summary>
        public static bool canControl = true;
        /// <summary>
        /// Lets ManageGravity enable Rigidbody gravity once, on the first frame in GAME. Die clears
        /// it so the next run repeats that step.
        /// </summary>
        private bool gameStarted;
        private Camera mainCamera;
        /// <summary>
        /// Current streak of perfect gates. Each perfect adds the whole streak to the score.
        /// </summary>
        private int perfectsInARow;

        [Header(" Effects ")]
        public TrailRenderer trail;

        public ParticleSystem diamondParticles;
        public ParticleSystem[] hitParticles;

        [Header(" Game Controller ")]
        private Game_Controller gameController;

        [Header(" Sounds ")]
        public AudioSource gateSound;

        public AudioSource perfectSound;
        public AudioSource diamondSound;
        public AudioSource endGateSound;

        public Transform pianoSoundsParent;
        /// <summary>
        /// Index of the next child of pianoSoundsParent to play. It wraps to 0, and both the finish
        /// and Die reset it.
        /// </summary>
        private int soundIndex;

        [Header(" Animations ")]
        private Animator thisAnimator;

        [Header(" For shop ")]
        public int gatesPassedThisRun;

        public int perfectsThisRun;

        [Header(" Revive ")]
        public bool reviveAsked;

        public AdManager adManager;

        // ! PROPOERTIES

        [HideInInspector]
        public string[] directionStringsN = new string[] { "X Axis", "Y Axis", "Z axis" };

        [HideInInspector]
        public int[] directionInts = new int[] { 0, 1, 2 };
        /// <summary>
        /// Cap checked before each 0.01 gate increase, so actualSpeed stops rising once it reaches
        /// 40.
        /// </summary>
        private float maxSpeed = 40;
        /// <summary>
        /// This attribute applies to controlStrings below; the comment lines in between do not
        /// change that.
        /// </summary>
        [HideInInspector]

        // Control types
        public string[] controlStrings = new string[] {
                                                         // Slide control enables player to move with touch or mouse in a y axis -> Left or right
                                                         "Slide",
                                                         // Tap control enables player to jump or switch sides when tap the screen
                                                         "Tap",
                                                         // Press control enables player to move up while holding down the screen
                                                         "Press"
                                                     };

        [HideInInspector]
        public int[] controlInts = new int[] { 0, 1, 2 };
        /// <summary>
        /// Likewise this attribute applies to tapStrings.
        /// </summary>
        [HideInInspector]

        // Tap actions for Tap control type
        public string[] tapStrings = new string[] { "Jump", "Switch Side" };

        [HideInInspector]
        public int[] tapInts = new int[] { 0, 1 };

        // ! METHODS

        // ! Default
        private void Start()
        {
            maxRot = 30f * Mathf.Deg2Rad;

            gameController = FindObjectOfType<Game_Controller>();
            thisRigidbody = GetComponent<Rigidbody>();
            // Gravity is stored and switched off so the ball does not fall before the state
            // becomes GAME.
            usesGravity = thisRigidbody.useGravity;
            thisRigidbody.useGravity = false;
            // ResetPosition restores this local position.
            initialPosition = transform.localPosition;

            ManageGravity();
            // Must run while the player is still at its start x, since that x fixes the side and
            // the switch distance.
            ManageSwitchSide();

            // StartRolling and StopRolling drive this Animator's Roll bool.
            thisAnimator = GetComponent<Animator>();
            mainCamera = Camera.main;
            actualSpeed = speed;
        }

        // ! Useful

        public void StartRolling()
        {
            thisAnimator.SetBool("Roll", true);
        }

        public void StopRolling()
        {
            thisAnimator.SetBool("Roll", false);
        }

        private void ManageSwitchSide()
        {
            // We assume that player starts from right or left side and wants to switch maximum amount of distance from the camera

            if (transform.position.x > 0)
            {
                isRightSide = true;
            }
            else
            {
                isRightSide = false;
            }

            // Worked case: at x = 3 the player is on the right and switchSideMaxX is 3, so a
            // switch goes to -3. At x = 0 it counts as left and the switch distance is 0.
            switchSideMaxX = Mathf.Abs(transform.position.x);
        }

        private void ManageGravity()
        {
            // Reapplied every frame from Update, so edits to the gravity field take effect while
            // running.
            Physics.gravity = gravity;

            if (Game_Controller.gameState == Game_Controller.GameState.GAME && !gameStarted)
            {
                gameStarted = true;

                if (usesGravity)
                {
                    thisRigidbody.useGravity = true;
                }
            }
        }

        private void Update()
        {
            // Gravity is settled before movement and input act on the body in the same frame.
            ManageGravity();

            Move();
            ManageInput();
        }

        private void FixedUpdate()
        {
        }

        // ! Movement
        private void Move()
        {
            // Outside GAME nothing moves and the mesh does not roll.
            if (Game_Controller.gameState == Game_Controller.GameState.GAME)
            {
                MoveAlongDirection();
                RotateMesh();
            }
        }

        private void MoveAlongDirection()
        {
            switch (direction)
            {
                // X
                case 0:
                    // X and Y move in local space by speed/100 each frame, so the distance per
                    // second depends on frame rate. Z sets velocity instead.
                    transform.Translate(Vector3.right * speed / 100f);
                    break;

                // Y
                case 1:
                    transform.Translate(Vector3.up * speed / 100f);
                    break;

                // Z ( Defaults for this )
                case 2:
                    // Only z velocity is overwritten. x and y are kept, so gravity, jumps and
                    // press control still act.
                    Vector3 vel = thisRigidbody.velocity;
                    vel.z = actualSpeed;
                    thisRigidbody.velocity = vel;
                    break;
                default:
                    break;
            }
        }

        // ! Input

        private void ManageInput()
        {
            // canControl goes false at the finish, which stops all three schemes while movement
            // continues.
            if (Game_Controller.gameState == Game_Controller.GameState.GAME && canControl)
            {
                switch (controlType)
                {
                    // Slide ( Mimic the mouse of raw screen position )
                    case 0:
                        ManageSlideControl();
                        break;

                    // Tap
                    case 1:
                        ManageTapControl();
                        break;

                    // Press
                    case 2:
                        ManagePressControl();
                        break;

                    default:
                        break;
                }
            }
        }

        // ! CONTROL TYPES
        private void ManageSlideControl()
        {
            if (Input.GetMouseButtonDown(0))
            {
                slidePressedPos = GetCorrectedMousePosition();
                slideReleasedPos = GetCorrectedMousePosition();
                pressedXPos = rotationCenter.rotation.z;
            }
            else if (Input.GetMouseButton(0))
            {
                slideReleasedPos = GetCorrectedMousePosition();
                // Horizontal drag in pixels since the press, positive to the right.
                float displace = slideReleasedPos.x - slidePressedPos.x;

                Quaternion quat = rotationCenter.rotation;
                // Example: Screen.width 1000, moveSpeedCoef 2, a 250 px drag and pressedXPos 0
                // give rot = 0.5. The Lerp then closes 20% of the gap each frame (0.1, 0.18,
                // 0.244…), and the clamp holds the result within about ±0.5236.
                float rot = (pressedXPos + (displace * moveSpeedCoef / Screen.width));
                // Left - Right limitation

                quat.z = Mathf.Lerp(quat.z, rot, .2f);
                quat.z = Mathf.Clamp(quat.z, -maxRot, maxRot);

                rotationCenter.rotation = quat;
            }

            // Runs on every slide-mode frame, pressed or not, so x never leaves the maxX range.
            Vector3 vector = transform.position;
            vector.x = Mathf.Clamp(vector.x, -maxX, maxX);

            transform.position = vector;
        }

        private Vector3 GetCorrectedMousePosition()
        {
            // Screen.width / 2 is integer division. With a width of 1081 it gives 540, so a mouse
            // x of 540 maps to 0 and positions are measured from the screen centre.
            Vector3 correctVector = new Vector3(Input.mousePosition.x - (Screen.width / 2), Input.mousePosition.y - (Screen.height / 2), Input.mousePosition.z);
            return correctVector;
        }

        private void ManageTapControl()
        {
            // Only the press frame counts, so holding does not repeat the action.
            if (Input.GetMouseButtonDown(0))
            {
                if (tapAction == 0)
                {
                    Jump();
                }
                else
                {
                    SwitchSide();
                }
            }
        }

        private void ManagePressControl()
        {
            if (Input.GetMouseButton(0))
            {
                // Gravity is overcome while holding, up to the max velocity
                Vector3 vel = thisRigidbody.velocity;
                // With Physics.gravity.y at -10 and a 0.02 s frame, each held frame adds 0.4 to
                // vel.y. Min caps it at pressMaxVelocity and pulls a faster upward speed down to
                // the cap.
                vel.y = Mathf.Min(vel.y - 2 * Physics.gravity.y * Time.deltaTime, pressMaxVelocity);
                thisRigidbody.velocity = vel;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On the release frame only, one upward impulse of pressUpForce is added.
                thisRigidbody.AddForce(Vector3.up * pressUpForce, ForceMode.Impulse);
            }
        }

        private void Jump()
        {
            // The impulse is applied on every tap with no check of height, so taps in midair also
            // add it.
            thisRigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        }

        private void SwitchSide()
        {
            // A tap during a switch starts no second one
            if (!switchSideCoroutineActive)
            {
                StartCoroutine(SwitchSideCoroutine());
            }
        }

        private IEnumerator SwitchSideCoroutine()
        {
            // Set at once so further taps are ignored until the switch ends.
            switchSideCoroutineActive = true;

            // The other side is the mirror of the start x
            float targetX = isRightSide ? -switchSideMaxX : switchSideMaxX;
            Vector3 pos = transform.position;

            // The loop ends because MoveTowards returns targetX exactly once it is within one
            // step. For example, sideSpeed 20 at 60 fps moves about 0.333 per frame, so going from
            // 3 to -3 takes 18 frames.
            while (pos.x != targetX)
            {
                // Position is re-read each frame, so y and z from physics are kept and only x is
                // driven.
                pos = transform.position;
                pos.x = Mathf.MoveTowards(pos.x, targetX, sideSpeed * Time.deltaTime);
                transform.position = pos;
                yield return null;
            }

            // The side flips only after arrival.
            isRightSide = !isRightSide;
            switchSideCoroutineActive = false;
        }

        private void RotateMesh()
        {
            actualPos = transform.position;

            if (Input.GetMouseButton(0))
            {
                // Direction of travel since last frame. While held, transform.right becomes this
                // direction turned 90° about world up, so the player faces where it moves.
                Vector3 forward = (actualPos - previousPos).normalized;

                transform.right = Quaternion.AngleAxis(90, Vector3.up) * forward;
            }

            // Rolls the sphere mesh about its own right axis by the distance moved this frame
            // times meshRotationCoef, so faster travel spins it more.
            sphereMesh.transform.RotateAround(
                                            sphereMesh.transform.right, (actualPos - previousPos).magnitude * meshRotationCoef
                                            );

            // Stored after rolling, so the next frame measures a fresh step.
            previousPos = transform.position;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Revive Management
            if (collision.transform.tag == "Enemy")
            {
                // When the stored NOADS value equals 10, an enemy hit calls Die directly and no
                // revive panel is shown.
                if (PlayerPrefs.GetInt("NOADS") == 10)
                {
                    Die();
                }
                else
                {
                    // Any enemy hit after the panel has been shown leads to Die.
                    if (reviveAsked == false)
                    {
                        // Ad is set will arrange revive panel with a simple function
                        adManager.ShowRevivePanel();
                        // Marks the chance as used, so the next enemy hit goes to Die.
                        reviveAsked = true;
                    }
                    else if (reviveAsked)
                    {
                        // Meaning that player has vastes his oppurtunity
                        Die();

                        // requests reset. To prevent enabling to revise when one gets a new chance
                        reviveAsked = false;
                    }
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Gate")
            {
                gatesPassedThisRun += 1;

                // Gate triggers. Need to get center and us
                float positionDifference = Mathf.Abs(transform.position.x - other.transform.position.x);

                // Means that perfect time is passed
                if (positionDifference < 0.2f)
                {
                    perfectsInARow += 1;
                    // Example: three perfects in a row add 1, 2 and 3 to the score, 6 in all. A
                    // miss resets the streak and adds 1.
                    Game_Controller.SCORE += perfectsInARow;

                    gameController.AnimatePerfectText(perfectsInARow);
                    other.GetComponentInParent<Gate>().Animate();

                    if (gameController.soundEnabled)
                    {
                        perfectSound.Play();
                    }

                    perfectsThisRun += 1;
                }
                else
                {
                    // NOTE: Reset after this. Because last point will be added
                    perfectsInARow = 0;
                    Game_Controller.SCORE += 1;
                }

                other.GetComponentInParent<Gate>().Animate();
                gameController.UpdateScore();

                // Background music
                if (gameController.soundEnabled)
                {
                    // Plays the piano children in order and loops. With three children the order
                    // is 0, 1, 2, 0, 1….
                    if (soundIndex < pianoSoundsParent.childCount)
                    {
                        if (soundIndex == pianoSoundsParent.childCount - 1)
                        {
                        }

                        pianoSoundsParent.GetChild(soundIndex).GetComponent<AudioSource>().Play();
                        soundIndex++;
                    }
                    else
                    {
                        // Past the last child the index wraps to the first, and the first is
                        // played at once.
                        soundIndex = 0;
                        pianoSoundsParent.GetChild(soundIndex).GetComponent<AudioSource>().Play();
                        soundIndex++;
                    }
                }

                // Increasing game difficulty
                if (actualSpeed < maxSpeed)
                {
                    // Only actualSpeed rises, and it drives only the Z direction.
                    actualSpeed += 0.01f;
                }
            }
            else if (other.tag == "Perfect")
            {
                // Doubles the whole score, so 25 becomes 50.
                Game_Controller.SCORE *= 2;

                other.GetComponentInParent<Gate>().Animate();
                gameController.UpdateScore();

                if (gameController.soundEnabled)
                {
                    perfectSound.Play();
                }
            }
            else if (other.tag == "Diamond")
            {
                // The particles move to the diamond before it is destroyed, so the effect plays
                // where it was.
                diamondParticles.transform.position = other.transform.position;
                diamondParticles.Play();
                Destroy(other.gameObject);
                Game_Controller.COINS++;
                gameController.UpdateTexts();

                if (gameController.soundEnabled)
                {
                    diamondSound.Play();
                }
            }
            else if (other.tag == "Finish")
            {
                // Input stops and the camera stops following, but Move still runs while the state
                // is GAME.
                canControl = false;
                mainCamera.GetComponent<Camera_Behavior>().stopFollowing = true;
                soundIndex = 0;

                if (gameController.soundEnabled)
                {
                    endGateSound.Play();
                }

                // Add these values to our actual score system, because player has captured the following level
                PlayerPrefs.SetInt("GATESPASSED", PlayerPrefs.GetInt("GATESPASSED") + gatesPassedThisRun);
                gatesPassedThisRun = 0;

                PlayerPrefs.SetInt("PERFECTS", PlayerPrefs.GetInt("PERFECTS") + perfectsThisRun);
                perfectsThisRun = 0;

                // After the totals are stored, so the next level's shop progress counts them.
                gameController.SetNextLevel();
            }
        }

        // ! Status

        public void Die()
        {
            // Restores normal time scale before the game-over flow.
            Time.timeScale = 1;
            // Control is re-enabled for the next run, since canControl is static.
            canControl = true;
            soundIndex = 0;

            // Particles
            for (int i = 0; i < hitParticles.Length; i++)
            {
                hitParticles[i].Play();
            }

            // Stores the same totals as the finish, then zeroes them, and also counts one more
            // game over.
            PlayerPrefs.SetInt("GATESPASSED", PlayerPrefs.GetInt("GATESPASSED") + gatesPassedThisRun);
            gatesPassedThisRun = 0;

            PlayerPrefs.SetInt("PERFECTS", PlayerPrefs.GetInt("PERFECTS") + perfectsThisRun);
            perfectsThisRun = 0;

            PlayerPrefs.SetInt("GAMEOVERS", PlayerPrefs.GetInt("GAMEOVERS") + 1);

            // Effects
            mainCamera.GetComponent<Camera_Behavior>().ShakeCamera();

            // Called after the stats are stored and the camera shake has started.
            gameController.SetGameover();

            // Movement
            gameStarted = false;
            actualSpeed = speed;
        }

        public void ResetPosition()
        {
            // Position
            transform.localPosition = initialPosition;

            // Rotation
            rotationCenter.localEulerAngles = Vector3.zero;

            // Slide positions
            slidePressedPos = Vector3.zero;
            slideReleasedPos = Vector3.zero;

            canControl = true;
        }

        // ! Revive Management

        public IEnumerator ReviveInvincibleCoroutine()
        {
            // This will turn into trigger for a few seconds to enable player saving maneouvers
            GetComponent<Collider>().isTrigger = true;

            // For 3 scaled seconds the collider is a trigger. Enemy contacts then reach
            // OnTriggerEnter, which has no Enemy branch, instead of OnCollisionEnter. Gates and
            // diamonds still register.
            yield return new WaitForSeconds(3);

            // Active again
            GetComponent<Collider>().isTrigger = false;
        }
    }
}
