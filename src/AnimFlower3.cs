/*
 * Keeps a fixed pool of ten daisy-textured flower enemies that are created and loaded once and
 * then reused. PreLoad fills the pool on its first call. On later calls it only marks every member
 * deleted, so all slots count as free. Launch hands the first free member to the level controller
 * and starts it from the given position and direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class AnimFlower3 : AnimFlowerBase
{
    /// <summary>
    /// Loaded on the first LoadContent call and then shared by every pooled instance.
    /// </summary>
    private static SpriteSheet spriteSheet = null;

    private static int enemyMax = 10;
    public static AnimFlower3[] enemyList = null;

    private const int animFramesPerSecond = 4;

    public AnimFlower3()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        AnimObj.spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        pointsAwarded = 1;

        cellWidth = 89;
        cellHeight = 39;

        // Integer division puts the origin at (44, 19) for the 89 by 39 cell.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        headBobSideHeight = 3f;
        headBobMiddleHeight = 6f;
        headBobMiddleWidth = 4f;

        partsOffset = new Vector2[2];

        partsOffset[0] = new Vector2(0, 0);
        partsOffset[1] = new Vector2(0, -15);
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (enemyList == null)
        {
            enemyList = new AnimFlower3[enemyMax];

            for (int count = 0; count < enemyList.Length; count++)
            {
                enemyList[count] = new AnimFlower3();
                enemyList[count].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int count = 0; count < enemyList.Length; count++)
            {
                enemyList[count].Deleted = true;
            }
        }
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\flower_daisy"));
        }

        InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2, spriteSheet);
    }

    /// <summary>
    /// Scans for the first dead or deleted slot and stops there. If the level controller refuses
    /// that slot, nothing is launched and no later slot is tried. With no free slot the call does
    /// nothing.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        for (int count = 0; count < enemyList.Length; count++)
        {
            if (enemyList[count].IsDead() == true || enemyList[count].Deleted == true)
            {
                if (levelController.NewFrontAnimObj(enemyList[count]) == true)
                {
                    enemyList[count].LaunchInternal(startPos, startDir);
                }

                return;
            }
        }
    }
}
