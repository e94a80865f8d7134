/*
 * Marks one segment of an endless track and removes it once the player is far past it. Start reads
 * the player object and the endless axis from the Chunk_Manager above it, so a chunk must sit
 * under one. Every frame the chunk compares the player's position on that axis with its own and
 * destroys itself when the player leads by more than three times its size. With drawGizmos on, the
 * editor draws its box outline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EndlessManager {
    public class Chunk : MonoBehaviour {

        [Header(" Chunk Settings ")]
        public bool drawGizmos;
        
        public float xSize;
        public float ySize;
        public float zSize;

        [Header(" Spawning Settings ")]
        public int minDistance;

        /// <summary>
        /// -1 means no limit and becomes 1,000,000,000 at Start.
        /// </summary>
        public int maxDistance = -1;

        [Header(" Player ")]
        GameObject Player;
        int endlessAxis;

        void Start () {
            if (maxDistance == -1) maxDistance = 1000000000;
            // Chunks are spawned inside the manager's Start, and their own Start runs after that,
            // so the manager's Player is already set.
            Player = GetComponentInParent<Chunk_Manager> ().Player;
            endlessAxis = GetComponentInParent<Chunk_Manager> ().endlessMode;
        }

        // Update is called once per frame
        void Update () {
                CheckIfCanDelete ();
        }

        void CheckIfCanDelete () {
            // 0, 1 and 2 test x, y and z; any other value never deletes the chunk.
            switch (endlessAxis) {
                case 0:
                    if (Player.transform.position.x > transform.position.x + (3 * xSize)) {
                        Destroy (gameObject);
                    }
                    break;
                case 1:
                    if (Player.transform.position.y > transform.position.y + (3 * ySize)) {
                        Destroy (gameObject);
                    }
                    break;
                case 2:
                    // With zSize 10 at z 50 the chunk goes once the player passes z 80.
                    if (Player.transform.position.z > transform.position.z + (3 * zSize)) {
                        Destroy (gameObject);
                    }
                    break;
            }
        }

        private void OnDrawGizmos () {
            if (drawGizmos) {
                Gizmos.color = Color.magenta;

                // The box is centered on the position with full sizes xSize, ySize and zSize,
                // ignoring rotation and scale; the first four corners form the near z face and the
                // next four the far face, joined edge by edge below.
                float x = transform.position.x;
                float y = transform.position.y;
                float z = transform.position.z;

                // Top Right Corner
                Vector3 ver1 = new Vector3 (xSize / 2 + x, ySize / 2 + y, -zSize / 2 + z);
                // Bottom Right Corner
                Vector3 ver2 = new Vector3 (xSize / 2 + x, -ySize / 2 + y, -zSize / 2 + z);
                // Bottom Left Corner
                Vector3 ver3 = new Vector3 (-xSize / 2 + x, -ySize / 2 + y, -zSize / 2 + z);
                // Top Left Corner
                Vector3 ver4 = new Vector3 (-xSize / 2 + x, ySize / 2 + y, -zSize / 2 + z);

                // Top Right Corner
                Vector3 ver5 = new Vector3 (xSize / 2 + x, ySize / 2 + y, zSize / 2 + z);
                // Bottom Right Corner
                Vector3 ver6 = new Vector3 (xSize / 2 + x, -ySize / 2 + y, zSize / 2 + z);
                // Bottom Left Corner
                Vector3 ver7 = new Vector3 (-xSize / 2 + x, -ySize / 2 + y, zSize / 2 + z);
                // Top Left Corner
                Vector3 ver8 = new Vector3 (-xSize / 2 + x, ySize / 2 + y, zSize / 2 + z);

                Gizmos.DrawLine (ver1, ver2);
                Gizmos.DrawLine (ver2, ver3);
                Gizmos.DrawLine (ver3, ver4);
                Gizmos.DrawLine (ver4, ver1);

                Gizmos.DrawLine (ver5, ver6);
                Gizmos.DrawLine (ver6, ver7);
                Gizmos.DrawLine (ver7, ver8);
                Gizmos.DrawLine (ver8, ver5);

                Gizmos.DrawLine (ver1, ver5);
                Gizmos.DrawLine (ver2, ver6);
                Gizmos.DrawLine (ver3, ver7);
                Gizmos.DrawLine (ver4, ver8);
            }
        }
    }

}
