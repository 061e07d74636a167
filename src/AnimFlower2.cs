/*
 * Keeps a fixed pool of flower enemies that is built once and then reused. PreLoad fills or
 * recycles the static pool, all instances share one lazily loaded sprite sheet, and Launch hands
 * the first free instance to the level controller. PreLoad must run before Launch, because Launch
 * walks the pool array.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

class AnimFlower2 : AnimFlowerBase
{
    const int animFramesPerSecond = 4;

    private static SpriteSheet spriteSheet = null;
    private static int enemyMax = 10;
    public static AnimFlower2[] enemyList = null;

    /// <summary>
    /// Origin is the cell centre by integer division: 89/2 = 44 and 39/2 = 19. The second part sits
    /// 15 units above the first.
    /// </summary>
    public AnimFlower2()
    {
        anims = new SpriteAnim[3];
        spriteAnimShared = new SpriteAnimShared[3];

        pointsAwarded = 1;
        cellWidth = 89;
        cellHeight = 39;
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
        headBobSideHeight = 3f;
        headBobMiddleHeight = 6f;
        headBobMiddleWidth = 4f;
        partsOffset = new Vector2[2];
        partsOffset[0] = new Vector2(0f, 0f);
        partsOffset[1] = new Vector2(0f, -15f);
    }

    // the combos just need enough enemies to fill the combo system.
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        // The first call creates enemyMax (10) instances and loads their content. Later calls only
        // flag each one Deleted, so Launch treats them all as free.
        if (enemyList == null)
        {
            enemyList = new AnimFlower2[enemyMax];
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new AnimFlower2();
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

        // The sheet is static, so only the first instance to load content reads it from the
        // content manager.
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\daisy_violet"));
        }

        InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2, spriteSheet);
    }

    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        // Takes the first dead or deleted slot and returns whether or not the controller accepts
        // it. If every slot is busy, nothing launches.
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                if (levelController.NewFrontAnimObj(enemyList[i]))
                {
                    enemyList[i].LaunchInternal(startPos, startDir);
                }
                return;
            }
        }
    }

}
