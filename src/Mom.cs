/*
 * A mother character who moves with the scrolling ground and then catches babies. Launch resets
 * her to STANDING, and Update moves her left at the scroll speed until scrolling stops, then opens
 * her arms. After a second with arms out, BabyGrabCheck scans Baby.babyList on every update and
 * takes in any baby touching her. Each state change goes through CurrentState, which restarts the
 * state timer and the matching animation. The collision box is rebuilt at the end of every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

public class Mom : GameObj
{
    #region FIELDS

    private const int animFramesPerSecond = 12;
    private static SpriteSheet spriteSheet = null;

    enum ANIMS
    {
        STANDING,
        ARMS_OUT,
        HOLDING_BABY,
        MAX
    }
    static SpriteAnimShared[] spriteAnimShared = null;

    private static float playSpeed = 1.0f;
    /// <summary>
    /// 1/12 of a second, about 0.083 seconds per frame.
    /// </summary>
    private static float animTimePerFrame = (float)1 / (float)animFramesPerSecond;

    private enum STATES
    {
        STANDING,
        ARMS_OUT,
        HOLDING_BABY,
        DEAD
    }
    STATES currentState = STATES.STANDING;
    /// <summary>
    /// DEAD has no animation case, so the previous animation stays set, but Draw shows nothing in
    /// that state.
    /// </summary>
    private STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            currentStateTime = 0;

            switch (currentState)
            {
                case STATES.STANDING:
                    PlayAnim((int)ANIMS.STANDING, playSpeed);
                    break;
                case STATES.ARMS_OUT:
                    PlayAnim((int)ANIMS.ARMS_OUT, playSpeed);
                    break;
                case STATES.HOLDING_BABY:
                    PlayAnim((int)ANIMS.HOLDING_BABY, playSpeed);
                    break;
            }
        }
    }

    static float maxSpeed = 250;

    /// <summary>
    /// The collision box is found from Pos shifted 100 up, not from Pos itself.
    /// </summary>
    static Vector2 collOfs = new Vector2(0, -100);
    static int collSizeX = 50, collSizeY = 50;

    float babyLaunchX = PorkGame.targetGraphicsWidth / 2 - 100;
    Vector2 babyLaunchOfs = new Vector2(150, 0);
    bool babyLaunched = false;
    bool enteredScreen = false;

    Vector2 vel = Vector2.Zero;
    Vector2 acc = new Vector2(-30, -120);
    float currentStateTime = 0;

    int babyInArms = 0;
    public int BabyInArmsCount 
    { 
        get
        {
            return babyInArms;
        }
    }

    #endregion FIELDS
    #region INIT

    /// <summary>
    /// Integer division gives an origin of (89, 179) for the 179 by 359 cell.
    /// </summary>
    public Mom()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        cellWidth = 179;
        cellHeight = 359;
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        collSizeX = 50;
        collSizeY = 50;
    }

    private void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping,
            spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd,
            startFrame, frames, animTimePerFrame);
    }
    #endregion INIT

    #region CONTENT

    public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>(@"textures\mom"));
        }

        // The sheet is one row of three cells, and each animation is a single still frame at
        // column 0, 1 or 2.
        int animRows = 1;
        int animColumns = 3;

        InitAnim((int)ANIMS.STANDING, true, animRows, animColumns, new Point(0, 0), 1);
        InitAnim((int)ANIMS.ARMS_OUT, true, animRows, animColumns, new Point(1, 0), 1);
        InitAnim((int)ANIMS.HOLDING_BABY, true, animRows, animColumns, new Point(2, 0), 1);
    }
    #endregion CONTENT

    #region UPDATE

    public override bool IsDead()
    {
        return (CurrentState == STATES.DEAD);
    }

    /// <summary>
    /// Clears Deleted, the baby count and the flags so the object can be reused. The velocity set
    /// here is replaced on the first STANDING update.
    /// </summary>
    public void Launch(Vector2 startPos)
    {
        Deleted = false;
        Pos = startPos;
        angle = 0;
        babyInArms = 0;
        vel = maxSpeed * new Vector2(1.0f, 1.0f);
        CurrentState = STATES.STANDING;
        babyLaunched = false;
        enteredScreen = false;
    }

    public void WakeUp()
    {
        CurrentState = STATES.STANDING;
    }

    /// <summary>
    /// babyInArms is passed before it is increased, so the first baby caught gets 0 and a second
    /// one caught in the same call gets 1. Only the first catch switches the state to HOLDING_BABY.
    /// </summary>
    public void BabyGrabCheck()
    {
        if (currentState == STATES.ARMS_OUT || currentState == STATES.HOLDING_BABY)
        {
            for (int i = 0; i < Baby.babyList.Length; i++)
            {
                Baby baby = Baby.babyList[i];
                if (baby != null && !baby.IsDead())
                {
                    if (baby.CheckHitObj(this))
                    {
                        if (baby.GoInMomArms(babyInArms))
                        {
                            babyInArms++;

                            if (currentState == STATES.ARMS_OUT)
                            {
                                CurrentState = STATES.HOLDING_BABY;
                            }
                        }
                    }
                }
            }
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStep();
        switch (currentState)
        {
            case STATES.STANDING:
                // Moving left at exactly the scroll speed keeps her fixed relative to the
                // scrolling ground.
                vel = new Vector2(-LevelController.scrollSpeed, 0);
                pos += vel * frameTime.GetStep();

                // Once scrolling has stopped (speed within 0.1), she calls out once and opens her
                // arms, which leaves this state.
                if (Math.Abs(vel.X) <= 0.1f)
                {
                    PlaySound("mom_my_baby");
                    CurrentState = STATES.ARMS_OUT;
                }
                break;
            case STATES.ARMS_OUT:
                // The one-second wait counts from entering ARMS_OUT, because the setter zeroes
                // currentStateTime.
                if (currentStateTime > 1.0f)
                {
                    BabyGrabCheck();
                }
                break;
            case STATES.HOLDING_BABY:
                BabyGrabCheck();
                break;
        }

        boundingRect.FindBoundingRect(pos + collOfs, collSizeX, collSizeY);
    }

    public override void Draw(SpriteBatch batch)
    {
        if (currentState != STATES.DEAD)
        {
            base.Draw(batch);

            if (currentAnim != null)
            {
                // The position is rounded to whole pixels; the collision box is also drawn through
                // debugDraw.
                currentAnim.Draw(batch, MathHelp.RoundVector2(Pos), angle, origin, Scale, ColorAccess);
                PorkGame.debugDraw.DrawRect(boundingRect.min, boundingRect.max, Vector3.One);
            }
        }
    }

    #endregion UPDATE
}
