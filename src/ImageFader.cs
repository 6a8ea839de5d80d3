/*
 * Fades a fullscreen image's alpha between 0 and 1 over a given time, keeping its RGB, with only
 * one fade running at a time. Starting a new fade stops the old one, whose callback then never
 * fires.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageFader : MonoBehaviour
{
    [Header("Assign the black fullscreen image here.")]
    [SerializeField] private Image fadeImage;

    private Coroutine currentFadeRoutine;

    /// <summary>
    /// Fade from transparent to black.
    /// </summary>
    /// <param name="duration">Time in seconds to fully black out.</param>
    public void FadeOut(float duration, Action onFadeOut = null)
    {
        if (currentFadeRoutine != null)
        {
            StopCoroutine(currentFadeRoutine);
        }

        currentFadeRoutine = StartCoroutine(FadeRoutine(0f, 1f, duration, onFadeOut));
    }

    /// <summary>
    /// Fade from black to transparent.
    /// </summary>
    /// <param name="duration">Time in seconds to fully reveal the game.</param>
    public void FadeIn(float duration, Action onFadeIn = null)
    {
        if (currentFadeRoutine != null)
        {
            StopCoroutine(currentFadeRoutine);
        }

        currentFadeRoutine = StartCoroutine(FadeRoutine(1f, 0f, duration, onFadeIn));
    }

    internal void ResetFader()
    {
        // Makes the image opaque black, the starting point for FadeIn.
        fadeImage.color = Color.black;
    }

    private IEnumerator FadeRoutine(float startAlpha, float endAlpha, float duration, Action onFadeDone)
    {
        if (fadeImage == null)
        {
            Debug.LogWarning("Fade image is not assigned!");
            yield break;
        }

        float elapsedTime = 0f;
        Color originalColor = fadeImage.color;

        // A zero or negative duration skips the loop and jumps to the end alpha. Example: FadeOut
        // over 0.5 s with 0.1 s frames gives alpha 0.2, then 0.4, and so on.
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float normalizedTime = Mathf.Clamp01(elapsedTime / duration);
            float currentAlpha = Mathf.Lerp(startAlpha, endAlpha, normalizedTime);

            fadeImage.color = new Color(originalColor.r, originalColor.g, originalColor.b, currentAlpha);

            yield return null;
        }

        fadeImage.color = new Color(originalColor.r, originalColor.g, originalColor.b, endAlpha);

        // Cleared before the callback, so a fade the callback starts keeps its handle.
        currentFadeRoutine = null;

        onFadeDone?.Invoke();
    }
}
