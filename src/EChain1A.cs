/*
 * Sets up a chain wave from two EnemyChainGroup launchers: one is fed the groupbot pattern at the
 * bottom attack height, the other grouphigh at the high attack height. Update advances both and
 * sets emittersFinished once both report finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

//Note: EC2 lingers, EC1 is fast
public class EChain1A : ChainController
{
    static float offsetRand = 0.03f;
    /// <summary>
    /// Per-slot pattern codes, ten entries per array, each passed by ref to its group.
    /// </summary>
    int[] grouphigh = new int[]{-1,-1,-1,-1,-1,-1,-1,1,1,1};
    int[] groupbot = new int[] { -1, -1, 0, -1, 0, -1, -1, -1, -1, -1 };

    public EChain1A(PorkGame newGame)
        : base(newGame)
    {
        int i = 0;

        launchers = new EnemyChainGroup[2];

        launchers[i++] = new EnemyChainGroup(newGame, ref groupbot, bottomAttackPerc);
        launchers[i++] = new EnemyChainGroup(newGame, ref grouphigh, highAttackPerc);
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
            launchers[i].Update(frameTime);

            if (launchers[i].FinishedLaunches())
            {
                numDone++;
            }
        }

        // There is no end-wait countdown here: the wave is marked finished on the same frame both
        // groups are done.
        if ( numDone >= launchers.Length)
        {
            emittersFinished = true;
        }

    }
}
