/*
 * Builds the game's screen as a tree under a "Canvas" root, fills the behaviours' serialized
 * fields by reflection and only then activates the root, so every Awake and OnEnable sees its
 * fields set. A driver then taps buttons by name with Tap, advances time with Run, which steps the
 * host one frame at a time, and reads the screen with Print.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using PopUps;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part, which Unity plays in the game: builds the screen as the game's scene holds it,
/// sets the serialized fields as its inspector would, taps buttons, runs frames and prints the screen.
/// </summary>
public class GameScene {
    public const float FrameTime = 1 / 30f;
    public readonly GameObject Root;
    public readonly LevelLoader Loader;

    public GameScene()
    {
        Root = new GameObject("Canvas");
        // The root stays inactive until the end of the constructor, because AddComponent wakes a
        // behaviour only on an object that is active in the hierarchy.
        Root.SetActive(false);
        // Unlike the pop-ups from MakePopUp, the game pop-up stays active, so its OnEnable
        // registers it with the pop-up manager once the root is activated.
        var game = Make("Game", Root).AddComponent<PopUp>();
        var levelText = Make("Level", game.gameObject).AddComponent<TextMeshProUGUI>();

        var images = Make("Images", game.gameObject).AddComponent<HiddenImages>();
        var hiddenImages = new List<HiddenImage>();
        var reveals = new List<TapToReveal>();
        // Each picture holds an Image with a Button inside a Frame, and a Cover whose Button calls
        // its TapToReveal's OnClick; both lists keep this order.
        for (int i = 0; i < 4; i++)
        {
            var picture = Make("Picture", images.gameObject);
            var image = Make("Image", Make("Frame", picture));
            image.AddComponent<Image>();
            image.AddComponent<Button>();
            hiddenImages.Add(image.AddComponent<HiddenImage>());
            var cover = Make("Cover", picture);
            var reveal = cover.AddComponent<TapToReveal>();
            Set(reveal, "graphics", new List<MaskableGraphic> { cover.AddComponent<Image>() });
            Set(reveal, "animator", cover.AddComponent<Animator>());
            cover.AddComponent<Button>().onClick.AddListener(reveal.OnClick);
            reveals.Add(reveal);
        }
        Set(images, "images", hiddenImages);
        Set(images, "reveals", reveals);

        var word = Make("Word", game.gameObject);
        var wordArea = word.AddComponent<GivenWordArea>();
        word.AddComponent<Image>();
        var slot = Make("Slot", word);
        slot.AddComponent<Button>();
        slot.AddComponent<Image>();
        var slotLetter = slot.AddComponent<GivenWordLetter>();
        Set(slotLetter, "textMesh", Text(slot));

        var letters = Make("Letters", game.gameObject).AddComponent<PossibleLetters>();
        var letterList = new List<PossibleLetter>();
        // All twelve are named "Letter", so Tap("Letter", n) picks the n-th one still active, in
        // this order.
        for (int i = 0; i < 12; i++)
        {
            var letter = Make("Letter", letters.gameObject);
            letter.AddComponent<Button>();
            letter.AddComponent<Image>();
            letterList.Add(letter.AddComponent<PossibleLetter>());
            Set(letterList[i], "textMesh", Text(letter));
        }
        Set(letters, "letters", letterList);
        Set(letters, "wordArea", wordArea);

        Loader = Make("Level Loader", Root).AddComponent<LevelLoader>();
        MakeButton("Reveal", game.gameObject, Loader.RevealLetter);
        MakeButton("Hide", game.gameObject, Loader.HideLetter);
        MakeButton("Shuffle", game.gameObject, Loader.Reshuffle);

        var levelComplete = MakePopUp<PopUp>("Level Complete");
        // Next closes this pop-up, reopens the game pop-up and calls the loader's GetGoToWord.
        MakeButton("Next", levelComplete.gameObject, () =>
        {
            levelComplete.SetActive(false);
            game.SetActive(true);
            Loader.GetGoToWord();
        });
        var rateMe = MakePopUp<PopUp>("Rate Me");
        MakeButton("Later", rateMe.gameObject, () =>
        {
            rateMe.SetActive(false);
            Singleton<SaveController>.Instance.AskedRateMe = true;
        });
        var notEnoughCoins = MakePopUp<NotEnoughCoinsPopUp>("Not Enough Coins");
        MakeButton("OK", notEnoughCoins.gameObject, () => notEnoughCoins.SetActive(false));

        Set(wordArea, "possibleLetters", letters);
        Set(wordArea, "levelLoader", Loader);
        Set(wordArea, "wordBar", word.AddComponent<ColorFader>());
        Set(wordArea, "wrongLettersColor", new Color(1, 0.4f, 0.4f));
        Set(wordArea, "duplicationLetter", slotLetter);
        // Clear gets no listener here, since MakeButton skips AddListener for null.
        Set(wordArea, "removeLetterButton", MakeButton("Clear", word, null));

        Set(Loader, "notEnoughCoins", notEnoughCoins);
        Set(Loader, "rateMePopUp", rateMe);
        Set(Loader, "gamePopUp", game);
        Set(Loader, "levelCompletePopUp", levelComplete);
        Set(Loader, "lettersOrganizer", letters);
        Set(Loader, "wordArea", wordArea);
        Set(Loader, "imagesArea", images);
        Set(Loader, "textMesh", levelText);
        // Each behaviour gets Awake then OnEnable before the tree walk moves on; pop-ups
        // deactivated by MakePopUp get neither until they are opened.
        Root.SetActive(true);
    }

    static GameObject Make(string name, GameObject parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        return gameObject;
    }

    static TextMeshProUGUI Text(GameObject parent)
    {
        return Make("Text", parent).AddComponent<TextMeshProUGUI>();
    }

    static Button MakeButton(string name, GameObject parent, UnityAction onClick)
    {
        var button = Make(name, parent).AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The pop-up is deactivated before the root wakes, so its first OnEnable comes when it is
    /// opened.
    /// </summary>
    T MakePopUp<T>(string name) where T : PopUp, new()
    {
        var popUp = Make(name, Root).AddComponent<T>();
        popUp.gameObject.SetActive(false);
        return popUp;
    }

    /// <summary>
    /// Finds the field by its exact name, public or not; a wrong name makes GetField return null
    /// and SetValue throw a NullReferenceException, and a private field of a base class is not
    /// found.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>The active buttons of that name, in screen order.</summary>
    public List<Button> Buttons(string name)
    {
        // An object's own components come before its children's, depth first, so the list follows
        // the tree from top to bottom.
        return Root.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy && b.gameObject.name == name).ToList();
    }

    /// <summary>Taps the n-th active button of that name; false where there is none.</summary>
    public bool Tap(string name, int n = 1)
    {
        var buttons = Buttons(name);
        // n counts from 1, so Tap("Letter", 3) invokes the third button; 0 or a count past the end
        // invokes nothing.
        if (n < 1 || n > buttons.Count)
            return false;
        buttons[n - 1].onClick.Invoke();
        return true;
    }

    public void Run(float seconds)
    {
        // A fraction adds one more frame, so this runs ceil(seconds / FrameTime) frames: 2 seconds
        // gives about 60.
        for (int i = 0; i < seconds / FrameTime; i++)
            Host.Step(FrameTime);
    }

    /// <summary>Every active object in tree order, with its text, colour, scale and sprite.</summary>
    public string Print()
    {
        var screen = new StringBuilder();
        Print(Root.transform, 0, screen);
        return screen.ToString();
    }

    static void Print(Transform transform, int depth, StringBuilder screen)
    {
        var gameObject = transform.gameObject;
        // An object that is inactive itself is skipped with all its children; indentation is two
        // spaces a level.
        if (!gameObject.activeSelf)
            return;
        screen.Append(' ', depth * 2).Append(gameObject.name);
        var text = gameObject.GetComponent<TextMeshProUGUI>();
        if (text != null)
            screen.Append(" \"").Append(text.text).Append('"');
        var graphic = gameObject.GetComponent<Graphic>();
        // Colour, scale and sprite show only when they are not white, one or none, so a pop-up
        // mid-transition reads like "scale (0.5, 0.5, 0.5)".
        if (graphic != null && graphic.color != Color.white)
            screen.Append(" color ").Append(graphic.color);
        if (transform.localScale != Vector3.one)
            screen.Append(" scale ").Append(transform.localScale);
        var image = gameObject.GetComponent<Image>();
        if (image != null && image.sprite != null)
            screen.Append(" sprite ").Append(image.sprite.name);
        screen.AppendLine();
        for (int i = 0; i < transform.childCount; i++)
            Print(transform.GetChild(i), depth + 1, screen);
    }
}
