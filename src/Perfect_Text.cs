/*
 * StopAnimation clears the Animate bool on this object's Animator; nothing else runs.
 */
using UnityEngine;

public class Perfect_Text : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void StopAnimation()
    {
        GetComponent<Animator>().SetBool("Animate", false);
    }
}
