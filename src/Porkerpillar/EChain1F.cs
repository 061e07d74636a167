/*
 * Builds two enemy launch groups from two fixed ten-slot patterns and reports when both have
 * finished launching. Where one pattern holds 5 or 4, the other holds -1, so the two groups use
 * opposite slots. The bottom group is created with ChainController.bottomAttackPerc and the high
 * group with highAttackPerc. Each Update advances both groups and sets emittersFinished once every
 * group reports its launches finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input; // For keyboard

namespace Porkerpillar
{
    /// <summary>
    /// 
    /// </summary>
    public class EChain1F : ChainController
    {
        /// <summary>
        /// Controls randomly the location of the middle eye.
        /// </summary>
        /// 
        private int[]
            grouphigh = {
                5,
                4,
                -1,
                -1,
                5,
                4,
                -1,
                -1,
                5,
                4
            },
            groupbot = {
                -1,
                -1,
                5,
                4,
                -1,
                -1,
                5,
                4,
                -1,
                -1
            };

        private static float offsetRand = 0.03f;

        
        /// <summary>
        /// 
        /// </summary>
        public EChain1F(PorkGame newGame)
            : base(newGame)
        {
            int i = 0;
            // Two slots, one for each pattern array. The bottom group takes index 0 and the high
            // group takes index 1, because i is post-incremented.
            launchers = new EnemyChainGroup[2];
            launchers[i++] = new EnemyChainGroup(newGame, ref groupbot, ChainController.bottomAttackPerc);
            launchers[i++] = new EnemyChainGroup(newGame, ref grouphigh, ChainController.highAttackPerc);
        }

        /// <summary>
        /// 
        /// </summary>
        public override void Reset()
        {
            // No state of its own is cleared here. Any reset of launchers or emittersFinished is
            // left to the base class.
            base.Reset();
        }

        /// <summary>
        /// 
        /// </summary>
        public override void Update(FrameTime frameTime)
        {
            // Every group is updated each frame, even after it has finished, so finishCount is
            // recounted from zero each time.
            int finishCount = 0;
            for (int i = 0; i < launchers.Length; i++)
            {
                launchers[i].Update(frameTime);
                if (launchers[i].FinishedLaunches()) { finishCount++; }
            }

            // Becomes true only when the count reaches the number of groups, which is two here.
            // Update sets the flag to true and never sets it back to false.
            if (finishCount >= launchers.Length)
            {
                emittersFinished = true;
            }
        }
    }


}
