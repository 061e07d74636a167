/*
 * Drives one wave from three EnemyEmitter timers. Each Update advances all three and counts the
 * finished ones. While any is unfinished, only the first emitter's CanLaunch is checked, and it
 * fires a volley of one water mine on the high lane and four score pickups on the bottom lane.
 * Once all three report finished, the end-wait timer loaded by Reset counts down, and then
 * emittersFinished is set.
 */
using Microsoft.Xna.Framework;

public class EC1A_check : WaveController
{
    static float offsetRand = 0.03f;
    
    public EC1A_check(PorkGame newGame, ref float levelTime)
        : base(newGame, ref levelTime)
    {
        int i = 0;
        launchers = new EnemyEmitter[3];

        launchers[i++] = new EnemyEmitter(100, 100, 15.0f, 0f, 0, 0, 2.0f);//water dudes
        launchers[i++] = new EnemyEmitter(3, 3, 0.4f, 6f, 1, 1, 3.0f);
        launchers[i++] = new EnemyEmitter(4, 4, 0.4f, 3f, 1, 1, 4.0f);

        // There is no extra wait after the last launch; levelTime comes by ref, so the caller's
        // total grows by this wave's end wait.
        timeEndWait = 0f;                   
        levelTime += timeEndWait;
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Update(FrameTime frameTime)
    {
        int numDone = 0;

        for (int i = 0; i < launchers.Length;i++)
        {
            launchers[i].Update(frameTime, true);

            if (launchers[i].FinishedLaunches())
            {
                numDone++;
            }
        }

        // timerEndWait gets its value only in Reset; with timeEndWait at 0, the wave finishes on
        // the first frame all emitters are done.
        if (numDone >= launchers.Length)
        {            
            timerEndWait -= frameTime.GetStep();            
            if (timerEndWait <= 0)
            {
                emittersFinished = true;
            }
        }
        else
        {
            int i = 0;

            if (launchers[i].CanLaunch)
            {
                // RandPos scales the whole start point by 1 to 1.03. For a right edge of 1280 and
                // a bottom of 720, the mine's base point (1280, 216) can move as far as (1318.4,
                // 222.5).
                WaterMine.Launch(game.LevelControllerAccess, RandPos(new Vector2(game.GetEmitterScreenRight(), highAttackPerc * game.GetEmitterScreenBottom()), offsetRand), 0, -Vector2.UnitX);
                ScoreObj.Launch(game.LevelControllerAccess, RandPos(new Vector2(game.GetEmitterScreenRight(), bottomAttackPerc * game.GetEmitterScreenBottom()), offsetRand), 0, -Vector2.UnitX);
                // Each score pickup gets its own random point, then 200, 400 and 600 pixels more
                // to the right, so the four arrive one after another while moving left.
                ScoreObj.Launch(game.LevelControllerAccess, RandPos(new Vector2(game.GetEmitterScreenRight(), bottomAttackPerc * game.GetEmitterScreenBottom()), offsetRand) + new Vector2(200, 0), 2, -Vector2.UnitX);
                ScoreObj.Launch(game.LevelControllerAccess, RandPos(new Vector2(game.GetEmitterScreenRight(), bottomAttackPerc * game.GetEmitterScreenBottom()), offsetRand) + new Vector2(400, 0), 3, -Vector2.UnitX);
                ScoreObj.Launch(game.LevelControllerAccess, RandPos(new Vector2(game.GetEmitterScreenRight(), bottomAttackPerc * game.GetEmitterScreenBottom()), offsetRand) + new Vector2(600, 0), 1, -Vector2.UnitX);
                
                launchers[i].ResetLaunch();
            }
            i++;
        }        
    }    
}
