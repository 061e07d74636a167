/*
 * Runs a pool of 100 small debris or spark particles that share one sprite sheet. PreLoad builds
 * the pool once and on later calls marks all entries deleted. Launch and LaunchGroup give free
 * entries to the level controller and start them, and PlayIdle picks which animation a running
 * chunk shows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class SmallChunks : ChunksObj
{
    public SmallChunks()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        ChunksObj.spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        cellWidth = 15;
        cellHeight = cellWidth;
    }

    public override void PlayIdle()
    {
        // Sparks use the spark animation; other chunks choose at random, since Next(IDLE2 + 1) is
        // Next(2), giving IDLE or IDLE2.
        int dex = (int)ANIMS.IDLE;
        if (isSpark)
        {
            dex = (int)ANIMS.SPARK_IDLE;
        }
        else
        {
            dex = (int)ANIMS.IDLE2;
            dex = game.Rand.Next(dex + 1);
        }
        PlayAnim(dex, playSpeed);
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (fxList == null)
        {
            fxList = new SmallChunks[fxMax];
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i] = new SmallChunks();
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

    public static void LaunchGroup(int countMax, LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, bool newIsSpark)
    {
        LaunchGroup(countMax, levelController, startPos, startAngle, startDir, newScale, newIsSpark, Color.White);
    }

    /// <summary>
    /// Fills up to countMax free entries that the level controller accepts and stops early when the
    /// pool runs out; the count is checked after each launch, so a countMax of 0 or less still
    /// launches one chunk if any slot is free.
    /// </summary>
    public static void LaunchGroup(int countMax, LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, bool newIsSpark, Color newColor)
    {
        int launchCount = 0;
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    launchCount++;
                    fxList[i].LaunchInternal(startPos, startAngle, startDir, newScale, newIsSpark);
                    // The colour is set after LaunchInternal for each launched chunk.
                    fxList[i].ColorAccess = newColor;
                    if (launchCount >= countMax)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Launches at most one chunk with no colour set, and does nothing when no free entry is
    /// accepted.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, bool newIsSpark)
    {
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    fxList[i].LaunchInternal(startPos, startAngle, startDir, newScale, newIsSpark);
                    break;
                }
            }
        }
    }

   public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("effects\\chunks"));
        }

        float animTimePerFrame = 1.0f / animFramesPerSecond;
        InitAnim(spriteSheet, (int)ANIMS.IDLE, true, 1, 8, new Point(0, 0), 8, animTimePerFrame);
        InitAnim(spriteSheet, (int)ANIMS.IDLE2, true, 2, 8, new Point(0, 1), 8, animTimePerFrame);
        // Sparks run at 16 frames per second over 16 frames that span rows 2 and 3, and do not
        // loop.
        animTimePerFrame = 1.0f / 16.0f;
        InitAnim(spriteSheet, (int)ANIMS.SPARK_IDLE, false, 4, 8, new Point(0, 2), 16, animTimePerFrame);//sparks

        // Starting dead makes every new pool entry free for launching.
        CurrentState = STATES.DEAD;
        // Each chunk gets a fixed random size, picked once at load, from 0.5 up to just under 1.1.
        float useScale = ((float)game.Rand.NextDouble() * chunkScaleAdd) + chunkScaleBase;
        Scale = new Vector2(useScale, useScale);
    }

    protected static SpriteSheet spriteSheet = null;

    public static SmallChunks[] fxList = null;
    private static int fxMax = 100;

    private static float chunkScaleBase = 0.5f;
    private static float chunkScaleAdd = 0.6f;

    protected enum ANIMS
    {
        IDLE = 0,
        IDLE2,
        SPARK_IDLE,
        MAX,
    }
}
