using TMPro;
using System.Collections;
using UnityEngine;

/// <summary>
/// One slot of the word bar. It keeps the letter it shows and the index of that letter among the
/// level's letters, so the letter can be given back to its button.
/// </summary>
public class GivenWordLetter : MonoBehaviour {
    [SerializeField] TextMeshProUGUI textMesh;
    [SerializeField] Color normalColor = Color.white;
    [SerializeField] Color permanentColor = new Color(0.3f, 0.9f, 0.3f);
    public bool filled = false;
    char letter = ' ';
    public char Letter { get { return letter; } }
    int index = -1;
    public int Index { get { return index; } }
    bool permanent = false;
    public bool Permanent { get { return permanent; } }
    Vector3 restPosition;
    float shakeTime = 0.3f;

    void Awake()
    {
        restPosition = transform.localPosition;
    }

    public void AssignLetter(char _letter, int _index)
    {
        letter = _letter;
        index = _index;
        filled = true;
        textMesh.text = letter.ToString();
    }

    public void ResetLetter()
    {
        letter = ' ';
        index = -1;
        filled = false;
        permanent = false;
        textMesh.text = string.Empty;
    }

    public void SetPermanent(char _letter)
    {
        AssignLetter(_letter, -1);
        permanent = true;
        textMesh.color = permanentColor;
    }

    public void ForceResetColor()
    {
        textMesh.color = normalColor;
    }

    public void Shake()
    {
        StopAllCoroutines();
        StartCoroutine(ShakeAround());
    }

    IEnumerator ShakeAround()
    {
        // Three swings to each side, then back to rest.
        for (float t = 0; t < shakeTime; t += Time.deltaTime)
        {
            transform.localPosition = restPosition + Vector3.right * (10 * Mathf.Sin(t / shakeTime * 6 * 3.14159f));
            yield return null;
        }
        transform.localPosition = restPosition;
    }
}
