using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Pooled small explosion left by dying bees and small fighters; up to fxMax run at once and
/// further launches are dropped while all are busy.
/// </summary>
public class SmallExplosion : Explosion
{
    protected static SpriteSheet spriteSheet = null;

    private static int fxMax = 20;
    public static SmallExplosion[] fxList = null;

    public SmallExplosion()
        : base()
    {
        // 63-pixel square cells; Explosion builds both sides of a cell from cellWidth.
        cellWidth = 63;
        cellHeight = cellWidth;

        anims = new SpriteAnim[1];
        Explosion.spriteAnimShared = new SpriteAnimShared[1];
    }

    /// <summary>
    /// First call builds the pool; later calls (Bumblebee, SmallFighter and CloudIntro each call
    /// this) mark every explosion deleted so the pool is reused.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (fxList == null)
        {
            fxList = new SmallExplosion[fxMax];
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i] = new SmallExplosion();
                fxList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i].Deleted = true;
            }
        }
    }

    /// <summary>
    /// startDir is the drift velocity in units per second; the angle is replaced by a random spin
    /// in Explosion.LaunchInternal. A refused slot moves the search to the next free one.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir)
    {
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    fxList[i].LaunchInternal(startPos, startAngle, startDir);
                    return;
                }
            }
        }
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("effects\\smallExplosion"));
        }

        // Two rows of four, played once at 12 fps, so AnimDone ends the explosion after its eight
        // frames.
        InitAnim(spriteSheet, 0, false, 2, 4, new Point(0, 0), 8, 1.0f / animFramesPerSecond);

        CurrentState = STATES.DEAD;
    }
}
