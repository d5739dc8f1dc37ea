using System;
using UnityEngine;

/// <summary>
/// Level data from Resources: Levels holds one word a line, and Pictures/n the images of level n.
/// Past the last level it starts again from the first.
/// </summary>
public class GameController : MonoBehaviour {
    string[] words;

    void Awake()
    {
        words = Resources.Load<TextAsset>("Levels").text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    int DataLevel(int level)
    {
        return (level - 1) % words.Length + 1;
    }

    public string GetLevelWord(int level)
    {
        return words[DataLevel(level) - 1];
    }

    public Sprite[] GetLevelSprites(int level)
    {
        return Resources.LoadAll<Sprite>("Pictures/" + DataLevel(level));
    }
}
