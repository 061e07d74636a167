/*
 * Runs one fixed enemy chain with two emitter groups, one on the bottom lane and one on the high
 * lane. Each group steps through its ten-entry pattern as the level scrolls, and the chain is
 * flagged finished once both groups have passed their last entry.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class EChain1I : ChainController
{
    /// <summary>
    /// One EnemyChainGroup.EMIT_CLASS value per section, with -1 for an empty section; this lane
    /// emits bumblebees (8) and hamburgers (2).
    /// </summary>
    private int[] grouphigh = new int[] {
                                -1,
                                8,
                                -1,
                                -1,
                                2,
                                8,
                                2,
                                -1,
                                -1,
                                8,
            };
    /// <summary>
    /// Bottom lane pattern: donuts (0) and ice creams (1).
    /// </summary>
    private int[] groupbot = new int[] {
                                -1,
                                -1,
                                0,
                                -1,
                                0,
                                -1,
                                -1,
                                1,
                                1,
                                1,
            };

    private static float offsetRand = 0.03f;

    public EChain1I(PorkGame newGame) : base(newGame)
    {
        int i = 0;
        launchers = new EnemyChainGroup[2];
        launchers[i++] = new EnemyChainGroup(newGame,ref groupbot,bottomAttackPerc);
        launchers[i++] = new EnemyChainGroup(newGame,ref grouphigh,highAttackPerc);
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Update(FrameTime frameTime)
    {
        int totalFinished = 0;
        for(int i = 0; i < launchers.Length;i++)
        {
            launchers[i].Update(frameTime);
            if (launchers[i].FinishedLaunches())
            {
                totalFinished++;
            }
        }

        // True only when every launcher reports finished; this method sets emittersFinished but
        // never clears it.
        if (!(totalFinished < launchers.Length))
        {
            emittersFinished = true;
        }
    }
}
