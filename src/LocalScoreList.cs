using System.Collections.Generic;
using System.IO;

/// <summary>
/// The local high-score table, highest score first, holding at most maxEntries. It is the last
/// item of the save file: a title line, the capacity, the entry count, then four lines per entry
/// (see TopScoreEntry.write), all as text lines like the rest of the file.
/// </summary>
public class LocalScoreList
{
    int maxEntries;
    List<TopScoreEntry> entries;

    public int Count
    {
        get
        {
            return entries.Count;
        }
    }

    public LocalScoreList(int newMaxEntries)
    {
        maxEntries = newMaxEntries;
        entries = new List<TopScoreEntry>(maxEntries);
    }

    /// <summary>
    /// Reads what write put out, in the same order. The capacity comes from the file.
    /// </summary>
    public LocalScoreList(BinaryReader sr)
    {
        bool hitEnd = false;
        SaveLoad.ReadString(sr, ref hitEnd); // skip past save title.

        maxEntries = SaveLoad.ReadIntInternational(sr);
        entries = new List<TopScoreEntry>();

        int count = SaveLoad.ReadIntInternational(sr);
        for (int i = 0; i < count; i++)
        {
            // Entries were written in order; adding them again keeps the sort and the capacity.
            addEntry(new TopScoreEntry(sr));
        }
    }

    public void write(BinaryWriter bw)
    {
        SaveLoad.AddTextLine(bw, "Local Scores: max, num");
        SaveLoad.AddTextLine(bw, maxEntries.ToString());
        SaveLoad.AddTextLine(bw, entries.Count.ToString());
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].write(bw);
        }
    }

    /// <summary>
    /// Inserts above the first entry with a lower score, so an equal score ranks below the ones
    /// already there. When the table is full, the last entry drops off; a score that does not beat
    /// it is not added.
    /// </summary>
    public void addEntry(TopScoreEntry newEntry)
    {
        int insertIndex = entries.Count;
        for (int i = 0; i < entries.Count; i++)
        {
            if (newEntry.PlayerScore > entries[i].PlayerScore)
            {
                insertIndex = i;
                break;
            }
        }

        if (insertIndex >= maxEntries)
        {
            return;
        }

        entries.Insert(insertIndex, newEntry);
        if (entries.Count > maxEntries)
        {
            entries.RemoveAt(entries.Count - 1);
        }
    }

    /// <summary>
    /// Fills page in place with the entries of page number pageIndex, page.Length per page, and
    /// null past the end of the list. Each entry placed gets its 1-based rank, e.g. page 1 of 10
    /// starts at rank 11.
    /// </summary>
    public void fillPageFromFullList(int pageIndex, TopScoreEntry[] page)
    {
        int startIndex = pageIndex * page.Length;
        for (int i = 0; i < page.Length; i++)
        {
            int entryIndex = startIndex + i;
            if (entryIndex >= 0 && entryIndex < entries.Count)
            {
                page[i] = entries[entryIndex];
                page[i].RankAtLastPageFill = entryIndex + 1;
            }
            else
            {
                page[i] = null;
            }
        }
    }
}
