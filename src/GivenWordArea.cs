/*
 * Holds the row of answer slots that the player fills with letters taken from PossibleLetters.
 * InitializeWord rebuilds the row by cloning one template slot. AssignLetter fills the leftmost
 * empty slot, and the RemoveLetter overloads empty a slot and hand its letter back to
 * PossibleLetters by source index. When every slot is filled with a word that differs from
 * LevelLoader.LevelWord, the bar turns the wrong color and the letters shake, and clearing a slot
 * of a full row fades the bar back.
 */
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GivenWordArea : MonoBehaviour {
    [SerializeField] PossibleLetters possibleLetters;
    [SerializeField] LevelLoader levelLoader;
    [SerializeField] ColorFader wordBar;
    [SerializeField] Color wrongLettersColor;
    [SerializeField] GivenWordLetter duplicationLetter;
    [SerializeField] Button removeLetterButton;
    [SerializeField] int letterCount = 5;
    [SerializeField] List<GivenWordLetter> givenLetters = new List<GivenWordLetter>();
    public bool AllLettersFilled {
        get {
            // True when no slot is unfilled, which also holds for an empty list.
            return givenLetters.Where(letter => !letter.filled).Count() == 0;
        }
    }

    public string Word {
        get
        {
            string val = string.Empty;
            givenLetters.ForEach(letter => val += letter.Letter);
            return val;
        }
    }

    public void InitializeWord(int length)
    {
        // A length below 1 leaves the current slots untouched.
        if(length < 1)
        {
            Debug.LogError("initialized word length cannot work");
            return;
        }
        ClearDuplicatedLetterButtons();

        // The template slot is always slot 0 and is reused, so a length of 5 gives the template
        // plus 4 clones under the same parent.
        givenLetters.Add(duplicationLetter);
        for (int i = 0; i < length - 1; i++)
            givenLetters.Add(Instantiate(duplicationLetter.gameObject, duplicationLetter.transform.parent).GetComponent<GivenWordLetter>());
        removeLetterButton.transform.SetAsLastSibling();
        for (int i = 0; i < givenLetters.Count; i++)
        {
            var letter = givenLetters[i];
            letter.ResetLetter();
            letter.ForceResetColor();
            var button = letter.GetComponent<Button>();
            // Drops any handler bound earlier so a click removes only this slot's own letter.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                RemoveLetter(letter);
            });
        }
    }

    public void PermanentShow(int index, char _letter)
    {
        var letter = givenLetters[index];
        // Gives back whatever the player had placed in this slot before the correct letter is
        // fixed there.
        RemoveLetter(letter);
        letter.SetPermanent(_letter);
    }

    public void ClearDuplicatedLetterButtons()
    {
        // Stops above 0 so the template slot survives and only clones are destroyed.
        for (int i = givenLetters.Count - 1; i > 0; i--)
            Destroy(givenLetters[i].gameObject);
        givenLetters.Clear();
    }

    void Awake()
    {
        removeLetterButton.onClick.AddListener(ClearLetters);
    }

    public void ClearLetters()
    {
        givenLetters.ForEach(letter => RemoveLetter(letter));
    }

	void Start () {
	}

    [SerializeField] bool reset = false;
	
	void Update ()
    {
        if(reset)
        {
            reset = false;
            InitializeWord(letterCount);
        }
	}

    public void RemoveLetter(int index)
    {
        // Matches by letter position and has no permanent check. It frees the slot holding a
        // letter that is being hidden or revealed.
        foreach(var letter in givenLetters)
        {
            if(letter.Index == index)
            {
                if (AllLettersFilled)
                    wordBar.FadeToOriginal();
                possibleLetters.GiveLetterBack(letter.Index);
                letter.ResetLetter();
                break;
            }
        }
    }

    public void RemoveLetter(GivenWordLetter letter)
    {
        if(letter.filled && !letter.Permanent)
        {
            // Checked before the slot is reset, so the bar fades back only when the row was full,
            // the only state in which it can show the wrong color.
            if (AllLettersFilled)
                wordBar.FadeToOriginal();
            possibleLetters.GiveLetterBack(letter.Index);
            letter.ResetLetter();
        }
    }

    public void AssignLetter(char _letter, int _index)
    {
        for (int i = 0; i < givenLetters.Count; i++)
        {
            // Fills the leftmost empty slot and does nothing when none is empty; the index passed
            // on is the letter's source index in PossibleLetters.
            if (!givenLetters[i].filled)
            {
                givenLetters[i].AssignLetter(_letter,_index);
                // A correct full word is not handled here; LevelLoader.Update detects it.
                if (AllLettersFilled && Word != levelLoader.LevelWord)
                {
                    Singleton<SoundController>.Instance.PlaySoundOneShot(SoundType.wrong, 1);
                    wordBar.BeginFadeIn(wrongLettersColor);
                    Debug.Log("shaking all letters: " + AllLettersFilled);
                    givenLetters.ForEach(letter => letter.Shake());
                }
                break;
            }
        }
    }
}
