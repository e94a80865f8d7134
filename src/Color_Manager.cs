/*
 * Colors the scene for a level: camera background, fog and ground take one level color, while the
 * ball material, slider fill and listed texts take the matching ball-and-gate color. SetLevelColor
 * picks both by level, wrapping past the end of levelColors. LerpColor advances colorIndex and
 * fades background, fog and ground toward the next level color, and ResetColor stops that fade and
 * turns all three white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Color_Manager : MonoBehaviour {

    [Header (" Object To Change Color ")]
    public Camera mainCamera;
    public Material groundMaterial;
    public Material ballMaterial;
    public Image sliderFill;
    public Text[] textsToColor;

    [Header (" Colors ")]
    public Color[] levelColors;
    public Color[] ballnGatesColors;

    int colorIndex;
    bool changingColor;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
    }

    public void SetLevelColor (int level) {
        // Pour le Fog et le background
        Color c;

        int levelIndex = level;
        // Repeated subtraction wraps the level as level % length would: with 5 colors, level 12
        // gives 7, then index 2; ballnGatesColors needs at least as many entries.
        if (level >= levelColors.Length) {
            while (levelIndex >= levelColors.Length) {
                levelIndex -= levelColors.Length;
            }

            c = levelColors[levelIndex];

            ballMaterial.color = ballnGatesColors[levelIndex];
            sliderFill.color = ballMaterial.color;
            ColorTexts (ballMaterial.color);
        } else {
            c = levelColors[level];

            ballMaterial.color = ballnGatesColors[level];
            sliderFill.color = ballMaterial.color;
            ColorTexts (ballMaterial.color);
        }

        mainCamera.backgroundColor = c;
        RenderSettings.fogColor = mainCamera.backgroundColor;
        groundMaterial.color = mainCamera.backgroundColor;
    }

    IEnumerator LerpColor () {
        changingColor = true;
        colorIndex++;
        if (colorIndex >= levelColors.Length) {
            colorIndex = 0;
        }

        Color c = levelColors[colorIndex];

        while (mainCamera.backgroundColor != c) {
            // Each step closes 10% of the remaining gap, so a channel 1.0 away is then 0.9 away,
            // then 0.81.
            mainCamera.backgroundColor = Color.Lerp (mainCamera.backgroundColor, c, 0.1f);
            RenderSettings.fogColor = mainCamera.backgroundColor;
            groundMaterial.color = mainCamera.backgroundColor;

            yield return new WaitForSeconds (Time.deltaTime / 2);
        }

        changingColor = false;

        yield return null;
    }

    void ColorTexts (Color c) {
        for (int i = 0; i < textsToColor.Length; i++) {
            textsToColor[i].color = c;
        }
    }

    public void ResetColor () {
        StopCoroutine ("LerpColor");
        // Cleared here because a fade stopped midway never clears it itself.
        changingColor = false;

        mainCamera.backgroundColor = Color.white;
        RenderSettings.fogColor = mainCamera.backgroundColor;
        groundMaterial.color = mainCamera.backgroundColor;
    }
}
