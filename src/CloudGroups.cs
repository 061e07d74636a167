/*
 * Keeps a fixed pool of twenty cloud sprites that share one texture and scroll with their own
 * parallax speed. PreLoad builds and loads the pool on its first call; on later calls it only
 * marks every entry deleted, so a new level starts with all clouds free. Launch then hands out the
 * first free entry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

class CloudGroups : FloorChunkBase
{
    private static SpriteSheet spriteSheet = null;

    private const int animFramesPerSecond = 4;

    public static int cellWidthStatic = 0;

    private static int enemyMax = 20;
    public static CloudGroups[] enemyList = null;

    public CloudGroups()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        pointsAwarded = 1;

        cellWidth = 399;
        cellHeight = 99;
        // Mirrors the width for static callers; each construction overwrites it with the same
        // value.
        cellWidthStatic = cellWidth;
        // Integer division gives origin (199, 49) for the 399 by 99 cell, near its centre.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        parallaxSpeed = 0.4f;
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (enemyList == null)
        {
            enemyList = new CloudGroups[enemyMax];
            for (int e = 0; e < enemyList.Length; e++)
            {
                enemyList[e] = new CloudGroups();
                enemyList[e].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int e = 0; e < enemyList.Length; e++)
            {
                enemyList[e].Deleted = true;
            }
        }
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            // The texture is loaded once and shared by every pooled cloud.
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\clouds"));
        }

        // Three cloud variants, one per sheet row from 0 to 2, each a single frame.
        InitAnim((int)ANIMS.IDLE, true, 3, 1, new Point(0, 0), 1, spriteSheet);
        InitAnim((int)ANIMS.IDLE1, true, 3, 1, new Point(0, 1), 1, spriteSheet);
        InitAnim((int)ANIMS.IDLE2, true, 3, 1, new Point(0, 2), 1, spriteSheet);
    }

    /// <summary>
    /// Selects which cloud variant to show and how fast it scrolls.
    /// </summary>
    public void PlayAnimGroup(int useIndex, float useParallax)
    {
        PlayAnim(useIndex, 1.0f);
        parallaxSpeed = useParallax;
    }

    public static CloudGroups Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        // Takes the first entry that is dead or deleted and returns null when all twenty are in
        // use, so callers must handle a missing cloud.
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                enemyList[i].LaunchInternal(startPos, startDir);
                return enemyList[i];
            }
        }

        return null;
    }
}
