/*
 * A pool of ten ground-decoration sprites that scroll with a parallax factor and all use one frame
 * of a shared sheet. On its first call PreLoad builds and loads the pool, and on later calls it
 * marks every entry deleted. Launch reuses the first dead or deleted entry.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

class FloorChunk5 : FloorChunkBase
{
    const int animFramesPerSecond = 4;

    private static SpriteSheet spriteSheet = null;
    private static int enemyMax = 10;
    public static FloorChunk5[] enemyList = null;
    /// <summary>
    /// Every constructor sets this to 183, so the width can be read without an instance.
    /// </summary>
    public static int cellWidthStatic = 0;

    public FloorChunk5()
    {
        anims = new SpriteAnim[(int)AnimObj.ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)AnimObj.ANIMS.MAX];

        pointsAwarded = 1;
        cellWidth = 183;
        cellHeight = 89;
        cellWidthStatic = cellWidth;
        // Integer division places the origin at (91, 44) for the 183 × 89 cell.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        parallaxSpeed = 0.6f;
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {

        if (enemyList == null)
        {
            enemyList = new FloorChunk5[enemyMax];

            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new FloorChunk5();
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
            // The sheet is static and loaded once, by the first instance, for the whole pool.
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\smallgrasstrees"));
        }

        // A looping animation of a single frame, starting at cell (0, 3).
        InitAnim((int)ANIMS.IDLE, true, 5, 1, new Point(0, 3), 1, spriteSheet);
    }

    /// <summary>
    /// Does nothing when all ten entries are active, so the launch is dropped without notice.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                enemyList[i].LaunchInternal(startPos,startDir);
                return;
            }
        }
    }
}
