/*
 * Animates a hint image's scale, with clicks broadcast to every image so only the clicked one
 * grows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Scales itself between 1x and 2.12x, bringing its parent's parent to the front as it grows.
/// Clicking any image collapses an expanded one.
/// </summary>
public class HiddenImage : MonoBehaviour {
    bool expanded = false;
    public bool Expanded { get { return expanded; } }
    Vector3 startPoint = new Vector3(1, 1, 1);
    Vector3 endPoint = new Vector3(2.12f, 2.12f, 2.12f);
    /// <summary>
    /// Animation progress from 0 (1x) to 1 (2.12x), kept between runs so an interrupted animation
    /// continues from the current scale.
    /// </summary>
    float t = 0;
    float expandTime = 0.4f;
    Image _image;
    Image image
    {
        get
        {
            return (_image == null) ? _image = GetComponent<Image>() : _image;
        }
    }
    public void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
    }
    public void OnClick(HiddenImage hiddenImage)
    {
        StopAllCoroutines();
        // An expanded image always collapses; a collapsed one expands only if it is the clicked
        // image.
        if (expanded)
            expanded = false;
        else
            expanded = hiddenImage == this;
        StartCoroutine(Expand());
    }
    IEnumerator Expand()
    {
        if (Expanded)
            transform.parent.parent.SetAsLastSibling();

        while (true)
        {
            // Grows in 0.4 s and shrinks twice as fast, in 0.2 s, stopping once t reaches the end
            // for the current direction.
            t = Mathf.Clamp01(t + ((expanded ? 1 : -2) * Time.deltaTime / expandTime));
            var powerT = Utilities.PowerClamp(t,2);
            transform.localScale = Vector3.Lerp(startPoint, endPoint, powerT);
            if (expanded && t == 1)
                yield break;
            else if (!expanded && t == 0)
                yield break;
            yield return null;
        }
    }
}
