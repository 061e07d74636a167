using Microsoft.Xna.Framework;

/// <summary>
/// Back leg of a legged segment, drawn behind the body. It is a CaterFrontLeg in every state and
/// animation, only on rows 1 (low walk) and 3 (mid walk) of the leg sheet, with its own pool.
/// </summary>
public class CaterBackLeg : CaterFrontLeg
{
    protected override int LowRow { get { return 1; } }
    protected override int MidRow { get { return 3; } }

    /// <summary>
    /// Fixed pool of partMax legs created once, apart from CaterFrontLeg's; a later PreLoad only
    /// marks them all Deleted. Slot i belongs to the same segment as CaterFrontLeg.partList[i].
    /// </summary>
    static public new CaterBackLeg[] partList = null;
    static int partMax = 5;
    static public new void PreLoad(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        if (partList == null)
        {
            partList = new CaterBackLeg[partMax];
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i] = new CaterBackLeg();
                partList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i].Deleted = true;
            }
        }
    }

    /// <summary>
    /// Takes the first free slot; when all partMax legs are in use the launch is dropped silently.
    /// </summary>
    public static new CaterBackLeg Launch(LevelController levelController, Vector2 startPos)
    {
        for (int i = 0; i < partList.Length; i++)
        {
            if (partList[i].IsDead() || partList[i].Deleted)
            {
                partList[i].LaunchInternal(startPos, i);
                return partList[i];
            }
        }
        return null;
    }
}
