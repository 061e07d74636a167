/*
 * Keeps a fixed pool of ten background chunks that share one sprite sheet loaded from
 * "textures\\back_trees". PreLoad has to run before Launch, because enemyList starts out null. The
 * first PreLoad creates and loads the pool, and later calls mark every instance Deleted so each
 * one can be reused. Launch starts the first instance that is dead or deleted and ignores the
 * request when all ten are busy.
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
    class FloorChunk3 : FloorChunkBase
    {
        /// <summary>
        /// Shared by all instances. It is loaded once, by the first LoadContent that finds it null.
        /// </summary>
        static SpriteSheet spriteSheet = null;

        const int animFramesPerSecond = 4;

        /// <summary>
        /// Pool size. When every slot is alive and not deleted, Launch has nowhere to put a new
        /// chunk.
        /// </summary>
        static int enemyMax = 10;

        /// <summary>
        /// 
        /// </summary>
        public FloorChunk3()
            : base()
        {
            // Three animation slots. The field is reached through the AnimObj type name, so each
            // construction replaces the shared array with a new one.
            anims = new SpriteAnim[3];
            AnimObj.spriteAnimShared = new SpriteAnimShared[3];

            // Common.
            pointsAwarded = 1;

            // Integer division centres the origin: 639/2 = 319 and 107/2 = 53, giving (319, 53).
            cellWidth = 639;
            cellHeight = 107;
            // Static copy of the width, 639, for callers that have no instance.
            cellWidthStatic = cellWidth;
            origin = new Vector2(cellWidth / 2, cellHeight / 2);

            // Factor of 0.2 here, against 1.2 in the grass-tree chunk.
            parallaxSpeed = 0.2f;
        }

        /// <summary>
        /// 
        /// </summary>
        public static FloorChunk3[] enemyList = null;
        public static void PreLoad(ContentManager content, PorkGame newGame)
        {
            if (enemyList == null)
            {
                // First call only: builds all ten instances and loads each one's content.
                enemyList = new FloorChunk3[enemyMax];
                for (int i = 0; i < enemyList.Length; i++)
                {
                    enemyList[i] = new FloorChunk3();
                    enemyList[i].LoadContent(content, newGame);
                }
            }
            else
            {
                // On repeat calls the pool is kept and every entry is flagged Deleted, so it
                // counts as free.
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
                spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\back_trees"));
            }
            // Each instance sets up its own IDLE animation from the single shared sheet.
            InitAnim((int)ANIMS.IDLE, true, 1, 1, new Point(0, 0), 1, spriteSheet);
        }

        /// <summary>
        /// 
        /// </summary>
        public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
        {
            // Reuses the first free slot in index order and launches at most one chunk per call.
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
        /// Stays 0 until the first FloorChunk3 is constructed, then holds 639.
        /// </summary>
        public static int cellWidthStatic = 0;
    }
}
