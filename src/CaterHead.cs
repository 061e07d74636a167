/*
 * Runs a pooled head sprite: PreLoad fills the static partList with partMax (1) instances and
 * loads their animations, and on later calls only marks them Deleted. Launch revives the first
 * slot that is dead or deleted and starts it asleep; WakeUp, GoToSleep, SetSad and SetIdle then
 * switch state through the CurrentState setter, which restarts the state timer and the matching
 * animation. Each Update pins the head's Y to the far-right CaterMiddle part plus
 * Caterpillar.headOffset.Y and applies the head bob, and Draw renders only live states. PreLoad
 * must run before Launch, which walks partList.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class CaterHead : GameObj {
//Properties
    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;
    const int animFramesPerSecond = 5;
    static float playSpeed = 1;
    static float animTimePerFrame = 0.2f;

    enum ANIMS {
        IDLE,
        WALK,
        SLEEPING,
        SAD,
        MAX
    }
    enum STATES {
        DEAD,
        IDLE,
        WALKING_LOW,
        WALKING_MID,
        SAD,
        SLEEPING,
    }
    STATES currentState;
    float currentStateTime = 0;

    /// <summary>
    /// Every assignment, even of the current state, zeroes currentStateTime and restarts an
    /// animation. Both walking states and IDLE share the IDLE animation, SLEEPING plays at 0.3
    /// speed, and DEAD only sets Deleted so Launch can reuse the slot.
    /// </summary>
    STATES CurrentState {
        get { return currentState; }
        set {
            currentState = value;
            currentStateTime = 0;

            switch (currentState) {
                case STATES.WALKING_LOW:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.WALKING_MID:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.SLEEPING:
                    PlayAnim((int)ANIMS.SLEEPING, 0.3f);
                    break;
                case STATES.SAD:
                    PlayAnim((int)ANIMS.SAD, playSpeed);
                    break;
                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
    }

//Methods
    public CaterHead() {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        cellWidth = 79;
        cellHeight = 79;
        // Integer division: 79 / 2 gives 39, so the origin is (39, 39) rather than 39.5.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
        headBobSideHeight = 8;
        headBobMiddleHeight = 15;
        headBobMiddleWidth = 20;
    }

    public static void PreLoad(ContentManager content, PorkGame newGame) {
        if (partList == null) {
            partList = new CaterHead[partMax];
            for (int i = 0; i < partList.Length; ++i) {
                partList[i] = new CaterHead();
                partList[i].LoadContent(content, newGame);
            }
        } else {
            // Later calls keep the loaded instances and only mark each one Deleted, which frees it
            // for Launch.
            for (int i = 0; i < partList.Length; ++i) {
                partList[i].Deleted = true;
            }
        }
    }

    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames) {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex],newAnimIndex, newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame) {
        base.LoadContent(content, newGame);
        if (spriteSheet == null) {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\caterHead"));
        }

        // rowEnd and colEnd bound the grid of 79-pixel cells. IDLE and WALK both start at cell (0,
        // 0), and WALK covers a single frame from that start.
        int rowEnd = 2;
        int colEnd = 4;
        InitAnim((int)ANIMS.IDLE, true, rowEnd, colEnd, new Point(0, 0), 2);
        InitAnim((int)ANIMS.WALK, true, rowEnd, colEnd, new Point(0, 0), 1);
        InitAnim((int)ANIMS.SLEEPING, true, rowEnd, colEnd, new Point(2, 0), 2);
        InitAnim((int)ANIMS.SAD, true, rowEnd, colEnd, new Point(0, 1), 2);
    }


    public static void NewGameCleanUp(PorkGame pgame) {
    }

    public override bool IsDead() {
        if (currentState == STATES.DEAD) {
            return true;
        }
        return false;
    }

    static int partMax = 1;
    public static CaterHead[] partList = null;
    /// <summary>
    /// Revives only the first free slot, and when every slot is alive the call does nothing. With
    /// partMax at 1 there is at most one head.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos) {
        for (int i = 0; i < partList.Length; ++i) {
            if (partList[i].IsDead() || partList[i].Deleted) {
                partList[i].LaunchInternal(startPos);
                return;
            }
        }
    }
    void LaunchInternal(Vector2 startPos) {
        Deleted = false;
        Pos = startPos;
        angle = 0f;
        CurrentState = STATES.SLEEPING;
    }

    public void WakeUp() {
        CurrentState = STATES.IDLE;
    }

    public void GoToSleep() {
        CurrentState = STATES.SLEEPING;
    }

    public void SetSad() {
        CurrentState = STATES.SAD;
    }

    public void SetIdle() {
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime) {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();

        //Get on top of middle
        PosY = CaterMiddle.partList[Caterpillar.partIndexFarRight].PosY + Caterpillar.headOffset.Y;
        // Called after PosY has been set from the far-right CaterMiddle part, so the bob is
        // applied on top of that height; this method sets only the Y coordinate itself.
        UpdateHeadBob(frameTime);

        // In IDLE the frame follows the bob: while headBobPos.Y is above zero the WALK frame is
        // set, otherwise the IDLE frame.
        if(currentState == STATES.IDLE) {
            if(headBobPos.Y > 0) {
                SetAnimFrame((int)ANIMS.WALK);
            } else {
                SetAnimFrame((int)ANIMS.IDLE);
            }
        }
    }

    public override void Draw(SpriteBatch batch) {
        // DEAD has no case, so a dead head draws nothing, not even base.Draw.
        switch (currentState) {
            case STATES.IDLE:
            case STATES.WALKING_LOW:
            case STATES.WALKING_MID:
            case STATES.SAD:
            case STATES.SLEEPING:
                base.Draw(batch);
            
                if (currentAnim != null) {
                    // Pos plus the bob offset is rounded to whole pixels before drawing.
                    currentAnim.Draw(batch, MathHelp.RoundVector2(Pos + headBobPos), angle, origin, Scale, ColorAccess);
                }
                break;
        }

    }
}
