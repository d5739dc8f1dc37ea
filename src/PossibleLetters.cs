/*
 * Manages the 12 letter tiles for a level. allLetters holds the word's letters followed by seeded
 * random fillers, and allLettersIndexes maps each source index to the tile that shows it;
 * Reshuffle rebuilds that map and redraws the tiles. A clicked tile sends its letter and source
 * index to GivenWordArea, GiveLetterBack restores it, and the permanent lists keep tiles hidden
 * across reshuffles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Extensions.Ilist;

public class PossibleLetters : MonoBehaviour {
    [SerializeField] GivenWordArea wordArea;
    [SerializeField] List<PossibleLetter> letters = new List<PossibleLetter>();
    [SerializeField] List<PossibleLetter> levelLetters = new List<PossibleLetter>();
    public int LevelLetterCount { get { return levelLetters.Count; } }

    List<char> allLetters = new List<char>();
    List<int> allLettersIndexes = new List<int>();
    /// <summary>
    /// Source indexes currently placed in the word area, including permanent reveals.
    /// </summary>
    List<int> givenLetters = new List<int>();
    List<int> permanentReveals = new List<int>();
    List<int> permanentHides = new List<int>();
    int wordLength;

    public void PermanentHide(int _index)
    {
        Debug.Log("permanent hide : "+_index);
        permanentHides.Add(_index);
        var pLetter = levelLetters[allLettersIndexes[_index]];
        pLetter.OnClick();
    }

    public void PermanentReveal(int _index)
    {
        Debug.Log("permanent reveal : "+_index);
        permanentReveals.Add(_index);
        var pLetter = levelLetters[allLettersIndexes[_index]];
        // Added to the given list so Reshuffle keeps this tile hidden; the reveal is also saved.
        givenLetters.Add(_index);
        Singleton<SaveController>.Instance.SetLetterRevealed(_index, true);
        pLetter.OnClick();
    }

    /// <summary>
    /// Wraps on both read and write by the current song's length, so the melody loops.
    /// </summary>
    private static int currentNote { get { return _currentNote % notes[song].Length;  } set { _currentNote = value % notes[song].Length; } }
    private static int _currentNote = 0;
    private static float[] noteValues = new float[]
    {
        8.167f, 1.492f, 2.782f, 4.253f, 12.702f, 2.228f,
        2.015f, 6.094f, 6.966f, 0.153f, 0.772f, 4.025f,
        2.406f, 6.749f, 7.507f, 1.929f, 0.095f, 5.987f,
        6.327f, 9.056f, 2.758f, 0.978f, 2.360f, 0.150f,
        1.974f,0.074f
    };
    private static int[][] notes = new int[][]
    {
        new [] {0,0,7,7,9,9,7,5,5,4,4,2,2,0,7,7,5,5,4,4,2,7,7,5,5,4,4,2,0,0,7,7,9,9,7,5,5,4,4,2,2,0,
        },
        new [] {4,2,0,2,4,4,4,2,2,2,4,7,7,4,2,0,2,4,4,4,2,2,4,2},
        new [] {0,0,0,2,4,4,2,4,5,7,12,12,12,7,7,7,4,4,4,0,0,0,7,5,4,2
        },
        new [] {7, 9,7,5,4,5, 7,2,4,5,4,5,7,7,9,7,5,4,5,7,2,7,4},
        new [] {11,9,7,11,9,7,7,7,7,7,9,9,9,9,11,9,7},
        new [] {9,12,14,16,17,16,14,11,7,9,11,12,9,9,8,9,11,8,4,9,12,14,16,17,16,14,11,7,9,11,12,11,9,8,6,8,9,9,9}
    };
    /// <summary>
    /// Picks one of the 6 melodies by saved level.
    /// </summary>
    private static int song { get { return Singleton<SaveController>.Instance.Level % notes.Length; } }
    private static float GetSongPitch()
    {
        // 440 / 27.5 is 16; each step of one in a note value scales the pitch by 2^(1/12), so 12
        // steps double it.
        float pitch = (Mathf.Pow(2f, ((notes[song][currentNote]-13-49) / 12f)) * 440 / 27.5f);
        currentNote++;
        return pitch;
    }

    public char GiveRandomLetter(string word, int index)
    {
        char _letter;
        // The seed depends only on the key, the word and the position, so the fillers repeat for
        // the same level: for word AB at index 2 it is the key plus 65*3 + 66*3, that is key +
        // 393.
        int seedVal = SaveController.RandomKey;
        foreach (char c in word.ToCharArray())
        {
            seedVal += c * (index + 1);
        }
        UnityEngine.Random.InitState(seedVal);
        // The upper bound is exclusive, so Z can be drawn.
        _letter = (char)(UnityEngine.Random.Range((int)'A', (int)'Z' + 1));
        // Reseeds the shared generator from the elapsed time so other random calls do not follow
        // this seed.
        UnityEngine.Random.InitState((int)Time.time);

        return _letter;
    }

    public void InitializeWord(string word)
    {
        word = word.ToUpper();
        wordLength = word.Length;
        allLetters.Clear();
        givenLetters.Clear();
        permanentReveals.Clear();
        permanentHides.Clear();
        levelLetters.Clear();

        letters.ForEach(letter => letter.gameObject.SetActive(false));

        foreach (var c in word) allLetters.Add(c);

        // Requires at least 12 entries in letters; the first 12 become the level's tiles.
        var count = 12;

        for (int i = 0; i < count; i++)
        {
            levelLetters.Add(letters[i]);
            letters[i].gameObject.SetActive(true);
        }

        while (allLetters.Count < count)
            allLetters.Add(GiveRandomLetter(word, allLetters.Count));

        allLettersIndexes.Clear();

        for (int i = 0; i < allLetters.Count; i++)
            allLettersIndexes.Add(i);

        Reshuffle();

        foreach (var letter in letters)
            letter.ForceResetColor();
    }
    
    // Use this for initialization
    void Awake () {
        int i = 0;
        foreach(var letter in letters)
        {
            // A tile's index is its position in letters, which equals its position in levelLetters
            // because those are the first 12.
            letter.index = i;
            i++;
            var button = letter.GetComponent<Button>();
            button.onClick.AddListener(() => {
                OnLetterClick(letter);
            });
        }
    }

    public void GiveLetterBack(int index)
    {
        Debug.Log("giving letter back at index: " + index);
        Debug.Log("letter random pos index: " + allLettersIndexes[index]);
        givenLetters.Remove(index);
        levelLetters[allLettersIndexes[index]].Returned();
    }

    void OnLetterClick(PossibleLetter letter)
    {
        if (letter.Used)
            return;

        // The note plays before the full-word check, so a click on a full row still plays but
        // takes no tile.
        Singleton<SoundController>.Instance.PlaySoundOneShot(SoundType.kalimba, GetSongPitch());

        if (wordArea.AllLettersFilled)
        {
            return;
        }
        var chosenLetter = letter.OnClick();
        // Inverts the map to get the source index of the letter this tile shows.
        var index = allLettersIndexes.IndexOf(letter.index);
        givenLetters.Add(index);
        Debug.Log("index given: " + index);
        wordArea.AssignLetter(chosenLetter,index);
    }

    public void Reshuffle()
    {
        if(Singleton<SaveController>.Instance.Level > 1)
            allLettersIndexes.Shuffle();
        else
        {
            for (int i = 0; i < allLettersIndexes.Count; i++)
                allLettersIndexes[i] = i;
            allLettersIndexes.ShuffleRange(wordLength);
        }

        for (int i = 0; i < allLetters.Count; i++)
            levelLetters[allLettersIndexes[i]].AssignLetter(allLetters[i],givenLetters.Contains(i) || permanentHides.Contains(i));
    }
    
    void Start () {
    }
	
	void Update () {
    }
}
