using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Treats in both lanes with one warned mine up high: the blip (5) comes one slot before its mine
/// (4), and the bottom lane stays empty while the mine passes.
/// </summary>
public class EChain1C : ChainController
{
    /// <summary>
    /// Both lanes hold ten slots consumed in step by their chain groups; -1 leaves a slot empty in
    /// that lane.
    /// </summary>
    private static int[] grouphigh = new int[]        {-1,-1,-1,2,-1,
                                                5,4,-1,-1,-1};
    private static int[] groupbot = new int[]         {-1,0,0,-1,3,
                                                -1,-1,-1,1,1};

    public EChain1C(PorkGame newGame)
        : this(newGame, groupbot, grouphigh)
    {
    }

    /// <summary>
    /// The bottom lane's group first, then the high lane's. EChain1D passes its own patterns.
    /// </summary>
    protected EChain1C(PorkGame newGame, int[] bottomPattern, int[] highPattern)
        : base(newGame)
    {
        int i = 0;
        launchers = new EnemyChainGroup[2];

        launchers[i++] = new EnemyChainGroup(newGame, ref bottomPattern, bottomAttackPerc);
        launchers[i++] = new EnemyChainGroup(newGame, ref highPattern, highAttackPerc);
    }


    /// <summary>
    /// The chain ends on the frame both chain groups finish, with no extra end wait.
    /// </summary>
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

        if (countFinished >= launchers.Length)
        {
            emittersFinished = true;
        }

    }


}
