/*
 * Plays a word game through its scene in xunit tests. Each test sets saved progress through
 * SaveController, builds a GameScene and runs two frames after every tap. It then reads the slot,
 * letter and cover buttons and PlayerPrefs to check the result. The helpers share the scene field,
 * so StartGame must run before any tap or read. Restart rebuilds the scene but leaves PlayerPrefs
 * alone, which lets tests check what a new start keeps. Parallel runs are turned off because Host,
 * the singleton and PlayerPrefs are static and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scene: taps its buttons, runs frames and reads the screen
/// and the saved data. Each test starts with no saved progress and no objects left from another.
/// </summary>
public class GameTests : IDisposable {
    GameScene scene;
    SaveController Save { get { return Singleton<SaveController>.Instance; } }
    /// <summary>
    /// Read from the loader on each use, so after Next it gives the new level's word.
    /// </summary>
    string Word { get { return scene.Loader.LevelWord; } }
    int Coins { get { return PlayerPrefs.GetInt("Coins"); } }

    /// <summary>
    /// xunit builds a new instance for each test, so every test begins with a reset host and empty
    /// PlayerPrefs.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    public void Dispose() { Host.Reset(); }

    void StartGame(int level = 1)
    {
        // Finishes levels until Save.Level reaches the wanted one; if it is already there, nothing
        // is finished.
        while (Save.Level < level)
            Save.FinishedLevel(4);
        scene = new GameScene();
        scene.Run(2);
    }

    void Restart()
    {
        // Only the host is reset, so the saved level, coins and per-level saves carry into the new
        // scene.
        Host.Reset();
        StartGame();
    }

    void Tap(string name, int n = 1)
    {
        // Button numbers start at 1, so Letter 7 is Letters()[6]; the message names the button if
        // Tap finds nothing.
        Assert.True(scene.Tap(name, n), name + " " + n);
        scene.Run(2);
    }

    void Tap(Button button)
    {
        // For buttons held by reference, such as pictures, which have no name-and-number form.
        button.onClick.Invoke();
        scene.Run(2);
    }

    void TapLetters(IEnumerable<char> letters)
    {
        foreach (var c in letters)
            Tap("Letter", Enumerable.Range(1, 12).First(n => Letters()[n - 1] == c.ToString() && !FadedLetters().Contains(n)));
    }

    static string Text(Component c) { return c.gameObject.GetComponentsInChildren<TextMeshProUGUI>().First().text; }
    Transform Find(string name) { return scene.Root.GetComponentsInChildren<Transform>().First(t => t.gameObject.name == name); }
    bool Shown(string name) { return Find(name).gameObject.activeInHierarchy; }
    List<string> Slots() { return scene.Buttons("Slot").Select(Text).ToList(); }
    List<string> Letters() { return scene.Buttons("Letter").Select(Text).ToList(); }
    /// <summary>
    /// A letter counts as used only when its image alpha is exactly zero; numbers start at 1 to
    /// match Tap.
    /// </summary>
    List<int> FadedLetters() { return Enumerable.Range(1, 12).Where(n => scene.Buttons("Letter")[n - 1].GetComponent<Image>().color.a == 0).ToList(); }
    /// <summary>
    /// Unlike the button helpers, these are word positions counted from 0.
    /// </summary>
    List<int> Revealed() { return Enumerable.Range(0, Word.Length).Where(Save.GetLetterRevealed).ToList(); }

    [Fact]
    public void SettingUpALevelShowsItsNumberSlotsLettersAndCoveredPictures()
    {
        StartGame(2);
        Assert.Equal("LEVEL 2", Text(Find("Level")));
        Assert.Equal(Enumerable.Repeat("", Word.Length), Slots());
        var letters = Letters();
        Assert.Equal(12, letters.Count);
        // Removes one entry per character, so a repeated letter must appear on as many buttons.
        foreach (var c in Word)
            Assert.True(letters.Remove(c.ToString()), c + " is on no button");
        Assert.Empty(FadedLetters());
        Assert.Equal(4, scene.Buttons("Cover").Count);
    }

    [Fact]
    public void TappingALetterFillsTheLeftmostEmptySlotUntilTheBarIsFull()
    {
        StartGame();
        Tap("Letter", 7);
        Assert.Equal(Letters()[6], Slots()[0]);
        Assert.Equal(new[] { 7 }, FadedLetters());
        // Fills every slot from buttons 7 upward; for a four-letter word that is 7 to 10. Button 1
        // is then tapped on a full bar.
        for (int n = 8; n < 7 + Word.Length; n++)
            Tap("Letter", n);
        Tap("Letter", 1);
        Assert.Equal(Letters().Skip(6).Take(Word.Length), Slots());
        Assert.DoesNotContain(1, FadedLetters());
    }

    [Fact]
    public void TappingASlotOrClearGivesLettersBackButNotARevealedOne()
    {
        StartGame();
        Tap("Letter", 5);
        Tap("Letter", 6);
        // The second slot keeps its letter, so emptying a slot does not shift the others left.
        Tap("Slot", 1);
        Assert.Equal(new[] { "", Letters()[5] }, Slots().Take(2));
        Assert.Equal(new[] { 6 }, FadedLetters());

        Tap("Reveal");
        int revealed = Assert.Single(Revealed());
        Tap("Clear");
        Assert.Equal(Enumerable.Range(0, Word.Length).Select(i => i == revealed ? Word[i].ToString() : ""), Slots());
        // Only the button of the locked letter stays faded.
        Assert.Single(FadedLetters());
    }

    [Fact]
    public void AWrongWordColoursTheBarUntilALetterIsTakenOut()
    {
        StartGame();
        // Level 1 keeps its word on the first buttons, so buttons from 5 on spell a wrong word for
        // a four-letter word.
        for (int n = 5; n < 5 + Word.Length; n++)
            Tap("Letter", n);
        Assert.Equal(new Color(1, 0.4f, 0.4f), Find("Word").GetComponent<Image>().color);
        Tap("Slot", 1);
        Assert.Equal(Color.white, Find("Word").GetComponent<Image>().color);
    }

    [Fact]
    public void TheRightWordCompletesTheLevelAndNextSetsUpTheNext()
    {
        StartGame();
        Tap("Cover", 2);
        TapLetters(Word);
        // Expects three stars for level 1 solved with one picture uncovered.
        Assert.Equal(3, PlayerPrefs.GetInt("Stars1"));
        Assert.Equal(2, Save.Level);
        Assert.True(Shown("Level Complete"));
        Assert.False(Shown("Game"));
        Assert.False(Shown("Rate Me"));

        Tap("Next");
        Assert.False(Shown("Level Complete"));
        Assert.Equal("LEVEL 2", Text(Find("Level")));
        Assert.Equal(Enumerable.Repeat("", Word.Length), Slots());
        Assert.Equal(4, scene.Buttons("Cover").Count);
    }

    [Fact]
    public void RevealLocksARightLetterForCoinsOrSaysThereAreTooFew()
    {
        StartGame();
        TapLetters("EETR"); // TREE's letters, none in its own slot
        Tap("Reveal");
        Assert.Equal(3, Slots().Count(s => s != ""));
        Assert.Equal(3, FadedLetters().Count);
        Tap("Clear");
        // Each paid action costs 75, as the final sum in RevealStopsOneLetterShort shows. One
        // reveal leaving 225 therefore means a fresh save holds 300.
        Assert.Equal(225, Coins);
        int revealed = Assert.Single(Revealed());
        // Tapping the locked slot leaves its letter in place.
        Tap("Slot", revealed + 1);
        Assert.Equal(Word[revealed].ToString(), Slots()[revealed]);
        Assert.Equal(Word[revealed].ToString(), Letters()[Assert.Single(FadedLetters()) - 1]);

        // Spends until SpendCoins refuses, leaving fewer than 75 coins.
        while (Save.SpendCoins(75)) { }
        Tap("Reveal");
        Assert.True(Shown("Not Enough Coins"));
        Assert.Single(Revealed());
        Tap("OK");
        Assert.False(Shown("Not Enough Coins"));
    }

    [Fact]
    public void HideRemovesAFillerEvenFromItsSlot()
    {
        StartGame();
        // The first filler button on level 1.
        Tap("Letter", Word.Length + 1);
        Tap("Hide");
        Assert.Equal(225, Coins);
        Assert.Equal(1, Save.LettersRemoved);
        Assert.Equal(Enumerable.Repeat("", Word.Length), Slots());
        Assert.Equal(new[] { Word.Length + 1 }, FadedLetters());
    }

    [Fact]
    public void ShuffleMovesTheLettersAndKeepsUsedOnesFaded()
    {
        StartGame(2);
        Tap("Letter", 1);
        var before = Letters();
        Tap("Shuffle");
        Assert.NotEqual(before, Letters());
        Assert.Equal(before.OrderBy(c => c), Letters().OrderBy(c => c));
        // The faded mark moves with the letter rather than staying on its old button.
        Assert.Equal(before[0], Letters()[Assert.Single(FadedLetters()) - 1]);
    }

    [Fact]
    public void TappingACoverUncoversItsPictureAndSavesIt()
    {
        StartGame();
        Tap("Cover", 1);
        Assert.Equal(3, scene.Buttons("Cover").Count);
        Assert.True(Save.GetImageRevealed(1));
    }

    [Fact]
    public void TappingAPictureEnlargesItAndAnyTapShrinksIt()
    {
        StartGame();
        var images = scene.Buttons("Image");
        Tap(images[0]);
        Assert.Equal(2.12f, images[0].transform.localScale.x, 3);
        // The enlarged picture's grandparent is moved to index 3 under Images.
        Assert.Same(images[0].transform.parent.parent, Find("Images").GetChild(3));
        Tap(images[0]);
        Assert.Equal(1, images[0].transform.localScale.x, 3);
        Tap(images[0]);
        // While a picture is enlarged, tapping another one only shrinks the first.
        Tap(images[1]);
        Assert.Equal(1, images[0].transform.localScale.x, 3);
    }

    [Fact]
    public void RevealStopsOneLetterShortAndHideKeepsOneFiller()
    {
        StartGame();
        PlayerPrefs.SetInt("Coins", 10000);
        // Reveal stops at Length - 1 letters and Hide stops at 12 - Length - 1 fillers. Together
        // that is 10 paid actions whatever the length, so 750 coins go and 10 buttons fade.
        for (int i = 0; i < 12; i++)
        {
            Tap("Reveal");
            Tap("Hide");
        }
        Assert.Equal(Word.Length - 1, Revealed().Count);
        Assert.Equal(12 - Word.Length - 1, Save.LettersRemoved);
        Assert.Equal(10000 - 75 * (12 - 2), Coins);
        Assert.Equal(12 - 2, FadedLetters().Count);
    }

    [Fact]
    public void FillersStayTheSameAcrossStartsAndLevelOneKeepsTheWordOnTheFirstButtons()
    {
        StartGame();
        var letters = Letters();
        Tap("Shuffle");
        // After the shuffle, the first Word.Length buttons hold the word's letters in some order
        // and the fillers keep their places.
        Assert.Equal(Word.OrderBy(c => c), string.Concat(Letters().Take(Word.Length)).OrderBy(c => c));
        Assert.Equal(letters.Skip(Word.Length), Letters().Skip(Word.Length));
        Restart();
        Assert.Equal(letters.Skip(Word.Length), Letters().Skip(Word.Length));
    }

    [Fact]
    public void ALevelSetUpAgainRestoresItsSavesUntilItIsFinished()
    {
        StartGame();
        Tap("Reveal");
        Tap("Hide");
        Tap("Cover", 3);
        var slots = Slots();
        Restart();
        Assert.Equal(slots, Slots());
        // The revealed letter and the hidden filler.
        Assert.Equal(2, FadedLetters().Count);
        Assert.Equal(3, scene.Buttons("Cover").Count);

        // Solves the level by tapping only the letters for slots still empty after the restart.
        TapLetters(Enumerable.Range(0, Word.Length).Where(i => slots[i] == "").Select(i => Word[i]));
        Tap("Next");
        Assert.Equal(Enumerable.Repeat("", Word.Length), Slots());
        Assert.Empty(FadedLetters());
        Assert.Equal(4, scene.Buttons("Cover").Count);
    }

    [Fact]
    public void RateMeOpensOnceFromLevelTenOn()
    {
        // Solving level 9 moves the save to level 10, which opens Rate Me. After Later, the next
        // completion shows only Level Complete.
        StartGame(9);
        TapLetters(Word);
        Assert.True(Shown("Rate Me"));
        Tap("Later");
        Assert.False(Shown("Rate Me"));
        Tap("Next");
        TapLetters(Word);
        Assert.True(Shown("Level Complete"));
        Assert.False(Shown("Rate Me"));
    }
}
