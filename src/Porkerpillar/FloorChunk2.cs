/*
 * Keeps a fixed pool of ten scenery chunks that share one sprite sheet loaded from
 * "textures\\smallgrasstrees". PreLoad has to run before Launch, because enemyList starts out
 * null. The first PreLoad creates the pool and loads content for each instance. Later calls only
 * mark every pooled instance Deleted, so all of them become free again. Launch hands the start
 * position and direction to the first instance that is dead or deleted, and drops the request when
 * none is free.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Porkerpillar
{
    /// <summary>
    /// A floor chunk is like a background cloud, 
    /// except it doesn't block cursor shots and
    /// they last much longer on average.
    /// Good for border calibration.
    /// </summary>
    class FloorChunk2 : FloorChunkBase
    {
        /// <summary>
        /// Static, so one texture is shared by every instance. It is loaded only by the first
        /// LoadContent call that finds it null.
        /// </summary>
        static SpriteSheet spriteSheet = null;

        const int animFramesPerSecond = 4;

        /// <summary>
        /// Pool size. Once all ten are alive and not deleted, Launch does nothing.
        /// </summary>
        static int enemyMax = 10;

        /// <summary>
        /// 
        /// </summary>
        public FloorChunk2()
            : base()
        {
            // Three animation slots. The field is reached through the AnimObj type name, so it is
            // shared rather than per-instance, and each construction assigns a new three-slot
            // array to it.
            anims = new SpriteAnim[3];
            AnimObj.spriteAnimShared = new SpriteAnimShared[3];

            // Common.
            pointsAwarded = 1;

            // Integer division puts the origin at the cell centre: 183/2 = 91 and 89/2 = 44,
            // giving (91, 44).
            cellWidth = 183;
            cellHeight = 89;
            // Copied into a static field so the width can be read without an instance. Every
            // construction writes the same value, 183.
            cellWidthStatic = cellWidth;
            origin = new Vector2(cellWidth / 2, cellHeight / 2);

            parallaxSpeed = 1.2f;
        }

        /// <summary>
        /// 
        /// </summary>
        public static FloorChunk2[] enemyList = null;
        public static void PreLoad(ContentManager content, PorkGame newGame)
        {
            if (enemyList == null)
            {
                // First call only: creates all ten instances and loads content for each one.
                enemyList = new FloorChunk2[enemyMax];
                for (int i = 0; i < enemyList.Length; i++)
                {
                    enemyList[i] = new FloorChunk2();
                    enemyList[i].LoadContent(content, newGame);
                }
            }
            else
            {
                // Pool already exists, so nothing is reloaded. Marking every instance Deleted
                // frees it for the next Launch.
                for (int i = 0; i < enemyList.Length; i++)
                {
                    enemyList[i].Deleted = true;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public override void LoadContent(ContentManager content, PorkGame newGame)
        {
            base.LoadContent(content, newGame);
            if (spriteSheet == null)
            {
                spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\smallgrasstrees"));
            }
            // Runs for every instance, including those after the first. Each one sets up its own
            // IDLE animation from the shared sheet.
            InitAnim((int)ANIMS.IDLE, true, 5, 1, new Point(0, 4), 1, spriteSheet);
        }

        /// <summary>
        /// 
        /// </summary>
        public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
        {
            // Scans in index order and reuses the first slot that is dead or deleted. The return
            // limits each call to one launch.
            for (int i = 0; i < enemyList.Length; i++)
            {
                if (enemyList[i].IsDead() || enemyList[i].Deleted)
                {
                    enemyList[i].LaunchInternal(startPos, startDir);
                    return;
                }
            }
        }
        /// <summary>
        /// Holds 183 after the first construction and stays 0 until then.
        /// </summary>
        public static int cellWidthStatic = 0;
    }
}
