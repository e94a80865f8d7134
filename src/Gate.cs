/*
 * Controls a gate. Animate sets the Animator's Blink bool and plays the circle particles, and
 * StopAnimation clears Blink. With doMove set, FixedUpdate sways the parent transform about z on a
 * sine wave. Explode disables the gate's collider and throws each child with a random impulse and
 * spin.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    [Header(" Explosion Settings ")]
    public float explodeMagnitude; // Changing to negative will reverse the direction of force

    [Header(" Effects ")]
    public ParticleSystem circleParticle;
    public TextMesh gateIndexText;

    private Animator thisAnimator;

    [Header(" Movement Settings ")]
    public bool doMove;
    public float magnitude = 2.5f;
    public float frequency = 2f;
    /// <summary>
    /// Picked once in Start, between 1.5 and 2.5 when frequency is 2, so neighbouring gates sway
    /// out of step.
    /// </summary>
    private float randomFrequency;

    private Transform rotationCenter;

    private void Start()
    {
        // The sway rotates this parent, so its other children move with the gate.
        rotationCenter = transform.parent;
        thisAnimator = GetComponent<Animator>();
        randomFrequency = Random.Range(frequency - 0.5f, frequency + 0.5f);
    }

    private void Update()
    {
    }

    public void Explode()
    {
        transform.GetComponent<Collider>().enabled = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            // Children lacking a Rigidbody get one, so the impulse has a body to act on.
            if (transform.GetChild(i).GetComponent<Rigidbody>() == null)
            {
                transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
            }

            transform.GetChild(i).GetComponent<Rigidbody>().AddForce(GetRandomForce(), ForceMode.Impulse);
            transform.GetChild(i).GetComponent<Rigidbody>().angularVelocity = GetRandomAngularVelocity();
        }
    }

    private void FixedUpdate()
    {
        if (doMove)
        {
            Vector3 rot = rotationCenter.localEulerAngles;
            // z = magnitude·sin(time·frequency). With magnitude 2.5 the angle stays within ±2.5
            // degrees; x and y are kept.
            rot.z = magnitude * Mathf.Sin(Time.time * randomFrequency);
            rotationCenter.localEulerAngles = rot;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The first collision of any kind disables the collider, so later contacts pass through.
        GetComponent<Collider>().enabled = false;
    }

    public void Animate()
    {
        thisAnimator.SetBool("Blink", true);
        circleParticle.Play();
    }

    private void StopAnimation()
    {
        thisAnimator.SetBool("Blink", false);
    }

    private Vector3 GetRandomForce()
    {
        Vector3 right = Vector3.right * Random.Range(-1f, 1f);
        right += Vector3.forward * Random.Range(-1f, 1f);
        // Up plus a random horizontal part in [-1, 1] on x and z, normalized. Every piece gets the
        // same explodeMagnitude and always leans upward.
        return (Vector3.up + right).normalized * explodeMagnitude;
    }

    private Vector3 GetRandomAngularVelocity()
    {
        // One random value is used on all three axes, so the spin axis is always the (1, 1, 1)
        // diagonal.
        return Vector3.one * Random.Range(-3f, 3f);
    }
}
