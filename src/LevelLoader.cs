/*
 * Runs one level. SetUpLevel pulls the word and sprites from GameController, builds
 * PossibleLetters and GivenWordArea, and reapplies saved letter reveals and hides. Update watches
 * for the typed word matching the level word, records stars and starts ChangeLevel, which shows
 * the rate-me pop-up or an interstitial before the level-complete pop-up. RevealLetter and
 * HideLetter spend 75 coins to fix a correct letter in place or to remove a filler letter.
 */
using PopUps;
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour {
    public bool LevelComplete { get { return levelComplete; } }
    bool levelComplete = false;
    public int StarsGained { get { return starsGained; } }
    int starsGained = 0;
    [SerializeField] PopUps.NotEnoughCoinsPopUp notEnoughCoins;
    [SerializeField] PopUps.PopUp rateMePopUp;
    [SerializeField] PopUps.PopUp gamePopUp;
    [SerializeField] PopUps.PopUp levelCompletePopUp;
    [SerializeField] PossibleLetters lettersOrganizer;
    [SerializeField] GivenWordArea wordArea;
    [SerializeField] HiddenImages imagesArea;
    [SerializeField] TextMeshProUGUI textMesh;
    [SerializeField] int level = 1;
    const int maxLevel = 274;
    string setWord = string.Empty;
    public string LevelWord { get { return setWord.ToUpper(); } }
    List<int> reveals = new List<int>();
    List<int> hides = new List<int>();
    int currentLevelAttempts;
    DateTime lastInterstitial = DateTime.MinValue;
    public bool WatchedAd { get; set; }

    void OnEnable()
    {
        Singleton<PopUps.PopUpManager>.Instance.HasBeenToGameScene = true;
        GetGoToWord();
    }

    public void SetUpLevel(int levelIndex)
    {
        reveals.Clear();
        hides.Clear();
        level = levelIndex;
        textMesh.text = "LEVEL " + level;
        setWord = Singleton<GameController>.Instance.GetLevelWord(level);
        lettersOrganizer.InitializeWord(setWord);
        wordArea.InitializeWord(setWord.Length);

        //permanent reveals
        for(int i=0;i<setWord.Length;i++)
        {
            // Each saved position gets its correct letter fixed in its slot and its tile hidden,
            // so the player cannot place that letter again.
            if(Singleton<SaveController>.Instance.GetLetterRevealed(i))
            {
                reveals.Add(i);
                wordArea.PermanentShow(i, setWord.ToUpper()[i]);
                lettersOrganizer.PermanentReveal(i);
            }
        }

        Debug.Log("letters removed: " + Singleton<SaveController>.Instance.LettersRemoved);
        //permanent hides
        for(int i=0;i<Singleton<SaveController>.Instance.LettersRemoved; i++)
        {
            // Hides target the filler letters after the word, in order: for a 5-letter word with 2
            // letters removed these are source indexes 5 and 6.
            int val = setWord.Length + i;
            if(hides.Contains(val))
                return;
            hides.Add(val);
            wordArea.RemoveLetter(val);
            lettersOrganizer.PermanentHide(val);
        }

        //images
            var sprites = Singleton<GameController>.Instance.GetLevelSprites(level);
            if (sprites == null)
                Debug.Log("sprites are: null");
            // A null sprite array becomes empty, which skips the sprite assignment but still
            // resets the covers.
            imagesArea.SetImages(sprites ?? new Sprite[0]);

        //shuffling letters

        lettersOrganizer.Reshuffle();
        levelComplete = false;
    }

    public void NextLevel()
    {
        StartCoroutine(ChangeLevel());
    }

    public bool AttemptToShowInterstitial()
    {
        // Interstitials start at saved level 5 and need either 5 level changes since the last
        // shown ad or more than 3 minutes since the last attempt. The timestamp updates on every
        // attempt, but the counter resets only when an ad is shown.
        if(Singleton<SaveController>.Instance.Level >= 5)
        {
            if(currentLevelAttempts >= 5 || lastInterstitial.AddMinutes(3) < DateTime.Now)
            {
                lastInterstitial = DateTime.Now;
                if (Singleton<VideoAdManager>.Instance.ShowInterstitial())
                {
                    currentLevelAttempts = 0;
                    return true;
                }
            }
        }
        return false;
    }

    IEnumerator ChangeLevel()
    {
        currentLevelAttempts++;
        gamePopUp.SetActive(false);
        // Waits until the game pop-up finishes its set-up before any ad or pop-up is shown.
        while (gamePopUp.InSetUp)
        {
            Debug.Log("gamePopUp in set up!!");
            yield return null;
        }
        Debug.Log("game pop up finished set up");
        var word = setWord;
        bool showingInterstitial = false;
        // The listener clears the flag when the ad closes, which ends the wait loop below; it is
        // removed afterward so listeners do not pile up across levels.
        UnityAction interstitialClosedAction = () => { Debug.Log("showing Interstitial set to false"); showingInterstitial = false; };
        PluginInterface.MobileAdsInstance.OnInterstitialClosed.AddListener(interstitialClosedAction);

        // The rate-me pop-up is offered once from level 10, and setting WatchedAd skips the
        // interstitial for this change.
        if (!Singleton<SaveController>.Instance.AskedRateMe && Singleton<SaveController>.Instance.Level >= 10)
        {
            WatchedAd = true;
            DisplayRateMe();
        }

        if (!WatchedAd)
        {
            Debug.Log("watched ad is false and level attempts is more than 10");
            showingInterstitial = AttemptToShowInterstitial();
        }

        while (showingInterstitial)
        {
            Debug.Log("showing interstitial");
            yield return null;
        }
        PluginInterface.MobileAdsInstance.OnInterstitialClosed.RemoveListener(interstitialClosedAction);

        Debug.Log("setting level complete to active");
        levelCompletePopUp.SetActive(true);
        // Reset so the next level change may show an interstitial again.
        WatchedAd = false;
    }

    public void DisplayRateMe() { rateMePopUp.SetActive(true); }

    public void Reshuffle() { lettersOrganizer.Reshuffle(); }

    public void RevealLetter()
    {
        //reveal a letter
        if (reveals.Count >= setWord.Length - 1)
            return;

        if(!Singleton<SaveController>.Instance.SpendCoins(75))
        {
            notEnoughCoins.SetActive(true);
            return; //not enough coins
        }
        int index = 0;
        // Redraws until it hits an unrevealed position; the cap leaves at least two free.
        do
        {
            index = UnityEngine.Random.Range(0, setWord.Length);
        } while (reveals.Contains(index));

        reveals.Add(index);
        // Frees whatever slot holds this correct letter before fixing it at its own position.
        wordArea.RemoveLetter(index);
        wordArea.PermanentShow(index, setWord.ToUpper()[index]);
        lettersOrganizer.PermanentReveal(index);
    }

    public void HideLetter()
    {
        // Leaves at least one filler tile: 12 tiles and a 5-letter word give 7 fillers, so at most
        // 6 hides.
        if (hides.Count + 1 >= lettersOrganizer.LevelLetterCount - setWord.Length)
            return;
        if (!Singleton<SaveController>.Instance.SpendCoins(75))
        {
            notEnoughCoins.SetActive(true);
            return;
        }
        // Fillers are hidden in order, continuing from the saved count, which is increased at
        // once.
        var index = setWord.Length + Singleton<SaveController>.Instance.LettersRemoved;
        if (hides.Contains(index))
            return;
        hides.Add(index);
        Singleton<SaveController>.Instance.RemoveLetter();

        wordArea.RemoveLetter(index);
        lettersOrganizer.PermanentHide(index);
    }

    public void GetGoToWord()
    {
        SetUpLevel(Singleton<SaveController>.Instance.Level);
    }

    void Awake()
    {
        lastInterstitial = DateTime.Now;
    }

    void Start()
    {
    }

    void Update()
    {
        // Checked every frame; levelComplete keeps this from running again until SetUpLevel resets
        // it.
        if(setWord.ToUpper() == wordArea.Word && !levelComplete)
        {
            Singleton<SoundController>.Instance.PlaySoundOneShot(SoundType.correct, 1);
            Singleton<SoundController>.Instance.PlaySoundOneShot(SoundType.sparkle, 1);

            levelComplete = true;
            // Each uncovered hint image costs a star, so one revealed image gives 3.
            starsGained = 4 - imagesArea.Reveals;
            Singleton<SaveController>.Instance.FinishedLevel(starsGained);
            Singleton<PopUpManager>.Instance.CloseAllPopUps();
            NextLevel();
        }
    }
 }
