/*
 * Runs one play session as a state machine, covering the menu, the game start, play, level
 * transitions, the ending and game over, and owns the fixed-size pools that hold every live game
 * object. Each frame, Update advances the state timers, eases the scroll speed toward its target,
 * moves the camera, adds to the travelled distance, then calls ActiveLevelUpdate. That updates the
 * level areas, checks for state changes, updates the players' pieces and every pool, and finally
 * runs collision. DrawAll layers the same pools by state. State changes go through the
 * CurrentState setter, which also stops music, plays sounds, submits scores and clears objects.
 * The constructor must run before LoadContent, and LoadContent before SetLevelStart and the
 * per-frame calls, because the later steps use the arrays and actors that the earlier ones create.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class LevelController
{
    /// <summary>
    /// Session states. Every change except the initial field value is made by assigning
    /// CurrentState, so that the exit and entry actions in its setter run.
    /// </summary>
    protected enum STATES
    {
        INIT_OBJECTS,
        MENU,
        NEW_GAME_STARTING,
        NEW_GAME_STARTING_LEVEL,
        PLAYING,
        LEVEL_WRAPUP,
        LEVEL_DIFFICULTY_CHANGE,
        LEVEL_GAME_BEATEN_WAIT,
        LEVEL_GAME_BEATEN,
        LEVEL_TRIAL_OVER,
        LEVEL_TRANSITION,
        GAME_OVER_DEAD,
        GAME_OVER_DEAD_WAIT,
        GAME_OVER_EXIT,
    }

    /// <summary>
    /// SelectDifficulty maps only the three campaign values. Any other value, such as MAX, leaves
    /// the previous difficultyIndex and damageDifficultyMod in place.
    /// </summary>
    public enum GAME_TYPE
    {
        EASY_CAMPAIGN,
        NORMAL_CAMPAIGN,
        HARD_CAMPAIGN,
        MAX
    }

    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed controller.
    /// </summary>
    public static LevelController staticThis = null;

    public static bool lifeCheat = false;
    /// <summary>
    /// When false, RunCollision skips the whole score-object pickup pass, so dropped points can't
    /// be eaten or credited.
    /// </summary>
    public static bool dropPoints = true;
    public bool DroppingPoints()
    {
        return dropPoints;
    }

    /// <summary>
    /// The constructor moves this to MENU at once through the property, and LoadContent sets
    /// INIT_OBJECTS again only while it loads assets.
    /// </summary>
    protected STATES currentState = STATES.INIT_OBJECTS;
    /// <summary>
    /// Setting a value first zeroes both state timers, then runs the exit action for the old state,
    /// then the entry action for the new one. Assigning the state it already has still resets the
    /// timers and repeats the entry actions. Writing currentState directly would skip all of this,
    /// and checks such as trialOverTime or the 30-unit ending timeout would then measure from the
    /// wrong moment.
    /// </summary>
    protected STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            // Because the timers restart here, currentStateTime always means time spent in the
            // current state. ChangeLevelTest and Update compare it against their thresholds.
            currentStateTime = 0;
            noModCurrentStateTime = 0;
            // This switch runs before the assignment below, so it sees the state being left.
            // Leaving PLAYING for any state stops the music.
            switch (currentState)
            {
                case STATES.PLAYING:
                    game.StopMusic();
                    break;
                default:
                    break;
            }
            currentState = value;
            switch (currentState)
            {
                case STATES.NEW_GAME_STARTING:
                    break;
                case STATES.PLAYING:
                    break;
                case STATES.LEVEL_WRAPUP:
                    break;
                case STATES.LEVEL_DIFFICULTY_CHANGE:
                    game.StopMusic();
                    game.PlaySound("difficulty_increase");
                    break;
                case STATES.LEVEL_TRIAL_OVER:
                    game.StopMusic();
                    showMessageLive = false;
                    game.PlaySound("game_finish");
                    break;
                // Entering the ending wait eases the scroll to a stop and launches mom at the
                // right edge of the target resolution, half way down. Update then waits for her to
                // collect the babies.
                case STATES.LEVEL_GAME_BEATEN_WAIT:
                    game.StopMusic();
                    SetScrollSpeedEnding();
                    mom.Launch(new Vector2(PorkGame.targetGraphicsWidth,PorkGame.targetGraphicsHeight*.5f));
                    break;
                // Scores are submitted once, on entering the beaten state and not during the wait
                // before it.
                case STATES.LEVEL_GAME_BEATEN:
                    AddNewScore();
                    break;
                case STATES.MENU:
                    break;
                // Both game-over entries run EndCleanup and submit scores. Each entry into either
                // state submits the scores again.
                case STATES.GAME_OVER_DEAD_WAIT:
                    EndCleanup();
                    AddNewScore();
                    break;
                case STATES.GAME_OVER_EXIT:
                    EndCleanup();
                    AddNewScore();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Write-only static setters. travelLevelDistance is the goal that the HUD progress meter and
    /// ChangeLevelTest compare travelLevelDistCurrent against.
    /// </summary>
    public static float TravelLevelTime
    {
        set 
        { 
            travelLevelTime = value;
        }
    }

    public static float TravelLevelDistance
    {
        set
        {
            travelLevelDistance = value;
        }
    }

    /// <summary>
    /// Grows by GetStepNoMod rather than GetStep, so it keeps counting at the unscaled rate while
    /// GAME_OVER_DEAD_WAIT slows frameTime.speedMod down to 0.01.
    /// </summary>
    float noModCurrentStateTime = 0;
    protected float currentStateTime = 0;
    /// <summary>
    /// Indexed by player pad index. Only nonzero entries are submitted as high scores.
    /// </summary>
    public long[] playerScore = new long[PorkGame.PLAYER_MAX];
        
    /// <summary>
    /// Chooses what the trial-over screen shows. True draws FrontMenu.needLiveStrs. ChangeLevelTest
    /// sets it when ShowMarketplace fails and clears it on A.
    /// </summary>
    bool showMessageLive = false;

    Texture2D hudBackTexture;
    Texture2D hudProgressTexture;
    Texture2D hudProgressHeads;
    public static Vector2 scoreStrScale = new Vector2(.35f, .35f);
    public static Vector2 nameStrScale = new Vector2(.25f, .3f);
    public static Vector2 startStrScale = new Vector2(.7f, .7f);
    public static Vector2 multStrScale = new Vector2(.9f, .7f);
    /// <summary>
    /// Fractions of viewport width, one per player slot.
    /// </summary>
    public static float[] playerHudXPerc = new float[] { .3f, .55f };
    public static Vector2 hudAddPos = new Vector2(6, 4);
    /// <summary>
    /// HudYPerc picks one of these two fractions of viewport height as the top of the HUD.
    /// </summary>
    public static float hudYPercHigh = .025f;
    public static float hudYPercLow = .1f;
    /// <summary>
    /// hudAlpha is kept between hudAlphaMin and hudAlphaMax by UpdatePlayerParts. The start and end
    /// fractions of viewport height set the band in which it fades.
    /// </summary>
    static float hudAlphaMax = 1.0f;
    static float hudAlphaMin = .2f;
    static float hudYPercStart = .6f;
    static float hudYPercEnd = .2f;
    public static Color hudDefaultColor = Color.White;
    public static float hudAlpha = hudAlphaMax;

    /// <summary>
    /// Measured in the same units as currentStateTime. Trial-over input is ignored until this much
    /// time has passed, so a button held from play doesn't trigger anything.
    /// </summary>
    static float trialOverTime = 2;

    /// <summary>
    /// Returns 0.025 of the height when PorkGame.HUDPlacementHigh is set and 0.1 otherwise. DrawHUD
    /// and DrawBossMeter multiply it by the viewport height.
    /// </summary>
    public static float HudYPerc()
    {

        if (PorkGame.HUDPlacementHigh)
        {
            return hudYPercHigh;
        }
        else
        {
            return hudYPercLow;
        }
    }

    /// <summary>
    /// The speed while playing, in world units per unit of frame step. The ending and intro targets
    /// are both zero, so those phases ease the scroll to a standstill.
    /// </summary>
    const float scrollSpeedDefault = 130f;
    const float scrollSpeedEnding = 0;
    const float scrollSpeedIntro = 0;
    /// <summary>
    /// scrollSpeed is the live value. scrollSpeedTarget is where ScrollSpeedHitTarget is heading.
    /// scrollSpeedUpdated arms that easing and is cleared once the target is reached.
    /// </summary>
    public static float scrollSpeed = 0;
    public static float scrollSpeedTarget = scrollSpeed;
    static bool scrollSpeedUpdated = false;
    /// <summary>
    /// Current speed as a fraction of the target. For example, 65 against 130 gives 0.5. A zero
    /// target returns 0 rather than dividing by zero, which is the usual case during the intro and
    /// ending.
    /// </summary>
    public static float ScrollSpeedNormal()
    {
        if (scrollSpeedTarget != 0)
        {
            return scrollSpeed / scrollSpeedTarget;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Fraction of the normal playing speed, for example 65 / 130 = 0.5. The divisor is a nonzero
    /// constant, so no guard is needed.
    /// </summary>
    public static float ScrollSpeedPercentDefault()
    {
        return scrollSpeed / scrollSpeedDefault;
    }

    /// <summary>
    /// Ease rates per unit of step. The scroll speeds up at 100 and slows at 35. A hurt baby cuts
    /// speed at 300.
    /// </summary>
    static float scrollAcc = 100;
    static float scrollDec = 35;
    static float scrollDecBabyHurt = 300;
    /// <summary>
    /// Moves scrollSpeed toward its target at scrollAcc or scrollDec times the step, and clamps on
    /// overshoot. For example, from 0 toward 130 with a step of 0.5 the speed goes 50, 100, then
    /// 150, which clamps to 130 and disarms the easing. When the flag is clear the speed is left
    /// alone, so a direct change to scrollSpeed stays put.
    /// </summary>
    private void ScrollSpeedHitTarget(FrameTime frameTime)
    {
        if (scrollSpeedUpdated)
        {
            if (scrollSpeed < scrollSpeedTarget)
            {
                scrollSpeed += scrollAcc * frameTime.GetStep();
                if (scrollSpeed >= scrollSpeedTarget)
                {
                    scrollSpeedUpdated = false;
                    scrollSpeed = scrollSpeedTarget;
                }
            }
            // This is a separate if and not an else. After the clamp above, the speed equals the
            // target, so this block is skipped in the same frame.
            if (scrollSpeed > scrollSpeedTarget)
            {
                scrollSpeed -= scrollDec * frameTime.GetStep();
                if (scrollSpeed <= scrollSpeedTarget)
                {
                    scrollSpeedUpdated = false;
                    scrollSpeed = scrollSpeedTarget;
                }
            }
        }
    }

    /// <summary>
    /// These only set the target and arm the easing. The speed itself changes gradually in Update
    /// through ScrollSpeedHitTarget.
    /// </summary>
    public void SetScrollSpeedDefault()
    {
        scrollSpeedUpdated = true;
        scrollSpeedTarget = scrollSpeedDefault;
    }

    public void SetScrollSpeedEnding()
    {
        scrollSpeedUpdated = true;
        scrollSpeedTarget = scrollSpeedEnding;
    }

    public void SetScrollSpeedIntro()
    {
        scrollSpeedUpdated = true;
        scrollSpeedTarget = scrollSpeedIntro;
    }

    /// <summary>
    /// Drops the speed at once by 300 times the step, floored at 0, then sets the default target so
    /// the scroll recovers at scrollAcc. For example, 130 with a step of 0.1 becomes 100, then
    /// climbs back by 100 per unit of step.
    /// </summary>
    public void SetScrollSpeedBabyHurt(float timestep)
    {
        scrollSpeedUpdated = true;
        scrollSpeed -= scrollDecBabyHurt * timestep;
        if (scrollSpeed <= 0)
        {
            scrollSpeed = 0;
        }
        scrollSpeedTarget = scrollSpeedDefault;
    }
    
    /// <summary>
    /// Each pool is a fixed array. Its current count is a high-water mark that bounds the update,
    /// draw and collision loops. It starts at the array length so the first frames scan every slot.
    /// GameObj.UpdateAll receives the count by ref, and the New* methods raise it when they fill a
    /// slot beyond it.
    /// </summary>
    static int maxEnemies = 50;
    int currentMaxEnemies = maxEnemies;
    Enemy[] enemyList = null;
    public int CurrentMaxEnemies
    {
        get
        {
            return currentMaxEnemies;
        }
    }
    
    static int maxFrontAnimObjs = 20;
    int currentFrontAnimObjs = maxFrontAnimObjs;
    AnimObj[] frontAnimList = null;
    public int CurrentFrontAnimObjs
    {
        get
        {
            return currentFrontAnimObjs;
        }
    }

    static int maxBackAnimObjs = 20;
    int currentBackAnimObjs = maxBackAnimObjs;
    AnimObj[] backAnimList = null;
    public int CurrentBackAnimObjs
    {
        get
        {
            return currentBackAnimObjs;
        }
    }

    /// <summary>
    /// Single-instance actors created in the constructor, with content loaded in LoadContent. Their
    /// accessors hand the same instances to other code.
    /// </summary>
    Caterpillar caterpillar = null;
    public Caterpillar CaterpillarAccess
    {
        get
        {
            return caterpillar;
        }
    }
    
    Mom mom = null;
    public Mom MomAccess
    {
        get
        {
            return mom;
        }
    }

    Stork stork = null;
    public Stork StorkAccess
    {
        get
        {
            return stork;
        }
    }

    SignPost signpost;
    public SignPost SignPostAccess
    {
        get
        {
            return signpost;
        }
    }

    TitleName titleName;
    public TitleName TitleNameAccess
    {
        get
        {
            return titleName;
        }
    }

    TutorialDream tutorialDream;
    public TutorialDream TutorialDreamAccess
    {
        get
        {
            return tutorialDream;
        }
    }

    SunWhole sunWhole;
    public SunWhole SunWholeAccess
    {
        get
        {
            return sunWhole;
        }
    }
    
    static int maxScoreObjs = 50;
    int currentMaxScoreObjs = maxScoreObjs;
    ScoreObj[] scoreList = null;
    
    static int maxEnemyShots = 50;
    int currentMaxEnemyShots = maxEnemyShots;
    EnemyShot[] enemyShots = null;

    static int maxPowerups = 30;
    int currentMaxPowerups = maxPowerups;
    Powerup[] powerupList = null;

    static int maxFx = 200;
    int currentMaxFx = maxFx;
    FxObj[] fxList = null;
    
    static int shipStartNum = 1;
    static float shipStartDist = 30;
    /// <summary>
    /// Picked by Baby.GetNewBabyName in SetLevelStart, drawn under the score in DrawHUD and
    /// submitted with each high score.
    /// </summary>
    public string babyName = "";
    /// <summary>
    /// NewBaby refuses to add a baby once Baby.totalCombinedLiveCount reaches this cap, which is
    /// also the array length.
    /// </summary>
    static public int maxBabies = 5;
    int maxBabiesAllowedCurrent = 1;
    /// <summary>
    /// UpdatePlayerParts sets this every frame to the last non-deleted slot plus one, or 0 when
    /// there are none. NewBaby raises it straight away so a new baby is visited in the same frame.
    /// </summary>
    public int currentMaxBabies = 0;
    Baby[] babies = null;

    int playerCount = 0;
    public int PlayerCount
    {
        get
        {
            return playerCount;
        }
    }

    protected PorkGame game;
    
    /// <summary>
    /// Static list of areas. The constructor fills it with a single Level1Area. levelArea is the
    /// active area. lastArea is the one fading out during a transition and is null otherwise.
    /// </summary>
    static LevelArea[] levelAreas = null;
    LevelArea levelArea = null;
    LevelArea lastArea = null;
    int levelIndex = 0;
    public LevelArea LevelAreaAccess
    {
        get
        {
            return levelArea;
        }
    }

    /// <summary>
    /// travelLevelDistCurrent grows by scrollSpeed times the step in every Update. SetLevelStart
    /// resets it to 0.
    /// </summary>
    static float travelLevelTime = 0;
    static float travelLevelDistCurrent = 0;
    static float travelLevelDistance = 0;

    // difficulty stuff below
    public const int difficultyLoop = 2;
    /// <summary>
    /// difficultyIndex takes the value 1, 2 or 4. DifficultyUse turns these into 0, 1 or 3.
    /// HardModePlus compares against 4 plus an offset.
    /// </summary>
    public const int difficultyEasy = 1;
    public const int difficultyNormal = 2;
    public const int difficultyHard = 4;
    int difficultyIndex = difficultyEasy;
    static float difficultyChangeTime = 5;
    /// <summary>
    /// Static, so it applies globally. SelectDifficulty sets it to 1.4 for easy, 0.9 for normal or
    /// 0.6 for hard.
    /// </summary>
    public static float damageDifficultyMod = 1.0f;
    public const float damageDifficultyModEasy = 1.4f;
    public const float damageDifficultyModNormal = 0.9f;
    public const float damageDifficultyModHard = 0.6f;
    public const float damageDifficultyModLoop = 1.0f;
    public const float damageDifficultyModLoopSub = 0.1f;
    public const float damageDifficultyModLoopMin = .55f;
    GAME_TYPE gameType = GAME_TYPE.EASY_CAMPAIGN;
    public GAME_TYPE GameType
    {
        get
        {
            return gameType;
        }
        set
        {
            gameType = value;
        }
    }
    
    HowToScreens howtoPlayIntro;
    public HowToScreens HowToPlayIntro
    {
        get
        {
            return howtoPlayIntro;
        }
    }

    /// <summary>
    /// Gives 0 for easy, 1 for normal and 3 for hard.
    /// </summary>
    public int DifficultyUse
    {
        get
        {
            return difficultyIndex - 1;//1 =Easy 2 = Med 4 = Hard
        }
    }

    public bool EasyMode()
    {
        return difficultyIndex == difficultyEasy;
    }

    public bool NormalMode()
    {
        return difficultyIndex == difficultyNormal;
    }

    /// <summary>
    /// True for both normal (2) and hard (4), because the test is &gt;=.
    /// </summary>
    public bool NormalModeAndOn()
    {
        return difficultyIndex >= difficultyNormal;
    }

    /// <summary>
    /// HardModePlus(0) is true only in hard. Any positive plus needs an index above 4, which
    /// SelectDifficulty never assigns, so it returns false.
    /// </summary>
    public bool HardModePlus(int plus)
    {
        return difficultyIndex >= difficultyHard+plus;
    }
    
    /// <summary>
    /// Makes levelAreas[levelIndex] active and preps it for combat. Clearing lastArea stops any
    /// fading area from being drawn, updated or told about camera changes.
    /// </summary>
    public void SetupFirstLevelArea()
    {
        levelArea = levelAreas[levelIndex];
        levelArea.PrepForCombat();
        lastArea = null;
    }

    /// <summary>
    /// game is assigned before the first state change because the setter's cases call into it. The
    /// static counters on Baby, PlayerShipPowerup and SmallFighter are reset so that a new
    /// controller doesn't inherit the previous session's counts or refire time.
    /// </summary>
    public LevelController(PorkGame newGame)
    {
        staticThis = this;
        game = newGame;

        CurrentState = STATES.MENU;
        game.FrameTimeAccess.speedMod = 1;
        FrameTime.realTime = 1;
        levelAreas = new LevelArea[1];
        levelAreas[0] = new Level1Area(game, this);
        levelIndex = 0;
        SetupFirstLevelArea();

        enemyList = new Enemy[maxEnemies];
        frontAnimList = new AnimObj[maxFrontAnimObjs];
        backAnimList = new AnimObj[maxBackAnimObjs];
        scoreList = new ScoreObj[maxScoreObjs];
        enemyShots = new EnemyShot[maxEnemyShots];
        powerupList = new Powerup[maxPowerups];
        fxList = new FxObj[maxFx];

        babies = new Baby[maxBabies];
        howtoPlayIntro = new HowToScreens(newGame);

        caterpillar = new Caterpillar();
        SetupSun();

        stork = new Stork();
        signpost = new SignPost();
        titleName = new TitleName();
        tutorialDream = new TutorialDream();
		mom = new Mom();

        Baby.totalCombinedLiveCount = 0;
        PlayerShipPowerup.totalPowerups = 0;
        SmallFighter.useGunRefireTime = SmallFighter.startGunRefireTime;
    }

	private void SetupSun()
	{
		sunWhole = new SunWhole();
	}

    /// <summary>
    /// Reads gameType, so GameType must be set before SetLevelStart calls this.
    /// </summary>
    private void SelectDifficulty()
    {
        switch (gameType)
        {
            case GAME_TYPE.EASY_CAMPAIGN:
                damageDifficultyMod = damageDifficultyModEasy;
                difficultyIndex = difficultyEasy;
                break;
            case GAME_TYPE.NORMAL_CAMPAIGN:
                damageDifficultyMod = damageDifficultyModNormal;
                difficultyIndex = difficultyNormal;
                break;
            case GAME_TYPE.HARD_CAMPAIGN:
                damageDifficultyMod = damageDifficultyModHard;
                difficultyIndex = difficultyHard;
                break;
        }
    }

    public void SaveGame(FileStream fs)
    {
    }

    public void LoadGame(BinaryReader sr)
    {
    }

    /// <summary>
    /// Loads each area's content, preloads the shared assets for every object class, then fills the
    /// first area's opening flower screen once all the PreLoad calls above have run. The state is
    /// held at INIT_OBJECTS while loading and returned to MENU at the end. Neither transition has
    /// any side effect in the setter.
    /// </summary>
    public void LoadContent(ContentManager content, GraphicsDeviceManager graphics)
    {
        CurrentState = STATES.INIT_OBJECTS;

        for (int i = 0; i < levelAreas.Length; i++)
        {
            levelAreas[i].LoadContent(content, graphics);
        }

        Baby.PreLoad(content, game);
        caterpillar.LoadContent(content, game);
        SmallFighter.PreLoad(content, game);
        WaterMine.PreLoad(content, game);
        Bumblebee.PreLoad(content, game);
        AnimFlower1.PreLoad(content, game);
        AnimFlower2.PreLoad(content, game);
        AnimFlower3.PreLoad(content, game);
        AnimFlower4.PreLoad(content, game);
        AnimFlower5.PreLoad(content, game);
        AnimFlower6.PreLoad(content, game);
		sunWhole.LoadContent(content, game);
        stork.LoadContent(content, game);
        signpost.LoadContent(content, game);
        titleName.LoadContent(content, game);
        tutorialDream.LoadContent(content, game);
		mom.LoadContent(content, game);

        FloorChunk1.PreLoad(content, game);
        FloorChunk2.PreLoad(content, game);
        FloorChunk3.PreLoad(content, game);
        FloorChunk4.PreLoad(content, game);
        FloorChunk5.PreLoad(content, game);
        WarningIcon.PreLoad(content, game);
        ScoreObj.PreLoad(game.spriteFontBitmap, content, game);
        CloudGroups.PreLoad(content, game);

        // Fills only levelAreas[0], which is the only area the constructor creates.
        levelAreas[0].flowerWave.PopulateInitialScreen();

        hudBackTexture = content.Load<Texture2D>("menus/hud_player");
        hudProgressTexture = content.Load<Texture2D>("textures/progress_meter");
        hudProgressHeads = content.Load<Texture2D>("textures/hud_heads");

        howtoPlayIntro.LoadContent(
            game.spriteFont,
            content, 
            graphics);

        CurrentState = STATES.MENU;
    }

    /// <summary>
    /// Positions are in pixels.
    /// </summary>
    public void InitTitleArt()
    {
        titleName.Launch(new Vector2(170, 50));
        tutorialDream.Launch(new Vector2(490, 100));
    }

    /// <summary>
    /// Does nothing when no area is active.
    /// </summary>
    public void StartCurrentMusic()
    {
        if (levelArea != null)
        {
            levelArea.TryPlayMusic();
        }
    }

    /// <summary>
    /// Stops the scroll and music and marks the area PLAYERS_DEAD. Babies are flagged Deleted
    /// before their slots are cleared, so anything else still holding one sees it as gone. Enemies
    /// and animation objects are removed only while not dead, so dead entries stay in their slots.
    /// </summary>
    private void EndGameplay()
    {
        SetScrollSpeedEnding();
        game.StopMusic();
        levelArea.CurrentState = LevelArea.STATES.PLAYERS_DEAD;

        for (int i = 0; i < babies.Length; i++)
        {
            if (babies[i] != null)
            {
                babies[i].Deleted = true;
            }
            babies[i] = null;
        }

        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i] != null && !enemyList[i].IsDead())
            {
                enemyList[i] = null;
            }
        }
        for (int i = 0; i < frontAnimList.Length; i++)
        {
            if (frontAnimList[i] != null && !frontAnimList[i].IsDead())
            {
                frontAnimList[i] = null;
            }
        }
        for (int i = 0; i < backAnimList.Length; i++)
        {
            if (backAnimList[i] != null && !backAnimList[i].IsDead())
            {
                backAnimList[i] = null;
            }
        }   
    }

    /// <summary>
    /// Clears the special tags for this game type, then submits every nonzero player score with the
    /// baby name, difficulty index and 1-based level number. Players scoring zero are skipped.
    /// trophyUnlock is false on every path. The long score is cast to int. In C#'s default
    /// unchecked context a value above 2,147,483,647 wraps.
    /// </summary>
    private void AddNewScore()
    {
        game.ScoreMenuAccess.ClearSpecialTags(gameType);
        for (int i = 0; i < playerScore.Length; i++)
        {
            if (playerScore[i] != 0)
            {
                bool trophyUnlock = false;
                if (FrontMenu.playerJoinedIndices[i] == -1)
                {
                    trophyUnlock = false;
                }
                game.AddNewHighscore(babyName, difficultyIndex, (int)playerScore[i], 1, levelIndex + 1, trophyUnlock);
            }
        }
    }

    public void ResetToInitialPositions(Camera2D camera)
    {
        for (int i = 0; i < levelAreas.Length; i++)
        {
            levelAreas[i].ResetToInitialPositions(camera);
        }
    }

    /// <summary>
    /// Read-only state checks for other code. Only SetGameOverExit changes state, through the
    /// setter, so its cleanup and score submission run.
    /// </summary>
    public bool GameBeatenWaiting()
    {
        return currentState == STATES.LEVEL_GAME_BEATEN;
    }
    public bool PlayingActive()
    {
        return currentState == STATES.PLAYING;
    }
    public bool GameOverDead()
    {
        return currentState == STATES.GAME_OVER_DEAD;
    }
    public bool GameOverExit()
    {
        return currentState == STATES.GAME_OVER_EXIT;
    }
    public void SetGameOverExit()
    {
        CurrentState = STATES.GAME_OVER_EXIT;
    }

    /// <summary>
    /// The state changes first, so leaving PLAYING stops the music through the setter. Then the
    /// objects are cleared and the caterpillar is sent to sleep.
    /// </summary>
    public void SetMenuAfterHighScores()
    {
        CurrentState = STATES.MENU;
        EndCleanup();
        caterpillar.GoToSleep();
    }

    /// <summary>
    /// Runs on entering either game-over state. It matches EndGameplay for babies and enemies but
    /// clears live score objects instead of the animation lists. The active area must exist,
    /// because its state is written without a null check.
    /// </summary>
    public void EndCleanup()
    {
        SetScrollSpeedEnding();
        game.StopMusic();
        levelArea.CurrentState = LevelArea.STATES.PLAYERS_DEAD;

        for (int i = 0; i < babies.Length; i++)
        {
            if (babies[i] != null)
            {
                babies[i].Deleted = true;
            }
            babies[i] = null;
        }

        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i] != null && !enemyList[i].IsDead())
            {
                enemyList[i] = null;
            }
        }
        for (int i = 0; i < scoreList.Length; i++)
        {
            if (scoreList[i] != null && !scoreList[i].IsDead())
            {
                scoreList[i] = null;
            }
        }
    }

    public void StartFirstLevel()
    {
        CurrentState = STATES.NEW_GAME_STARTING_LEVEL;
    }

    /// <summary>
    /// Order matters. The player count is stored, the state entered, then SelectDifficulty reads
    /// gameType. The scroll targets 0 for the intro, the progress distance restarts at 0, the title
    /// art is hidden and the stork launched at the origin. A fresh baby name is drawn for this run.
    /// </summary>
    public void SetLevelStart(int newPlayerCount)
    {
        playerCount = newPlayerCount;
        PorkGame.piesEatenThisPlaythrough = 0;
        CurrentState = STATES.NEW_GAME_STARTING;
        SelectDifficulty();
        SetScrollSpeedIntro();
        levelArea.CurrentState = LevelArea.STATES.STARTING_NEW_GAME;
        travelLevelDistCurrent = 0;

        titleName.TurnOff();
        tutorialDream.TurnOff();

        stork.Launch(Vector2.Zero);
        babyName = Baby.GetNewBabyName();
    }

    /// <summary>
    /// Forwards to the fading area as well, so both areas track the same camera during a
    /// transition.
    /// </summary>
    public void CameraChanged(Camera2D camera)
    {
		if (lastArea != null)
		{
			lastArea.CameraChanged(camera);
		}
		levelArea.CameraChanged(camera);
    }

    /// <summary>
    /// Pool insertion pattern shared by the New* methods. The first null or Deleted slot from index
    /// 0 takes the object. Any later free slot whose Deleted entry has the same id is nulled, so
    /// one object isn't left in two slots. The high-water count is raised to cover the slot. For
    /// example, with [A, null, B deleted] the object goes to slot 1 and the count becomes 2. This
    /// version returns false without scanning once the live count reaches maxBabies.
    /// </summary>
    public bool NewBaby(Baby newShip)
    {
        int firstFreeIndex = -1;
        if (Baby.totalCombinedLiveCount < maxBabies)
        {
            for (int i = 0; i < babies.Length; i++)
            {
                if (babies[i] == null || babies[i].Deleted)
                {
                    if (firstFreeIndex == -1)
                    {
                        firstFreeIndex = i;
                        babies[i] = newShip;
                    }
                    else if (babies[i] != null && babies[i].id == newShip.id)
                    {
                        babies[i] = null;
                    }
                }
            }
        }

        // When nothing is placed, firstFreeIndex stays at -1, the count is untouched and the call
        // returns false.
        if (firstFreeIndex >= currentMaxBabies)
        {
            currentMaxBabies = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Same placement as NewBaby with no live-count cap. It fails only when all 50 slots hold
    /// objects that aren't deleted.
    /// </summary>
    public bool NewEnemyShot(EnemyShot newEnemyShot)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < enemyShots.Length; i++)
        {
            if (enemyShots[i] == null || enemyShots[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    enemyShots[i] = newEnemyShot;
                }
                else if (enemyShots[i] != null && enemyShots[i].id == newEnemyShot.id)
                {
                    enemyShots[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxEnemyShots)
        {
            currentMaxEnemyShots = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    public bool NewPowerup(Powerup newPowerup)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < powerupList.Length; i++)
        {
            if (powerupList[i] == null || powerupList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    powerupList[i] = newPowerup;
                }
                else if (powerupList[i] != null && powerupList[i].id == newPowerup.id)
                {
                    powerupList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxPowerups)
        {
            currentMaxPowerups = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Fills the first free of 200 slots and raises currentMaxFx to cover it.
    /// </summary>
    public bool NewFx(FxObj newFx)
    {
        int firstFreeIndex = -1;
        if (newFx.Deleted)
        {
            firstFreeIndex = -1;
        }
        for (int i = 0; i < fxList.Length; i++)
        {
            if (fxList[i] == null || fxList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    fxList[i] = newFx;
                }
                else if (fxList[i] != null && fxList[i].id == newFx.id)
                {
                    fxList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxFx)
        {
            currentMaxFx = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Uses the lowest free slot, so enemies pack toward the start of the array and the high-water
    /// count stays small.
    /// </summary>
    public bool NewEnemy(Enemy newEnemy)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (newEnemy.id == 624)
            {
                int check = 0;
                check++;
            }
            if (enemyList[i] == null || enemyList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    enemyList[i] = newEnemy;
                }
                else if (enemyList[i] != null && enemyList[i].id == newEnemy.id)
                {
                    enemyList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxEnemies)
        {
            currentMaxEnemies = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    public bool NewFrontAnimObj(AnimObj newAnimObj)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < frontAnimList.Length; i++)
        {
            if (frontAnimList[i] == null || frontAnimList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    frontAnimList[i] = newAnimObj;
                }
                else if (frontAnimList[i] != null && frontAnimList[i].id == newAnimObj.id)
                {
                    frontAnimList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentFrontAnimObjs)
        {
            currentFrontAnimObjs = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    public bool NewBackAnimObj(AnimObj newAnimObj)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < backAnimList.Length; i++)
        {
            if (backAnimList[i] == null || backAnimList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    backAnimList[i] = newAnimObj;
                }
                else if (backAnimList[i] != null && backAnimList[i].id == newAnimObj.id)
                {
                    backAnimList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentBackAnimObjs)
        {
            currentBackAnimObjs = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Scans from the end, so the new enemy takes the highest free slot, and lower Deleted slots
    /// with the same id are nulled. Filling slot 49 raises currentMaxEnemies to 50 at once, so
    /// every loop bounded by it then covers the whole array.
    /// </summary>
    public bool NewEnemyOnTop(Enemy newEnemy)
    {
        int firstFreeIndex = -1;
        for (int i = enemyList.Length - 1; i >= 0; i--)
        {
            if (newEnemy.id == 624)
            {
                int check = 0;
                check++;
            }
            if (enemyList[i] == null || enemyList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    enemyList[i] = newEnemy;
                }
                else if (enemyList[i] != null && enemyList[i].id == newEnemy.id)
                {
                    enemyList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxEnemies)
        {
            currentMaxEnemies = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Same pattern for score pickups. RunCollision only checks slots below currentMaxScoreObjs.
    /// </summary>
    public bool NewScoreObj(ScoreObj newScore)
    {
        int firstFreeIndex = -1;
        for (int i = 0; i < scoreList.Length; i++)
        {
            if (scoreList[i] == null || scoreList[i].Deleted)
            {
                if (firstFreeIndex == -1)
                {
                    firstFreeIndex = i;
                    scoreList[i] = newScore;
                }
                else if (scoreList[i] != null && scoreList[i].id == newScore.id)
                {
                    scoreList[i] = null;
                }
            }
        }

        if (firstFreeIndex >= currentMaxScoreObjs)
        {
            currentMaxScoreObjs = firstFreeIndex + 1;
        }
        return firstFreeIndex > -1;
    }

    /// <summary>
    /// Compares squared distances, which keeps the same order without square roots. Ties keep the
    /// lower index because the test is strictly less than. If no live, undeleted baby is found,
    /// nearShip is left as the caller passed it.
    /// </summary>
    public void GetClosestShip(ref Baby nearShip, Vector2 checkPos)
    {
        float currentDist = 9999999f;
        int index = -1;
        for (int i = 0; i < currentMaxBabies; i++)
        {
            if (babies[i] != null && !babies[i].IsDead() && !babies[i].Deleted)
            {
                float newDist = Vector2.DistanceSquared(babies[i].Pos, checkPos);
                if (newDist < currentDist)
                {
                    index = i;
                    currentDist = newDist;
                }
            }
        }
        if (index > -1)
        {
            nearShip = babies[index];
        }
    }

    /// <summary>
    /// Ground is drawn first for the active area and then for any fading one, and then the
    /// per-state layers. DrawTop ends and restarts the batch, so the caller must have begun it and
    /// must end the replacement batch.
    /// </summary>
    public void DrawAll(SpriteBatch batch)
    {
        levelArea.DrawGround(batch);
        if (lastArea != null)
        {
            lastArea.DrawGround(batch);
        }

        switch (currentState)
        {
            case STATES.MENU:
                DrawTop(batch);
                break;
            case STATES.NEW_GAME_STARTING:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUD(batch);
                levelArea.DrawHUDGameStart(batch, levelIndex, difficultyIndex);
                DrawHUDAwards(batch);
                break;
            case STATES.NEW_GAME_STARTING_LEVEL:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUD(batch);
                levelArea.DrawHUDLevelTrans(batch, levelIndex, difficultyIndex);
                DrawHUDAwards(batch);
                break;
            case STATES.GAME_OVER_DEAD:
            case STATES.GAME_OVER_DEAD_WAIT:
                DrawShadows(batch);
                DrawTop(batch);
                break;
            case STATES.GAME_OVER_EXIT:
                DrawShadows(batch);
                DrawTop(batch);
                break;
            case STATES.PLAYING:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUD(batch);
                DrawHUDAwards(batch);
                break;
            case STATES.LEVEL_WRAPUP:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUD(batch);
                levelArea.DrawHUDLevelScores(batch, levelIndex, difficultyIndex);
                DrawHUDAwards(batch);
                break;
            case STATES.LEVEL_DIFFICULTY_CHANGE:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUDAwards(batch);
                break;
            case STATES.LEVEL_TRIAL_OVER:
                DrawShadows(batch);
                DrawTop(batch);
                DrawTrialOver(batch);
                break;
            case STATES.LEVEL_GAME_BEATEN_WAIT:
                DrawShadows(batch);
                DrawTop(batch);
                break;
            case STATES.LEVEL_GAME_BEATEN:
                DrawShadows(batch);
                DrawTop(batch);
                break;
            case STATES.LEVEL_TRANSITION:
                DrawShadows(batch);
                DrawTop(batch);
                DrawHUD(batch);
                levelArea.DrawHUDLevelTrans(batch, levelIndex, difficultyIndex);
                DrawHUDAwards(batch);
                break;
            default:
                break;

        }
    }

    void DrawStartLevelStr(SpriteBatch batch)
    {
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 pos = Vector2.Zero;
        pos = new Vector2(device.Viewport.X + device.Viewport.Width * .3f, device.Viewport.Y + device.Viewport.Height * .6f);
    }

    /// <summary>
    /// Each 100 health is one segment, capped at 20. For example, health 2550 with maximum 4000
    /// gives 25 and 40 segments, both clamped to 20.
    /// </summary>
    void DrawBossMeter(SpriteBatch batch, int health, int healthMax)
    {
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 pos = Vector2.Zero;

        pos = new Vector2(device.Viewport.X + device.Viewport.Width * .56f, device.Viewport.Y + device.Viewport.Height * HudYPerc()+0);
        int healthUse = 100;
        int healthCurrent = health / healthUse;
        int healthMaxCurrent = healthMax / healthUse;

        Color orange = new Color(Color.DarkGoldenrod.R, Color.DarkGoldenrod.G, Color.DarkGoldenrod.B, hudAlpha);
        Color gold = new Color(hudDefaultColor.R, hudDefaultColor.G, hudDefaultColor.B, hudAlpha);

        Vector2 lineMove = new Vector2(-10, 0);
        int maxLines = 20;
        if (healthMaxCurrent > maxLines)
        {
            healthMaxCurrent = maxLines;
        }
        if (healthCurrent > maxLines)
        {
            healthCurrent = maxLines;
        }
    }

    public void DrawHUDAwards(SpriteBatch batch)
    {
    }

    /// <summary>
    /// Draws only in PLAYING. percFadeIn rises from 0 to 1 over the first 1.5 units of the state
    /// and scales the Y positions, so the HUD slides down from the top edge. At 0.75 it sits half
    /// way. Positions are rounded to whole pixels.
    /// </summary>
    private void DrawHUD(SpriteBatch batch)
    {
        if (currentState == STATES.PLAYING)
        {
            float percFadeInTime = 1.5f;
            float percFadeIn = 1;
            if (currentStateTime < percFadeInTime)
            {
                percFadeIn = currentStateTime / percFadeInTime;
            }

                GraphicsDevice device = game.GraphicsDevice;
                Vector2 pos = Vector2.Zero;
                pos = new Vector2(device.Viewport.X + device.Viewport.Width * .035f, device.Viewport.Y + percFadeIn * device.Viewport.Height * HudYPerc());
            pos = MathHelp.RoundVector2(pos);
                // Only player 0's score is shown. The baby name sits 30 pixels below it.
                MenuObj.ShadowDrawString(batch, game.spriteFontMainSmall, "Score: " + playerScore[0].ToString(),
                    pos,
                     new Vector2(.7f), Color.White);

                MenuObj.ShadowDrawString(batch, game.spriteFont, 
                    babyName, pos+ new Vector2(0,30),
                    new Vector2(1f), Color.Yellow);

                // The progress bar is centred 15 pixels left of 70% of the width and 25 pixels
                // below the HUD line before fading.
                pos = new Vector2(device.Viewport.X + device.Viewport.Width * .7f - 15, device.Viewport.Y + percFadeIn*(device.Viewport.Height * HudYPerc()+25));
            pos = MathHelp.RoundVector2(pos);
            
            batch.Draw(hudProgressTexture, pos - new Vector2(hudProgressTexture.Width / 2, 0),
                Color.White);
            // Fraction of the level travelled. The moving head sits at leftX plus that fraction of
            // the bar width. For example, 0.25 on a 200-pixel bar puts it 50 pixels from the left.
            // The goal head is fixed at the right end.
            float perc = travelLevelDistCurrent/travelLevelDistance;
            float leftX = pos.X - hudProgressTexture.Width / 2;
            float rightX = pos.X + hudProgressTexture.Width / 2;
            pos = MathHelp.RoundVector2(pos);

            int headSize = hudProgressHeads.Height;
            Vector2 headSizeHalf = new Vector2(headSize / 2, headSize / 2);
            Vector2 goalPos = MathHelp.RoundVector2(new Vector2(leftX + perc * hudProgressTexture.Width, pos.Y) - headSizeHalf);
            // The goal head draws from the sprite sheet region starting one cell in. The moving
            // head below uses the first cell.
            batch.Draw(hudProgressHeads, new Vector2(rightX, pos.Y) - headSizeHalf,
                new Rectangle(headSize, 0, headSize * 2, headSize),
                Color.White);
            batch.Draw(hudProgressHeads, goalPos,
                new Rectangle(0, 0, headSize, headSize),
                Color.White);

        }
    }

    private void DrawEnding(SpriteBatch batch)
    {
        levelArea.DrawGenericBack(batch); 
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 pos = Vector2.Zero;
        pos = new Vector2(device.Viewport.X + device.Viewport.Width * .5f, device.Viewport.Y + device.Viewport.Height * .2f);
        Color useColor = Color.White;
        Vector2 useScale = new Vector2((game.Rand.Next(20) - 10) * 30 + pos.X, pos.Y);
    }

    /// <summary>
    /// Each line of the message is centred on the screen centre by subtracting half its scaled
    /// measured size. Each following line moves down 40 pixels.
    /// </summary>
    private void DrawTrialOver(SpriteBatch batch)
    {
        levelArea.DrawGenericBack(batch); 
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 pos = new Vector2(device.Viewport.X + device.Viewport.Width * .5f, device.Viewport.Y + device.Viewport.Height * .5f);


        if (showMessageLive)
        {
            Vector2 fontSize = new Vector2(.6f, .6f);
            for (int i = 0; i < FrontMenu.needLiveStrs.Length; i++)
            {
                MenuObj.ShadowDrawString(batch, game.spriteFont,
                    FrontMenu.needLiveStrs[i], pos - fontSize*.5f*game.spriteFont.MeasureString(FrontMenu.needLiveStrs[i]),
                    fontSize, Color.White);
                pos += new Vector2(0, 40);

            }
        }
    }

    /// <summary>
    /// Painter's order from back to front: floor chunks 3, 4 and 5, back animations, floor chunk 1,
    /// clouds, caterpillar, mom (during the ending only), floor chunk 2, front animations, babies,
    /// score objects, powerups, enemies, shots, effects, stork, signpost, then title art while the
    /// score menu is inactive. Pools are drawn up to their high-water counts. The static floor and
    /// cloud lists are drawn at full length.
    /// </summary>
    public virtual void DrawTop(SpriteBatch batch)
    {
        GameObj.DrawAll(batch, FloorChunk3.enemyList, FloorChunk3.enemyList.Length);
        GameObj.DrawAll(batch, FloorChunk4.enemyList, FloorChunk4.enemyList.Length);
        GameObj.DrawAll(batch, FloorChunk5.enemyList, FloorChunk5.enemyList.Length);
        GameObj.DrawAll(batch, backAnimList, currentBackAnimObjs);
        GameObj.DrawAll(batch, FloorChunk1.enemyList, FloorChunk1.enemyList.Length);
        GameObj.DrawAll(batch, CloudGroups.enemyList, CloudGroups.enemyList.Length);

        caterpillar.Draw(batch);

		if (currentState == STATES.LEVEL_GAME_BEATEN_WAIT ||
			currentState == STATES.LEVEL_GAME_BEATEN)
		{
			mom.Draw(batch);
		}

        GameObj.DrawAll(batch, FloorChunk2.enemyList, FloorChunk2.enemyList.Length);
        GameObj.DrawAll(batch, frontAnimList, currentFrontAnimObjs);
        GameObj.DrawAll(batch, babies, currentMaxBabies);
        GameObj.DrawAll(batch, scoreList, currentMaxScoreObjs);
        GameObj.DrawAll(batch, powerupList, currentMaxPowerups);
        GameObj.DrawAll(batch, enemyList, currentMaxEnemies);
        GameObj.DrawAll(batch, enemyShots, currentMaxEnemyShots);
        GameObj.DrawAll(batch, fxList, currentMaxFx);
        stork.Draw(batch);
        signpost.Draw(batch);

        if (game.ScoreMenuAccess.Inactive())
        {
            titleName.Draw(batch);
            tutorialDream.Draw(batch);
        }

        // Flushes everything above and starts a deferred NonPremultiplied batch, which the HUD
        // drawing after this call uses.
        batch.End();
        batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
    }
    public virtual void DrawShadows(SpriteBatch batch)
    {
    }

    /// <summary>
    /// Reports the amount back through newPoints as an int and adds the full long amount to the
    /// player's running total.
    /// </summary>
    void PlayerPointsCredited(int playerAwardIndex, long pointsCredited, ref int newPoints)
    {
        newPoints = (int)pointsCredited;
        long lastPoints = playerScore[playerAwardIndex];
        playerScore[playerAwardIndex] += pointsCredited;
    }

    /// <summary>
    /// An index of -1 means no player earned the points, and nothing is credited. A single award of
    /// 1,000,000 or more flags the million-points award as pending before crediting. The level's
    /// per-player score info receives the same amount.
    /// </summary>
    public void PlayerPointsAwarded(int playerAwardIndex, Vector2 awardPos, long pointsAwarded, ref int newPoints)
    {
        if (playerAwardIndex > -1)
        {
            if (pointsAwarded >= 1000000)
            {
                AwardsMenu.awardsReceivedPending[(int)AwardsMenu.AWARD_TYPES.MILL_POINTS_ENEMY] = true;
            }
            PlayerPointsCredited(playerAwardIndex, pointsAwarded, ref newPoints);
            levelArea.scoreInfoCurrent[playerAwardIndex].score += pointsAwarded;
        }
    }

    public void PlayerShipUpgraded(int playerAwardIndex, string messageStr)
    {

    }

    /// <summary>
    /// Only kill credit from a player with awardPointsDuringBoss set adds points, to both the
    /// running total and the level score info.
    /// </summary>
    public void EnemyShipDestroyed(DamageInfo damageInfo, Vector2 oldShipPos, Vector2 oldVel, int pointsAwarded, bool awardPointsDuringBoss)
    {
        if (damageInfo.PlayerPadIndex > -1)
        {
            if (awardPointsDuringBoss)
            {
                playerScore[damageInfo.PlayerPadIndex] += pointsAwarded;
                levelArea.scoreInfoCurrent[damageInfo.PlayerPadIndex].score += pointsAwarded;
                long addScore = (long)(pointsAwarded * damageInfo.ScoreMult);
            }
        }
    }

    /// <summary>
    /// Four passes test every live baby against enemies, enemy shots, powerups and score objects,
    /// each bounded by its pool's high-water count. DamageInfo.damageInfo is one shared object, so
    /// each Setup must be consumed by the next call before it is overwritten. Babies take damage
    /// only while PLAYING, so touches in the menu or ending don't hurt them. CollisionOn is checked
    /// again inside the inner loops because a hit on an earlier baby can turn it off.
    /// </summary>
    void RunCollision()
    {
        Baby.UpdateInterBabyCollision();

        Enemy checkEnemy = null;
        EnemyShot checkEnemyShot = null;
        Baby checkBaby = null;
        Powerup checkPowerup = null;
        ScoreObj checkScoreObj = null;

        for (int i = 0; i < currentMaxEnemies; i++)
        {
            checkEnemy = enemyList[i];
            if (checkEnemy != null && checkEnemy.CollisionOn() && !checkEnemy.IsDead() && !checkEnemy.Deleted)
            {
                for (int checkBabyIndex = 0; checkBabyIndex < currentMaxBabies; checkBabyIndex++)
                {
                    checkBaby = babies[checkBabyIndex];
                    if (checkBaby != null && checkEnemy.CollisionOn() && checkBaby.CollisionOn() && !checkBaby.Deleted)
                    {
                        if (checkBaby.CheckHitObj(checkEnemy))
                        {
                            // The baby hits the enemy first. Then the shared info is rebuilt with
                            // the enemy as source for the reverse hit.
                            DamageInfo.Setup(checkBaby.DamageAmount, checkBaby, checkBaby.PlayerPadIndex);
                            checkEnemy.TakeDamage(DamageInfo.damageInfo);
                            DamageInfo.Setup(checkEnemy.DamageAmount, checkEnemy, checkEnemy.PlayerPadIndex);
                            // Enemies whose contact doesn't do damage get HittingObj instead, and
                            // the baby takes nothing.
                            if (!checkEnemy.CollisionDoesDamage)
                            {
                                checkEnemy.HittingObj(checkBaby, DamageInfo.damageInfo, checkBaby.PlayerPadIndex);
                            }
                            else
                            {
                                if (currentState == STATES.PLAYING)
                                {
                                    checkBaby.TakeDamage(DamageInfo.damageInfo);
                                }
                                // Once the baby is deleted, no more babies are tested against this
                                // enemy this frame.
                                if (checkBaby.Deleted)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        for (int i = 0; i < currentMaxEnemyShots; i++)
        {
            checkEnemyShot = enemyShots[i];
            if (checkEnemyShot != null && checkEnemyShot.CollisionOn() && !checkEnemyShot.Deleted)
            {
                for (int checkBabyIndex = 0; checkBabyIndex < currentMaxBabies; checkBabyIndex++)
                {
                    checkBaby = babies[checkBabyIndex];
                    if (checkBaby != null && checkEnemyShot.CollisionOn() && checkBaby.CollisionOn() && !checkBaby.Deleted)
                    {
                        if (checkBaby.CheckHitObj(checkEnemyShot))
                        {
                            DamageInfo.Setup(checkBaby.DamageAmount, checkBaby, checkBaby.PlayerPadIndex);
                            checkEnemyShot.TakeDamage(DamageInfo.damageInfo);
                            DamageInfo.Setup(checkEnemyShot.DamageAmount, checkEnemyShot, checkEnemyShot.PlayerPadIndex);
                            if (currentState == STATES.PLAYING)
                            {
                                checkBaby.TakeDamage(DamageInfo.damageInfo);
                            }
                            if (checkBaby.Deleted)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        for (int i = 0; i < currentMaxPowerups; i++)
        {
            checkPowerup = powerupList[i];
            if (checkPowerup != null && checkPowerup.CollisionOn() && !checkPowerup.Deleted)
            {
                for (int checkBabyIndex = 0; checkBabyIndex < currentMaxBabies; checkBabyIndex++)
                {
                    checkBaby = babies[checkBabyIndex];
                    if (checkBaby != null && checkPowerup.CollisionOn() && checkBaby.CollisionOn() && !checkBaby.Deleted)
                    {
                        if (checkBaby.CheckHitObj(checkPowerup))
                        {
                            // The first baby to touch a powerup gets it, and the break stops any
                            // other baby collecting it in the same frame.
                            checkPowerup.HittingObj(checkBaby, DamageInfo.damageInfo, checkBaby.PlayerPadIndex);
                            break;
                        }
                    }
                }
            }
        }
        if (dropPoints)
        {
            for (int i = 0; i < currentMaxScoreObjs; i++)
            {
                checkScoreObj = scoreList[i];
                if (checkScoreObj != null && checkScoreObj.CollisionOn() && !checkScoreObj.Deleted)
                {
                    for (int checkBabyIndex = 0; checkBabyIndex < currentMaxBabies; checkBabyIndex++)
                    {
                        checkBaby = babies[checkBabyIndex];
                        if (checkBaby != null && checkScoreObj.CollisionOn() && checkBaby.CollisionOn() && !checkBaby.Deleted)
                        {
                            // Score pickups use the head hitbox. The baby eats, and the object's
                            // long point value is credited to that baby's player. The break allows
                            // one eater per object.
                            if (checkBaby.CheckHitObjHead(checkScoreObj))
                            {
                                checkScoreObj.HittingObj(checkBaby, DamageInfo.damageInfo, checkBaby.PlayerPadIndex);
                                checkBaby.DoEat();
                                int newPoints = (int)checkScoreObj.ScoreInt;
                                PlayerPointsAwarded(checkBaby.PlayerPadIndex, checkScoreObj.Pos, checkScoreObj.PointsAwardedLong, ref newPoints);
                                break;
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Counts a lost ship against the player's score info for the current area.
    /// </summary>
    public void ShipLost(int playerPadIndex)
    {
        levelArea.scoreInfoCurrent[playerPadIndex].shipsLost++;
    }

    /// <summary>
    /// Scans the whole array, not just the high-water count. It counts only enemies that are alive,
    /// not deleted, ValidEnemy and inside the screen test.
    /// </summary>
    public bool CheckForLiveEnemies()
    {
        int liveEnemyCount = 0;
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i] != null && !enemyList[i].IsDead() && !enemyList[i].Deleted && enemyList[i].ValidEnemy && !enemyList[i].OutsideScreenTest(enemyList[i].Pos))
            {
                liveEnemyCount++;
            }
        }
        return liveEnemyCount > 0;
    }

    /// <summary>
    /// Updates the single actors, updating mom only in the two ending states, then handles babies
    /// and the HUD fade.
    /// </summary>
    protected void UpdatePlayerParts(FrameTime frameTime)
    {
        if (currentState == STATES.LEVEL_GAME_BEATEN_WAIT ||
			currentState == STATES.LEVEL_GAME_BEATEN)
		{
			mom.Update(frameTime);
		}
        titleName.Update(frameTime);
        tutorialDream.Update(frameTime);
        signpost.Update(frameTime);
        stork.Update(frameTime);
		sunWhole.Update(frameTime);
        caterpillar.Update(frameTime);
        GameObj.UpdateHeadBobStatic(game, frameTime);

        for (int i = 0; i < FrontMenu.playerJoinedIndices.Length; i++)
        {
            if (FrontMenu.playerJoinedIndices[i] > -1)
            {
            }
        }

        // minPosY starts at the viewport height and drives hudAlpha below. The per-player lists
        // start at opposite extremes (minimum equal to viewport size, maximum 0) so that any
        // position would narrow them.
        float maxPosY = game.graphics.GraphicsDevice.Viewport.Height;
        float minPosY = maxPosY;
        int maxBabyIndex = -1;

        Vector2[] playerCenterMassList = new Vector2[PorkGame.PLAYER_MAX];
        float[] minPosXList = new float[PorkGame.PLAYER_MAX];
        float[] maxPosXList = new float[PorkGame.PLAYER_MAX];
        float[] minPosYList = new float[PorkGame.PLAYER_MAX];
        float[] maxPosYList = new float[PorkGame.PLAYER_MAX];
        int[] playerShipCountList = new int[PorkGame.PLAYER_MAX];
        int[] scoreNumbersOff = new int[PorkGame.PLAYER_MAX];

        int scoreCounter = 0;
        for (int i = 0; i < playerCenterMassList.Length; i++)
        {
            playerCenterMassList[i] = Vector2.Zero;
            playerShipCountList[i] = 0;
            minPosXList[i] = game.graphics.GraphicsDevice.Viewport.Width;
            maxPosXList[i] = 0;
            minPosYList[i] = game.graphics.GraphicsDevice.Viewport.Height;
            maxPosYList[i] = 0;
        }
        // The live count is rebuilt from non-deleted slots before the babies update, so it
        // reflects the start of the frame. NewBaby's cap, the game-over check in Update and the
        // ending wait all read it.
        Baby.totalCombinedLiveCount = 0;

        for (int i = 0; i < babies.Length; i++)
        {
            if (babies[i] != null)
            {
                if (!babies[i].Deleted)
                {
                    Baby.totalCombinedLiveCount++;
                }
            }
        }

        for (int i = 0; i < babies.Length; i++)
        {
            if (babies[i] != null && !babies[i].Deleted)
            {
                babies[i].Update(frameTime);
                maxBabyIndex = i;
            }
        }
        // Becomes 0 when no baby remains, which empties every baby loop in collision and drawing.
        currentMaxBabies = maxBabyIndex + 1;

        for (int i = 0; i < playerCount; i++)
        {
            // The average is taken only when the summed centre is nonzero.
            if (playerCenterMassList[i] != Vector2.Zero)
            {
                playerCenterMassList[i] /= playerShipCountList[i];
            }
            if (playerShipCountList[i] > levelArea.scoreInfoCurrent[i].shipMax)
            {
                levelArea.scoreInfoCurrent[i].shipMax = playerShipCountList[i];
            }

            float minPosXMove = maxPosXList[i] - minPosXList[i];
            if (minPosXList[i] >= maxPosXList[i])
            {
                minPosXMove = 1;
            }
            float minPosYMove = maxPosYList[i] - minPosYList[i];
            if (minPosYList[i] >= maxPosYList[i])
            {
                minPosYMove = 1;
            }
        }

        // Full alpha while minPosY is at or below 60% down the screen. Above 20% the alpha is the
        // minimum. In between it is interpolated by (minPosY - end) / start. For example, with a
        // height of 720, start is 432 and end is 144, so minPosY 288 gives 0.333 and an alpha of
        // about 0.47.
        float startYHUD = hudYPercStart * maxPosY;
        if (minPosY < startYHUD)
        {
            float endYHUD = hudYPercEnd * maxPosY;
            if (minPosY < endYHUD)
            {
                hudAlpha = hudAlphaMin;
            }
            else
            {
                hudAlpha = MathHelper.Lerp(hudAlphaMin, hudAlphaMax, (minPosY - endYHUD) / startYHUD);
            }
        }
        else
        {
            hudAlpha = hudAlphaMax;
        }

        hudDefaultColor = new Color(1, 1, 1, hudAlpha);

        int lastActiveIndex = 0;
        for (int i = 0; i < FrontMenu.playerJoinedIndices.Length; i++)
        {
            if (FrontMenu.playerJoinedIndices[i] > -1)
            {
                lastActiveIndex = i;
            }
        }
    }
    /// <summary>
    /// The active area becomes the fading one, and the area at levelIndex is set up to transition
    /// from it. ActiveLevelUpdate returns to PLAYING when that transition reports finished.
    /// </summary>
    private void TransLevelArea()
    {
        lastArea = levelArea;
        lastArea.StartFadeOut();
        levelArea = levelAreas[levelIndex];
        levelArea.SetupTransition(game.Camera,lastArea);

        CurrentState = STATES.LEVEL_TRANSITION;
    }
    /// <summary>
    /// PLAYING ends the game once the distance travelled passes the level distance. The trial-over
    /// screen waits trialOverTime and then polls every pad. If the message is showing, A hides it.
    /// Otherwise X opens the marketplace, showing the message when that fails, and B exits to
    /// GAME_OVER_EXIT. The difficulty pause moves on to a level transition after
    /// difficultyChangeTime.
    /// </summary>
    private void ChangeLevelTest()
    {
        if (currentState == STATES.PLAYING)
        {
            if (travelLevelDistCurrent > travelLevelDistance)
            {
                CurrentState = STATES.LEVEL_GAME_BEATEN_WAIT;
                return;
            }
        }
        if (currentState == STATES.LEVEL_TRIAL_OVER)
        {
            if (currentStateTime > trialOverTime)
            {
                for (int i = 0; i < game.currentGamePadStatesRaw.Length; i++)
                {
                    if (showMessageLive)
                    {
                        if (game.currentGamePadStatesRaw[i].Buttons.A == ButtonState.Pressed)
                        {
                            showMessageLive = false;
                        }
                    }
                    else
                    {
                        if (game.currentGamePadStatesRaw[i].Buttons.X == ButtonState.Pressed)
                        {
                            if (!game.ShowMarketplace(i))
                            {
                                showMessageLive = true;
                            }
                        }
                        if (game.currentGamePadStatesRaw[i].Buttons.B == ButtonState.Pressed)
                        {
                            CurrentState = STATES.GAME_OVER_EXIT;
                        }
                    }
                }
            }
        }
        else if (currentState == STATES.PLAYING)
        {
            return;
        }
        else if (currentState == STATES.LEVEL_DIFFICULTY_CHANGE)
        {
            if (currentStateTime > difficultyChangeTime)
            {
                TransLevelArea();
            }
        }
        else if (currentState == STATES.LEVEL_GAME_BEATEN)
        {
        }
    }

    /// <summary>
    /// Does nothing while paused, though Update still advances the state timers and scroll. The
    /// fading area is updated until it reports its fade finished and is then dropped. Pools update
    /// before RunCollision, so collisions use this frame's positions.
    /// </summary>
    private void ActiveLevelUpdate(FrameTime frameTime)
    {
        if (!frameTime.Paused)
        {
            if (lastArea != null)
            {
                lastArea.ActiveLevelUpdate(frameTime);
                if (lastArea.FinishedFadeOut())
                {
                    lastArea = null;
                }
            }
            if (levelArea.FinishedTransition())
            {
                CurrentState = STATES.PLAYING;
                levelArea.PrepForCombat();
            }

            levelArea.ActiveLevelUpdate(frameTime);
            ChangeLevelTest();
            UpdatePlayerParts(frameTime);
            
            // The floor and cloud lists share this throwaway counter because they are drawn at
            // full length and need no high-water mark.
            int decoFrontCount = 0;
            GameObj.UpdateAll(frameTime, scoreList, ref currentMaxScoreObjs);
            GameObj.UpdateAll(frameTime, enemyShots, ref currentMaxEnemyShots);
            GameObj.UpdateAll(frameTime, FloorChunk1.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, FloorChunk2.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, FloorChunk3.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, FloorChunk4.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, FloorChunk5.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, CloudGroups.enemyList, ref decoFrontCount);
            GameObj.UpdateAll(frameTime, enemyList, ref currentMaxEnemies);
            GameObj.UpdateAll(frameTime, frontAnimList, ref currentFrontAnimObjs);
            GameObj.UpdateAll(frameTime, backAnimList, ref currentBackAnimObjs);
            // Zeroed right before powerupList updates, so any count made during that update starts
            // from zero each frame.
            PlayerShipPowerup.totalPowerups = 0;
            GameObj.UpdateAll(frameTime, powerupList, ref currentMaxPowerups);
            GameObj.UpdateAll(frameTime, fxList, ref currentMaxFx);

            RunCollision();
        }
    }

    /// <summary>
    /// Timers, scroll easing, the camera move and the distance total run before the state switch in
    /// every state, menu included. The camera moves left by scrollSpeed times the step. Rotating by
    /// 0 leaves the vector unchanged.
    /// </summary>
    public virtual void Update(FrameTime frameTime)
    {
        currentStateTime += frameTime.GetStep();
        noModCurrentStateTime += frameTime.GetStepNoMod();

        ScrollSpeedHitTarget(frameTime);
        Vector2 moveGeneral = new Vector2(-scrollSpeed * frameTime.GetStep(), 0);
        moveGeneral = MathHelp.RotateVector(moveGeneral, 0);
        game.Camera.MoveGeneral(moveGeneral);
        travelLevelDistCurrent += scrollSpeed * frameTime.GetStep();

        switch (currentState)
        {
            case STATES.MENU:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.NEW_GAME_STARTING:
            case STATES.NEW_GAME_STARTING_LEVEL:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.GAME_OVER_EXIT:
                ActiveLevelUpdate(frameTime);
                break;
            // Slow motion on death. speedMod rises from 0.01 to 1 over 3 unscaled units, measured
            // with the unscaled timer so the slowdown doesn't stretch itself. At 1.5 it is about
            // 0.505. Afterwards normal speed is restored and the state moves to GAME_OVER_DEAD.
            case STATES.GAME_OVER_DEAD_WAIT:
                float endWait = 3;
                frameTime.speedMod = MathHelper.Lerp(.01f, 1, noModCurrentStateTime / endWait);
                ActiveLevelUpdate(frameTime);
                if (noModCurrentStateTime > endWait)
                {
                    frameTime.speedMod = 1;
                    FrameTime.realTime = 1;
                    CurrentState = STATES.GAME_OVER_DEAD;
                }
                break;
            case STATES.GAME_OVER_DEAD:
                // The frame time is reset on every frame of this state.
                frameTime.Reset();
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.LEVEL_WRAPUP:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.LEVEL_DIFFICULTY_CHANGE:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.LEVEL_TRIAL_OVER:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.LEVEL_GAME_BEATEN_WAIT:
                ActiveLevelUpdate(frameTime);
                // The ending waits until mom holds at least as many babies as are still live, or
                // until 30 units have passed, so it can't stall forever.
                if (mom.BabyInArmsCount >= Baby.totalCombinedLiveCount ||
					currentStateTime > 30)
				{
					CurrentState = STATES.LEVEL_GAME_BEATEN;
				}
                break;
            case STATES.LEVEL_GAME_BEATEN:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.LEVEL_TRANSITION:
                ActiveLevelUpdate(frameTime);
                break;
            case STATES.PLAYING:
                ActiveLevelUpdate(frameTime);
                // Relies on the live count rebuilt inside ActiveLevelUpdate this frame. When no
                // baby is left, the state moves to the slow-motion game-over wait.
                if (Baby.totalCombinedLiveCount <= 0)
                {
                    CurrentState = STATES.GAME_OVER_DEAD_WAIT;
                }
                break;
        }
    }
}
