/*
 * Drives a flower wave. PopulateInitialScreen fills the visible area with front and back flowers,
 * layered floor chunks and three rows of clouds. Update then feeds new flowers in from the right
 * edge on two emitter timers. Positions are taken as fractions of the emitter screen width and
 * height, and every object here is launched with direction -X.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class EC_Flowers : WaveController
{
    private static float offsetRand = 0.1f;

    private static float floorChunk1PercY = 0.80f;
    private static float floorChunk2PercY = 0.85f;

    private static float floorChunk3PercY = 0.50f;

    private static float floorChunk4PercY = 0.60f;
    private static float floorChunk5PercY = 0.70f;


    private static float cloudPercYStart = 0.15f;
    private static float cloudPercYAdd = -0.03f;
    private static float cloudParallaxStart = 0.05f;
    private static float cloudParallaxAdd = 0.05f;

    private static float backLayerPercY = 0.75f;

    private static float frontLayerPercY = 0.90f;

    public EC_Flowers(PorkGame newGame) : base(newGame)
    {
        // set up the launchers

        int i = 0;

        // Both emitters get -1 repeats, which EnemyEmitter treats as infinite. The first ticks
        // every 2 seconds and feeds front flowers; the second ticks every 3 seconds and feeds the
        // back layer, before Update randomises the gaps.
        launchers = new EnemyEmitter[2];

        launchers[i++] = new EnemyEmitter(5, 5, 2.0f, 0f, -1, -1, 2.0f);
        launchers[i++] = new EnemyEmitter(5, 5, 3.0f, 0f, -1, -1, 3.0f);
    }

    public override void Reset()
    {
        base.Reset();
    }

    /// <summary>
    /// Picks a front-layer flower at random and launches it at offsetPerc of the screen width and
    /// 90% of its height. Rand.Next(5) yields 0 to 4 and Rand.Next(4) yields 0 to 3, so case 4 can
    /// only be chosen when allowSunflowers is true.
    /// </summary>
    private void PickFrontFlower(float offsetPerc, bool allowSunflowers)
    {
        int flowerChoice = 0;

        if (allowSunflowers == true)
        {
            flowerChoice = game.Rand.Next(5);
        }
        else
        {
            flowerChoice = game.Rand.Next(4);
        }

        switch (flowerChoice)
        {
            case 0: AnimFlower1.Launch(game.LevelControllerAccess, RandPos(new Vector2(offsetPerc * game.GetEmitterScreenRight(), frontLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
                break;
            case 1: AnimFlower2.Launch(game.LevelControllerAccess, RandPos(new Vector2(offsetPerc * game.GetEmitterScreenRight(), frontLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
                break;
            case 2: AnimFlower3.Launch(game.LevelControllerAccess, RandPos(new Vector2(offsetPerc * game.GetEmitterScreenRight(), frontLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
                break;
            case 3: AnimFlower6.Launch(game.LevelControllerAccess, RandPos(new Vector2(offsetPerc * game.GetEmitterScreenRight(), frontLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
                break;
            case 4: AnimFlower5.Launch(game.LevelControllerAccess, RandPos(new Vector2(offsetPerc * game.GetEmitterScreenRight(), frontLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
                break;
        }
    }

    public void PopulateInitialScreen()
    {
        int max = 0;

        int count = 0;

        max = 4;

        for (count = 0; count < max; count++)
        {
            // With max 4 the offsets are 0.1, 0.3, 0.5 and 0.7 of the width, which keeps the first
            // flowers off the screen edges.
            PickFrontFlower((float)count / (float)max * 0.8f + 0.1f, false);
        }

        max = 6;

        for (count = 0; count < max; count++)
        {
            // Spreads six back flowers across the width with up to 10% random extra. For count 3
            // the offset is 0.4 + 0.1 plus a random 0 to 0.1, so it falls between 0.5 and 0.6.
            AnimFlower4.Launch(game.LevelControllerAccess,
                        RandPos(new Vector2(((float)count / (float)max * 0.8f + (float)game.Rand.NextDouble() * 0.1f + 0.1f) * game.GetEmitterScreenRight(), backLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);
        }

        // set back layer of terrain
        int posX = -FloorChunk1.cellWidthStatic;
        // Lays columns edge to edge from one cell left of the screen until one cell past its right
        // edge, capped at twelve columns. Chunks 1, 2, 4 and 5 share each column at their own
        // heights.
        for (count = 0; count < 12; count++)
        {
            if (posX < PorkGame.targetGraphicsWidth + FloorChunk1.cellWidthStatic)
            {
                FloorChunk1.Launch(game.LevelControllerAccess, new Vector2(posX, floorChunk1PercY * game.GetEmitterScreenBottom()), -Vector2.UnitX);
                FloorChunk2.Launch(game.LevelControllerAccess, new Vector2(posX, floorChunk2PercY * game.GetEmitterScreenBottom()), -Vector2.UnitX);

                FloorChunk4 floorChunk4 = FloorChunk4.Launch(game.LevelControllerAccess, new Vector2(posX, floorChunk4PercY * game.GetEmitterScreenBottom()), -Vector2.UnitX);

                FloorChunk5.Launch(game.LevelControllerAccess, new Vector2(posX, floorChunk5PercY * game.GetEmitterScreenBottom()), -Vector2.UnitX);

                if (floorChunk4 != null)
                {
                    floorChunk4.PlayAnimRandom();
                }

                posX += FloorChunk1.cellWidthStatic;
            }
            else
            {
                break;
            }
        }

        // set front layer of terrain
        posX = -FloorChunk3.cellWidthStatic + 1;
        // These chunks step one pixel less than their width, so neighbours overlap by a pixel.
        // They again cover from just off the left edge to just past the right, with at most four
        // pieces.
        for (count = 0; count < 4; count++)
        {
            if (posX < PorkGame.targetGraphicsWidth + FloorChunk3.cellWidthStatic - 1)
            {
                FloorChunk3.Launch(game.LevelControllerAccess, new Vector2(posX, floorChunk3PercY * game.GetEmitterScreenBottom()), -Vector2.UnitX);

                posX += FloorChunk3.cellWidthStatic - 1;
            }
            else
            {
                break;
            }
        }


        // set three layes of clouds        

        float yPerc = cloudPercYStart;

        float parallax = cloudParallaxStart;

        // Builds three cloud rows with the same one-pixel-overlap tiling. Row j gets animation
        // group 2 - j, so rows 0, 1 and 2 use groups 2, 1 and 0. The rows sit at heights 15%, 12%
        // and 9%, with parallax 0.05, 0.10 and 0.15.
        for (int j = 0; j < 3; j++)
        {
            posX = -CloudGroups.cellWidthStatic + 1;

            for (count = 0; count < 4; count++)
            {
                if (posX < PorkGame.targetGraphicsWidth + CloudGroups.cellWidthStatic - 1)
                {
                    CloudGroups newCloudGroup = CloudGroups.Launch(game.LevelControllerAccess, new Vector2(posX, yPerc * game.GetEmitterScreenBottom()), -Vector2.UnitX);

                    if (newCloudGroup != null)
                    {
                        newCloudGroup.PlayAnimGroup(2 - j, parallax);
                    }

                    posX += CloudGroups.cellWidthStatic - 1;
                }
                else
                {
                    break;
                }
            }

            yPerc += cloudPercYAdd;

            parallax += cloudParallaxAdd;
        }
    }

    public override void Update(FrameTime frameTime)
    {
        int launchIndex = 0;

        // update launchers all of the time
        for (int count = 0; count < launchers.Length; count++)
        {
            launchers[count].Update(frameTime, true);
        }

        launchIndex = 0;

        // sun flowers
        if (launchers[launchIndex].CanLaunch == true)
        {
            PickFrontFlower(1.0f, true);

            // randomMod is under 0.8, so with a 2 second relaunch the timer restarts between 0 and
            // 1.6. The next front flower therefore comes after a wait between 0.4 and 2 seconds.
            launchers[launchIndex].ResetLaunchRandomizeNext(0.80f * (float)game.Rand.NextDouble());
        }
        launchIndex++;        

        // back layer
        if (launchers[launchIndex].CanLaunch == true)
        {
            AnimFlower4.Launch(game.LevelControllerAccess,
                        RandPos(new Vector2(game.GetEmitterScreenRight(), backLayerPercY * game.GetEmitterScreenBottom()), offsetRand), -Vector2.UnitX);

            // The same randomisation on the 3 second emitter gives back-layer gaps between 0.6 and
            // 3 seconds.
            launchers[launchIndex].ResetLaunchRandomizeNext(0.80f * (float)game.Rand.NextDouble());
        }
        launchIndex++;
    }
}
