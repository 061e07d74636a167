
/// <summary>
/// Measures time between Stop calls; timeDiff is the milliseconds run since the previous Stop.
/// </summary>
public class ClockWatch
{
    public long timeDiff = 0;
    protected System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
    protected long lastTime = 0; //: The clock of the last frame.

    public ClockWatch()
    {

    }

    public void Start()
    {
        watch.Start();
    }

    /// <summary>
    /// Pauses without touching timeDiff or lastTime, so the paused span is left out of the next
    /// Stop's result.
    /// </summary>
    public void TempStop()
    {
        watch.Stop();
    }

    public void Stop()
    {
        watch.Stop();
        // ElapsedMilliseconds keeps growing across Start and Stop, so the difference from lastTime
        // is this frame's share, e.g. 1016 - 1000 = 16.
        timeDiff = watch.ElapsedMilliseconds - lastTime; //: The actual time it took to update and draw the frame.
        lastTime = watch.ElapsedMilliseconds;
    }
}
