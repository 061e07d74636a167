using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

/// <summary>
/// Bluebell flower decoration drawn from a 2-frame sprite sheet; instances come from a fixed pool
/// of enemyMax filled in PreLoad.
/// </summary>
class AnimFlower1 : AnimFlowerBase
{
    //Sheet
    const int animFramesPerSecond = 4;
    static SpriteSheet spriteSheet = null;
    static int enemyMax = 10;
    public static AnimFlower1[] enemyList = null;

    public AnimFlower1()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        // Replaces the shared animation array each time an instance is built.
        AnimObj.spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        pointsAwarded = 1;
        cellWidth = 131;
        cellHeight = 79;

        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        partsOffset = new Vector2[2];
        partsOffset[0] = new Vector2(0, 0);
        partsOffset[1] = new Vector2(-5, -35);

        headBobSideHeight = 4.0f;
        headBobMiddleHeight = 8.0f;
        headBobMiddleWidth = 5.0f;
    }





    /// <summary>
    /// The first call builds the pool; later calls only mark every slot deleted so it can be
    /// reused.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        // This will only be false the first time it is called.
        // Create the list of enemies and set each to deleted.
        if (enemyList == null)
        {
            enemyList = new AnimFlower1[enemyMax];

            for (int n = 0; n < enemyList.Length; n++)
            {
                enemyList[n] = new AnimFlower1();
                enemyList[n].LoadContent(content, newGame);
            }
        }
        // Firing the System a second time, reset all the enemies
        else
        {
            for (int n = 0; n < enemyList.Length; n++)
            {
                enemyList[n].Deleted = true;
            }
        }
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        // Load Sheet
        if (spriteSheet == null)
        {
            // The sheet is static, so only the first instance loads the texture.
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\flower_bluebells"));
        }

        // Init anims
        if (spriteSheet != null)
        {
            // IDLE ANIM
            InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2, spriteSheet);
        }
    }

    /// <summary>
    /// Launches an enemy from the array. Needs Level, Start Position and Start Velocity
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
        for (int n = 0; n < enemyList.Length; n++)
        {
            // Takes the first dead or deleted slot; if the level refuses it, the call still
            // returns without trying another slot, and when every slot is busy nothing launches.
            if (enemyList[n].IsDead() || enemyList[n].Deleted)
            {
                if (levelController.NewFrontAnimObj(enemyList[n]))
                {
                    enemyList[n].LaunchInternal(startPos, startDir);
                }
                return;
            }
        }
    }
}
