using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs. Revealed letters, hidden letters and uncovered
/// pictures belong to the current level and are cleared when it is finished.
/// </summary>
public class SaveController : MonoBehaviour {
    const int startingCoins = 300;
    const int maxWordLength = 12;
    const int imageCount = 4;

    public int Level { get { return PlayerPrefs.GetInt("Level", 1); } }

    public bool SpendCoins(int amount)
    {
        int coins = PlayerPrefs.GetInt("Coins", startingCoins);
        if (coins < amount)
            return false;
        PlayerPrefs.SetInt("Coins", coins - amount);
        return true;
    }

    public int LettersRemoved { get { return PlayerPrefs.GetInt("LettersRemoved"); } }

    public void RemoveLetter()
    {
        PlayerPrefs.SetInt("LettersRemoved", LettersRemoved + 1);
    }

    public bool GetLetterRevealed(int index) { return PlayerPrefs.GetInt("LetterRevealed" + index) == 1; }

    public void SetLetterRevealed(int index, bool revealed) { PlayerPrefs.SetInt("LetterRevealed" + index, revealed ? 1 : 0); }

    public bool GetImageRevealed(int image) { return PlayerPrefs.GetInt("ImageRevealed" + image) == 1; }

    public void SetImageRevealed(int image, bool revealed) { PlayerPrefs.SetInt("ImageRevealed" + image, revealed ? 1 : 0); }

    public bool AskedRateMe
    {
        get { return PlayerPrefs.GetInt("AskedRateMe") == 1; }
        set { PlayerPrefs.SetInt("AskedRateMe", value ? 1 : 0); }
    }

    public void FinishedLevel(int stars)
    {
        PlayerPrefs.SetInt("Stars" + Level, stars);
        for (int i = 0; i < maxWordLength; i++)
            PlayerPrefs.DeleteKey("LetterRevealed" + i);
        for (int i = 1; i <= imageCount; i++)
            PlayerPrefs.DeleteKey("ImageRevealed" + i);
        PlayerPrefs.DeleteKey("LettersRemoved");
        PlayerPrefs.SetInt("Level", Level + 1);
    }

    /// <summary>
    /// Made once and then kept, so a player's filler letters stay the same.
    /// </summary>
    public static int RandomKey
    {
        get
        {
            if (!PlayerPrefs.HasKey("RandomKey"))
                PlayerPrefs.SetInt("RandomKey", Random.Range(0, 1000000));
            return PlayerPrefs.GetInt("RandomKey");
        }
    }
}
