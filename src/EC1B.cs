/*
 * Builds the same kind of timed wave as EC1A: four emitters, updated every frame, finished after
 * all of them have finished launching and an end wait has run down. The first three emitters match
 * EC1A's. The fourth is built with non-zero values in its last three arguments. The longest usage
 * time plus the end wait is added to the caller's level time.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class EC1B : WaveController
{

    public EC1B(PorkGame newGame, ref float levelTime)
        : base(newGame, ref levelTime)
    {

        int i = 0;
        launchers = new EnemyEmitter[4];

        launchers[i++] = new EnemyEmitter(3, 3, 10, 3, 0, 0, 0);
        launchers[i++] = new EnemyEmitter(2, 2, 10, 6, 0, 0, 0);
        launchers[i++] = new EnemyEmitter(2, 2, 10, 10, 0, 0, 0);
        launchers[i++] = new EnemyEmitter(2, 2, 3, 12, 1, 1, 10);

        timeEndWait = 10;

        // Example: if usage times were 12, 15, 20 and 18, the level time would grow by 20 + 10 =
        // 30.
        float timeMax = 0;
        for (int j = 0; j < launchers.Length; j++)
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

        // The end-wait countdown starts only after all four emitters have finished.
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
