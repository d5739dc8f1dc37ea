using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades its Image to a colour and back to the colour the Image had at the start.
/// </summary>
public class ColorFader : MonoBehaviour {
    Image image;
    Color originalColor;
    float fadeTime = 0.3f;

    void Awake()
    {
        image = GetComponent<Image>();
        originalColor = image.color;
    }

    public void BeginFadeIn(Color color)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(color));
    }

    public void FadeToOriginal()
    {
        BeginFadeIn(originalColor);
    }

    IEnumerator Fade(Color target)
    {
        var from = image.color;
        float t = 0;
        while (t < 1)
        {
            t = Mathf.Clamp01(t + Time.deltaTime / fadeTime);
            image.color = Color.Lerp(from, target, t);
            yield return null;
        }
    }
}
