/*
 * A pooled pie pickup that flies onto the screen, drifts and bounces, and is eaten on contact.
 * PreLoad builds a fixed pool on its first call and marks every slot deleted on later calls.
 * Launch reuses the first dead or deleted slot, and LaunchInternal resets its per-run fields
 * before entering FLY_IN. Update runs a state machine that moves pos by vel, then rebuilds the
 * collision box. Assigning CurrentState runs entry actions such as sounds, chunk bursts and
 * deletion. Damage pushes the pie away from the damager and may launch a powerup, while touching
 * it goes straight to DEAD.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

class PieBonus : Enemy
{
    //Animation
    private enum ANIMS { IDLE, MAX };
    const int animFramesPerSecond = 10;
    static SpriteSheet spriteSheet = null;
    /// <summary>
    /// Static, yet the constructor replaces this array every time an instance is built.
    /// </summary>
    static SpriteAnimShared[] spriteAnimShared = null;
    static float playSpeed = 1.0f;
    /// <summary>
    /// Passed to every SpriteAnim built in InitAnim, while playSpeed is passed to PlayAnim on
    /// entering FLY_IN.
    /// </summary>
    static float animTimePerFrame = 0.1f;

    //Enemy Array
    /// Max number of this enemy that will be loaded at once
    static int enemyMax = 10;
    /// <summary>
    /// Stays null until PreLoad first runs; Launch indexes it without a check, so PreLoad must come
    /// first.
    /// </summary>
    public static PieBonus[] enemyList = null;

    //Behavior
    static float fightTime = 15.0f;
    /// <summary>
    /// FLY_IN ends after this many seconds or once speed drops below minSpeed, whichever is first,
    /// but only while on screen.
    /// </summary>
    static float flyInTime = 1.0f;
    /// <summary>
    /// Serves three purposes: it scales the launch velocity, sets the per-axis speed after a
    /// bounce, and caps speed after a push.
    /// </summary>
    static float maxSpeed = 250f;
    static float pushMag = 1.0f;
    static float minSpeed = 80.0f;
    /// <summary>
    /// Negative Y moves up the screen. With flyOffAcc added each second, vertical speed is -40,
    /// then -70 after 1 s and -100 after 2 s.
    /// </summary>
    static float flyOffSpeed = -40.0f;
    static Vector2 flyOffAcc = new Vector2(0, -30.0f);
    /// <summary>
    /// Multiplied by startDir, so it opposes the launch. For a unit startDir, speed falls from 250
    /// by 100 per second and would reach minSpeed after 1.7 s, so flyInTime normally ends FLY_IN
    /// first.
    /// </summary>
    static float slowDownAcc = -100.0f;

    //Body Drawing
    float bodySpin = 0.0f;
    /// <summary>
    /// Spin in angle units per second. Launch uses a tenth of this with a random sign, and bounces
    /// scale it by a velocity ratio.
    /// </summary>
    static float bodySpinMax = 1.0f;

    //Dying
    static float dyingTime = 2.5f;
    static float dieExplodeTime = 0.2f; // how much time between explosions
    static int smallDieExplosionsMax = 4; //max number of times that death explosions occur
    int smallDieExplosionsCount = 0; //keep track of how many times the little explosion occurs
    /// <summary>
    /// Counts up during DYING and resets to zero each time a small burst fires.
    /// </summary>
    float explodingTimer = 0.0f;

    //Collision
    static Vector2 collOfs;
    /// <summary>
    /// Side length passed to FindBoundingRect; collOfs is zero, so the box follows pos.
    /// </summary>
    static int collSize = 40;

    //Rotation
    static float[] healthThresholds = { 0.7f, 0.5f }; // 0=70% horn 1=fell half way and made a new horn, now 50%
    /// <summary>
    /// Counts from launch across all states; once it passes fightTime, IDLE switches to FLY_OFF.
    /// </summary>
    float totalTime = 0.0f;

    //Status
    STATES currentState;
    /// <summary>
    /// Every assignment resets currentStateTime and reruns the entry actions, even when the state
    /// is unchanged.
    /// </summary>
    STATES CurrentState
    {
        get { return currentState; }
        set
        {
            currentState = value;
            currentStateTime = 0.0f;

            switch (currentState)
            {
                case STATES.FLY_IN:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.IDLE:
                    break;
                case STATES.DYING:
                    smallDieExplosionsCount = 0;
                    color = Color.Gray;
                    PlaySound("crystal_explosion");
                    PlaySound("explode_small");
                    break;
                case STATES.DEAD:
                    health = 0.0f;

                    // Rand.Next(6)+2 gives 2–7 chunks of one kind and Next(8)+4 gives 4–11 of the
                    // other. Deleted then frees the pool slot.
                    SmallChunks.LaunchGroup((game.Rand.Next(6) + 2), game.LevelControllerAccess, pos, angle, Vector2.Zero, Vector2.One, true);
                    SmallChunks.LaunchGroup((game.Rand.Next(8) + 4), game.LevelControllerAccess, pos, angle, Vector2.Zero, Vector2.One, false);
                    PlaySound("crystal_explosion");
                    Deleted = true;
                    break;
                case STATES.FLY_OFF:
                    // Replaces any existing velocity with straight-up motion.
                    vel = flyOffSpeed * Vector2.UnitY;
                    break;
            }
        }
    }
    /// <summary>
    /// DEAD is the first member, so a freshly built instance defaults to DEAD and IsDead reports
    /// its slot as free.
    /// </summary>
    enum STATES { DEAD, DYING, FLY_IN, EXPAND, IDLE, FLY_OFF };

    float currentStateTime = 0.0f;

    bool firstDamage = false;
    bool givesOut1UPS = false;

    Vector2 slowAcc = Vector2.Zero;

    int pointMult = 10;
    int pointAdd = 1000;
    int pointBase = 10;

    /// <summary>
    /// Each pooled instance starts at full health with square 79 px cells; integer division places
    /// origin at (39,39).
    /// </summary>
    public PieBonus()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        healthMax = 500;
        health = healthMax;
        pointsAwarded = 1;
        cellWidth = 79;
        cellHeight = cellWidth;
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        collOfs = Vector2.Zero;
        collisionDoesDamage = false;
    }

    public override bool CollisionOn()
    {
        // Collision stays on only while health is positive.
        return (health > 0);
    }

    /// <summary>
    /// preload all the enemies into memory for the pause system. This way, enemies are not generated during game play and there
    /// will not be a slow down try to create them.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        // This will only be false the first time it is called.
        // Create the list of enemies and set each to deleted.
        if (enemyList == null)
        {
            enemyList = new PieBonus[enemyMax];

            for (int n = 0; n < enemyList.Length; n++)
            {
                enemyList[n] = new PieBonus();
                enemyList[n].LoadContent(content, newGame);
            }
        }
        // Firing the System a second time, reset all the enemies
        else
        {
            for (int n = 0; n < enemyList.Length; n++)
            {
                enemyList[n].Deleted = true;
            }
        }
    }

    /// <summary>
    /// Square cells, so cellWidth is used for both frame dimensions.
    /// </summary>
    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, spriteSheet,
                                             cellWidth, cellWidth, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        // Load shared animation
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("enemies\\pie_bonus"));
        }

        // IDLE loops four frames starting from cell (0,0). Since this runs per instance,
        // SmallFlash.PreLoad is called once for each pool slot.
        InitAnim((int)ANIMS.IDLE, true, 2, 2, new Point(0, 0), 4);
        SmallFlash.PreLoad(content, newGame);
    }

    /// <summary>
    /// Only DEAD counts, so a DYING pie is still alive and keeps its slot.
    /// </summary>
    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    void DamageExplode()
    {
        // Five groups of 10–17 chunks and three groups of 10–15, each placed at pos plus a random
        // offset scaled by half the cell width.
        for (int n = 0; n < 5; n++)
        {
            SmallChunks.LaunchGroup((game.Rand.Next(8) + 10), game.LevelControllerAccess, pos + MathHelp.RandVector2(game.Rand, 0.5f * cellWidth), angle, Vector2.Zero, Vector2.One, false);
        }
        for (int n = 0; n < 3; n++)
        {
            SmallChunks.LaunchGroup((game.Rand.Next(6) + 10), game.LevelControllerAccess, pos + MathHelp.RandVector2(game.Rand, 0.5f * cellWidth), angle, Vector2.Zero, new Vector2(1, 1), true);
        }
    }

    public override void HittingObj(GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex)
    {
        // The guard stops one pie from being counted twice; DEAD's entry action also deletes it.
        if (currentState != STATES.DEAD)
        {
            PorkGame.piesEatenThisPlaythrough++;
            PlaySound("eat_pie");
            PlaySound("powerup_grab");
            CurrentState = STATES.DEAD;
        }
    }

    public override void TakeDamage(DamageInfo damage)
    {
        if (!IsDead())
        {
            // After the first hit, IDLE bounces off the screen edges instead of deleting the pie
            // when it leaves.
            firstDamage = true;

            // Only one give 1up per damage
            if (!damageThisFrame)
            {
                // With origin (39,39), the spawn point is offset by (19.5,19.5) from pos.
                Vector2 tempVec = pos + 0.5f * origin;
                if (givesOut1UPS)
                {
                    PlayerShipPowerup.Launch(game.LevelControllerAccess, tempVec, 0.0f, vel, false);
                }
                else
                {
                    // The range is (1–10) × (10–1009); for example, draws of 3 and 500 give 4 ×
                    // 510 = 2040.
                    long tempPoints = (game.Rand.Next(pointMult) + 1) * (game.Rand.Next(pointAdd) + pointBase);
                    long tempPointsMult = (long)(tempPoints * damage.ScoreMult);
                }
            }

            // Normal damage code
            base.TakeDamage(damage);

            float tempHP = health;//tempHP is the HP before the damage is taken.

            //When flying in during the start of a level, the bubble should not get pushed away
            if (currentState != STATES.FLY_IN)
            {
                // The push vector is not normalized, so a damager farther away pushes harder. Any
                // result above maxSpeed is scaled back to exactly 250.
                Vector2 tempForce = pos - damage.Damager.Pos;
                vel += pushMag * damageAmount * tempForce;
                float velLen = vel.Length();
                if (velLen > maxSpeed)
                {
                    vel.Normalize();
                    vel = maxSpeed * vel;
                }
            }

            PlaySound("player_shot_hit");

            // Call the damage base at the end to make sure the OnDeath gets drawn correctly
            base.TakeDamage(damage);
        }

    }

    /// <summary>
    /// Launches an enemy from the array. Needs Level, Start Position and Start Velocity
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir, bool new1UPs)
    {
        // Find an open slot and launch the enemy in it
        for (int n = 0; n < enemyList.Length; n++)
        {
            // Only the first free slot is tried; the method returns even if NewEnemy refuses it.
            // If no slot is free, nothing is launched.
            if (enemyList[n].IsDead() || enemyList[n].Deleted)
            {
                if (levelController.NewEnemy(enemyList[n]))
                {
                    enemyList[n].LaunchInternal(startPos, startDir, new1UPs);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Instances are reused, so every per-run field is reset here before the state change.
    /// </summary>
    void LaunchInternal(Vector2 startPos, Vector2 startDir, bool new1UPs)
    {
        givesOut1UPS = new1UPs;
        firstDamage = false;

        totalTime = 0.0f;

        bodySpin = bodySpinMax * 0.1f;
        if (game.Rand.Next(2) == 0)
            bodySpin = -bodySpin;

        color = Color.White;

        Deleted = false;
        Pos = startPos;
        angle = 0;

        // Drawn at half size. Setting the box here makes collision valid before the first Update.
        scale = 0.5f * Vector2.One;
        vel = maxSpeed * startDir;
        slowAcc = slowDownAcc * startDir;
        health = healthMax;
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);

        CurrentState = STATES.FLY_IN;
    }

    void CheckForBounce()
    {
        // 0.45 × 79 ≈ 35.6 px from pos to the tested edge.
        float gridFrameOffset = 0.45f;

        // Each edge reacts only when the pie is moving toward it, setting that axis to full speed
        // away. For example, hitting the left edge with vel.Y = 125 gives a spin of 125/250 = 0.5.
        if (pos.X - gridFrameOffset * cellWidth < game.GetEmitterScreenLeft() && vel.X < 0.0f)
        {
            bodySpin = bodySpinMax * (vel.Y / maxSpeed);
            vel.X = maxSpeed;
        }
        if (pos.X + gridFrameOffset * cellWidth > game.GetEmitterScreenRight() && vel.X > 0.0f)
        {
            bodySpin = bodySpinMax * (vel.Y / maxSpeed);
            vel.X = -maxSpeed;
        }
        if (pos.Y - gridFrameOffset * cellWidth < game.GetEmitterScreenTop() && vel.Y < 0.0f)
        {
            bodySpin = bodySpinMax * (vel.X / maxSpeed);
            vel.Y = maxSpeed;
        }
        if (pos.Y + gridFrameOffset * cellWidth > game.GetEmitterScreenBottom() && vel.Y > 0.0f)
        {
            bodySpin = bodySpinMax * (vel.X / maxSpeed);
            vel.Y = -maxSpeed;
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        // All three timers advance by the same step before the state logic runs.
        currentStateTime += frameTime.GetStep();
        angle += bodySpin * frameTime.GetStep();
        totalTime += frameTime.GetStep();

        switch (currentState)
        {
            case STATES.FLY_IN:
                vel += slowAcc * frameTime.GetStep();
                if (!OutsideScreenTest(pos) &&
                    (vel.Length() < minSpeed || currentStateTime > flyInTime))
                {
                    vel.Normalize();
                    vel = minSpeed * vel;
                    CurrentState = STATES.IDLE;
                }
                pos += vel * frameTime.GetStep();
                break;
            // EXPAND moves and bounces for a single step, then hands over to IDLE.
            case STATES.EXPAND:
                pos += vel * frameTime.GetStep();
                CheckForBounce();

                CurrentState = STATES.IDLE;
                break;
            case STATES.IDLE:
                pos += vel * frameTime.GetStep();

                // Before the first hit, leaving the enlarged screen test deletes the pie; after
                // it, the pie bounces.
                if (!firstDamage)
                {
                    if (OutsideScreenTestBig(pos))
                        Deleted = true;
                }
                else
                    CheckForBounce();

                if (totalTime > fightTime)
                {
                    CurrentState = STATES.FLY_OFF;
                }
                break;
            case STATES.FLY_OFF:
                vel += flyOffAcc * frameTime.GetStep();
                pos += vel * frameTime.GetStep();
                if (OutsideScreenTestBig(pos))
                    Deleted = true;
                break;
            case STATES.DYING:
                pos += vel * frameTime.GetStep();
                CheckForBounce();

                explodingTimer += frameTime.GetStep();

                // DYING lasts 2.5 s. Every 0.2 s it launches 0–2 chunks (Next(3)).
                if (currentStateTime > dyingTime)
                {
                    CurrentState = STATES.DEAD;
                }
                else if (explodingTimer > dieExplodeTime)
                {
                    explodingTimer = 0.0f;
                    SmallChunks.LaunchGroup(game.Rand.Next(3), game.LevelControllerAccess, pos, angle, Vector2.Zero, Vector2.One, true);
                    smallDieExplosionsCount++;
                }
                break;
        }

        // Rebuilt after movement on every frame so collisions use the new position.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
    }

    public override void Draw(SpriteBatch batch)
    {
        // DEAD is not listed, so a dead pie draws nothing.
        switch (currentState)
        {
            case STATES.DYING:
            case STATES.FLY_IN:
            case STATES.EXPAND:
            case STATES.IDLE:
            case STATES.FLY_OFF:
                base.Draw(batch);
                if (currentAnim != null)
                {
                    // A flash frame draws the normal sprite plus an additive white copy at 1.1×
                    // scale. It then counts down the flash and clears damageThisFrame, which
                    // reopens the powerup gate in TakeDamage.
                    if (damageFlashFrame > 0)
                    {
                        currentAnim.Draw(batch, this.Pos, angle, origin, Scale, ColorAccess);
                        currentAnim.DrawAdditive(batch, this.Pos, angle, origin, 1.1f * Scale, Color.White);
                        damageFlashFrame--;
                        damageThisFrame = false;
                    }
                    else
                        currentAnim.Draw(batch, this.Pos, angle, origin, Scale, ColorAccess);
                }
                break;
        }
    }



}
