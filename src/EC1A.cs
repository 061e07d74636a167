/*
 * A wave controller that builds four enemy emitters, updates them every frame, and finishes the
 * wave once all of them have finished launching and an end wait has run down. The constructor adds
 * the longest emitter usage time plus that end wait to the caller's level time through the ref
 * parameter.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// The first wave, aka tutorial wave

public class EC1A : WaveController
{

    public EC1A(PorkGame newGame, ref float levelTime)
        : base(newGame, ref levelTime)
    {

        int i = 0;
        launchers = new EnemyEmitter[4];

        launchers[i++] = new EnemyEmitter(3, 3, 10, 3, 0, 0, 0);
        launchers[i++] = new EnemyEmitter(2, 2, 10, 6, 0, 0, 0);
        launchers[i++] = new EnemyEmitter(2, 2, 10, 10, 0, 0, 0);

        launchers[i++] = new EnemyEmitter(1, 1, 10, 16, 0, 0, 0);

        timeEndWait = 10;

        // Only the longest usage time counts, because every emitter is updated each frame and they
        // run side by side.
        float timeMax = 0;
        for (int j = 0; j < launchers.Length; j++ )
        {
            float newTime = launchers[j].CalculateUseageTime();
            if (newTime > timeMax)
            {
                timeMax = newTime;
            }
        }

        levelTime += timeMax + timeEndWait;
    }

    public override void Reset()
    {
        base.Reset();

    }

    static float offsetRand = 0.03f;


    public override void Update(FrameTime frameTime)
    {
        int countFinished = 0;
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Update(frameTime, true);
            if (launchers[i].FinishedLaunches())
            {
                countFinished++;
            }
        }

        // The end-wait countdown starts only after the last emitter has finished.
        if (countFinished >= launchers.Length)
        {
            timerEndWait -= frameTime.GetStep();
            if (timerEndWait <= 0f)
            {
                emittersFinished = true;
            }
        }

    }


}
