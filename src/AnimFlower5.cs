/*
 * Keeps a fixed pool of sunflower enemies that is built once and then reused. On its first call,
 * PreLoad creates ten instances, the first of which loads the shared sprite sheet. On later calls
 * it only marks every pooled instance deleted. Launch takes the first instance that is dead or
 * deleted, offers it to the level controller, and starts it only if the controller accepts it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

class AnimFlower5 : AnimFlowerBase
{
    public AnimFlower5()
        : base()
    {
        anims = new SpriteAnim[3];
        // The shared-animation array is a static on AnimObj, so each new instance replaces it with
        // a fresh three-slot array.
        AnimObj.spriteAnimShared = new SpriteAnimShared[3];
        pointsAwarded = 1;
        cellWidth = 89;
        cellHeight = 99;
        // Integer division puts the origin at the cell centre: 89/2 = 44 and 99/2 = 49, giving
        // (44, 49).
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        headBobSideHeight = 5f;
        headBobMiddleHeight = 10f;
        headBobMiddleWidth = 10f;
        offsetPos = new Vector2(0, -20f);

        partsOffset = new Vector2[2];
        partsOffset[0] = new Vector2(0f, 0f);
        // The second part is drawn 50 units above the first.
        partsOffset[1] = new Vector2(0f, -50f);

    }

    private const int animFramesPerSecond = 4;

    private static SpriteSheet spriteSheet = null;

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (enemyList == null)
        {
            enemyList = new AnimFlower5[enemyMax];
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new AnimFlower5();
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
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\flower_sunflower"));
        }

        // This runs for every instance, but the sheet passed in is the one loaded by the first
        // instance.
        InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2, spriteSheet);
    }

    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        // PreLoad must have run first, because enemyList is null until then.
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                if (levelController.NewFrontAnimObj(enemyList[i]))
                {
                    enemyList[i].LaunchInternal(startPos, startDir);
                }

                // Only the first free slot is tried. The return runs whether or not the controller
                // accepted the slot, so a refusal launches nothing.
                return;
            }
        }
    }
    private static int enemyMax = 10;
    public static AnimFlower5[] enemyList = null;
}
