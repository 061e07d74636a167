/*
 * Pooled baby characters that ride on the caterpillar's back. While there they fall, roll, eat,
 * cry and can be carried off. PreLoad builds a fixed static array of babyMax instances once.
 * Launch reuses the first dead or deleted one, handing it to the level controller before resetting
 * it. Each frame Update runs the motion for the current state, and the moving states call
 * CaterpillarCollision, which snaps the baby onto the polyline of Caterpillar.verletPoints and
 * picks idle, roll or falling. The CurrentState setter starts most animations and sounds on entry,
 * and totalCombinedLiveCount counts launched babies not yet dead, steering music and the
 * caterpillar's mood.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

public class Baby : GameObj
{    
    public static ControlConfig controlConfig = new ControlConfig();
    /// <summary>
    /// Incremented in LaunchInternal and decremented when a crying baby drops below the screen.
    /// Entering CRY_FALL stops the music when it is 1 or less, and leaving CRY_FALL sets the
    /// caterpillar idle only while it is still positive.
    /// </summary>
    public static int totalCombinedLiveCount = 0;
    public static int lifeCount = 0;
    public static float scoreMult = 1.0f;
    
    
    /// <summary>
    /// Head animations take indexes 0 to 6, and each body animation sits HEAD_MAX further on, so
    /// EAT (4) pairs with EAT_BODY (11). MAX (14) sizes the anims array.
    /// </summary>
    private enum ANIMS
    {
        IDLE = 0, // 0
        FALLING, // 1
        SLIDE_LEFT,
        SLIDE_RIGHT,
        EAT,
        CRY_FALL, // 5
        IN_MOM_ARMS,
        HEAD_MAX,
        IDLE_BODY = HEAD_MAX, // 7
        FALLING_BODY,
        SLIDE_LEFT_BODY,
        SLIDE_RIGHT_BODY,
        EAT_BODY, // 11
        CRY_FALL_BODY,
        IN_MOM_ARMS_BODY, // 13
        MAX
    }
    
    private static SpriteSheet spriteSheet = null;
    private static SpriteAnimShared[] spriteAnimShared = null;
    /// <summary>
    /// Body-layer animation paired with the base class's current (head) animation. Update and Draw
    /// use it without a null check; LaunchInternal's switch to IDLE sets it before the first
    /// Update.
    /// </summary>
    private SpriteAnim bodyAnim = null;
    
    private static float playSpeed = 1.0f;
    private static float animTimePerFrame = 0.2f;
    private const int animFramesPerSecond = 5;  
    
    /// <summary>
    /// Delays measured from entering FALLING or ROLL. A fall or roll shorter than these never plays
    /// the falling frame, coo or laugh.
    /// </summary>
    private static float fallWaitTime = 0.2f;
    private static float rollWaitTime = 0.3f;
    
    /// <summary>
    /// DEAD and CRY_FALL both count as dead for IsDead.
    /// </summary>
    private enum STATES
    {
        DEAD = 0,
        FALLING,
        IDLE,
        ROLL,
        EAT,
        CRY_FALL,
        IN_MOM_ARMS,
    }
    
    public static int babyMax = 4;
    public static Baby[] babyList = null;
    
    private STATES lastStateBeforeEat = STATES.IDLE;
    
    /// <summary>
    /// A segment counts as flat when the Y part of its unit direction is below 0.4 in size, about
    /// 23.6 degrees of slope. Only on flat segments is speed damped enough to settle into IDLE.
    /// </summary>
    private static float slideNormalYThreshold = 0.4f;
    /// <summary>
    /// Horizontal speed above which an idle or falling baby starts rolling. It is also the least
    /// speed a baby rebounds with from either end of the caterpillar.
    /// </summary>
    private static float rollSpeedThreshold = 30f;
    protected static bool bossScrollAngleOn = false;
    STATES currentState;
    private float currentStateTime = 0f;
    
    public static bool invincible = false;

    protected BoundingRect boundingRectHead;
    
    /// <summary>
    /// Every state change goes through this setter. It runs exit handling for the old state, then
    /// resets currentStateTime, which the timed sounds in Update depend on, and then runs entry
    /// handling for the new state.
    /// </summary>
    STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            STATES prevState = currentState;
            

            switch (prevState)
            {
                case STATES.CRY_FALL:
                    if (totalCombinedLiveCount > 0)
                    {
                        game.LevelControllerAccess.CaterpillarAccess.SetIdle();
                    }
                    break;
            }

            currentState = value;
            currentStateTime = 0f;
            switch (currentState)
            {
                case STATES.FALLING:
                    // Clearing ground contact here means a baby that starts falling no longer
                    // reports the part it last stood on until the next collision finds one.
                    onGround = false;
                    partIndexGround = -1;
                    break;
                
                case STATES.IDLE:
                    PlayAnimBaby((int)ANIMS.IDLE, playSpeed);
                    break;
                
                case STATES.EAT:
                    PlaySoundOverride("eat_pie");
                    PlayAnimBaby((int)ANIMS.EAT, playSpeed);
                    break;
                
                case STATES.IN_MOM_ARMS:
                    babyTalkCue = PlaySoundFull("baby_laugh");
                    PlayAnimBaby((int)ANIMS.IN_MOM_ARMS, playSpeed);
                    break;
                
                case STATES.CRY_FALL:
                    // Music stops only when this is the last live baby, since the count is
                    // decremented only after the crying baby leaves the screen.
                    if (totalCombinedLiveCount <= 1)
                    {
                        game.StopMusic();
                    }
                    babyTalkCue = PlaySoundFull("baby_crying");
                    PlayAnimBaby((int)ANIMS.CRY_FALL, playSpeed);
                    // The baby is thrown upward toward the screen centre. At maxSpeed 100, a baby
                    // right of half the target width gets (-100, -100), and any other gets (100,
                    // -100).
                    if (pos.X > PorkGame.targetGraphicsWidth/2)
                    {
                        vel = new Vector2(-maxSpeed, -maxSpeed);
                    }
                    else
                    {
                        vel = new Vector2(maxSpeed, -maxSpeed);
                    }
                    game.LevelControllerAccess.CaterpillarAccess.SetSad();
                    break;
                
                case STATES.ROLL:
                    if (vel.X < 0)
                    {
                        PlayAnimBaby((int)ANIMS.SLIDE_LEFT, playSpeed);
                    }
                    else
                    {
                        PlayAnimBaby((int)ANIMS.SLIDE_RIGHT, playSpeed);
                    }
                    break;
                
                case STATES.DEAD:
                    // Deleted marks the slot free, so Launch can reuse it.
                    Deleted = true;
                    break;
            }
        }
    }
   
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
    public override float DamageAmount
    {
        get
        {
            return damageAmount;
        }
    }
    public BoundingRect BoundingRectHeadAccess
    {
        get
        {
            return boundingRectHead;
        }
    }
    
    // SETTINGS
    protected float healthMax = 0.1f;
    /// <summary>
    /// With healthMax at 0.1, one hit whose DamageAmount is 0.1 or more drops health to zero and
    /// starts CRY_FALL.
    /// </summary>
    protected float health = 0.1f;
    
    protected float damageAmount = 1f;

    private Microsoft.Xna.Framework.Audio.Cue babyTalkCue = null;
    
    protected Vector2 vel = Vector2.Zero;
    /// <summary>
    /// Gravity of 500 units per second squared, with Y growing downward. CRY_FALL applies only a
    /// quarter of it.
    /// </summary>
    protected Vector2 acc = new Vector2(0f, 500f);
    
    
    private bool fallenOnce = false;
    private float alpha = 1f;
    
    private float spinSpeed = 0f;
    
    /// <summary>
    /// Size of each component of the CRY_FALL launch velocity.
    /// </summary>
    static float maxSpeed = 100f;
        
    /// <summary>
    /// collSizeYCater is the height of the riding surface above the verlet line. collSizeX and
    /// collSizeY size the body bounding box.
    /// </summary>
    static int collSizeXCater = 40;
    static int collSizeYCater = 70;
    static int collSizeX = 15;
    static int collSizeY = 35;
    
    static int fallSideBufferY = 2;
    static int hitWallDiffY = 10;
    
    /// <summary>
    /// rollSpeedX is the roll speed used by the roll methods. bounceBabySpeedX is the sideways
    /// speed given to both babies when they collide.
    /// </summary>
    static float rollSpeedX = 100f;
    static float bounceBabySpeedX = 85f;
    
    private bool onGround = false;

    private float flatPlaneFrictionTimer = 0f;
    private float flatPlaneFrictionTime = 0.1f;

    /// <summary>
    /// Draw offsets from Pos: index 0 for the head, index 1 for the body.
    /// </summary>
    protected Vector2[] partsOffset = new Vector2[] {
        new Vector2(2,-17),
        new Vector2(0,25),
    };

    /// <summary>
    /// Index into CaterMiddle.partList of the part under the baby, or -1 while airborne.
    /// lastLegPartIndexGround keeps the last valid value so the roll methods still have a start
    /// part in the air.
    /// </summary>
    public int partIndexGround = -1;
    private int lastLegPartIndexGround = -1;
    private int targetLegPartIndex = -1;
    private float targetLegPartPosX = 0f;

    private static string[] babyNames = {
"LIAM",
"NOAH",
"AIDEN",
"JAXON",
"CALEB",
"OLIVER",
"GRAYSON",
"ETHAN",
"ALEXANDER",
"OWEN",
"BENJAMIN",
"LUKAS",
"LANDON",
"ASHER",
"ELIJAH",
"DECLAN",
"CAYDEN",
"JACOB",
"MASON",
"LEVI",
"CONNOR",
"HENRY",
"GABRIEL",
"GAVIN",
"LOGAN",
"ELLIOT",
"JAMES",
"FINN",
"EMMETT",
"ISAAC",
"ANDREW",
"WYATT",
"CARTER",
"COLE",
"COLIN", 
};

    public static int babyNameIndexStatic = 0;

    /// <summary>
    /// origin becomes (49, 49) because 99 / 2 is integer division.
    /// </summary>
    public Baby()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        health = healthMax;
        cellWidth = 99;
        cellHeight = 99;
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
        headBobSideHeight = 2f;
        headBobMiddleHeight = 3f;
        headBobMiddleWidth = 3f;
    }
    
    /// <summary>
    /// Hands out names in order and wraps to the first after the 35th, so the index stays within 0
    /// to 34.
    /// </summary>
    public static string GetNewBabyName()
    {
        string returnStr = babyNames[babyNameIndexStatic];
        babyNameIndexStatic++;
        if (babyNameIndexStatic >= babyNames.Length)
        {
            babyNameIndexStatic = 0;
        }
        return returnStr;
    }

    /// <summary>
    /// The first call creates and loads the pool. Later calls only mark every baby deleted so
    /// Launch can reuse them, keeping the same instances and content.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (babyList == null)
        {
            babyList = new Baby[babyMax];
            for (int i = 0; i < babyList.Length; i++)
            {
                babyList[i] = new Baby();
                babyList[i].LoadContent(content, newGame);
            }            
        }
        else
        {            
            for (int i = 0; i < babyList.Length; i++)
            {
                babyList[i].Deleted = true;
            }
        }
        SmallChunks.PreLoad(content, newGame);
    }
    
    /// <summary>
    /// Stops the current cue first so the new sound replaces it. The states that assign babyTalkCue
    /// directly can overlap earlier sounds.
    /// </summary>
    private void PlaySoundOverride(string playSoundStr)
    {
        StopTalking();
        babyTalkCue = PlaySoundFull(playSoundStr);
    }
    
    private void StopTalking()
    {
        if ((babyTalkCue != null) && (babyTalkCue.IsPlaying))
        {
            babyTalkCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
        }
    }
    
    private void InitAnim(int newAnimIndex, bool newLooping,
        int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex,
            newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame,
            frames, animTimePerFrame);
    }
    
    /// <summary>
    /// The body strip is the sheet row directly below the head strip and is stored at index plus
    /// HEAD_MAX. EAT's head starts at (2, 2) and its body at (2, 3).
    /// </summary>
    private void InitAnimFull(int newAnimIndex, bool newLooping,
        int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        InitAnim(newAnimIndex, newLooping, rowEnd, columnEnd, new Point(startFrame.X, startFrame.Y), frames);
        InitAnim(newAnimIndex + (int)ANIMS.HEAD_MAX, newLooping, rowEnd, columnEnd, new Point(startFrame.X, startFrame.Y + 1), frames);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        boundingRectHead = new BoundingRect();
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\baby"));
        }
        int rowEnd = 6;
        int colEnd = 4;

        InitAnimFull((int)ANIMS.IDLE, false, rowEnd, colEnd,
            new Point(0, 0), 1);       
        InitAnimFull((int)ANIMS.FALLING, false, rowEnd, colEnd,
            new Point(3, 0), 1);      
        InitAnimFull((int)ANIMS.SLIDE_LEFT, false, rowEnd, colEnd,
            new Point(1, 0), 1);
        InitAnimFull((int)ANIMS.SLIDE_RIGHT, false, rowEnd, colEnd,
            new Point(2, 0), 1);        
        InitAnimFull((int)ANIMS.CRY_FALL, true, rowEnd, colEnd,
            new Point(0, 2), 2);
        InitAnimFull((int)ANIMS.EAT, false, rowEnd, colEnd,
            new Point(2, 2), 2);
        InitAnimFull((int)ANIMS.IN_MOM_ARMS, true, rowEnd, colEnd,
            new Point(0, 4), 2);
    }
    
    public static void NewGameCleanUp(PorkGame pgame)
    {
    }
    
    // CONTROL METHODS

    protected void PlayAnimBaby(int newIndex, float playSpeed)
    {
        base.PlayAnim(newIndex, playSpeed);
        bodyAnim = anims[newIndex + (int)ANIMS.HEAD_MAX];
        bodyAnim.PlayAnim(playSpeed);
    }
   
    /// <summary>
    /// Counting CRY_FALL as dead stops a falling-away baby from taking damage, eating, colliding or
    /// going to mom.
    /// </summary>
    public override bool IsDead()
    {
        return ((currentState == STATES.DEAD)
            || (currentState == STATES.CRY_FALL));
    }

    /// <summary>
    /// babyMomIndex selects the momOfs entry, so it must be 0 to 3. The return value tells the
    /// caller whether the baby was taken.
    /// </summary>
    public bool GoInMomArms(int newBabyMomIndex)
    {
        if (!IsDead() && (currentState != STATES.IN_MOM_ARMS))
        {
            babyMomIndex = newBabyMomIndex;
            CurrentState = STATES.IN_MOM_ARMS;
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Damage is ignored while invincible and while eating, crying or held. The CRY_FALL test
    /// inside can't fail here because the outer check already excludes it.
    /// </summary>
    public override void TakeDamage(DamageInfo damage)
    {
        if (!invincible)
        {
            if (!IsDead()
            && (currentState != STATES.EAT)
            && (currentState != STATES.CRY_FALL)
            && (currentState != STATES.IN_MOM_ARMS))
            {
                base.TakeDamage(damage);
                health -= damage.DamageAmount;
                if ((health <= 0f) && (currentState != STATES.CRY_FALL))
                {
                    CurrentState = STATES.CRY_FALL;
                }
            }
        }
    }

    /// <summary>
    /// Tries only the first dead or deleted slot and returns after it, even when NewBaby refuses.
    /// So each call launches at most one baby, and a full pool does nothing.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos)
    {
        for (int i = 0; i < babyList.Length; i++)
        {
            if ((babyList[i].currentState == STATES.DEAD)
                || (babyList[i].Deleted))
            {
                bool result = levelController.NewBaby(babyList[i]);
                if (result)
                {
                    babyList[i].LaunchInternal(startPos);
                }

                return;
            }
        }
    }
    
    /// <summary>
    /// Both bounding rects are placed at once so collision tests are correct before the first
    /// Update. Incrementing the live count here pairs with the decrement when CRY_FALL leaves the
    /// screen.
    /// </summary>
    private void LaunchInternal(Vector2 startPos)
    {
        fallenOnce = false;
        Deleted = false;
        Pos = startPos;
        angle = 0f;
        vel = Vector2.Zero;
        health = healthMax;
        boundingRect.FindBoundingRect(pos, collSizeX, collSizeY);
        boundingRectHead.FindBoundingRect(pos + headCollOfs, headCollSize, headCollSize);
        CurrentState = STATES.IDLE;
        PlaySoundOverride("baby_talk");
        totalCombinedLiveCount++;

        playerPadIndex = 0;
    }
    
    int babyMomIndex = 0;
    /// <summary>
    /// Offsets from mom's position, one per babyMomIndex.
    /// </summary>
    static Vector2[] momOfs = new Vector2[] {
        new Vector2(-30, -120),
        new Vector2(-40, -150),
        new Vector2(-10, -170),
        new Vector2(-35, -200)};

    int headCollSize = 20;
    /// <summary>
    /// The head box is 20 wide and centred 20 units above pos.
    /// </summary>
    Vector2 headCollOfs = new Vector2(0, -20);

    /// <summary>
    /// The target is one group of parts to the left, plus one more when the current part has legs,
    /// clamped at 0. With a group size of 3, ground part 10 with legs targets 6. The baby must have
    /// touched the caterpillar at least once; otherwise both indexes are -1.
    /// </summary>
    void RollBabyLeft()
    {
        int legIndex = partIndexGround;
        if (legIndex < 0)
        {
            legIndex = lastLegPartIndexGround;
        }
        targetLegPartIndex = legIndex - Caterpillar.partCountInGroup;
        if (CaterMiddle.partList[legIndex].hasLegs)
        {
            targetLegPartIndex--;
        }
                
        if (targetLegPartIndex < 0)
        {
            targetLegPartIndex = 0;
        }
        
        targetLegPartPosX = CaterMiddle.partList[targetLegPartIndex].Pos.X;
        
        vel.X = -rollSpeedX;
        CurrentState = STATES.ROLL;
    }
    
    /// <summary>
    /// Mirror of RollBabyLeft, clamped to the last part instead of 0.
    /// </summary>
    void RollBabyRight()
    {
        int legIndex = partIndexGround;
        if (legIndex < 0)
        {
            legIndex = lastLegPartIndexGround;
        }      
        targetLegPartIndex = legIndex + Caterpillar.partCountInGroup;
        if (CaterMiddle.partList[legIndex].hasLegs)
        {
            targetLegPartIndex++;
        }
        
        if (targetLegPartIndex > CaterMiddle.partList.Length - 1)
        {
            targetLegPartIndex = CaterMiddle.partList.Length - 1;
        }
        
        targetLegPartPosX = CaterMiddle.partList[targetLegPartIndex].Pos.X;
       
        vel.X = rollSpeedX;
        CurrentState = STATES.ROLL;
    }
    
    /// <summary>
    /// Walks consecutive verlet points to find the segment under pos.X and counts parts along the
    /// way. With verletSegmentNum 3, segments 1 to 3 map to part 0 and 4 to 6 to part 1.
    /// prevLegPartIndex keeps the last legged part passed.
    /// </summary>
    public void CaterpillarCollision(float timestep)
    {
        onGround = false;
        partIndexGround = -1;
                
        int legGroundIndex = -1;
        BoundingRect hitRect = new BoundingRect();
        int segmentStep = 1;
        int partIndex = 0;
        int prevLegPartIndex = 0;
        bool didSetIdle = false;
        
        for (int i = 1; i < Caterpillar.verletPoints.Length; i++)
        {            
            // Both bounds are strict, so a baby exactly at a point's X matches no segment that
            // frame. A match implies the segment runs toward larger X, so startEndNorm.X is
            // positive below.
            if (pos.X > Caterpillar.verletPoints[i-1].X
                && pos.X < Caterpillar.verletPoints[i].X)
            {                
                Vector2 startEnd = Caterpillar.verletPoints[i] - Caterpillar.verletPoints[i - 1];
                float diffToStartX = 0;
                if (startEnd.X != 0)
                {
                    diffToStartX = (pos.X - Caterpillar.verletPoints[i - 1].X) / startEnd.X;
                }
                float diffToStartXAdj = (pos.X - Caterpillar.verletPoints[i - 1].X) / startEnd.X;
                // The surface sits collSizeYCater units above the segment line, interpolated from
                // the segment's start point.
                float yAtX = (startEnd.Y * diffToStartXAdj) + Caterpillar.verletPoints[i - 1].Y - collSizeYCater;

                // Y grows downward, so a larger Y means the baby has sunk below the surface. For a
                // segment from (0, 300) to (100, 200) and pos.X 50, yAtX is 300 - 50 - 70 = 180.
                if (pos.Y > yAtX)
                {
                    game.LevelControllerAccess.CaterpillarAccess.WakeUp();

                    Vector2 nrm = Caterpillar.verletPoints[i] - Caterpillar.verletPoints[i - 1];
                    // Turning the segment a quarter turn gives the perpendicular used as the
                    // reflection normal.
                    nrm = MathHelp.RotateVector(nrm, -MathHelper.Pi / 2f);
                    nrm.Normalize();

                    float velDampen = 0.97f;
                    float slideStayStillThreshold = 20f;                    
                    
                    // The bounce keeps 97% of the speed.
                    vel = velDampen * MathHelp.ReflectVector(vel, nrm);
                    float velLength = vel.Length();
                    Vector2 startEndNorm = startEnd;                    
                    startEndNorm.Normalize();
                    // On flat segments the speed is cut to 80%, and anything under 20 becomes 0 so
                    // the baby comes to rest. A speed of 24 becomes 19.2 and then 0.
                    if (Math.Abs(startEndNorm.Y) < slideNormalYThreshold)
                    {
                        didSetIdle = true;
                        velLength = 0.8f * velLength;
                        if (velLength < slideStayStillThreshold)
                        {
                            velLength = 0;
                            
                        }
                        if ((currentState != STATES.IDLE)
                            && (currentState != STATES.EAT)
                            && (velLength < slideStayStillThreshold))
                        {
                            CurrentState = STATES.IDLE;
                        }
                    }
                    
                    // Velocity is redirected along the segment, keeping its horizontal sign. A
                    // vel.X of exactly 0 keeps the reflected vector.
                    if (vel.X < 0)
                    {
                        vel = -velLength * startEndNorm;
                    }
                    else if (vel.X > 0)
                    {
                        vel = velLength * startEndNorm;
                    }

                    // Snapping to the surface keeps the baby from sinking through between frames.
                    PosY = yAtX;
                    // A landing faster than 30 sideways starts a roll. Because ROLL is set first,
                    // the FALLING check below then no longer sends it to IDLE.
                    if ((currentState == STATES.IDLE)
                        || (currentState == STATES.FALLING))
                    {
                        if (vel.X > rollSpeedThreshold)
                        {
                            CurrentState = STATES.ROLL;
                        }
                        else if (vel.X < -rollSpeedThreshold)
                        {
                            CurrentState = STATES.ROLL;
                        }                        
                    }
                    if (currentState == STATES.FALLING)
                    {
                        CurrentState = STATES.IDLE;
                    }

                    onGround = true;
                    partIndexGround = partIndex;
                    lastLegPartIndexGround = partIndexGround;
                    legGroundIndex = prevLegPartIndex;                    
                }
                // Only the first matching segment is handled, so a baby touches at most one part
                // per frame.
                break;
            }

            if (segmentStep == 0)
            {
                if (CaterMiddle.partList[partIndex].hasLegs)
                {
                    prevLegPartIndex = partIndex;
                }
                partIndex++;
            }
            segmentStep++;
            if (segmentStep >= Caterpillar.verletSegmentNum)
            {
                segmentStep = 0;
            }
        }
        
        if (!didSetIdle)
        {
            flatPlaneFrictionTimer = 0f;
        }

        // At either end the baby is clamped, and inward motion is halved and reversed with at
        // least 30 units of speed. For vel.X -100 at the left end the result is 50, and for -20 it
        // is 10, raised to 30. A rolling baby reaching an end starts falling.
        if (pos.X < Caterpillar.verletPoints[0].X)
        {
            if (currentState == STATES.ROLL)
            {
                CurrentState = STATES.FALLING;
            }
            pos.X = Caterpillar.verletPoints[0].X;
            if (vel.X <= 0f)
            {
                vel.X = -0.5f * vel.X;
                if (vel.X < rollSpeedThreshold)
                {
                    vel.X = rollSpeedThreshold;
                }
            }
        }
        if (pos.X > Caterpillar.verletPoints[Caterpillar.verletPoints.Length - 1].X)
        {
            if (currentState == STATES.ROLL)
            {
                CurrentState = STATES.FALLING;
            }
            pos.X = Caterpillar.verletPoints[Caterpillar.verletPoints.Length - 1].X;
            if (vel.X >= 0f)
            {
                vel.X = -0.5f * vel.X;
                if (vel.X > -rollSpeedThreshold)
                {
                    vel.X = -rollSpeedThreshold;
                }
            }
        }

        // A baby off the ground moving down starts falling, but a rolling baby stays in ROLL and
        // EAT is left alone.
        if ((!onGround)                
                && (currentState != STATES.FALLING)
                && (currentState != STATES.EAT)
                && (vel.Y > 0f))
        {
            if (currentState != STATES.ROLL)
            {
                CurrentState = STATES.FALLING;
            }
        }
    }
    
    /// <summary>
    /// The baby at leftIndex gets pushed left and the one at rightIndex gets pushed right, and both
    /// are set rolling, whatever their speeds were.
    /// </summary>
    private static void BounceBabies(int leftIndex, int rightIndex)
    {
        babyList[leftIndex].vel = new Vector2(-bounceBabySpeedX,
                babyList[leftIndex].vel.Y);
        babyList[leftIndex].CurrentState = Baby.STATES.ROLL;
        babyList[rightIndex].vel = new Vector2(bounceBabySpeedX,
                babyList[rightIndex].vel.Y);
        babyList[rightIndex].CurrentState = Baby.STATES.ROLL;
    }
    
    /// <summary>
    /// Only rolling, live babies start a check, but they can hit any live baby. A pair where both
    /// roll is visited twice, and since positions don't change between visits the second bounce
    /// repeats the first.
    /// </summary>
    public static void UpdateInterBabyCollision()
    {
        for (int i = 0; i < babyList.Length; i++)
        {
            if ((!babyList[i].IsDead())
                & (!babyList[i].Deleted)
                && (babyList[i].currentState == STATES.ROLL))
            {
                for (int k = 0; k < babyList.Length; k++)
                {
                    if (k != i)
                    {
                        if (!babyList[k].IsDead())
                        {
                            if (!babyList[k].Deleted)
                            {
                                if (babyList[i].CheckHitObj(babyList[k]))
                                {
                                    if (babyList[i].Pos.X < babyList[k].Pos.X)
                                    {
                                        BounceBabies(i, k);
                                    }
                                    else
                                    {
                                        BounceBabies(k, i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moving states apply gravity, then collision, then integrate, so collision adjusts velocity
    /// before the position step. Bounding rects are refreshed after movement every frame.
    /// </summary>
    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        float timeStep = frameTime.GetStep();
        bodyAnim.Update(timeStep);
        float prevStateTime = currentStateTime;
        currentStateTime += timeStep;
        switch (currentState)
        {
            case STATES.IDLE:
                UpdateHeadBob(frameTime);
                vel += acc * timeStep;
                CaterpillarCollision(timeStep);
                pos += vel * timeStep;
                break;
            
            case STATES.FALLING:
                // This crossing test fires once, on the frame the state time passes fallWaitTime.
                // The first fall after launch is silent and later ones coo, and the falling frame
                // appears only after the delay.
                if (prevStateTime < fallWaitTime && currentStateTime >= fallWaitTime)
                {
                    if (fallenOnce)
                    {
                        babyTalkCue = PlaySoundFull("baby_coo");
                    }
                    fallenOnce = true;
                    PlayAnimBaby((int)ANIMS.FALLING, playSpeed);
                }
                vel += acc * timeStep;
                CaterpillarCollision(timeStep);
                pos += vel * timeStep;
                break;
            
            case STATES.ROLL:
                if (prevStateTime < rollWaitTime && currentStateTime >= rollWaitTime)
                {
                    babyTalkCue = PlaySoundFull("baby_laugh");
                }
                vel += acc * timeStep;
                CaterpillarCollision(timeStep);
                pos += vel * timeStep;
                break;
            
            case STATES.CRY_FALL:
                // No collision here, so the baby falls through everything. Once below the target
                // height it is uncounted and becomes DEAD, which frees its slot.
                game.LevelControllerAccess.SetScrollSpeedBabyHurt(timeStep);
                vel += 0.25f * acc * timeStep;
                pos += vel * timeStep;
                if (pos.Y > PorkGame.targetGraphicsHeight)
                {
                    totalCombinedLiveCount--;
                    CurrentState = STATES.DEAD;
                }
                break;
            
            case STATES.EAT:
                // No gravity or integration in EAT, so position changes only through collision
                // snapping. IDLE always follows, whatever state came before.
                CaterpillarCollision(timeStep);
                if (AnimDone())
                {
                    CurrentState = STATES.IDLE;
                }
                break;
            
            case STATES.IN_MOM_ARMS:
                // The baby is pinned to mom each frame rather than moved by physics.
                Pos = game.LevelControllerAccess.MomAccess.Pos + momOfs[babyMomIndex];
                break;
        }
        boundingRect.FindBoundingRect(pos, collSizeX, collSizeY);
        boundingRectHead.FindBoundingRect(pos + headCollOfs, headCollSize, headCollSize);
    }
    
    public bool CheckHitObjHead(GameObj otherObj)
    {
        return boundingRectHead.CheckHitRect(otherObj.BoundingRectAccess);
    }

    /// <summary>
    /// Held babies are out of collisions as well as dead ones.
    /// </summary>
    public override bool CollisionOn()
    {
        return (!IsDead() && (currentState != STATES.IN_MOM_ARMS));
    }

    /// <summary>
    /// Only IDLE, FALLING and ROLL can start eating.
    /// </summary>
    public void DoEat()
    {
        if (((currentState == STATES.IDLE)
                || (currentState == STATES.FALLING)
                || (currentState == STATES.ROLL))
                && !IsDead())
        {
            lastStateBeforeEat = currentState;
            CurrentState = STATES.EAT;
        }
    }

    /// <summary>
    /// The body is drawn first and the head over it, with head bob only on the head. Both positions
    /// are rounded to whole pixels, and alpha comes from the alpha field.
    /// </summary>
    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.FALLING:
            case STATES.IDLE:
            case STATES.ROLL:
            case STATES.EAT:
            case STATES.CRY_FALL:
            case STATES.IN_MOM_ARMS:
                base.Draw(batch);
                if (currentAnim != null)
                {
                    PorkGame.debugDraw.DrawRect(boundingRect.min, boundingRect.max, new Vector3(1f, 0f, 0f));
                    PorkGame.debugDraw.DrawRect(boundingRectHead.min, boundingRectHead.max, Vector3.Zero);

                    Color drawColor = new Color(color.R / 255f, color.G / 255f, color.B / 255f, alpha);
                    Vector2 bodyPos = this.Pos;
                    bodyPos = MathHelp.RoundVector2(this.Pos);
                    bodyAnim.Draw(batch, bodyPos + partsOffset[1], angle, origin, Scale, drawColor);
                    bodyPos = MathHelp.RoundVector2(this.Pos + headBobPos);
                    currentAnim.Draw(batch, bodyPos + partsOffset[0], angle, origin, Scale, drawColor);

                }
                break;
        }
    }
}
