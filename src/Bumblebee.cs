/*
 * Defines a pooled bee enemy that drifts left with the level scroll, hovers once it has passed the
 * X position of a living Baby, rises and then dives straight down. PreLoad builds the 20-bee pool
 * and its content on the first call; on later calls it only marks every pooled bee as deleted.
 * Launch reuses the first bee that is dead or deleted. Every assignment to CurrentState resets the
 * state timer and starts that state's animation, sound or setup. Update then runs the per-state
 * movement and timers, and Draw renders the bee in every state but DEAD.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;	
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



class Bumblebee : Enemy
{
    enum ANIMS { IDLE, HOVER_OVER, STAB_DOWN, MAX }
    enum STATES { DEAD, IDLE, HOVER_OVER, STAB_DOWN_PREP, STAB_DOWN, FLASH }
    const int animFramesPerSecond = 8;

    /// <summary>
    /// The texture and shared animation data are static, so all pooled bees draw from one sheet.
    /// </summary>
    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;

    static float playSpeed = 1.0f;
    /// <summary>
    /// 0.125 seconds per frame matches animFramesPerSecond, since 1 / 8 = 0.125.
    /// </summary>
    static float animTimePerFrame = 0.125f;

    static int enemyMax = 20;
    public static Bumblebee[] enemyList = null;
    STATES currentState;
    /// <summary>
    /// The setter zeroes currentStateTime, so every timed state counts from the moment it was
    /// entered. DEAD does more than animate: it spawns an explosion, plays a sound and marks the
    /// bee deleted so its slot can be reused.
    /// </summary>
    STATES CurrentState { get { return currentState; } set
        {
            currentState = value;
            currentStateTime = 0;
            switch (currentState)
            {
                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;

                case STATES.HOVER_OVER:
                    PlayAnim((int)ANIMS.HOVER_OVER, playSpeed);
                    break;

                case STATES.STAB_DOWN_PREP:
                    // Records where the rise begins, so the sine offset in Update returns the bee
                    // to this point before it dives.
                    startPos = Pos;
                    break;

                case STATES.STAB_DOWN:
                    vel = new Vector2(0, stabDownSpeedY);
                    PlayAnim((int)ANIMS.STAB_DOWN, playSpeed);
                    break;

                case STATES.DEAD:
                    SmallExplosion.Launch(game.LevelControllerAccess, pos, angle, vel);
                    PlaySound("explode_small");
                    Deleted = true;
                    break;
                    
                case STATES.FLASH:
                    break;
            }
        }
    }

    float currentStateTime = 0;

    static float lifetime = 10;
    static float flashTime = 2; // the time it takes for bee to blink before dying
    static float minSpeed = 35; // backward bumbles will round up to this speed
    static float accReverseMod = -0.2f;
    static float hoverTime = 2; // how long to hover over porky
    static Vector2 startScale = new Vector2(1);
    static float stabDownSpeedY = 250;
    static int collSize = 28;

    Vector2 acc = Vector2.Zero;
    Vector2 startPos;
    static Vector2 collOfs;

    public Bumblebee() : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        healthMax = 25;
        health = healthMax;
        pointsAwarded = 60;
        cellWidth = 127;
        Scale = startScale;
        // With integer division 127 / 2 = 63, the origin is (63, 63), near the centre of the
        // square cell.
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        collOfs = Vector2.Zero;
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        // Only the first call allocates. Later calls keep the loaded bees and just free every
        // slot, for example when a level restarts.
        if (enemyList == null)
        {
            enemyList = new Bumblebee[enemyMax];
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new Bumblebee();
                enemyList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i].Deleted = true;
            }
        }

        SmallExplosion.PreLoad(content, newGame);
    }

    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        // cellWidth is passed for both the cell width and the cell height, so the sprite cells are
        // square.
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping,
            spriteSheet, cellWidth, cellWidth,
            1, rowEnd, columnEnd,
            startFrame, frames,
            animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\Bumblebee"));
        }

        // Each animation loops over two frames and starts at its own cell of the shared sheet.
        InitAnim((int)ANIMS.IDLE, true, 2, 4, new Point(0, 0), 2);
        InitAnim((int)ANIMS.HOVER_OVER, true, 2, 4, new Point(2, 0), 2);
        InitAnim((int)ANIMS.STAB_DOWN, true, 2, 4, new Point(0, 1), 2);
    }

    public override bool IsDead()
    {
        // Only the DEAD state counts as dead. Deleted is a separate flag, which is why Launch
        // checks both.
        return (currentState == STATES.DEAD);
    }

    public override void TakeDamage(DamageInfo damage)
    {
        // Hits on a dead bee are ignored, so no damage or hit sound follows death.
        if (!IsDead())
        {
            base.TakeDamage(damage);
            PlaySound("player_shot_hit");
        }
    }

    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir)
    {
        // Takes the first free slot and then stops, even if NewEnemy refuses it. A call launches
        // at most one bee, and a refused slot means none is launched.
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                if (levelController.NewEnemy(enemyList[i]))
                {
                    enemyList[i].LaunchInternal(startPos, startAngle, startDir);
                }
                // launch one at a time
                break;
            }
        }
    }

    void LaunchInternal(Vector2 startPos, float startAngle, Vector2 startDir)
    {
        insideScreen = false;
        Deleted = false;
        Pos = startPos;
        vel = startDir;

        float speed = vel.Length();
        // A slow launch is raised to minSpeed: (3, 4) has speed 5 and becomes (21, 28). Speeds of
        // 0.1 or less are left alone rather than normalizing a near-zero vector.
        if (speed < minSpeed && speed > .1f)
        {
            vel.Normalize();
            vel = minSpeed * vel;
        }
        Scale = startScale;
        angle = 0;
        health = healthMax;

        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();

        switch (currentState)
        {
            case STATES.IDLE:
                // While idle, the bee moves left at the scroll speed, so it holds still relative
                // to the scrolling background.
                vel = new Vector2(-LevelController.scrollSpeed, 0);
                pos += vel * frameTime.GetStep();
                // A bee is deleted for leaving the area only after it has first been inside it, so
                // a bee spawned off screen is not removed at once.
                if (insideScreen)
                {
                    if (OutsideScreenTestBig(pos))
                        Deleted = true;
                }
                else
                {
                    if (!OutsideScreenTestBig(pos))
                        insideScreen = true;
                }
                
                // Scale pulses between 0.97 and 1.03. The same pulse repeats in every moving
                // state.
                float scaleMod = .03f * (float)Math.Sin(10 * currentStateTime);
                scale = new Vector2(1 + scaleMod);

                // start hovering when close to porky
                for (int i = 0; i < Baby.babyList.Length; i++)
                {
                    if ((Baby.babyList[i] != null) && !Baby.babyList[i].IsDead())
                    {
                        // The first living Baby whose X is greater than the bee's X triggers the
                        // hover. Null entries are skipped.
                        if (pos.X < Baby.babyList[i].Pos.X)
                        {
                            PlaySound("bee_start_hover");
                            CurrentState = STATES.HOVER_OVER;
                            // Set after the state change because the HOVER_OVER setter does not
                            // record startPos. It anchors the vertical bob.
                            startPos = Pos;
                            break;
                        }
                    }
                }
                break;

            case STATES.HOVER_OVER:
                scaleMod = .03f * (float)Math.Sin(10 * currentStateTime);
                scale = new Vector2(1 + scaleMod);

                // Bobs 8 units up and down around startPos, with a period of about 0.63 s (2π /
                // 10), for hoverTime = 2 s.
                Pos = startPos + new Vector2(0, 8 * (float)Math.Sin(10 * currentStateTime));

                if (currentStateTime > hoverTime)
                {
                    PlaySound("bee_start_dive");
                    CurrentState = STATES.STAB_DOWN_PREP;
                }
                break;

            case STATES.STAB_DOWN_PREP:
                scaleMod = .03f * (float)Math.Sin(10 * currentStateTime);
                scale = new Vector2(1 + scaleMod);

                float waveF = 2;
                // The bee rises up to 45 units (peak near t = 0.785 s) and is back at startPos
                // when t passes π / 2 ≈ 1.571 s. It then dives at 250 units per second along
                // positive Y.
                Pos = startPos + new Vector2(0, -45 * (float)Math.Sin(waveF * currentStateTime));

                if (currentStateTime > Math.PI / waveF)
                {
                    PlaySound("bee_start_dive");
                    CurrentState = STATES.STAB_DOWN;
                }
                break;

            case STATES.STAB_DOWN:
                scaleMod = .03f * (float)Math.Sin(10 * currentStateTime);
                scale = new Vector2(1 + scaleMod);
                pos += vel * frameTime.GetStep();
                // A dive that leaves the screen frees the bee's slot, as in IDLE.
                if (OutsideScreenTestBig(pos))
                    Deleted = true;
                break;

            case STATES.FLASH:
                // After flashTime (2 s) in this state the bee switches to DEAD and explodes.
                if (currentStateTime > flashTime)
                    CurrentState = STATES.DEAD;
                break;
        }
        // The collision box is rebuilt every frame as a 28 x 28 box at pos + collOfs, so hits
        // follow the bee's current position.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
    }

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.IDLE:
            case STATES.HOVER_OVER:
            case STATES.STAB_DOWN_PREP:
            case STATES.STAB_DOWN:
            case STATES.FLASH:
                if (currentAnim != null)
                {
                    PorkGame.debugDraw.DrawRect(boundingRect.min, boundingRect.max, Vector3.One);
                    // While damageFlashFrame is positive, each draw adds a red additive copy at
                    // 1.5x scale and counts the frame down, so the flash lasts that many draws.
                    if (damageFlashFrame > 0)
                    {
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);
                        currentAnim.DrawAdditive(batch, Pos, angle, origin, 1.5f * Scale, Color.Red);
                        damageFlashFrame--;
                        damageThisFrame = false;
                    }
                    else
                        currentAnim.Draw(batch, MathHelp.RoundVector2(Pos), angle, origin, Scale, ColorAccess);
                }
                break;

            case STATES.DEAD:
                break;
                
            default:
                break;
        }
    }
}
