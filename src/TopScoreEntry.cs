using System.IO;

/// <summary>
/// One row of the local high-score table: the player's name, score, difficulty and the highest
/// level reached. LocalScoreList keeps these sorted and sets RankAtLastPageFill when it fills a
/// page for the score menu.
/// </summary>
public class TopScoreEntry
{
    string gamertag;
    public string Gamertag
    {
        get
        {
            return gamertag;
        }
    }

    int playerScore;
    public int PlayerScore
    {
        get
        {
            return playerScore;
        }
    }

    /// <summary>
    /// These two are stored and saved only; nothing shows them yet.
    /// </summary>
    int difficultyIndex;
    int maxLevelReached;

    /// <summary>
    /// 1-based place in the full list, as of the last fillPageFromFullList that included this
    /// entry.
    /// </summary>
    int rankAtLastPageFill = 0;
    public int RankAtLastPageFill
    {
        get
        {
            return rankAtLastPageFill;
        }
        set
        {
            rankAtLastPageFill = value;
        }
    }

    public TopScoreEntry(string name, int score, int newDifficultyIndex, int newMaxLevelReached)
    {
        gamertag = name;
        playerScore = score;
        difficultyIndex = newDifficultyIndex;
        maxLevelReached = newMaxLevelReached;
    }

    /// <summary>
    /// Reads the four lines write puts out, in the same order.
    /// </summary>
    public TopScoreEntry(BinaryReader sr)
    {
        bool hitEnd = false;
        gamertag = SaveLoad.ReadString(sr, ref hitEnd);
        // ReadString gives null at the end of the stream; the score menu cannot draw a null name.
        if (gamertag == null || hitEnd)
        {
            gamertag = "";
        }
        playerScore = SaveLoad.ReadIntInternational(sr);
        difficultyIndex = SaveLoad.ReadIntInternational(sr);
        maxLevelReached = SaveLoad.ReadIntInternational(sr);
    }

    /// <summary>
    /// Four text lines: name, score, difficulty index, max level reached.
    /// </summary>
    public void write(BinaryWriter bw)
    {
        SaveLoad.AddTextLine(bw, gamertag);
        SaveLoad.AddTextLine(bw, playerScore.ToString());
        SaveLoad.AddTextLine(bw, difficultyIndex.ToString());
        SaveLoad.AddTextLine(bw, maxLevelReached.ToString());
    }
}
