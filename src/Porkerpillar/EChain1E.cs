/*
 * Drives a two-group enemy chain: the constructor builds a bottom launcher from groupbot and a
 * high launcher from grouphigh, each with its attack percentage from ChainController. Every Update
 * advances both launchers with the same frame time and marks the controller's emitters finished
 * once all of them report finished launches.
 */
using Microsoft.Xna.Framework;

namespace Porkerpillar
{
    public class EChain1E : ChainController
    {

        private int[] grouphigh = new int[] { 5, 5, 4, 4, -1, -1, 5, 5, 4, 4 };
        private int[] groupbot = new int[] { -1, -1, -1, 5, 5, 4, 4, -1, -1, -1 };

        private static float offsetRand = 0.03f;

        public EChain1E(PorkGame newGame)
            : base(newGame)
        {
            int index = 0;
            launchers = new EnemyChainGroup[2];
            launchers[index++] = new EnemyChainGroup(newGame, ref groupbot, ChainController.bottomAttackPerc);
            launchers[index++] = new EnemyChainGroup(newGame, ref grouphigh, ChainController.highAttackPerc);

        }


        public override void Reset()
        {
            base.Reset();
        }

        public override void Update(FrameTime frameTime)
        {
            int numFinished = 0;
            for (int i = 0; i < launchers.Length; i++)
            {
                launchers[i].Update(frameTime);
                if (launchers[i].FinishedLaunches()) 
                    numFinished++;
            }
            // True only when every launcher is finished; emittersFinished is only ever set here,
            // never cleared, so resetting it is left to the base Reset.
            if (!(numFinished < launchers.Length))
            {
                emittersFinished = true;
            }
        }
    }
}
