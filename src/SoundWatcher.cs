/*
 * Limits how often a sound plays. Update adds elapsed time, and CanPlay is true once at least
 * watchTime has passed since construction or the last DidPlay, which restarts the count.
 */
using Microsoft.Xna.Framework;

public class SoundWatcher
{
    private float watchTime = 0.0f;
    private float watchTimer = 0.0f;

    public SoundWatcher(float newWatchTime)
    {
        watchTime = newWatchTime;
    }

    public void Update(float updateTime)
    {
        watchTimer += updateTime;
    }

    public bool CanPlay()
    {
        if (watchTimer >= watchTime)
        {
            return true;
        }
        else return false;
    }

    public void DidPlay()
    {
        watchTimer = 0.0f;
    }


}
