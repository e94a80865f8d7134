/*
 * Makes a camera rig follow its target along z only, keeping the z offset taken at Start unless
 * stopFollowing is set, and toggles an Animator Shake flag, setting it once until StopShaking
 * clears it.
 */
using UnityEngine;

public class Camera_Behavior : MonoBehaviour {

    [Header(" Settings ")]
    public Transform target;
    public Transform cameraParent;
    Vector3 initialPos;
    [HideInInspector] public bool stopFollowing;

    #region Shake Stuff
    [Header(" Shake Settings ")]
    Animator thisAnimator;
    bool isShaking;
    #endregion

    // Use this for initialization
    void Start () {
        initialPos = cameraParent.position;
        initialPos -= target.position;

        thisAnimator = GetComponent<Animator> ();
    }

    // Update is called once per frame
    void Update () {

        if (!stopFollowing) {
            Vector3 pos = cameraParent.position;
            // x and y stay put; an offset of -10 with the target at z 50 puts the rig at z 40.
            pos.z = initialPos.z + target.position.z;
            cameraParent.position = pos;
        }

    }

    public void ShakeCamera () {
        thisAnimator.enabled = true;
        if (!isShaking) {
            thisAnimator.SetBool ("Shake", true);
            isShaking = true;
        }
    }

    public void StopShaking () {
        thisAnimator.SetBool ("Shake", false);
        isShaking = false;
    }
}
