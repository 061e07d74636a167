/*
 * Spawn chain built like the other two-group chains, with its own bottom and high tables. It also
 * ends early when the shared live count of Baby objects reaches its cap.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

public class EChain1NewBaby : ChainController
{
    private int[] grouphigh = new int[] {  -1, -1, -1, -1, -1,  
                                           -1, -1, -1, -1, -1
                                    };
    private int[] groupbot =  new int[] {  -1, -1, 6, -1, -1, 
                                            7, -1, -1, -1, -1
                                    };
    private static float offsetRand = 0.03f;


    public EChain1NewBaby(PorkGame newGame) : base(newGame) 
    {
        int objId = 0;
        launchers = new EnemyChainGroup[2];
        launchers[objId++] = new EnemyChainGroup(newGame, ref groupbot, bottomAttackPerc);
        launchers[objId++] = new EnemyChainGroup(newGame, ref grouphigh, highAttackPerc);
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Update(FrameTime frameTime)
    {
        int lauchersFinishedCount = 0;
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Update(frameTime);
            if (launchers[i].FinishedLaunches())
            {
                lauchersFinishedCount++;
            }
        }
        // Either condition ends the chain. Reaching Baby.babyMax finishes it even while groups
        // still have launches left, and the flag stays set until Reset.
        if (lauchersFinishedCount >= launchers.Length || Baby.totalCombinedLiveCount >= Baby.babyMax)
        {
            emittersFinished = true;
        }
    }
}
