/*
 * Models enemy bullets as a pooled state machine: EnemyShot holds the shared IDLE and DEAD logic,
 * and EnemyShotSmall adds the assets, a 140-entry pool and two firing styles. A Fire call finds a
 * deleted pool entry and asks the level controller to accept it; FireInternal then resets
 * position, speed and health and sets IDLE. Update moves an IDLE shot each frame until its
 * lifetime ends or it leaves the screen. Every route into DEAD, including hits and damage, marks
 * the shot deleted so its slot can be reused, and the small shot also spawns a flash.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class EnemyShot : Shot
{
    protected const int animFramesPerSecond = 8;

    public enum STATES
    {
        IDLE = 0,
        DEAD
    }

    protected enum ANIMS
    {
        IDLE = 0,
        IDLE2,
        IDLE_BOMB,
        MAX,
    }

    protected static SpriteSheet spriteSheet = null;
    protected static SpriteAnimShared[] spriteAnimShared = null;

    protected static float playSpeed = 1.0f;
    protected static float animTimePerFrame = 1.0f / (float)animFramesPerSecond;

    protected int collSize;

    protected float currentStateTime = 0.0f;
    protected EnemyShot.STATES currentState = EnemyShot.STATES.IDLE;
    /// <summary>
    /// Setting the state always restarts currentStateTime; entering IDLE restarts the idle
    /// animation if it is loaded, and entering DEAD marks the object deleted, which is what frees
    /// its pool slot.
    /// </summary>
    public virtual EnemyShot.STATES CurrentState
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
                case STATES.IDLE:
                    if (anims[(int)ANIMS.IDLE] != null)
                    {
                        PlayAnim((int)ANIMS.IDLE, playSpeed);
                    }
                    break;
                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
    }

    public EnemyShot()
        : base()
    {
        // Cells are square, so InitAnim passes cellWidth for both sizes and the origin uses
        // cellWidth twice.
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        damageAmount = 1;
        collOfs = Vector2.Zero;

        cellWidth = 31;
        cellHeight = cellWidth;
        origin = new Vector2(cellWidth / 2, cellWidth / 2);
    }

    protected Vector2 collOfs = Vector2.Zero;

    protected void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames, SpriteSheet ssheet)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, cellWidth, cellWidth, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    protected float lifetime = 1.0f;
    protected float moveSpeed = 50;

    protected Vector2 startScale = Vector2.One;

    /// <summary>
    /// Any hit kills the shot, whatever damage was dealt.
    /// </summary>
    public override void HittingObj(GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex)
    {
        CurrentState = STATES.DEAD;
    }

    public override void TakeDamage(DamageInfo damage)
    {
        // Dead shots ignore further damage, so they cannot die twice.
        if (IsDead() == false)
        {
            base.TakeDamage(damage);
            // Damage is scaled by the attacking player's ship modifier; with health 1, damage 1
            // and modifier 1, health reaches 0 and the shot dies.
            health = health - (damage.DamageAmount * Enemy.GetShipDamageMod(game,damage.PlayerPadIndex));
            if (health <= 0)
            {
                CurrentState = STATES.DEAD;
            }
        }
    }

    public void DieFromCashFlash()
    {
        CurrentState = STATES.DEAD;
    }

    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }

    /// <summary>
    /// Everything a reused shot carried from its last flight is reset here; the state is set last
    /// so Deleted is cleared before IDLE restarts the animation.
    /// </summary>
    public virtual void FireInternal(Vector2 startPos, float startAngle, Vector2 startDir)
    {
        Pos = startPos;
        scale = startScale;
        angle = startAngle;
        vel = moveSpeed * startDir;
        boundingRect.FindBoundingRect(pos, collSize, collSize);
        health = healthMax;

        Deleted = false;
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        // Time and motion both use GetStepHeroMod as the step, so state time runs on the same
        // scaled clock as movement.
        currentStateTime = currentStateTime + frameTime.GetStepHeroMod();
        switch (currentState)
        {
            case STATES.IDLE:
                // timeScale slows both motion and animation, then is pulled halfway back to 1 each
                // frame, e.g. 0.5 becomes 0.75 and then 0.875, so a slowdown must be reapplied
                // every frame to last.
                pos = pos + (vel * frameTime.GetStepHeroMod() * timeScale);
                if (currentStateTime > lifetime)
                {
                    CurrentState = STATES.DEAD;
                }
                else if (OutsideScreenTest(pos))
                {
                    CurrentState = STATES.DEAD;
                }

                currentAnim.PlaySpeed = timeScale;
                timeScale = (timeScale + 1.0f) / 2.0f;
                break;
        }
        // Runs in every state, so the collision box follows the final position.
        boundingRect.FindBoundingRect(pos, collSize, collSize);
    }

    public override void  Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.IDLE:
                base.Draw(batch);
                if (currentAnim != null)
                {
                    Color useColor = Color.LightBlue;
                    // Shots are tinted light blue whenever their timeScale is not exactly 1.
                    if (timeScale == 1.0f)
                    {
                        useColor = Color.White;
                    }
                    currentAnim.Draw(batch, Pos, angle, origin, Scale, useColor);
                }
                break;
        }
    }
}

public class EnemyShotSmall : EnemyShot
{
    /// <summary>
    /// Only the setter is overridden; the getter is inherited.
    /// </summary>
    public override EnemyShot.STATES CurrentState
    {
        set
        {
            base.CurrentState = value;
            // Checked after the base setter, so the flash uses the shot's final position, angle
            // and velocity.
            if (currentState == STATES.DEAD)
            {
                Vector2 flashScale = new Vector2(1, 1);
                SmallFlash.Launch(game.LevelControllerAccess, pos, angle, vel, flashScale, null);
            }
        }
    }

    private Vector2 scaleTwoBlob = new Vector2(0.9f, 0.9f);

    public EnemyShotSmall()
        : base()
    {
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (EnemyShot.spriteSheet == null)
        {
            EnemyShot.spriteSheet = new SpriteSheet(content.Load<Texture2D>("effects\\shotAnims"));
        }

        InitAnim((int)ANIMS.IDLE, true, 1, 4, new Point(0, 0), 4, EnemyShot.spriteSheet);
        // IDLE2 is the two-blob look, four frames starting at row 14.
        InitAnim((int)ANIMS.IDLE2, true, 15, 4, new Point(0, 14), 4, EnemyShot.spriteSheet);

        // The moveSpeed set here is replaced from moveSpeedSmall on each normal fire; collSize
        // sets the side of the collision box used in FireInternal and Update.
        startScale = new Vector2(0.7f, 0.7f);
        collSize = 2;
        origin = new Vector2(cellWidth / 2, cellWidth / 2);
        lifetime = 5.5f;
        moveSpeed = 100;
    }

   /// <summary>
   /// The owner is assigned only when the pool is first built; later calls just mark every shot
   /// deleted.
   /// </summary>
   public static void PreLoad(ContentManager content, PorkGame newGame, GameObj newOwner)
    {
        if (shotList == null)
        {
            shotList = new EnemyShotSmall[shotMax];
            for (int i = 0; i < shotList.Length; i++)
            {
                shotList[i] = new EnemyShotSmall();
                shotList[i].LoadContent(content, newGame);
                shotList[i].OwnerShip = newOwner;
            }
        }
        else
        {
            for (int i = 0; i < shotList.Length; i++)
            {
                shotList[i].Deleted = true;
            }
        }
    }

    public static void Fire(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir)
    {
        // A slot the level controller refuses is skipped and the next deleted one is tried; if
        // none is accepted, no shot fires.
        for (int i = 0; i < shotList.Length; i++)
        {
            if (shotList[i].Deleted)
            {
                if (levelController.NewEnemyShot(shotList[i]))
                {
                    shotList[i].FireInternal(startPos, startAngle, startDir);
                    break;
                }
            }
        }
    }

    protected float[] moveSpeedTwoBlob = new float[]{150.0f,150.0f,150.0f,150.0f};
    
    protected float[] moveSpeedSmall = new float[]{180.0f,180.0f,180.0f,180.0f};
    
    /// <summary>
    /// Speed is chosen by the level's game type, which is used as an index into a four-entry table.
    /// </summary>
    public override void FireInternal(Vector2 startPos, float startAngle, Vector2 startDir)
    {
        moveSpeed = moveSpeedSmall[(int)game.LevelControllerAccess.GameType];
        base.FireInternal(startPos, startAngle, startDir);
    }

    /// <summary>
    /// Unlike FireInternal, this takes the angle from the direction turned a quarter turn, uses its
    /// own scale and speed table, and offsets the collision box by collOfs.
    /// </summary>
    private void FireInternalTwoBlob(Vector2 startPos, float startAngle, Vector2 startDir)
    {
        Pos = startPos;
        scale = scaleTwoBlob;
        vel = moveSpeedTwoBlob[(int)game.LevelControllerAccess.GameType] * startDir;
        angle = MathHelp.VectorToAng(startDir) + ((float)Math.PI / 2.0f);
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
        health = healthMax;

        Deleted = false;
        CurrentState = STATES.IDLE;

        // This must follow the state change, because entering IDLE plays the IDLE animation and
        // this call replaces it with IDLE2.
        PlayAnim((int)ANIMS.IDLE2, playSpeed);
    }

    public static void FireTwoBlob(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir)
    {
        for (int i = 0; i < shotList.Length; i++)
        {
            if (shotList[i].Deleted)
            {
                if (levelController.NewEnemyShot(shotList[i]))
                {
                    shotList[i].FireInternalTwoBlob(startPos, startAngle, startDir);
                    break;
                }
            }
        }
    }

    private static int shotMax = 140;
    public static EnemyShotSmall[] shotList = null;
}
