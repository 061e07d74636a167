/*
 * Counts play time in hours, minutes and seconds from the millisecond steps it is fed, and writes
 * it to or reads it from a save stream. Milliseconds are kept only in memory. Save writes a title
 * line and three numbers, and Load skips that title before reading the numbers back.
 */
using System.IO;
using Microsoft.Xna.Framework;

public class GamePlayTime
{
    public int hours = 0;
    public int minutes = 0;
    public int seconds = 0;
    private int milliseconds = 0;


    public void Reset()
    {
        hours = 0;
        minutes = 0;
        seconds = 0;
        milliseconds = 0;
    }

    public void AddStep(int newStep)
    {
        // Once 1000 ms are reached, the count is zeroed rather than reduced, so the overshoot is
        // lost and each call adds at most one second. For example, 980 + 50 adds one second and
        // drops 30 ms.
        milliseconds += newStep;
        if (milliseconds >= 1000)
        {
            milliseconds = 0;
            AddSecond();
        }
    }

    private void AddSecond()
    {
        seconds++;
        if (seconds == 60)
        {
            seconds = 0;
            minutes++;
            if (minutes == 60)
            {
                minutes = 0;
                hours++;
            }
        }
    }

    public void Save(FileStream fs, string saveTitle)
    {
        SaveLoad.AddTextLine(fs, saveTitle);
        SaveLoad.AddTextLine(fs, hours.ToString());
        SaveLoad.AddTextLine(fs, minutes.ToString());
        SaveLoad.AddTextLine(fs, seconds.ToString());
    }

    public void Load(BinaryReader sr)
    {
        bool end = false;
        // Reads and discards the title line that Save wrote first. Milliseconds restart from zero
        // after a load.
        SaveLoad.ReadString(sr, ref end);
        hours = SaveLoad.ReadIntInternational(sr);
        minutes = SaveLoad.ReadIntInternational(sr);
        seconds = SaveLoad.ReadIntInternational(sr);
    }

    public string GetDebugString()
    {
        return "hours: " + hours.ToString() + "minutes: " + minutes.ToString() + "seconds: " + seconds.ToString() + "ms: " + milliseconds;
    }

    public string GetDisplayStringHours()
    {
        return hours.ToString() + " : " + minutes.ToString() + " :: " + seconds.ToString();
    }

    public string GetDisplayStringSeconds()
    {
        // Falls back to the hours format whenever at least one hour has passed.
        if (hours > 0)
            return GetDisplayStringHours();

        return minutes.ToString() + " :: " + seconds.ToString();
    }
}
