/*
 * A pooled caterpillar body segment. PreLoad fills a fixed pool, and Launch takes the first free
 * entry, resets it and leaves it SLEEPING until WakeUp. The Set*State methods pick a target
 * height, and for segments with legs they also put the leg entry at groupIndex - 1 into the
 * matching walk or idle mode. Update then eases a vertical offset toward that target and rebuilds
 * the position from the launch point each frame. Draw paints a tinted back frame and then an
 * untinted front frame over it.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class CaterMiddle : CaterPart
{
    /// <summary>
    /// Slot 0 is the shared animation; IDLE1 onward are per-group variants, which PlayAnimMiddle
    /// selects by adding groupIndex for segments with legs.
    /// </summary>
    private enum ANIMS
    {
        IDLE_BLANK = 0,
        IDLE1,
        IDLE2,
        IDLE3,
        IDLE4,
        IDLE5,
        WALK,
        MAX
    }

    private enum STATES
    {
        DEAD,
        IDLE,
        WALKING_LOW,
        WALKING_MID,
        SLEEPING
    }
    const int animFramesPerSecond = 5;

    private static SpriteSheet spriteSheet = null;
    private static SpriteAnimShared[] spriteAnimShared = null;

    private static float playSpeed = 1.0f;
    private static float animTimePerFrame = 0.2f;

    /// <summary>
    /// Vertical offsets from the launch position; negative Y is up on screen, so the WALKING_MID
    /// pose sits 80 units above the launch height.
    /// </summary>
    private static float highYPos = -80;
    private static float midYPos = 0;
    /// <summary>
    /// Easing rates applied per frame step in Update; raising uses the negative rate so the offset
    /// moves upward.
    /// </summary>
    private static float raiseYPosSpeed = -200;
    private static float lowerYPosSpeed = 200;

    /// <summary>
    /// addYPos is the offset currently added to launchPos, and targetYPos is the value Update eases
    /// it toward.
    /// </summary>
    private float targetYPos = 0;
    private float addYPos = 0;

    /// <summary>
    /// Multiplier applied to backTint while WALKING_MID so the back frame draws brighter.
    /// </summary>
    private static float glowTintMod = 1.8f;

    private static int partMax = 15;
    public static CaterMiddle[] partList = null;
    private static float maxSpeed = 100.0f;
    public static int collSizeX = 15;
    public static int collSizeY = 30;

    private STATES currentState;

    private int partIndex = 0;
    /// <summary>
    /// Starts at 1; groupIndex - 1 indexes the leg pools and groupIndex offsets the animation slot,
    /// so it must be at least 1 whenever hasLegs is set.
    /// </summary>
    private int groupIndex = 1;
    private Vector2 launchPos;

    public Vector3 backTint = Vector3.One;

    public bool hasLegs = false;

    public int PartIndex
    {
        set
        {
            partIndex = value;
        }
        get
        {
            return partIndex;
        }
    }

    public int GroupIndex
    {
        set
        {
            groupIndex = value;
        }
        get
        {
            return groupIndex;
        }
    }

    /// <summary>
    /// Setting a state resets the state timer, then applies that state's animation, leg mode and
    /// target height. WALKING_LOW and IDLE aim for midYPos, and WALKING_MID aims for highYPos.
    /// SLEEPING keeps the previous targetYPos. DEAD launches two chunk bursts of game.Rand.Next(6)
    /// + 2 pieces, the second with its last flag set, and marks the segment deleted.
    /// </summary>
    private STATES CurrentState
    {
        set
        {
            currentState = value;
            currentStateTime = 0;

            int legIndex = groupIndex - 1;

            switch (currentState)
            {
                case STATES.WALKING_LOW:
                    PlayAnimMiddle((int)ANIMS.IDLE_BLANK,playSpeed);
                    if (hasLegs)
                    {
                        CaterFrontLeg.partList[groupIndex-1].SetWalkLow(legIndex);
                        CaterBackLeg.partList[groupIndex-1].SetWalkLow(legIndex);
                    }
                    targetYPos = midYPos;
                    break;

                case STATES.WALKING_MID:
                    PlayAnimMiddle((int)ANIMS.IDLE_BLANK, playSpeed);
                    if (hasLegs)
                    {
                        CaterFrontLeg.partList[groupIndex - 1].SetWalkMid(legIndex);
                        CaterBackLeg.partList[groupIndex - 1].SetWalkMid(legIndex);
                    }
                    targetYPos = highYPos;
                    break;

                case STATES.IDLE:
                    PlayAnimMiddle((int)ANIMS.IDLE_BLANK,playSpeed);
                    if (hasLegs)
                    {
                        CaterFrontLeg.partList[groupIndex - 1].SetIdle();
                        CaterBackLeg.partList[groupIndex - 1].SetIdle();
                    }
                    targetYPos = midYPos;
                    break;

                case STATES.SLEEPING:
                    if (hasLegs)
                    {
                    }
                    PlayAnimMiddle((int)ANIMS.IDLE_BLANK,playSpeed);
                    break;

                case STATES.DEAD:
                    SmallChunks.LaunchGroup(game.Rand.Next(6) + 2, game.LevelControllerAccess, pos, angle, Vector2.Zero, Vector2.One, false);
                    SmallChunks.LaunchGroup(game.Rand.Next(6) + 2, game.LevelControllerAccess, pos, angle, Vector2.Zero, Vector2.One, true);
                    Deleted = true;
                    break;
            }
        }
        get
        {
            return currentState;
        }
    }

    protected float healthMax = 0.1f;
    protected float health = 0.1f;
    public float Health
    {
        get
        {
            return health;
        }
    }

    public float HealthMax
    {
        get
        {
            return healthMax;
        }
    }

    protected float damageAmount = 1;
    public override float DamageAmount
    {
        get
        {
            return damageAmount;
        }
    }


    protected Vector2 vel = Vector2.Zero;
    protected Vector2 acc = Vector2.Zero;

    private static Vector2 collOfs;

    private float currentStateTime = 0;
    private float spinSpeed = 0;
    private float legAnimDist = 1.0f;
    private float legAnimDistCurrent = 0;

    public float LegAnimDistCurrent
    {
        get
        {
            return legAnimDistCurrent;
        }
    }

    public CaterMiddle()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        health = healthMax;

        // Cells are 79-pixel squares; integer division puts the origin at (39, 39).
        cellWidth = 79;
        cellHeight = cellWidth;
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        collOfs = Vector2.Zero;

        headBobSideHeight = 2f;
        headBobMiddleHeight = 3f;
        headBobMiddleWidth = 3f;
    }

    /// <summary>
    /// The first call builds the 15-segment pool and loads each segment's content. Later calls keep
    /// the pool and only mark every segment deleted so Launch can reuse them. SmallChunks is
    /// preloaded either way, because the DEAD state launches them.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (partList == null)
        {
            partList = new CaterMiddle[partMax];

            for (int i = 0; i < partList.Length; i++)
            {
                partList[i] = new CaterMiddle();
                partList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i].Deleted = true;
            }
        }
        SmallChunks.PreLoad(content, newGame);
    }

    private void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, spriteSheet,
                                                                           cellWidth, cellHeight,
                                                                           1, rowEnd, columnEnd, startFrame, frames,
                                                                           animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        // The sheet is static and loaded once; every pooled segment shares it.
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\bodyseg"));
        }

        int rowEnd = 6;
        int columnEnd = 2;

        // IDLE_BLANK uses two frames starting at cell (0, 0), and group i uses two frames starting
        // at (0, i + 1). Group i fills slot IDLE1 + i, so more than five groups reach the WALK
        // slot and more than six run past the end of anims.
        InitAnim((int)ANIMS.IDLE_BLANK, true, rowEnd, columnEnd, new Point(0, 0), 2);

        int groupCount = Caterpillar.groupCount;
        for (int i = 0; i < groupCount; i++)
        {
            InitAnim(((int)ANIMS.IDLE1) + i, true, rowEnd, columnEnd, new Point(0, i + 1), 2);
        }
    }

    public static void NewGameCleanUp(PorkGame pgame)
    {
    }

    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }

    /// <summary>
    /// Each of these setters returns early when the segment is already in the state, so repeated
    /// calls do not restart the animation, the legs or the timer. Otherwise it raises
    /// targetPosChange so Update starts easing toward the new height. SetHighState maps to
    /// WALKING_MID, and SetMidState maps to WALKING_LOW.
    /// </summary>
    public void SetHighState()
    {
        if (currentState != STATES.WALKING_MID)
        {
            CurrentState = STATES.WALKING_MID;
            targetPosChange = true;
        }
    }

    public void SetMidState()
    {
        if (currentState != STATES.WALKING_LOW)
        {
            CurrentState = STATES.WALKING_LOW;
            targetPosChange = true;
        }
    }

    public void SetIdleState()
    {
        if (currentState != STATES.IDLE)
        {
            CurrentState = STATES.IDLE;
            targetPosChange = true;
        }
    }

    /// <summary>
    /// Reuses the first pooled segment that is dead or deleted and returns null when every entry is
    /// in use; PreLoad must have run first, or partList is null.
    /// </summary>
    public static CaterMiddle Launch(LevelController levelController, Vector2 startPos, int newGroupIndex, bool newHasLegs)
    {
        for (int i = 0; i < partList.Length; i++)
        {
            if (partList[i].IsDead() || partList[i].Deleted)
            {
                partList[i].LaunchInternal(startPos,newGroupIndex,newHasLegs);
                return partList[i];
            }
        }

        return null;
    }

    private void LaunchInternal(Vector2 startPos, int newGroupIndex, bool newHasLegs)
    {
        Deleted = false;
        Pos = startPos;
        launchPos = startPos;
        angle = 0;
        vel = Vector2.Zero;
        acc = Vector2.Zero;
        health = healthMax;
        // A segment that died raised starts again at launch height.
        addYPos = midYPos;

        // The collision box is placed at once, so it is correct before the first Update.
        boundingRect.FindBoundingRect(pos + collOfs, collSizeX, collSizeY);

        groupIndex = newGroupIndex;

        hasLegs = newHasLegs;

        // Segments start SLEEPING. Update does not move them in that state, but Draw still shows
        // them until WakeUp switches them to IDLE.
        CurrentState = STATES.SLEEPING;
    }

    public void WakeUp()
    {
        CurrentState = STATES.IDLE;
    }

    /// <summary>
    /// For a segment with legs and groupIndex 2, slot IDLE_BLANK (0) becomes slot 2, IDLE2;
    /// segments without legs play the slot as given.
    /// </summary>
    private void PlayAnimMiddle(int playIndex, float playSpeed)
    {
        if (hasLegs)
        {
            PlayAnim(playIndex + groupIndex, playSpeed);
        }
        else
        {
            PlayAnim(playIndex, playSpeed);
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStep();

        UpdateHeadBob(frameTime);

        if (hasLegs)
        {
            // The leg cycle advances with scroll speed and wraps by subtracting legAnimDist, so it
            // stays at or below 1.0; for example 0.95 plus 0.1 gives 1.05, which becomes 0.05.
            legAnimDistCurrent += LevelController.ScrollSpeedPercentDefault()*frameTime.GetStep();
            if (legAnimDistCurrent > legAnimDist)
            {
                legAnimDistCurrent -= legAnimDist;
            }
        }

        switch (currentState)
        {
            case STATES.IDLE:
            case STATES.WALKING_LOW:
            case STATES.WALKING_MID:
                // Moves the offset by the lowering rate while at or below the target and by the
                // raising rate while above it. It snaps to the target and clears the flag once it
                // reaches or passes it. Example: going from 0 to -80 in steps of 0.1 gives -20,
                // -40, -60 and -80, then stops. If the offset already equals the target, the first
                // branch adds a step and then snaps back.
                if (targetPosChange)
                {
                    if (addYPos <= targetYPos)
                    {
                        addYPos += frameTime.GetStep() * lowerYPosSpeed;
                        if (addYPos >= targetYPos)
                        {
                            addYPos = targetYPos;
                            targetPosChange = false;
                        }
                    }
                    else if (addYPos >= targetYPos)
                    {
                        addYPos += frameTime.GetStep() * raiseYPosSpeed;
                        if (addYPos <= targetYPos)
                        {
                            addYPos = targetYPos;
                            targetPosChange = false;
                        }
                    }
                }
                // Position is rebuilt from launchPos every frame, so the segment never drifts
                // sideways and only the vertical offset moves it.
                Pos = launchPos + new Vector2(0, addYPos);
                break;

            default:
                break;
        }

        // The box follows the position in every state, including SLEEPING, where it stays at the
        // launch point.
        boundingRect.FindBoundingRect(pos + collOfs, collSizeX, collSizeY);
    }

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.IDLE:
            case STATES.WALKING_LOW:
            case STATES.WALKING_MID:
            case STATES.SLEEPING:


                base.Draw(batch);

                if (currentAnim != null)
                {
                    // Segments with legs are drawn without the head-bob offset, and the result is
                    // rounded to whole pixels.
                    Vector2 tempHeadBobPos = headBobPos;
                    if (hasLegs)
                    {
                        tempHeadBobPos = Vector2.Zero;
                    }
                    Vector2 drawPos = MathHelp.RoundVector2(Pos + tempHeadBobPos);

                    // Frame 1 is the tinted back layer and frame 0 is drawn over it in white, so
                    // this order puts frame 0 on top.
                    SetAnimFrame(1);
                    if (currentState == STATES.WALKING_MID)
                    {
                        // backTint components are used as 0–255 channel values and scaled here,
                        // then truncated to int; a channel of 200 comes to about 360, which
                        // Color's int constructor clamps to 255.
                        int redValue = (int)(backTint.X * glowTintMod);
                        int greenValue = (int)(backTint.Y * glowTintMod);
                        int blueValue = (int)(backTint.Z * glowTintMod);
                        currentAnim.Draw(batch, drawPos, angle, origin, Scale, new Color(redValue, greenValue, blueValue, 255));
                    }
                    else
                    {
                        currentAnim.Draw(batch, drawPos, angle, origin, Scale, new Color((int)backTint.X, (int)backTint.Y, (int)backTint.Z, 255));
                    }


                    SetAnimFrame(0);
                    currentAnim.Draw(batch, drawPos, angle, origin, Scale, Color.White);
                }
                break;

            default:
                break;
        }
    }
}
