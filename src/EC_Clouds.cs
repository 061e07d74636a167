/*
 * Fires bursts of clouds from a single emitter. Each Update ticks the emitter and, when it can
 * launch, sends ten CloudIntro objects moving at LevelController.scrollSpeed plus cloudAddSpeed in
 * Y. It then resets the emitter, so the next burst waits for the next launch window.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

public class EC_Clouds : WaveController {
    private static float cloudAddSpeed = 50;

    public EC_Clouds(PorkGame newGame)
        : base(newGame) {
        int index = 0;
        launchers = new EnemyEmitter[1];
        launchers[index++] = new EnemyEmitter(6, 6, 0.2f, 0f, -1, -1, 2f);
    }

    public override void    Reset() {
        base.Reset();
    }

    public override void Update(FrameTime frameTime) {
        for(int i = 0; i < launchers.Length; ++i) {
            launchers[i].Update(frameTime, true);
        }
        int index = 0;

        //cloud intro
        if(launchers[index].CanLaunch) {
            int cloudLaunchNum = 10;
            float xOffset = 100;
            float yOffset = 30;
            Vector2 offset = new Vector2();
            // offset accumulates: each cloud sits 100 further right than the last plus a random
            // step, so the random drift adds up along the row; the first cloud starts at (0, 0).
            for(int i = 0; i < cloudLaunchNum; ++i) {
                CloudIntro.Launch(game.LevelControllerAccess, offset, new Vector2(0, LevelController.scrollSpeed + cloudAddSpeed));
                offset.X += xOffset;
                offset += MathHelp.RandVector2(game.Rand, yOffset);
            }
            launchers[index].ResetLaunch();
        }
    }
}
