/*
 * A fixed pool of spinning vegetable debris particles. PreLoad must run first: it builds 40 shared
 * instances once, and on later calls marks them all Deleted so they can be reused. Launch and
 * LaunchGroup hand free pool entries to the level controller and start each with a random heading,
 * speed and spin. IdleUpdate turns them as they fly.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class VeggieChunks : ChunksObj
{
    #region FIELDS

    static int fxMax = 40;
    public static VeggieChunks[] fxList = null;

    static float chunkScaleBase = 0.5f;
    static float chunkScaleAdd = 0.6f;

    protected static SpriteSheet spriteSheet = null;
    /// <summary>
    /// The order must match the sheet rows and the veggieType values passed in: 0 spinach, 1 yams,
    /// 2 peas.
    /// </summary>
    protected enum ANIMS
    {
        SPINACH,
        YAMS,
        PEAS,
        MAX
    }
    int veggieType = 0;

    static float spinSpeedBase = 1.0f;
    float spinSpeed = 0;

    #endregion FIELDS
    #region INIT

    public VeggieChunks()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        ChunksObj.spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        cellWidth = 39;
        cellHeight = cellWidth;   
    }

    /// <summary>
    /// veggieType is used directly as the animation index.
    /// </summary>
    public override void PlayIdle()
    {
        PlayAnim(veggieType, playSpeed);
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (fxList == null)
        {
            fxList = new VeggieChunks[fxMax];
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i] = new VeggieChunks();
                fxList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i].Deleted = true;
            }
        }
    }

    public static void LaunchGroup(int countMax, LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, int newVeggieType)
    {
        LaunchGroup(countMax, levelController, startPos, startAngle, startDir, newScale, newVeggieType, Color.White);
    }

    /// <summary>
    /// Needs PreLoad first, since fxList is read without a check. Takes pool entries in order that
    /// are dead or deleted and accepted by NewFx, so fewer than countMax start if the pool runs
    /// short. The limit is checked after each launch, so a countMax of 0 or less still starts one
    /// chunk.
    /// </summary>
    public static void LaunchGroup(int countMax, LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, int newVeggieType, Color newColor)
    {
        int fxLaunchCount = 0;
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    fxLaunchCount++;
                    fxList[i].LaunchInternal(startPos, startAngle, startDir, newScale, newVeggieType);
                    fxList[i].ColorAccess = newColor;

                    if (fxLaunchCount >= countMax)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void LaunchInternal(Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, int newVeggieType)
    {
        veggieType = newVeggieType;

        Scale = newScale;
        // The origin is the cell centre in texels; Draw applies the scale.
        origin = new Vector2(0.5f * cellWidth, 0.5f * cellWidth);
        
        Pos = startPos;
        // The heading is a random angle in [0, 2π) and also becomes the starting rotation.
        angle = (float)(2 * game.Rand.NextDouble() * Math.PI);

        // With spinSpeedBase at 1, this gives a spin rate in [-0.5, 0.5) radians per second.
        spinSpeed = (spinSpeedBase * (float)game.Rand.NextDouble()) - (.5f * spinSpeedBase);

        isSpark = false;

        float speed = 0;
        float accMod = 1;

        if (isSpark)
        {
            speed = (float)game.Rand.NextDouble() * addSpeedSpark + baseSpeedSpark;
            accMod = accReverseModSpark;
        }
        else
        {
            speed = (float)game.Rand.NextDouble() * addSpeed + baseSpeed;
            vel = speed * MathHelp.AngToVector(angle - (float)(Math.PI * .5f));
            accMod = accReverseMod;
        }

        // The final velocity is the chosen speed along the heading plus a fixed (0, -50).
        vel = speed * MathHelp.AngToVector(angle - (float)(Math.PI * .5f)) + new Vector2(0, -50);

        float accFactor = 0.1f;
        // For a velocity of (100, -50) and an accMod of 1, this gives an acceleration of (10, 45).
        acc = (accFactor * accMod * vel) + new Vector2(0, 50);

        Deleted = false;
        lifeTime = 5;
        CurrentState = STATES.IDLE;
    }

    /// <summary>
    /// Starts at most one chunk: the first free entry that NewFx accepts. If none is accepted,
    /// nothing happens.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, int newVeggieType)
    {
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    fxList[i].LaunchInternal(startPos, startAngle, startDir, newScale, newVeggieType);
                    return;
                }
            }
        }
        return;
    }
    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        #region Textures and Sprites
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>(@"textures\veggie_fx"));
        }

        float timePerFrame = (float)1 / (float)animFramesPerSecond;
        int animRows = 3;
        int animColumns = 1;

        InitAnim(spriteSheet, (int)ANIMS.SPINACH, true, animRows, animColumns, new Point(0, 0), 1, timePerFrame);
        InitAnim(spriteSheet, (int)ANIMS.YAMS, true, animRows, animColumns, new Point(0, 1), 1, timePerFrame);
        InitAnim(spriteSheet, (int)ANIMS.PEAS, true, animRows, animColumns, new Point(0, 2), 1, timePerFrame);
        #endregion

        // Pool entries start DEAD, so the launch methods treat them as free.
        CurrentState = STATES.DEAD;

        // A random scale in [0.5, 1.1); LaunchInternal replaces it with the scale it is given.
        float baseScale = (float)(game.Rand.NextDouble() * chunkScaleAdd) + chunkScaleBase;
        Scale = new Vector2(baseScale, baseScale);
    }
    #endregion INIT

    #region UPDATE
    public override void IdleUpdate(FrameTime frameTime)
    {
        base.IdleUpdate(frameTime);

        angle += spinSpeed * frameTime.GetStep();
    }

    #endregion UPDATE
}
