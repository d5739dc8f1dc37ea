/*
 * A cover over a hint image that, when tapped once, saves the reveal, fades its graphics out over
 * secondsSpeed seconds and then deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TapToReveal : MonoBehaviour {
    bool revealed = false;
    [SerializeField] List<MaskableGraphic> graphics;
    public bool Revealed { get { return revealed; } }
    [SerializeField] float secondsSpeed = 1;
    public int revealIndex = 0;
    [SerializeField] Animator animator;

    void OnEnable()
    {
        // Each enable restores full opacity and the unrevealed state, so reactivating a cover
        // resets it.
        graphics.ForEach(graphic => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 1));
        animator.SetBool("triggered", false);
        revealed = false;
    }

    public void OnClick()
    {
        if (revealed) return;
        revealed = true;
        Singleton<SaveController>.Instance.SetImageRevealed(revealIndex, true);
        StartCoroutine(FadeGraphics());
    }

    IEnumerator FadeGraphics()
    {
        float t = 1;
        animator.SetBool("triggered", true);
        while(t > 0)
        {
            // With secondsSpeed 1, the alpha falls from 1 to 0 over about one second of frames.
            t = Mathf.Clamp01(t - (Time.deltaTime / secondsSpeed));
            foreach(var graphic in graphics)
            {
                var col = graphic.color;
                col.a = t;
                graphic.color = col;
            }
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
