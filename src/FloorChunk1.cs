using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Nearest strip of the back grass, drawn from a pool of ten just behind the caterpillar. It
/// scrolls at a parallaxSpeed of 1.0, so it keeps pace with the level the caterpillar walks on.
/// </summary>
class FloorChunk1 : FloorChunkBase
{
    const int animFramesPerSecond = 4;

    private static SpriteSheet spriteSheet = null;
    private static int enemyMax = 10;
    public static FloorChunk1[] enemyList = null;
    // EC_Flowers spaces chunks 1, 2, 4 and 5 by this width; it is 183 once the pool is built.
    public static int cellWidthStatic = 0;

    public FloorChunk1()
    {
        anims = new SpriteAnim[(int)AnimObj.ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)AnimObj.ANIMS.MAX];

        pointsAwarded = 1;
        cellWidth = 183;
        cellHeight = 89;
        cellWidthStatic = cellWidth;
        // Integer division puts the origin at (91, 44).
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        // Between FloorChunk5 (0.6) and the front strip FloorChunk2 (1.2).
        parallaxSpeed = 1.0f;
    }

    /// <summary>
    /// The first call builds and loads the pool. Later calls only mark every slot Deleted.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (enemyList == null)
        {
            enemyList = new FloorChunk1[enemyMax];

            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new FloorChunk1();
                enemyList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i].Deleted = true;
            }
        }
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\smallgrasstrees"));
        }

        // Row 0 of the sheet, the one row the other chunks leave unused.
        InitAnim((int)ANIMS.IDLE, true, 5, 1, new Point(0, 0), 1, spriteSheet);
    }

    /// <summary>
    /// Fills the first free slot. If all ten are busy, the launch is dropped.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                enemyList[i].LaunchInternal(startPos, startDir);
                return;
            }
        }
    }
}
