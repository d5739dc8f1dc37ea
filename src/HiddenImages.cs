/*
 * Fills the level's hint images and their tap-to-reveal covers, and forwards each image click to
 * all images so only one stays expanded. Reveals counts the covers already removed, which
 * LevelLoader uses for the star score.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HiddenImages : MonoBehaviour {
    [SerializeField] List<HiddenImage> images = new List<HiddenImage>();
    [SerializeField] List<TapToReveal> reveals = new List<TapToReveal>();
    public int Reveals { get { return reveals.Where(reveal => reveal.Revealed).Count(); } }
    float growSpeed = 0.4f;
    Button expandedImage;
    public void SetImages(Sprite[] sprites)
    {
        // Sprites are applied only when their count matches the images; otherwise the old sprites
        // stay.
        if (images.Count == sprites.Length) {
            for(int i=0;i<sprites.Length;i++)
            {
                images[i].SetImage(sprites[i]);
            }
        }

        for(int i=0;i<reveals.Count;i++)
        {
            var reveal = reveals[i];
            var val = Singleton<SaveController>.Instance.GetImageRevealed(i+1);
            // Activating an inactive cover runs its OnEnable, which makes it opaque and
            // unrevealed, before a saved reveal fades it again.
            reveal.gameObject.SetActive(true);
            if (val) reveal.OnClick();

            reveal.revealIndex = i+1;
        }

        foreach (var revealObject in reveals.Select(rev => rev.gameObject))
            revealObject.SetActive(true);
    }

    public void Click(HiddenImage img)
    {
        foreach (var image in images)
            image.OnClick(img);
    }

    void Awake()
    {
        foreach(var image in images)
        {
            var button = image.transform.GetComponent<Button>();
            button.onClick.AddListener(() => {
                Click(image);
            });
        }
    }
}
