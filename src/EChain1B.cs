/*
 * Spawn chain with two groups, each given a ten-entry table: a bottom group built from groupbot at
 * bottomAttackPerc, and a high group from grouphigh at highAttackPerc. Update advances both groups
 * and marks the chain finished once every group reports its launches done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

public class EChain1B : ChainController
{
    private int[] grouphigh = new int[] {  -1, -1, -1, -1, -1,  
                                           -1, -1, 0,  0,  1
                                    };
    private int[] groupbot =  new int[] {  -1, -1, 0, 1, 1,  
                                            0, -1, -1, -1, -1
                                    };
    private static float offsetRand = 0.03f;


    public EChain1B(PorkGame newGame) : base(newGame) 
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
            if(launchers[i].FinishedLaunches())
            {
                lauchersFinishedCount++;
            }
        }
        // The count is rebuilt each frame, so the flag is set only on a frame where every group
        // reports finished. Once set, only Reset clears it.
        if (lauchersFinishedCount >= launchers.Length)
        {
            emittersFinished = true;
        }
    }
}
