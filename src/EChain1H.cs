/*
 * A chain wave that runs a bottom group and a high group from two ten-entry lists, each with its
 * own attack percentage. Update advances both groups every frame and finishes the wave as soon as
 * both report their launches finished, with no end wait.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// The wave!

public class EChain1H : ChainController
{
    /// <summary>
    /// Each list is laid out as two rows of five. Both have ten entries and are passed to their
    /// group by ref.
    /// </summary>
    private int[] grouphigh = new int[]        {-1,8,  -1,-1,-1,
                                               8, -1,  -1,3,-1};
    private int[] groupbot = new int[]         {-1,-1,0,-1,0,
                                               -1,-1,1,1,1};

    public EChain1H(PorkGame newGame)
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

    static float offsetRand = 0.03f;


    public override void Update(FrameTime frameTime)
    {
        int countFinished = 0;
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Update(frameTime);
            if (launchers[i].FinishedLaunches())
            {
                countFinished++;
            }
        }

        // Counting to the launcher array length means adding a third group needs no change here.
        if (countFinished >= launchers.Length)
        {
            emittersFinished = true;
        }

    }


}
