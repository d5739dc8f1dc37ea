/*
 * A single letter tile whose used flag means it has been taken. Taking it fades the tile out over
 * 0.2 s and returning it fades it back in, and each fade starts from the current alpha so an
 * interrupted fade carries on smoothly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PossibleLetter : MonoBehaviour {
    Image _image;
    Image image
    {
        get
        {
            return (_image == null) ? _image = GetComponent<Image>() : _image;
        }
    }
    [SerializeField] TextMeshProUGUI textMesh;
    [SerializeField] bool used = false;
    public bool Used { get { return used; } }
    public int index = -1;
    char assignedLetter;
    public char AssignedLetter { get { return assignedLetter; } }
    float fadeTime = 0.2f;

    public void ForceResetColor()
    {
        // Stops any fade and makes the tile fully opaque without changing the used flag.
        StopAllCoroutines();
        var textMeshCol = textMesh.color;
        textMeshCol.a = 1;

        var imageCol = image.color;
        imageCol.a = 1;

        textMesh.color = textMeshCol;
        image.color = imageCol;
    }

    void UpdateTextMesh()
    {
        textMesh.text = assignedLetter.ToString();
        // Clears used without a fade; the two-argument AssignLetter relies on this and then sets
        // the state it needs.
        used = false;
    }

    IEnumerator ChangeLetterState()
    {
        float t = textMesh.color.a;
        var col = textMesh.color;
        var containerCol = image.color;

        while(true)
        {
            t = Mathf.Clamp01(t + ((used ? -1 : 1) * Time.deltaTime / fadeTime));
            col.a = t;
            containerCol.a = t;
            textMesh.color = col;
            image.color = containerCol;

            if (used) { if (t == 0) yield break; }
            else if (t == 1) yield break;

            yield return null;
        }
    }

    public char OnClick()
    {
        if (!used)
        {
            used = true;
            StopAllCoroutines();
            StartCoroutine(ChangeLetterState());
        }
        // Returns the letter even when the tile was already used.
        return assignedLetter;
    }
    public void Returned()
    {
        if(used)
        {
            used = false;
            StopAllCoroutines();
            StartCoroutine(ChangeLetterState());
        }
    }
    public void AssignLetter(char letter, bool active)
    {
        AssignLetter(letter);
        // Forcing used to the opposite state first makes OnClick or Returned always start a fade:
        // true ends hidden, false ends visible.
        if (active)
        {
            used = false;
            OnClick();
        }
        else
        {
            used = true;
            Returned();
        }
    }
    public void AssignLetter(char letter)
    {
        assignedLetter = letter;
        UpdateTextMesh();
    }
}
