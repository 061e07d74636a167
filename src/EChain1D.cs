using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// More mines than EChain1C, in both lanes, with treats between them: each mine (4) follows its
/// warning blip (5) in the slot before, in the same lane. It launches and finishes as EChain1C.
/// </summary>
public class EChain1D : EChain1C
{
    /// <summary>
    /// Both lanes hold ten slots consumed in step by their chain groups; -1 leaves a slot empty in
    /// that lane.
    /// </summary>
    private static int[] grouphigh = new int[]        {-1,1,-1,-1,5,
                                                4,-1,5,4,-1};
    private static int[] groupbot = new int[]         {-1,-1,5,4,-1,
                                                0,0,-1,2,-1};

    public EChain1D(PorkGame newGame)
        : base(newGame, groupbot, grouphigh)
    {
    }
}
