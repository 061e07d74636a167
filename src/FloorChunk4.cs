/*
 * Pooled background grass pieces that scroll with a parallax factor of 0.4 and show one of two
 * single-frame images. PreLoad creates ten of them and loads their shared sheet once, or on later
 * calls marks them all deleted for reuse. Launch hands out the first dead or deleted chunk, or
 * null when all ten are busy. PlayAnimRandom then picks the image.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// Background grass

class FloorChunk4 : FloorChunkBase
{
    const int animFramesPerSecond = 4;

    static SpriteSheet spriteSheet = null;
    static int enemyMax = 10;
    public static FloorChunk4[] enemyList = null;
    /// <summary>
    /// Copied from each instance's cellWidth so other code can read the width without an instance.
    /// It stays 0 until the first chunk is constructed.
    /// </summary>
    public static int cellWidthStatic = 0;

    public FloorChunk4()
        : base()
    {
        // Three anim slots are allocated, and LoadContent fills slots 0 and 1.
        anims = new SpriteAnim[3];
        AnimObj.spriteAnimShared = new SpriteAnimShared[3];

        pointsAwarded = 1;

        cellWidth = 183;
        cellHeight = 89;

        cellWidthStatic = cellWidth;

        origin = new Vector2(cellWidth / 2, cellHeight/ 2);

        // A factor of 0.4 moves the grass slower than factor 1, which reads as depth.
        parallaxSpeed = 0.4f;
    }

     static public void PreLoad(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
     {
         if (enemyList == null)
         {
             enemyList = new FloorChunk4[enemyMax];
             for (int i = 0; i < enemyList.Length; i++)
             {
                 enemyList[i] = new FloorChunk4();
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

    public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
        {
            base.LoadContent(content, newGame);

            if (spriteSheet == null)
            {
                spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\smallgrasstrees"));
            }

            // Rows 1 and 2 of a sheet treated as five rows by one column, one frame each.
            InitAnim(0, true, 5, 1, new Point(0, 1), 1, spriteSheet);
            InitAnim(1, true, 5, 1, new Point(0, 2), 1, spriteSheet);
        }


     public void PlayAnimRandom()
     {
         // Next(2) returns 0 or 1, matching the two anims that LoadContent fills.
         PlayAnim(game.Rand.Next(2), 1);
     }

    static public FloorChunk4 Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
    {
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
