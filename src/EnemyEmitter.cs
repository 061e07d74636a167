/*
 * Times when a spawner may launch its next enemy. Update accumulates frame time and raises
 * CanLaunch once the timer passes relaunchTime. The caller launches, then calls ResetLaunch or
 * ResetLaunchRandomizeNext, which clear the flag and count the launch. After a batch of
 * maxLaunched, that call starts the next repeat. A repeat count of -1 means launches never finish.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

public class EnemyEmitter
{
    protected float relaunchTime = 1.0f;
    protected float launchTimer = 0f;

    protected bool canLaunch = false;

    protected int currentLaunched = 0;

    protected int maxLaunched = 0;
    protected int maxLaunchedHard = 0;
    
    private int repeatCountOrig = 0;
    private int repeatCountHardOrig = 0;

    private int repeatCount = 0;
    private int repeatCountHard = 0;

    private float repeatStartTime = 0f;
    private float startOffsetTime = 0f;

    public float RelaunchTime
    {
        set
        {
            relaunchTime = value;
        }
    }

    public int CurrentLaunched
    {
        get
        {
            return currentLaunched;
        }
    }

    public float LaunchedPercentFinished
    {
        get
        {
            if (maxLaunched == 0)
            {
                return 0f;
            }
            else
            {
                return ((float)currentLaunched / (float)maxLaunched);
            }
        }
    }

    public float RepeatPercentFinished
    {
        get
        {
            if (repeatCountOrig == 0)
            {
                return 0f;
            }
            else
            {
                return ((float)(repeatCountOrig - repeatCount) / (float)repeatCountOrig);
            }
        }
    }

    public int MaxLaunched
    {
        set
        {
            maxLaunched = value;
        }
    }

    public int MaxLaunchedHard
    {
        set
        {
            maxLaunchedHard = value;
        }
    }

    public bool CanLaunch
    {
        get
        {
            return canLaunch;
        }
    }

    public int RepeatCountOrig
    {
        set
        {
            repeatCount = value;
            repeatCountOrig = value;
        }
    }

    public int RepeatCountHard
    {
        set
        {
            repeatCountHard = value;
        }
    }

    public float RepeatStartTime
    {
        set
        {
            repeatStartTime = value;
        }
    }

    public EnemyEmitter(int newMaxLaunched, int newMaxLaunchedHard, float newRelaunchTime, float newStartOffsetTime, int newRepeatCount, int newRepeatCountHard, float newRepeatStartTime)
    {
        currentLaunched = 0;

        maxLaunched = newMaxLaunched;
        maxLaunchedHard = newMaxLaunchedHard;

        relaunchTime = newRelaunchTime;

        startOffsetTime = newStartOffsetTime;
        // The timer starts at relaunchTime minus the start offset. With no offset, the first
        // Update with a positive step already launches; an offset of 1 delays the first launch by
        // one second.
        launchTimer =  -startOffsetTime + relaunchTime;

        repeatCountOrig = newRepeatCount;
        repeatCountHard = newRepeatCountHard;

        repeatCount = newRepeatCount;
        repeatCountHard = newRepeatCountHard;

        repeatStartTime = newRepeatStartTime;
    }

    public float CalculateUseageTime()
    {
        // Total time the emitter stays busy. For offset 0, repeatCount 2, relaunchTime 2,
        // maxLaunched 5 and repeatStartTime 1 it gives 0 + 3*2*5 - 2 + 2*1 = 30 seconds.
        return startOffsetTime + ((repeatCount + 1) * relaunchTime * maxLaunched) - relaunchTime + (repeatCount * repeatStartTime);
    }

    public void Reset()
    {
        currentLaunched = 0;
        launchTimer = -startOffsetTime + relaunchTime;

        repeatCount = repeatCountOrig;
        repeatCountHard = repeatCountHardOrig;
    }

    public bool InfiniteLaunches()
    {
        return (repeatCount == -1);
    }

    /// <summary>
    /// Infinite emitters and those with maxLaunched 0 report finished. Otherwise finished means the
    /// last batch is full and no repeats remain.
    /// </summary>
    public bool FinishedLaunches()
    {
        if (InfiniteLaunches() == true)
        {
            return true;
        }
        else
        {
            if (maxLaunched == 0)
            {
                return true;
            }
            else
            {
                return (currentLaunched >= maxLaunched && (repeatCount <= 0));
            }
        }
    }

    public void ResetLaunch()
    {
        canLaunch = false;

        currentLaunched++;

        // Once a batch is full and a repeat remains, the count wraps to zero and one repeat is
        // used up unless infinite. The timer goes to -repeatStartTime, so the next batch waits
        // repeatStartTime longer than a normal gap.
        if (currentLaunched >= maxLaunched && (repeatCount > 0 || InfiniteLaunches()))
        {
            currentLaunched = 0;

            if (repeatCount != -1)
            {
                repeatCount--;
            }

            launchTimer = -repeatStartTime;
        }
    }

    public void ResetLaunchRandomizeNext(float randomMod)
    {
        ResetLaunch();

        // Overrides the timer set by ResetLaunch, including any repeat delay, so the next launch
        // comes after (1 - randomMod) times relaunchTime.
        launchTimer = randomMod * relaunchTime;
    }

    public void Update(FrameTime frameTime, bool tryLaunch)
    {
        // Infinite emitters report finished, so the second test keeps them ticking. canLaunch is
        // set only here and stays true until a reset, while the timer keeps running from zero.
        if (FinishedLaunches() == false || InfiniteLaunches() == true)
        {
            launchTimer += frameTime.GetStep();

            if (launchTimer > relaunchTime && tryLaunch == true)
            {
                launchTimer = 0f;
                canLaunch = true;
            }
        }
    }
}
