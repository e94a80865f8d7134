/*
 * Builds each level as a line of chunk prefabs parented under this object, then follows the
 * player's progress on a slider. Start finds the tagged player, loads the saved level, labels and
 * colors it, and spawns prefab 0, a level-dependent number of random middle chunks from difficulty
 * bands, and the last prefab to close it. Each position derives from the last child spawned.
 * ResetChunks rebuilds the same level, while SetNextLevel also raises, saves and recolors it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EndlessManager {
    public class Chunk_Manager : MonoBehaviour {

        [Header(" Managers ")]
        public Color_Manager colorManager;

        [Header(" Spawning Settings ")]
        public int endlessMode;
        [HideInInspector] public string[] endlessModesStrings = { "Endless X", "Endless Y", "Endless Z" };
        [HideInInspector] public int[] endlessModesInts = { 0, 1, 2 };
        [Space (10)] public Chunk[] chunksPrefabs;
        public int initialChunks;

        [Header (" Chunk Difficulty Indexes ")]
        public int firstNormalChunk;
        public int firstHardChunk;
        public int firstExtremeChunk;

        [Header (" Level Management ")]
        public int startLevelTwoAt;
        public int startLevelThreeAt;
        public int chunksByLevel = 7;
        public int additionnalChunkByLevel = 1;

        [Space (10)] public int chunksSpawned;
        public bool spawnByDistance;
        public Vector3 initialPosition;
        public float minDistance;
        public float maxDistance;
        public int gatesSpawned;
        bool canSpawn = true;

        [Header (" Player ")]
        public GameObject Player;
        float initialPlayerZ;

        [Header (" Level Management ")]
        public int level;
        public Slider levelSlider;
        public Text actualLevelText;
        public Text nextLevelText;

        void Start () {

            Player = GameObject.FindWithTag ("Player");
            initialPlayerZ = Player.transform.position.z;

            // GetInt returns 0 for a missing key, so a first run starts at level 0.
            level = PlayerPrefs.GetInt ("LEVELREACHED");

            chunksByLevel = 7;
            additionnalChunkByLevel = 1;

            UpdateUI ();

            colorManager.SetLevelColor (level);

            SpawnLevelChunks ();
            SetupSlider ();
        }

        // Update is called once per frame
        void Update () {
            if (Game_Controller.gameState == Game_Controller.GameState.GAME) {
                UpdateSlider ();
            }
        }

        void SetupSlider () {
            // Distance from the player's start z to the second child of the last chunk, so that
            // chunk needs at least two children.
            levelSlider.maxValue = transform.GetChild (transform.childCount - 1).GetChild (1).position.z - initialPlayerZ;
            levelSlider.value = 0;
        }

        void UpdateSlider () {
            // Measured from the start z, as maxValue is.
            levelSlider.value = Player.transform.position.z - initialPlayerZ;
        }

        void UpdateUI () {

            // level is zero-based; level 0 shows 1 and 2.
            actualLevelText.text = (level + 1).ToString ();
            nextLevelText.text = (level + 2).ToString ();
        }

        void SpawnLevelChunks () {

            int n = 0;
            if (level < 20) {
                // Integer division adds a chunk every two levels: 7 + (5 / 2) * 1 = 9 at level 5,
                // capped at 7 + 10 = 17 from level 20; n counts the first and last chunks too.
                n = chunksByLevel + (level / 2) * additionnalChunkByLevel;
            } else {
                n = chunksByLevel + 10 * additionnalChunkByLevel;
            }

            SpawnChunk (GetSpawnPos (0), 0);

            for (int i = 1; i < n - 1; i++) {
                int randomIndex = GetChunkIndex ();
                SpawnChunk (GetSpawnPos (randomIndex), randomIndex);
            }

            SpawnChunk (GetSpawnPos (chunksPrefabs.Length - 1), chunksPrefabs.Length - 1);
            SetupSlider ();
        }

        /// <summary>
        /// Parenting under this object is what lets GetSpawnPos, SetupSlider and the clearing loops
        /// find chunks, and lets each chunk find this manager.
        /// </summary>
        void SpawnChunk (Vector3 spawnPos, int chunkIndex) {
            // On fait spawn un "BLOC"
            Instantiate (chunksPrefabs[chunkIndex].gameObject, spawnPos, Quaternion.identity, transform);

            chunksSpawned++;
        }
        

        int GetChunkIndex () {

            // The first two chunks spawned in a level always use prefab 0.
            if (chunksSpawned < 2) {
                return 0;
            }

            int temp = 0;

            if (level >= 0 && level < 3) {
                // Random.Range with ints excludes its upper bound, so levels 0 to 2 draw from 1 to
                // firstNormalChunk - 1; a level below 0 matches no band and gets 0.
                temp = Random.Range (1, firstNormalChunk);
            }
            if (level >= 3 && level < 6) {
                temp = Random.Range (1, firstHardChunk);
            }
            if (level >= 6 && level < 10) {
                temp = Random.Range (firstNormalChunk, firstHardChunk);
            }
            if (level >= 10 && level < 15) {
                int n = level - 5;
                int hardChunksCount = firstExtremeChunk - firstHardChunk;
                // upperBound is min(firstHardChunk + n, firstExtremeChunk): with firstHardChunk 10
                // and firstExtremeChunk 16, level 10 gives n 5 and draws up to 14, while level 11
                // on allows every hard chunk.
                int upperBound = ((firstExtremeChunk - hardChunksCount) + n < firstExtremeChunk) ? ((firstExtremeChunk - hardChunksCount) + n) : (firstExtremeChunk);
                temp = Random.Range (firstNormalChunk, upperBound);
            }
            if (level >= 15 && level < 20) {
                temp = Random.Range (firstHardChunk, firstExtremeChunk);
            }
            if (level >= 20 && level < 30) {
                // From level 20 the top is Length - 1, which keeps the closing prefab out of the
                // random picks.
                temp = Random.Range (firstHardChunk, chunksPrefabs.Length - 1);
            }
            if (level >= 30) {
                temp = Random.Range (firstExtremeChunk, chunksPrefabs.Length - 1);
            }

            return temp;
        }

        Vector3 GetSpawnPos (int chunkIndex) {

            Vector3 pos = initialPosition;

            Transform lastSpawnedBlock;
            if (transform.childCount > 0) {
                lastSpawnedBlock = transform.GetChild (transform.childCount - 1);
                pos = lastSpawnedBlock.position;

            } else {
                return pos;
            }

            // Touching placement moves by half of each size so faces meet: last zSize 10 at z 0
            // and next zSize 20 gives z 15; an axis outside 0 to 2 reuses the last position.
            if (!spawnByDistance) {
                switch (GetSpawningAxis ()) {
                    case 0:
                        float previousSize = lastSpawnedBlock.GetComponent<Chunk> ().xSize;
                        pos.x += (previousSize / 2) + chunksPrefabs[chunkIndex].xSize / 2;
                        break;
                    case 1:
                        previousSize = lastSpawnedBlock.GetComponent<Chunk> ().ySize;
                        pos.y += (previousSize / 2) + chunksPrefabs[chunkIndex].ySize / 2;
                        break;
                    case 2:
                        previousSize = lastSpawnedBlock.GetComponent<Chunk> ().zSize;
                        pos.z += (previousSize / 2) + chunksPrefabs[chunkIndex].zSize / 2;
                        break;
                }
            } else {
                // Distance mode ignores sizes and moves by a random float between minDistance and
                // maxDistance.
                switch (GetSpawningAxis ()) {
                    case 0:
                        pos.x += GetRandomDistance ();
                        break;
                    case 1:
                        pos.y += GetRandomDistance ();
                        break;
                    case 2:
                        pos.z += GetRandomDistance ();
                        break;
                }
            }

            return pos;
        }

        float GetRandomDistance () {
            return Random.Range (minDistance, maxDistance);
        }

        int GetSpawningAxis () {
            return endlessMode;
        }

        public void ResetChunks () {
            canSpawn = false;
            while (transform.childCount > 0) {
                Transform t = transform.GetChild (0);
                // Destroy waits until the end of the frame, so unparenting first is what makes
                // childCount fall, lets the loop finish and keeps old chunks out of the respawn.
                t.parent = null;
                Destroy (t.gameObject);
            }

            chunksSpawned = 0;
            gatesSpawned = 0;
            SpawnLevelChunks ();
            canSpawn = true;
        }

        public void SetNextLevel () {
            canSpawn = false;

            while (transform.childCount > 0) {
                Transform t = transform.GetChild (0);
                t.parent = null;
                Destroy (t.gameObject);
            }

            chunksSpawned = 0;
            gatesSpawned = 0;

            level++;
            PlayerPrefs.SetInt ("LEVELREACHED", level);
            UpdateUI ();
            SpawnLevelChunks ();
            colorManager.SetLevelColor (level);
            canSpawn = true;
        }
    }
}
