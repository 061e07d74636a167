/*
 * Base class for drawable game objects, plus a small gamepad config holder. A GameObj takes a
 * running id at construction and gets its game and bounding rectangle in LoadContent. It is then
 * advanced by Update and drawn with Draw and DrawShadow, often through the static UpdateAll,
 * DrawAll and DrawShadowAll over a fixed array. A head bob shared by all objects is stepped once
 * per frame by UpdateHeadBobStatic, and each object turns that shared state into its own offset
 * with UpdateHeadBob. The class also holds edge-triggered input checks, screen bounds tests and
 * clamps, and sound helpers gated on PorkGame.debugSoundOn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

public class ControlConfig
{
    public Buttons buttonShoot = Buttons.A;
    public int buttonEnumShoot = 0;

    public ControlConfig()
    {
    }
}

public class GameObj
{

    protected int pointsAwarded = 0;
    public int PointsAwarded
    {
        get { return pointsAwarded; }
    }

    protected bool collisionDoesDamage = true;
    public bool CollisionDoesDamage
    {
        get { return collisionDoesDamage; }
    }

    protected bool awardPointsDuringBoss = false;
    public bool AwardPointsDuringBoss
    {
        get { return awardPointsDuringBoss; }
    }

    protected int playerPadIndex = -1; //: The -1 in means that it belongs to none or the enemies.
    public int PlayerPadIndex
    {
        get { return playerPadIndex; }
        set { playerPadIndex = value; }
    }

    protected int playerShipIndex = -1;
    public int PlayerShipIndex
    {
        get { return playerShipIndex; }
        set { playerShipIndex = value; }
    }
    
    protected int cellWidth = 1;
    public int CellWidth
    {
        get { return cellWidth; }
    }
    protected int cellHeight = 1;

    public Vector2 Pos
    {
        get { return pos; }
        set { pos = value; }
    }
    public float PosY
    {
        get { return pos.Y; }
        set { pos.Y = value; }
    }

    protected float groundScale = 0.7f; //: Lower height means higher height of GameObj off of the ground.
    public float GroundScale
    {
        get { return groundScale; }
        set { groundScale = value; }
    }

    protected bool drawsShadow = true;
    public bool DrawsShadow
    {
        get { return drawsShadow; }
        set { drawsShadow = value; }
    }

    protected static float groundHeightDefault = 70;
    /// <summary>
    /// DrawShadow uses this one value as both the X and Y offset of the shadow from the object.
    /// </summary>
    protected float groundHeight = groundHeightDefault;
    public float GroundHeight
    {
        get { return groundHeight; }
    }

    protected Color colorShadow = new Color(0.02f, 0.03f, 0.05f, 0.45f);
    
    protected Vector2 origin = Vector2.Zero;
    public Vector2 Origin
    {
        get { return origin; }
        set { origin = value; }
    }
    protected float angle = 0f;
    public float Angle
    {
        get { return angle; }
        set { angle = value; }
    }
    protected Vector2 scale = Vector2.One;
    public Vector2 Scale
    {
        get { return scale; }
        set { scale = value; }
    }
    public float ScaleFloat
    {
        get { return scale.X; }
        set { scale = new Vector2(value, value); }
    }

    private SpriteEffects facingDirX_effects = SpriteEffects.None;
    public SpriteEffects FacingDirX_Effects
    {
        get { return facingDirX_effects; }
    }
    private int facingDirX = 1; //: 1 right; -1 is left
    public virtual int FacingDirX
    {
        get { return facingDirX; }
        set
        {
            // The sprite effect is rewritten only when the value changes. Any positive value draws
            // unflipped, and zero or negative flips horizontally.
            if (facingDirX != value)
            { //: changed!
                facingDirX = value;
                if (facingDirX > 0)
                {
                    facingDirX_effects = SpriteEffects.None;
                }
                else
                {
                    facingDirX_effects = SpriteEffects.FlipHorizontally;
                }
            }
        }
    }

    protected Color color = Color.White;
    public Color ColorAccess
    {
        get { return color; }
        set { color = value; }
    }

    public int id;
    /// <summary>
    /// Shared counter that gives each new object the next id, starting at 0. ObjInList-style
    /// lookups compare objects by this id.
    /// </summary>
    private static int idStaticIndex = 0;
    /// <summary>
    /// Starts true, so a new object is skipped by UpdateAll until something clears it.
    /// </summary>
    private bool deleted = true;
    public bool Deleted
    {
        get { return deleted; }
        set { deleted = value; }
    }

    protected Vector2 pos;
    protected SpriteAnim currentAnim = null;
    protected SpriteAnim[] anims;
    protected BlendState blendMode = BlendState.AlphaBlend;
    public BlendState BlendMode
    {
        get { return blendMode; }
        set { blendMode = value; }
    }
    protected BoundingRect boundingRect;
    public BoundingRect BoundingRectAccess
    {
        get { return boundingRect; }
    }

    public static float headBobMusicTimeMod = 1f;
    /// <summary>
    /// Seconds spent in each side state and each middle state. A full loop back to RIGHT takes 0.5
    /// + 0.5 + 0.5 + 0.5 = 2 seconds.
    /// </summary>
    protected static float headBobTimeSide = 0.5f;
    protected static float headBobTimeMiddle = 0.5f;
    /// <summary>
    /// With 4π, the vertical sine completes one cycle every 0.5 seconds of headBobTimerAll.
    /// </summary>
    public static float headBobTimeMod = ((float)Math.PI * 4f);
    protected Vector2 headBobPos;

    protected enum HEAD_BOB_STATE
    {
        RIGHT = 0, MIDDLE_R_TO_L, LEFT, MIDDLE_L_TO_R
    };
    /// <summary>
    /// The state and both timers are static, so every object reads the same clock and bobs in step.
    /// </summary>
    protected static HEAD_BOB_STATE headBobState = HEAD_BOB_STATE.RIGHT;
    protected static float headBobTimerAll = 0;
    protected static float headBobTimerState = 0;
    /// <summary>
    /// Per-object amplitudes: vertical swing at the sides, vertical swing in the middle states, and
    /// total horizontal travel from one side to the other.
    /// </summary>
    protected float headBobSideHeight = 8.0f;
    protected float headBobMiddleHeight = 15.0f;
    protected float headBobMiddleWidth = 20.0f;

    /// <summary>
    /// The scaled size is truncated to an int. A cellWidth of 10 at scale 1.55 gives 15.5, which
    /// becomes 15.
    /// </summary>
    public int CollWidth
    {
        get
        {
            return (int)((float)(cellWidth) * scale.X);
        }
    }
    public int CollHeight
    {
        get
        {
            return (int)((float)(cellHeight) * scale.Y);
        }
    }

    protected PorkGame game;
    public PorkGame GameAccess
    {
        get { return game; }
    }

    protected bool damageThisFrame = false;

    protected int damageFlashFrameMax = 2;
    protected int damageFlashFrame = 0;

    public virtual float DamageAmount
    {
        get { return 0.0f; }
    }

    public virtual float ScoreMultDelivered
    {
        get { return 1.0f; }
    }

    public GameObj()
    {
        // Ids rise by one per construction of any subclass and are never reused.
        id = idStaticIndex;
        idStaticIndex++;
    }

    public bool CheckHitObj(GameObj otherObj)
    {
        // Needs LoadContent to have run on both objects, since boundingRect is created there.
        return boundingRect.CheckHitRect(otherObj.boundingRect);
    }

    public virtual void TakeDamage(DamageInfo damage)
    {
        // Zero or negative damage changes nothing. Positive damage restarts the flash at
        // damageFlashFrameMax frames.
        if (damage.DamageAmount > 0)
        {
            damageThisFrame = true;
            damageFlashFrame = damageFlashFrameMax;
        }
    }


    public virtual void HittingObj(GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex)
    {
    }

    public virtual Vector2 GetCollPos() //: drop shadows often want to return a different position
    {
        return pos;
    }
    public virtual Vector2 GetMidPos() //: drop shadows often want to return a different position
    {
        // The offset is half the scaled cellWidth on each axis. At pos (0, 0), cellWidth 32 and
        // scale (2, 2), the result is (32, 32).
        return pos + new Vector2(0.5f * (scale.X * cellWidth), 0.5f * (scale.Y * cellWidth));
    }

    /// <summary>
    /// Must run before anything that reads game or boundingRect, such as the screen tests, sound
    /// calls, head bob or CheckHitObj.
    /// </summary>
    public virtual void LoadContent(ContentManager content, PorkGame newGame)
    {
        game = newGame;
        boundingRect = new BoundingRect();
    }

    /// <summary>
    /// Call once per frame for all objects. While music plays, it cycles RIGHT, MIDDLE_R_TO_L,
    /// LEFT, MIDDLE_L_TO_R, then back to RIGHT. When music stops, the timers and state freeze.
    /// </summary>
    public static void UpdateHeadBobStatic(PorkGame game, FrameTime frameTime)
    {
        if (game.MusicPlaying())
        {
            headBobTimerAll += frameTime.GetStep();
            headBobTimerState += frameTime.GetStep();

            switch (headBobState)	//- camera Y bobbing
            {
                case GameObj.HEAD_BOB_STATE.LEFT:
                    if (headBobTimerState > headBobTimeSide)
                    {
                        headBobState = GameObj.HEAD_BOB_STATE.MIDDLE_L_TO_R;
                        // The state timer is zeroed rather than reduced, so any time past the
                        // limit in that frame is dropped.
                        headBobTimerState = 0;
                    }
                    break;
                case GameObj.HEAD_BOB_STATE.MIDDLE_L_TO_R:
                    if (headBobTimerState > headBobTimeMiddle)
                    {
                        headBobState = GameObj.HEAD_BOB_STATE.RIGHT;
                        headBobTimerState = 0;
                    }
                    break;
                case GameObj.HEAD_BOB_STATE.RIGHT:
                    if (headBobTimerState > headBobTimeSide)
                    {
                        headBobState = GameObj.HEAD_BOB_STATE.MIDDLE_R_TO_L;
                        headBobTimerState = 0;
                    }
                    break;
                case GameObj.HEAD_BOB_STATE.MIDDLE_R_TO_L:
                    if (headBobTimerState > headBobTimeMiddle)
                    {
                        headBobState = GameObj.HEAD_BOB_STATE.LEFT;
                        headBobTimerState = 0;
                    }
                    break;

            }
        }
    }

    /// <summary>
    /// Turns the shared state into this object's offset. Sides sit at ±headBobMiddleWidth/2, which
    /// is ±10 by default, and the middle states slide linearly between them. In MIDDLE_L_TO_R at
    /// headBobTimerState 0.25, X is 20 × 0.5 − 10 = 0. Y is a sine of the shared total timer, with
    /// amplitude 8 at the sides and 15 in the middle.
    /// </summary>
    public void UpdateHeadBob(FrameTime frameTime)
    {
        if (game.MusicPlaying())
        {
            Vector2 addState = Vector2.Zero;
            switch (headBobState)	//- camera Y bobbing
            {
                case GameObj.HEAD_BOB_STATE.LEFT:
                    addState = new Vector2(headBobMiddleWidth * -0.5f, headBobSideHeight * (float)Math.Sin(headBobTimeMod * headBobTimerAll));
                    break;
                case GameObj.HEAD_BOB_STATE.MIDDLE_L_TO_R:
                    addState = new Vector2( (headBobMiddleWidth * (headBobTimerState / headBobTimeMiddle)) + (headBobMiddleWidth * -0.5f),  headBobMiddleHeight * (float)Math.Sin(headBobTimeMod * headBobTimerAll));
                    break;
                case GameObj.HEAD_BOB_STATE.RIGHT:
                    addState = new Vector2(headBobMiddleWidth * 0.5f, headBobSideHeight * (float)Math.Sin(headBobTimeMod * headBobTimerAll));
                    break;
                case GameObj.HEAD_BOB_STATE.MIDDLE_R_TO_L:
                    addState = new Vector2((-headBobMiddleWidth * (headBobTimerState / headBobTimeMiddle)) + (headBobMiddleWidth * 0.5f), headBobMiddleHeight*(float)Math.Sin(headBobTimeMod * headBobTimerAll));
                    break;
            }
            // The offset is scaled by the level's normal scroll speed. While music is off this
            // line is skipped, so headBobPos keeps its last value.
            headBobPos = addState * LevelController.ScrollSpeedNormal();
        }
    }

    /// <summary>
    /// Visits only slots below currentMax, skipping nulls. The newMax from UpdateAll suits this
    /// because it excludes trailing deleted slots.
    /// </summary>
    public static void DrawAll(SpriteBatch batch, GameObj[] objList, int currentMax)
    {
        for (int i = 0; i < currentMax; i++)
        {
            if (objList[i] != null)
            {
                objList[i].Draw(batch);
            }
        }
    }

    public static void DrawShadowAll(SpriteBatch batch, GameObj[] objList, int currentMax)
    {
        for (int i = 0; i < currentMax; i++)
        {
            if (objList[i] != null)
            {
                objList[i].DrawShadow(batch);
            }
        }
    }

    /// <summary>
    /// Updates every non-null, non-deleted object and reports one past the highest such index. With
    /// live objects at 0 and 3 and the rest deleted, newMax is 4. With none live, it is 0. The
    /// index is taken before Update runs, so an object that deletes itself this frame still counts.
    /// </summary>
    public static void UpdateAll(FrameTime frameTime, GameObj[] objList, ref int newMax)
    {
        int lastUsedSpaceIndex = -1;
        for (int i = 0; i < objList.Length; i++) //: Cycle through those.
        {
            if (objList[i] != null)
            {
                if (!objList[i].Deleted)
                {
                    lastUsedSpaceIndex = i;
                    objList[i].Update(frameTime);
                }
            }
        }
        newMax = lastUsedSpaceIndex + 1; //: Returned with the max not including the last one in the array that's dead, or deleted.
    }

    /// <summary>
    /// The base returns true, so a plain GameObj has collision off and draws no shadow until a
    /// subclass overrides this.
    /// </summary>
    public virtual bool IsDead()
    {
        return true; //: return true
    }

    public virtual bool CollisionOn()
    {
        return !IsDead();
    }

    public virtual bool CollisionOnPlayerShots()
    {
        return CollisionOn();
    }

    public virtual void Draw(SpriteBatch batch)
     {
     }

    public virtual void DrawShadow(SpriteBatch batch)
    {
        if (currentAnim != null && !Deleted && !IsDead() && drawsShadow)
        {
            // The shadow is the current frame shifted down-right by groundHeight and shrunk by
            // groundScale. At pos (100, 200) with the defaults, it draws at (170, 270) at 0.7
            // scale.
            currentAnim.Draw(batch, Pos + new Vector2(groundHeight, groundHeight), angle, origin, Scale * groundScale, colorShadow);
        }
    }

    /// <summary>
    /// True only on the frame the state changes to Pressed. A button held across frames returns
    /// false after its first frame.
    /// </summary>
    public static bool ButtonPressed(ButtonState bState, ButtonState oldBState)
    {
        if (bState == ButtonState.Pressed)
        {
            if (bState != oldBState)
            {
                return true;
            }
        }
        return false;
    }

    public static bool KeyPressed(bool keyState, bool oldKeyState)
    {
        if (keyState)
        {
            if (keyState != oldKeyState)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only on the frame the state changes to Released.
    /// </summary>
    public static bool ButtonReleased(ButtonState bState, ButtonState oldBState)
    {
        if (bState == ButtonState.Released)
        {
            if (bState != oldBState)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Anims must be filled by the subclass. Other anim helpers below read currentAnim, so call
    /// this first.
    /// </summary>
    protected void PlayAnim(int index, float playSpeed)
    {
        currentAnim = anims[index];
        currentAnim.PlayAnim(playSpeed);
    }
    public int GetAnimFrame()
    {
        return currentAnim.CurrentFrame;
    }
    public void RandomizeAnimFrame()
    {
        // Random.Next(n) returns 0 to n − 1, so any valid frame can be chosen.
        currentAnim.CurrentFrame = game.Rand.Next(currentAnim.NumFrames);
    }
    public void SetAnimFrame(int newFrameIndex)
    {
        currentAnim.CurrentFrame = newFrameIndex;
    }
    protected bool AnimDone()
    {
        return currentAnim.AnimDone();
    }

    public void PlaySound(string cueName)
    {
        if (PorkGame.debugSoundOn)
        {
            game.soundBank.PlayCue(cueName);
        }
    }

    /// <summary>
    /// The cue is passed by value, so setting it null here leaves the caller's variable unchanged.
    /// </summary>
    public void StopSound(Cue stopCue)
    {
        if (stopCue != null)
        {
            stopCue.Stop(AudioStopOptions.AsAuthored);
            stopCue = null;
        }
    }

    /// <summary>
    /// Returns null when debugSoundOn is false. Otherwise it returns what GetCue gave, playing it
    /// only if it is not null, so callers can stop it later.
    /// </summary>
    public Cue PlaySoundFull(string cueName)
    {
        if (PorkGame.debugSoundOn)
        {
            Cue newCue = game.soundBank.GetCue(cueName);
            if (newCue != null)
            {
                newCue.Play();
            }
            return newCue;
        }
        return null;
    }

    /// <summary>
    /// The margins are uneven: −cellWidth/2 at top and left, +cellWidth past the right and bottom.
    /// With cellWidth 64 on a 1280 × 720 viewport, X is outside below −32 or above 1344, and Y
    /// below −32 or above 784.
    /// </summary>
    public bool OutsideScreenTest(Vector2 testPos)
    {
        Vector2 topLeft = new Vector2( -0.5f * cellWidth, -0.5f * cellWidth);
        Vector2 bottomRight = new Vector2(game.GraphicsDevice.Viewport.Width + cellWidth, game.GraphicsDevice.Viewport.Height + cellWidth);

        bool outerRim = false;
        if (testPos.X < topLeft.X)
        {
            outerRim = true;
        }
        if (testPos.Y < topLeft.Y)
        {
            outerRim = true;
        }
        if (testPos.X > bottomRight.X)
        {
            outerRim = true;
        }
        if (testPos.Y > bottomRight.Y)
        {
            outerRim = true;
        }
        if (outerRim)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Uses two cell widths of margin on every side. With cellWidth 64 on 1280 × 720, the object is
    /// outside when X is below −128 or above 1408.
    /// </summary>
    public bool OutsideScreenTestBig(Vector2 testPos)
    {
        Vector2 topLeft = new Vector2(-2 * cellWidth, -2 * cellWidth);//: -2 * cell
        Vector2 bottomRight = new Vector2(game.GraphicsDevice.Viewport.Width + 2*cellWidth, game.GraphicsDevice.Viewport.Height + 2*cellWidth);//: +2 * Cell
        bool outerRim = false;
        if (testPos.X < topLeft.X)
        {
            outerRim = true;
        }
        if (testPos.Y < topLeft.Y)
        {
            outerRim = true;
        }
        if (testPos.X > bottomRight.X)
        {
            outerRim = true;
        }
        if (testPos.Y > bottomRight.Y)
        {
            outerRim = true;
        }
        if (outerRim)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clamps pos into the viewport inset by 0.4 × cellWidth on X and 0.2 × cellWidth on Y. With
    /// cellWidth 100 on 1280 × 720, X is held in [40, 1240] and Y in [20, 700]. Returns true if any
    /// clamp happened.
    /// </summary>
    public bool LockToScreen() //: Have to gamepad control use this.
    { //: pretty simple, but assumes that a width of the center is the middle plus half of the width of the objects dimension.
        bool hitEdge = false;
        Vector2 topLeft = new Vector2( 0.4f * cellWidth, 0.2f * cellWidth);
        Vector2 bottomRight = new Vector2(game.GraphicsDevice.Viewport.Width - topLeft.X, game.GraphicsDevice.Viewport.Height - topLeft.Y);
        if (pos.X < topLeft.X)
        {
            pos = new Vector2(topLeft.X, pos.Y);
            hitEdge = true;
        }
        if (pos.Y < topLeft.Y)
        {
            pos = new Vector2(pos.X, topLeft.Y);
            hitEdge = true;
        }
        if (pos.X > bottomRight.X)
        {
            pos = new Vector2(bottomRight.X, pos.Y);
            hitEdge = true;
        }
        if (pos.Y > bottomRight.Y)
        {
            pos = new Vector2(pos.X, bottomRight.Y);
            hitEdge = true;
        }
        return hitEdge;
    }

    /// <summary>
    /// Insets X by cellWidth and Y by half of it, so cellWidth 50 on 1280 × 720 keeps X in [50,
    /// 1230] and Y in [25, 695]. The flags are only ever set to true here, so callers must clear
    /// them first.
    /// </summary>
    public void LockToScreen(ref bool hitTop, ref bool hitBottom) //: Have to gamepad control use this.
    { //: pretty simple, but assumes that a width of the center is the middle plus half of the width of the objects dimension.
        Vector2 topLeft = new Vector2((float)cellWidth, 0.5f*cellWidth);
        Vector2 bottomRight = new Vector2(game.GraphicsDevice.Viewport.Width - topLeft.X, game.GraphicsDevice.Viewport.Height - topLeft.Y);
        if (pos.X < topLeft.X)
        {
            pos = new Vector2(topLeft.X, pos.Y);
        }
        if (pos.Y < topLeft.Y)
        {
            hitTop = true;
            pos = new Vector2(pos.X, topLeft.Y);
        }
        if (pos.X > bottomRight.X)
        {
            pos = new Vector2(bottomRight.X, pos.Y);
        }
        if (pos.Y > bottomRight.Y)
        {
            hitBottom = true;
            pos = new Vector2(pos.X, bottomRight.Y);
        }
    }

    /// <summary>
    /// The base only advances the current animation. Overrides can call it to keep frames moving.
    /// </summary>
    public virtual void Update(FrameTime frameTime)
    {
        if (currentAnim != null)
        {
            currentAnim.Update(frameTime);
        }
    }
}
