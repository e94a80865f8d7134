/*
 * Holds one character in a public field; Start and Update do nothing.
 */
using UnityEngine;

public class Letter : MonoBehaviour
{
    public char letter;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
