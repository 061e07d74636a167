/*
 * Runs the game as a state machine over the STATES enum. The constructor starts in PRE_LOADING.
 * Draw fades in a logo and then switches to LOADING, whose property setter loads every asset.
 * Update moves on to FRONT_MENU after a second and then between menus and gameplay. Each frame,
 * Update rolls and polls keyboard and pad input, advances the current state, updates the level
 * controller and pumps the audio engine. Draw renders the game and menus into a fixed 640x400
 * render target and copies it, unscaled and centred, onto the back buffer. Settings, menu, level
 * and score data are written to one save file, and loading must read them back in the same order.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

/// <summary>
/// Only one instance is expected. The constructor stores it in staticThis so other classes and
/// static helpers can reach the game, its device and its settings.
/// </summary>
public class PorkGame : Microsoft.Xna.Framework.Game
{
    #region Static Public Properties
    /// <summary>
    /// Set as the constructor's first step. DrawLogo and Draw reach the graphics device through it.
    /// </summary>
    public static PorkGame staticThis = null;
    public GraphicsDeviceManager graphics;
    /// <summary>
    /// CONTROLLER_MAX sizes the raw pad arrays, which are indexed by physical PlayerIndex 0 to 3.
    /// PLAYER_MAX sizes the per-player arrays, which are indexed by join slot.
    /// </summary>
    public static int CONTROLLER_MAX = 4;
    public static int PLAYER_MAX = 2;
    /// <summary>
    /// The per-player state for slot i is read from the pad recorded in
    /// FrontMenu.playerJoinedIndices[i]. The last-frame copies let callers compare the two frames.
    /// </summary>
    public GamePadState[] lastGamePadStates = new GamePadState[PLAYER_MAX];
    public GamePadState[] currentGamePadStates = new GamePadState[PLAYER_MAX];
    /// <summary>
    /// Raw states are polled for every pad every frame. The menus read these, so any pad can drive
    /// them before players are mapped to slots.
    /// </summary>
    public GamePadState[] lastGamePadStatesRaw = new GamePadState[CONTROLLER_MAX];
    public GamePadState[] currentGamePadStatesRaw = new GamePadState[CONTROLLER_MAX];
    /// <summary>
    /// HandleInput copies current into last before reading the keyboard again, and NewKeyPressed
    /// compares the pair.
    /// </summary>
    public KeyboardState lastKeyboardState = new KeyboardState();
    public KeyboardState currentKeyboardState = new KeyboardState();
    public static int piesEatenThisPlaythrough = 0;
    private const int maxScoreEntries = 1000;
    private const int maxScoreEntriesLocal = 10;
    public GameConsole gameConsole;
    public bool AllowControllerVibration
    {
        get
        {
            return allowControllerVibration;
        }
    }
    /// <summary>
    /// Gates ControllerVibration, and AllowControllerVibration exposes the value read-only.
    /// </summary>
    private bool allowControllerVibration = true;
    private bool drawDebugLinesSet = false;
    /// <summary>
    /// The constructor combines this name with gameFolderName under LocalApplicationData to build
    /// gameSavePath.
    /// </summary>
    public static string gameSaveName = "PorkGameSave.mivenor";
    /// <summary>
    /// Leading and trailing backslashes let the constructor join the three parts by plain string
    /// concatenation.
    /// </summary>
    private static string gameFolderName = "\\PorkerPillar\\";
    /// <summary>
    /// A save file loads only if its leading version number lies between gameSaveVersionStart and
    /// gameSaveVersionEnd inclusive. Saving writes gameSaveVersion. With all three at 1010, only
    /// files written as 1010 are accepted.
    /// </summary>
    public static int gameSaveVersionStart = 1010;
    public static int gameSaveVersion = 1010;
    public static int gameSaveVersionEnd = 1010;
    public static string gameSaveVersionPublic = "1.2";
    private string gameSavePath = "";

    private int storagePickCount = 0;
    public int StoragePickCount
    {
        get
        {
            return storagePickCount;
        }
    }
    public bool guideWasUp = false;
    private bool storageDeviceSkipped = false;
    public bool StorageDeviceSkipped
    {
        get
        {
            return storageDeviceSkipped;
        }
        set
        {
            storageDeviceSkipped = value;
        }
    }
    private object storageDeviceStateObj = null;
    public object StorageDeviceStateObj
    {
        get
        {
            return storageDeviceStateObj;
        }
    }
    private StorageDevice storageDevice = null;
    public StorageDevice StorageDeviceAccess
    {
        get
        {
            return storageDevice;
        }
    }
    /// <summary>
    /// Copied from gameTime.IsRunningSlowly at the start of every Update.
    /// </summary>
    public bool runningSlowly = false;
    /// <summary>
    /// Lets the first ResetLevel after loading reuse the controller that MainAssetLoading built,
    /// while later calls build a fresh one. MainAssetLoading sets it back to false.
    /// </summary>
    private bool usedLevelControllerOnce = false;
    #endregion

    #region Audio

    /// <summary>
    /// This is the only music cue tracked. StartTrack replaces it and StopMusic clears it. Pause,
    /// resume, pitch and MusicPlaying act on it only when it is non-null.
    /// </summary>
    Cue musicCue = null;
    public string musicName = "";
    /// <summary>
    /// NewMusicPitch changes the pitch only while this is true for the current track.
    /// </summary>
    public bool canPitchMusic = false;

    public AudioEngine audioEngine = null;
    public WaveBank waveBank = null;
    public SoundBank soundBank = null;

    /// <summary>
    /// Acts on the value the caller has already put in debugMusicOn. When music is on, it plays a
    /// cue, which PlaySound skips if sound is off. It then restarts the level's music if a level is
    /// actively playing, or otherwise calls StartMenuMusic. When music is off, it stops the current
    /// cue.
    /// </summary>
    public void CheckToggleMusic()
    {
        if (debugMusicOn)
        {
            PlaySound("wrap_up_track");
            if (currentState == STATES.GAME_PLAYING && levelController.PlayingActive())
            {
                levelController.StartCurrentMusic();
            }
            else
            {
                StartMenuMusic();
            }
        }
        else
        {
            StopMusic();
        }
    }
    #endregion
    #region Deprecated
    /// <summary>
    /// Saved to and loaded from the save file along with the music and sound flags.
    /// </summary>
    public static bool showWarningArrows = true;
    /// <summary>
    /// PlayMusic returns no cue while this is false, and PlaySound and PlaySoundFull do nothing
    /// while debugSoundOn is false.
    /// </summary>
    public static bool debugMusicOn = true;
    public static bool debugSoundOn = true;
    AudioCategory musicCategory;
    AudioCategory soundEffectsCategory;
    public enum HUD_DISPLAY { ALWAYS_ON = 0, SHOULDER_BUTTONS, ALWAYS_OFF, MAX = ALWAYS_OFF };
    public static HUD_DISPLAY HUDDisplay = HUD_DISPLAY.ALWAYS_ON;
    public static bool HUDPlacementHigh = true;
    public static bool ShowScoreHalos = true;
    public enum BACKGROUND_DIMNESS { FULL = 0, NORMAL, LOW, BLACK, MAX = BLACK };
    public static int ExtraDimBackground = 0;

    /// <summary>
    /// Speed multipliers indexed by gameSpeedIndex, which must stay within 0 to 7. For example,
    /// index 0 gives 25 percent and index 7 gives 200 percent.
    /// </summary>
    public static float[] gameSpeeds = { .25f, .5f, .75f, 1f, 1.25f, 1.5f, 1.75f, 2.0f };
    /// <summary>
    /// Index 3 selects 1f, normal speed.
    /// </summary>
    public static int gameSpeedDefault = 3;
    public static int gameSpeedIndex = gameSpeedDefault;
    public static bool   SystemCheckFinished = false;
    ScoreMenu scoreMenu;
    FrontMenu frontMenu;
    InGamePauseMenu pauseMenu;

    public SpriteFont spriteFont;
    public SpriteFont spriteFontBitmap;
    public SpriteFont spriteFontMainSmall;
    #endregion
    #region States
    /// <summary>
    /// Assign through CurrentState, not this field, so the exit and entry actions in the setter
    /// run.
    /// </summary>
    STATES currentState;
    #endregion



    #region GameTime Support code
    /// <summary>
    /// Assigned at the end of each Draw, so GameTimeAccess returns the last drawn frame's time and
    /// is null before the first Draw.
    /// </summary>
    GameTime gameTime;
    FrameTime frameTime;
    public GameTime GameTimeAccess
    {
        get
        {
            return gameTime;
        }
    }
    public FrameTime FrameTimeAccess
    {
        get
        {
            return frameTime;
        }
    }
    /// <summary>
    /// Set each Update from ElapsedGameTime.Milliseconds. That is only the milliseconds component
    /// of the step, for example 16 for a 60 Hz frame, not a running total.
    /// </summary>
    static int currentTimeMs;
    static public int CurrentTimeMs
    {
        get
        {
            return currentTimeMs;
        }
    }
    #endregion

    #region Gamestates support code
    public bool ActiveGameplay()
    {
        return currentState == PorkGame.STATES.GAME_PLAYING;
    }
    #endregion
    #region Initialization
    /// <summary>
    /// The order matters. staticThis is set first. Setting CurrentState to PRE_LOADING runs the
    /// setter while the field still holds its default, PRE_LOADING (0), so neither switch matches
    /// and frontMenu, still null, is not touched.
    /// </summary>
    public PorkGame()
    {
        staticThis = this;
        graphics = new GraphicsDeviceManager(this);
        CurrentState = STATES.PRE_LOADING;
        // Fills the per-player arrays with empty pad states before any input is read.
        for (int padIndex = 0; padIndex < currentGamePadStates.Length; padIndex++)
        {
            currentGamePadStates[padIndex] = new GamePadState();
            lastGamePadStates[padIndex] = new GamePadState();
        }
        Content.RootDirectory = "Content";
        // Asks for a back buffer at the 640x400 target size. LoadContent then switches to full
        // screen.
        graphics.PreferredBackBufferWidth = targetGraphicsWidth;
        graphics.PreferredBackBufferHeight = targetGraphicsHeight;
        rand = new System.Random();
        frameTime = new FrameTime();
        gameConsole = new GameConsole(Vector2.Zero, Vector3.One, null, null);
        // The save path is built once. CreateSaveDirPC makes sure its folder exists so later saves
        // can create the file.
        gameSavePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + gameFolderName + gameSaveName;
        CreateSaveDirPC();
    }

    /// <summary>
    /// Loads only the logo here, so PRE_LOADING can draw it while the remaining assets wait for the
    /// LOADING state. The render target matches the target resolution and display format, with a
    /// 24-bit depth buffer. Point sampling keeps the low-resolution pixels sharp.
    /// </summary>
    protected override void LoadContent()
    {
        graphics.ToggleFullScreen();
        screenCenter = new Vector2(targetGraphicsWidth / 2f, targetGraphicsHeight / 2f);
        mivenorLogo = Content.Load<Texture2D>("mivenor_logo");
        spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
        MenuObj.LoadContentStaticBase(Content, this);
        GraphicsDevice device = graphics.GraphicsDevice;
        renderTarget = new RenderTarget2D(device, targetGraphicsWidth, targetGraphicsHeight, false, device.DisplayMode.Format, DepthFormat.Depth24);
        GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
    }

    /// <summary>
    /// Called by the CurrentState setter on entering LOADING, inside Draw's sprite batch. The order
    /// matters: audio comes first, then fonts, which FrontMenu and ScoreMenu receive. The level
    /// controller comes next, and the camera must exist before ResetToInitialPositions uses it.
    /// </summary>
    protected void MainAssetLoading()
    {
        LoadAudio();
        spriteFont = Content.Load<SpriteFont>("fonts//arial");
        spriteFontBitmap = Content.Load<SpriteFont>("fonts//vanthianragnarok");
        spriteFontMainSmall = Content.Load<SpriteFont>("fonts//mainSmall");
        frontMenu = new FrontMenu(this);
        frontMenu.LoadContent(spriteFontBitmap, Content, graphics);
        scoreMenu = new ScoreMenu(this);
        scoreMenu.LoadContent(spriteFontBitmap, Content, graphics);
        pauseMenu = new InGamePauseMenu(this);
        pauseMenu.LoadContent(Content, this);
        levelController = new LevelController(this);
        levelController.LoadContent(Content, graphics);
        usedLevelControllerOnce = false;
        camera = new Camera2D();
        debugDraw = new DebugDraw();
        debugDraw.InitPoints(graphics, Content);
        debugDraw.InitLineList(graphics);
        // drawDebugLines is reset from drawDebugLinesSet on every full load.
        drawDebugLines = drawDebugLinesSet;
        levelController.ResetToInitialPositions(camera);
    }

    /// <summary>
    /// Has an effect only during active gameplay. In every other state the request is ignored.
    /// </summary>
    public void PauseGame()
    {
        if (currentState == STATES.GAME_PLAYING)
        {
            pauseMenu.TurnOn();
        }
    }
    #endregion
    #region Private Properties
    /// <summary>
    /// Runs exit actions for the old state, then assigns, then runs entry actions for the new one.
    /// Leaving FRONT_MENU turns the front menu off. Entering LOADING loads all assets
    /// synchronously. Entering FRONT_MENU resets and unpauses the frame timer and opens the menu.
    /// Setting FRONT_MENU while already in it turns the menu off and straight back on.
    /// </summary>
    private STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            STATES old = currentState;
            switch (old)
            {
                case STATES.FRONT_MENU:
                    frontMenu.TurnOff();
                    break;
            }
            currentState = value;
            switch (currentState)
            {
                case STATES.LOADING:
                    MainAssetLoading();
                    break;
                case STATES.FRONT_MENU:
                    frameTime.Reset();
                    frameTime.Unpause();
                    frontMenu.TurnOnBig();
                    break;
            }
        }
    }
    #endregion
    #region Enums
    /// <summary>
    /// PRE_LOADING is 0, the default value, so the currentState field starts there before the
    /// constructor assigns it.
    /// </summary>
    private enum STATES
    {
        PRE_LOADING = 0,
        LOADING,
        PRESS_START,
        FRONT_MENU,
        OPTIONS_MENU,
        GAME_PLAYING,
        NEEDS_STOP_PLAYING,
        NEEDS_EXIT_ALL,
        FRONT_MENU_GAME_BEATEN,
        FRONT_MENU_GAME_OVER,
        GAME_MENU
    };
    #endregion

    #region Logo

    Texture2D mivenorLogo;

    #endregion //logo


    #region Randomness
    /// <summary>
    /// Converts the selected multiplier to a whole percentage. For example, index 4 (1.25f) gives
    /// 125.
    /// </summary>
    public static int GameSpeedPercentage
    {
        get
        {
            return (int)(100 * gameSpeeds[gameSpeedIndex]);
        }
    }
    private static string GameSpeedPercentageString
    {
        get
        {
            return ((int)(100 * gameSpeeds[gameSpeedIndex])).ToString() + "%";
        }
    }
    /// <summary>
    /// Copies the selected multiplier into the frame timer. Call it after changing gameSpeedIndex,
    /// or the old speed stays in effect.
    /// </summary>
    public void UpdateGameSpeed()
    {
        frameTime.debugSpeedMod = gameSpeeds[gameSpeedIndex];
    }
    // random number generator
    static System.Random rand;
    /// <summary>
    /// Rand and RandStatic return the same static generator. The constructor creates it, so it is
    /// null before a PorkGame exists.
    /// </summary>
    public System.Random Rand
    {
        get
        {
            return rand;
        }
    }
    public static System.Random RandStatic
    {
        get
        {
            return rand;
        }
    }
    #endregion
    #region Camera
    Camera2D camera;
    public Camera2D Camera
    {
        get
        {
            return camera;
        }
    }
    #endregion
    #region LevelController
    public ScoreMenu ScoreMenuAccess
    {
        get
        {
            return scoreMenu;
        }
    }
    public FrontMenu FrontMenuAccess
    {
        get
        {
            return frontMenu;
        }
    }

    LevelController levelController;
    public LevelController LevelControllerAccess
    {
        get
        {
            return levelController;
        }
    }
    #endregion
    #region Screen
    public Vector2 screenCenter;
    #endregion
    #region Drawing static references
    SpriteBatch spriteBatch;
    #endregion
    #region Render to texture variables
    RenderTarget2D renderTarget;
    Texture2D renderScreenTexture;

    /// <summary>
    /// The fixed internal resolution. It sizes the render target and the preferred back buffer,
    /// gives screenCenter (320, 200), and bounds the emitter screen edges.
    /// </summary>
    public static int targetGraphicsWidth = 640;
    public static int targetGraphicsHeight = 400;
    #endregion
    #region Debugging

    /// <summary>
    /// Created in MainAssetLoading and used by Draw only while drawDebugLines is set.
    /// </summary>
    public static DebugDraw debugDraw;
    public static bool drawDebugLines = false;

    #region GamerTag

    public enum GAMERTAG_CATEGORY
    {
        LOCAL = 0, FRIENDS, GLOBAL, MAX
    };
    public static GAMERTAG_CATEGORY gamerTagCategory = GAMERTAG_CATEGORY.GLOBAL;
    
    #endregion gamertag

    #endregion
    #region Loading/Saving and resetting
    #region GameTypeNames

    // Gametypes
    public static string[] gameTypeNames = { "Easy", "Medium", "Hard" };
    public static string gameTypeNamesAll = "All Games";
    #endregion gametypes

    #region TopScores

    /// <summary>
    /// LoadGameData seeds the default score list with these ten names when no scores were loaded.
    /// </summary>
    private static string[] defScoreNames = {
                                        "--", "--", "--", "--", "--", "--", "--", "--", "--", "--"
                                    };
    private static DateTime defScoreDate = new DateTime(2011, 12, 14);

    /// <summary>
    /// Null until LoadGameData runs. Loading replaces it with the list read from the file, and
    /// saving writes it last.
    /// </summary>
    private LocalScoreList localScores;
    public LocalScoreList LocalScores
    {
        get
        {
            return localScores;
        }
    }

    #endregion topscores

    #region Online Score Manager

    /// <summary>
    /// Declared volatile, so a write from another thread is seen by later reads without being held
    /// in a cached copy.
    /// </summary>
    public static volatile bool saveRequestedByScoreSyncManager = false;
    private bool waitingForScoreManagerToExit = false;




    #endregion onlinescoremanager

    /// <summary>
    /// Builds a TopScoreEntry from the name, score, difficulty index and level reached, and adds it
    /// to localScores. LoadGameData must have run first so the list exists.
    /// </summary>
    public void AddNewHighscore(string playerNameStr, int difficultyIndex, int playerScore, int gameSpeedIndexCheck, int maxLevelReached, bool storeForGlobal)
    {
        localScores.addEntry(new TopScoreEntry(playerNameStr, playerScore, difficultyIndex, maxLevelReached));
    }
    public bool ShowMarketplace(int playerIndex)
    {
        return false;
    }
    #endregion
    #region Sound FX
    /// <summary>
    /// Plays a cue from the sound bank and returns no handle to it, so the sound cannot be stopped
    /// afterwards. Nothing plays while debugSoundOn is false. LoadAudio must have created the sound
    /// bank.
    /// </summary>
    public void PlaySound(string cueName)
    {
        if (debugSoundOn)
        {
            soundBank.PlayCue(cueName);
        }
    }
    /// <summary>
    /// Returns the cue so the caller can control it. It returns null when sound is off, and the
    /// caller must check for that.
    /// </summary>
    public Cue PlaySoundFull(string cueName)
    {
        if (debugSoundOn)
        {
            Cue returnCue = soundBank.GetCue(cueName);
            if (returnCue != null)
            {
                returnCue.Play();
            }
            return returnCue;
        }
        return null;
    }
    #endregion
    #region Borders

    /// <summary>
    /// The emitter area is the whole target screen, from (0, 0) to (640, 400) in render-target
    /// coordinates, not window coordinates.
    /// </summary>
    public float GetEmitterScreenTop()
    {
        return 0;
    }
    public float GetEmitterScreenBottom()
    {
        return targetGraphicsHeight;
    }
    public float GetEmitterScreenLeft()
    {
        return 0;
    }
    public float GetEmitterScreenRight()
    {
        return targetGraphicsWidth;
    }

    #endregion borders

    /// <summary>
    /// Clears Baby state and the static powerup list before every level start. The first call after
    /// loading keeps the controller from MainAssetLoading. Each later call replaces it with a
    /// freshly loaded one and resets positions against the camera.
    /// </summary>
    public void ResetLevel()
    {
        Baby.NewGameCleanUp(this);
        PlayerShipPowerup.pShipPowerupList = null;
        if (usedLevelControllerOnce)
        {
            // new level controller
            levelController = new LevelController(this);
            levelController.LoadContent(Content, graphics);
            levelController.ResetToInitialPositions(camera);
        }
        else
        {
            usedLevelControllerOnce = true;
        }
    }
    #region Audio Loading

    /// Disposes and clears all the used audio resources.
    /// Use when Disposing and ending game.
    void DisposeAudio()
    {
        // Releases resources in the reverse order of their creation in LoadAudio, banks before the
        // engine they were built from. Each field is set to null, so a later LoadAudio passes its
        // null check and loads again.
        if (soundBank != null)
        {
            soundBank.Dispose();
            soundBank = null;
        }
        if (waveBank != null)
        {
            waveBank.Dispose();
            waveBank = null;
        }
        if (audioEngine != null)
        {
            audioEngine.Dispose();
            audioEngine = null;
        }
    }

    /// Loads all sounds and music as wave and sound banks
    public void LoadAudio()
    {
        // While an engine exists, further calls do nothing. The files are opened from
        // Content\audio relative to the working directory, and GC memory is logged before and
        // after loading.
        if (audioEngine == null)
        {
            System.Console.WriteLine("Audio loading. GCMem: " + System.GC.GetTotalMemory(false) + "\n");
            // Load audio
            String pathPrefix = "Content\\audio\\";
            audioEngine = new AudioEngine(pathPrefix + "Shoot1UP.xgs");
            waveBank = new WaveBank(audioEngine, pathPrefix + "Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, pathPrefix + "Sound Bank.xsb");
            musicCategory = audioEngine.GetCategory("Music");
            soundEffectsCategory = audioEngine.GetCategory("Effects");
            System.Console.WriteLine("Audio finished loading. GCMem: " + System.GC.GetTotalMemory(false) + "\n");
        }
    }
    #endregion
    #region Music
    /// <summary>
    /// Returns null when debugMusicOn is false. StartTrack then stores null, so the later pause,
    /// resume and pitch calls do nothing.
    /// </summary>
    public Cue PlayMusic(string cueName)
    {
        Cue returnCue = null;
        if (debugMusicOn)
        {
            returnCue = soundBank.GetCue(cueName);
            returnCue.Play();
        }
        return returnCue;
    }

    public void StartMenuMusic()
    {
    }

    /// <summary>
    /// Stops the current cue first, so only one music cue is ever tracked. The name and pitch flag
    /// are recorded even when music is off and PlayMusic returns null.
    /// </summary>
    public void StartTrack(string trackName, bool newCanPitch)
    {
        StopMusic();
        musicName = trackName;
        canPitchMusic = newCanPitch;
        musicCue = PlayMusic(trackName);
    }

    /// <summary>
    /// Sets the cue variable "changePitch", which the sound bank must define.
    /// </summary>
    public void NewMusicPitch(float newPitch)
    {
        if (musicCue != null && canPitchMusic)
        {
            musicCue.SetVariable("changePitch", newPitch);
        }
    }

    /// <summary>
    /// Pauses only a cue that is playing. ResumeMusic resumes only a cue that is paused, so
    /// repeated calls do nothing extra.
    /// </summary>
    public void PauseMusic()
    {
        if (musicCue != null && musicCue.IsPlaying)
        {
            musicCue.Pause();
        }
    }
    public bool MusicPlaying()
    {
        if (musicCue != null && musicCue.IsPlaying)
        {
            return true;
        }
        return false;
    }
    public void ResumeMusic()
    {
        if (musicCue != null && musicCue.IsPaused)
        {
            musicCue.Resume();
        }
    }

    /// <summary>
    /// Stops immediately without a release tail, then drops the reference so MusicPlaying returns
    /// false.
    /// </summary>
    public void StopMusic()
    {
        if (musicCue != null)
        {
            musicCue.Stop(AudioStopOptions.Immediate);
            musicCue = null;
        }
    }
    #endregion audio

    /// Starts vibration if conditions met
    public void ControllerVibration(int playerPadIndex, float leftMotor, float rightMotor, float vibrateTime)
    {
        // Acts only when vibration is allowed and at least one motor value is positive. The index
        // is cast straight to PlayerIndex. Because two zero motors do nothing here, vibration is
        // stopped through StopAllVibration.
        if (allowControllerVibration && (leftMotor > 0 || rightMotor > 0))
        {
            GamePadState padCheckConnect = currentGamePadStates[playerPadIndex];
            GamePad.SetVibration((PlayerIndex)playerPadIndex, leftMotor, rightMotor);
        }
    }
    public void StopAllVibration()
    {
        for (int padIndex = 0; padIndex < 3; padIndex++)
        {
            GamePad.SetVibration((PlayerIndex)padIndex, 0, 0);
        }
    }
    #region Keyboard

    /// <summary>
    /// Passes this frame's and last frame's down state for the key to GameObj.KeyPressed. The pair
    /// is only meaningful after HandleInput has rolled the keyboard states this frame.
    /// </summary>
    public bool NewKeyPressed(Keys testKey)
    {
        return GameObj.KeyPressed(currentKeyboardState.IsKeyDown(testKey), lastKeyboardState.IsKeyDown(testKey));
    }

    /// <summary>
    /// Slot testIndex maps to a pad through FrontMenu.playerJoinedIndices, where -1 means the slot
    /// is empty. If a signed-in gamer is on that pad, it returns their gamertag and clears
    /// canShareStr. Otherwise, including when the lookup throws, it returns a default name and
    /// leaves canShareStr unchanged. For example, slot 1 gives "Player2".
    /// </summary>
    public string FindPlayerName(int testIndex, ref string canShareStr)
    {
        SignedInGamerCollection signedInCollection = Gamer.SignedInGamers;
        if(FrontMenu.playerJoinedIndices[testIndex] != -1)
        {
            try
            {
                SignedInGamer signedInGamer = signedInCollection[(PlayerIndex)FrontMenu.playerJoinedIndices[testIndex]];
                if (signedInGamer != null)
                {
                    canShareStr = "";
                    return signedInGamer.Gamertag;
                }
            }
            catch (Exception)
            {
            }
        }
        return ("Player" + (testIndex + 1));
    }
    #endregion keyboard

    /// <summary>
    /// Rolls every current state into the last arrays before reading new ones, so edge checks made
    /// later in this call compare this frame with the previous one.
    /// </summary>
    void HandleInput()
    {
        // update the last input states
        lastKeyboardState = currentKeyboardState;
        for (int statesLoop = 0; statesLoop < lastGamePadStates.Length; statesLoop++)
        {
            lastGamePadStates[statesLoop] = currentGamePadStates[statesLoop];
        }
        for (int statesLoop = 0; statesLoop < lastGamePadStatesRaw.Length; statesLoop++)
        {
            lastGamePadStatesRaw[statesLoop] = currentGamePadStatesRaw[statesLoop];
        }
        // Update input states
        currentKeyboardState = Keyboard.GetState();

        // Alt+Enter switches full screen once per new press of Enter, and positions are reset to
        // match the new screen once the level exists.
        bool altPress = (Keyboard.GetState().IsKeyDown(Keys.LeftAlt) || Keyboard.GetState().IsKeyDown(Keys.RightAlt)) && NewKeyPressed(Keys.Enter);
        // The toggle fires once per fresh Enter press while Alt is held. levelController is null
        // until loading, hence the check before resetting positions.
        if (altPress)
        {
            graphics.ToggleFullScreen();
            if (levelController != null)
            {
                levelController.ResetToInitialPositions(camera);
            }
        }

        // All four pads are polled with no dead zone, so any stick filtering is left to the code
        // that reads these states.
        for (int statesLoop = 0; statesLoop < currentGamePadStatesRaw.Length; statesLoop++)
        {
            currentGamePadStatesRaw[statesLoop] = GamePad.GetState((PlayerIndex)statesLoop, GamePadDeadZone.None);
            // Outside gameplay, a second player can join. When slot 0 is taken and slot 1 is free,
            // a face button on a pad other than slot 0's pad claims slot 1. For example, with slot
            // 0 on pad 0, pressing A on pad 2 sets playerJoinedIndices[1] to 2 and looks up that
            // player's name.
            if (currentState != STATES.GAME_PLAYING)
            {
                bool allowJoinCheck = FrontMenu.playerJoinedIndices[0] != -1 && FrontMenu.playerJoinedIndices[1] == -1 &&
                   (currentGamePadStatesRaw[statesLoop].Buttons.A == ButtonState.Pressed ||
                   currentGamePadStatesRaw[statesLoop].Buttons.X == ButtonState.Pressed ||
                   currentGamePadStatesRaw[statesLoop].Buttons.B == ButtonState.Pressed ||
                   currentGamePadStatesRaw[statesLoop].Buttons.Y == ButtonState.Pressed);
                if (allowJoinCheck)
                {
                    // Ensure different pads are actually different players too
                    if (FrontMenu.playerJoinedIndices[0] != statesLoop)
                    {
                        FrontMenu.playerJoinedIndices[1] = statesLoop;
                        FrontMenu.playerNames[1] = FindPlayerName(1, ref FrontMenu.playerShareStatus[1]);
                    }
                }
            }
        }

        // Per-player states are refreshed only after assets are loaded. A slot holding -1 keeps
        // its previous state. Escape also exits the game only from this point on.
        if (frontMenu != null)
        {
            for (int statesLoop = 0; statesLoop < currentGamePadStates.Length; statesLoop++)
            {
                if (FrontMenu.playerJoinedIndices[statesLoop] > -1)
                {
                    currentGamePadStates[statesLoop] = GamePad.GetState((PlayerIndex)FrontMenu.playerJoinedIndices[statesLoop], GamePadDeadZone.None);
                }
            }

            if (NewKeyPressed(Microsoft.Xna.Framework.Input.Keys.Escape))
            {
                this.Exit();
            }
        }
    }

    /// <summary>
    /// The level is reset before SetLevelStart gets the joined player count. Switching to
    /// GAME_PLAYING last runs the setter, which turns the front menu off.
    /// </summary>
    private void PostMainMenuStartLevel()
    {
        ResetLevel();
        levelController.SetLevelStart(FrontMenu.PlayerJoinedCount());
        scoreMenu.GameStarted();
        CurrentState = PorkGame.STATES.GAME_PLAYING;
    }

    /// <summary>
    /// PRE_LOADING does nothing here because Draw advances it. Every state after LOADING relies on
    /// the camera, level controller and menus that MainAssetLoading created.
    /// </summary>
    protected override void Update(GameTime gameTime)
    {
        runningSlowly = gameTime.IsRunningSlowly;
        frameTime.Update(gameTime);
        currentTimeMs = gameTime.ElapsedGameTime.Milliseconds;
        HandleInput();
        if (currentState == STATES.PRE_LOADING)
        {
        
        }
        else if (currentState == STATES.LOADING)
        {
            // Stays on the full-brightness logo until the frame timer passes one second, then
            // opens the front menu.
            if (frameTime.totalSeconds > 1f)
            {
                StartMenuMusic();
                CurrentState = STATES.FRONT_MENU;
            }
        }
        else
        {
            // The changed flag is cleared before the updates, so IsChanged at the end reports only
            // this frame's camera moves. Those moves are then passed to the level controller.
            camera.ResetChanged();
            levelController.Update(frameTime);

            // Menu glow time advances in every state after loading, including gameplay.
            MenuObj.glowTime[0] += frameTime.GetStepNoMod();
            // GAME_BEATEN and GAME_OVER last for a single update. Each turns on score saving and
            // then drops into FRONT_MENU.
            if(currentState == STATES.FRONT_MENU_GAME_BEATEN)
            {
                scoreMenu.TurnOnSave();
                CurrentState = STATES.FRONT_MENU;
            }
            else if (currentState == STATES.FRONT_MENU_GAME_OVER)
            {
                scoreMenu.TurnOnSave();
                CurrentState = STATES.FRONT_MENU;
            }
            else if (currentState == STATES.FRONT_MENU)
            {
                // An active score menu takes all menu input. The front menu updates only once the
                // score menu goes inactive, and stops updating once it reports that the game needs
                // to exit.
                if (!scoreMenu.Inactive())
                {
                    scoreMenu.Update(frameTime, lastGamePadStatesRaw, currentGamePadStatesRaw);
                }
                else
                {
                    if (!frontMenu.GameNeedsExit)
                    {
                        // Menu always exists
                        frontMenu.Update(frameTime, lastGamePadStatesRaw, currentGamePadStatesRaw);
                        if (frontMenu.GameStartRequested())
                        {
                            // start the game
                            PostMainMenuStartLevel();
                        }
                    }
                }
            }
            else if (currentState == STATES.GAME_MENU)
            {
                if (!scoreMenu.Inactive())
                {
                    scoreMenu.Update(frameTime, lastGamePadStatesRaw, currentGamePadStatesRaw);
                }
            }
            else if (currentState == STATES.GAME_PLAYING)
            {
                // Checked in priority order. An exit request goes straight to the front menu with
                // score saving. A death routes through GAME_OVER, and a beaten game through
                // GAME_BEATEN. Only when none applies does the pause menu update.
                if (levelController.GameOverExit())
                {
                    StartMenuMusic();
                    scoreMenu.TurnOnSave();
                    CurrentState = STATES.FRONT_MENU;
                }
                else if (levelController.GameOverDead())
                {
                    StartMenuMusic();
                    CurrentState = STATES.FRONT_MENU_GAME_OVER;
                }
                else if (levelController.GameBeatenWaiting())
                {
                    StartMenuMusic();
                    CurrentState = STATES.FRONT_MENU_GAME_BEATEN;
                }
                else
                {
                    pauseMenu.Update(frameTime);
                }
            }
            if (camera.IsChanged)
            {
                levelController.CameraChanged(camera);
            }

            // The audio engine is pumped once per update after loading.
            audioEngine.Update();
        }
        base.Update(gameTime);
    }


    /// <summary>
    /// Clears to black and draws the logo at the top left. Its RGB tint equals darkness, so 0 is
    /// black and 1 is full brightness.
    /// </summary>
    void DrawLogo(SpriteBatch batch, float darkness)
    {
        PorkGame.staticThis.graphics.GraphicsDevice.Clear(Color.Black);
        Vector2 drawPos = Vector2.Zero;
        batch.Draw(mivenorLogo, drawPos, new Color(darkness, darkness, darkness, 1));
    }
    
    protected override void Draw(GameTime gameTimeIn)
    {
        // draw to render target
        graphics.GraphicsDevice.SetRenderTarget(renderTarget);

        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

        // The logo fades in over 0.7 seconds. For example, at 0.35 s darkness is 0.5. Once past
        // 0.7 s, the state becomes LOADING, whose setter loads all assets inside this Draw call.
        if (currentState == STATES.PRE_LOADING)
        {
            float logoTime = 0.7f;
            DrawLogo(spriteBatch, frameTime.totalSeconds / logoTime);
            if (frameTime.totalSeconds > logoTime)
            {
                CurrentState = STATES.LOADING;
            }
        }
        else if (currentState == STATES.LOADING)
        {
            DrawLogo(spriteBatch, 1);
        }
        else
        {
            // The level is drawn first in every state after loading. With deferred sorting, the
            // menus drawn after it appear on top.
            levelController.DrawAll(spriteBatch);
        }

        // The overlay is chosen by state. GAME_PLAYING, and any state not listed, falls through to
        // the pause menu.
        if (currentState == STATES.FRONT_MENU)
        {
            if (!scoreMenu.Inactive())
            {
                scoreMenu.Draw(spriteBatch);
            }
            else
            {
                frontMenu.Draw(spriteBatch);
            }

        }
        else if (currentState == STATES.GAME_MENU)
        {
            if (!scoreMenu.Inactive())
            {
                scoreMenu.Draw(spriteBatch);
            }

        }
        else if (currentState == STATES.FRONT_MENU_GAME_BEATEN)
        {
            if (!scoreMenu.Inactive())
            {
                scoreMenu.Draw(spriteBatch);
            }
            else
            {
                frontMenu.Draw(spriteBatch);
                // After a game over or a win, the front menu also shows the level's HUD awards.
                levelController.DrawHUDAwards(spriteBatch);
            }
        }
        else if (currentState == STATES.FRONT_MENU_GAME_OVER)
        {
            if (!scoreMenu.Inactive())
            {
                scoreMenu.Draw(spriteBatch);
            }
            else
            {
                frontMenu.Draw(spriteBatch);
                levelController.DrawHUDAwards(spriteBatch);
            }
        }
        else if (pauseMenu != null)
        {
            pauseMenu.Draw(spriteBatch);
        }
        spriteBatch.End();

        // draw debug lines
        if (PorkGame.drawDebugLines)
        {
            // Debug lines are drawn after the batch ends, using the negated camera position and
            // the camera zoom. They are then reset, so each frame draws only what was added since
            // the last one.
            debugDraw.DrawLineList(graphics, -camera.Position, camera.Zoom, spriteBatch);
            debugDraw.ResetDraw();

            spriteBatch.Begin();
            spriteBatch.End();
        }


        // done drawing to render target
        base.Draw(gameTimeIn);
        gameTime = gameTimeIn;

        // Switches back to the back buffer. The yellow clear shows around the 640x400 image
        // wherever the window is larger.
        graphics.GraphicsDevice.SetRenderTarget(null);

        // draw screen
        graphics.GraphicsDevice.Clear(Color.Yellow);
        renderScreenTexture = renderTarget;
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);


        // draw rendered texture within screen
        float viewRatio = graphics.GraphicsDevice.Viewport.AspectRatio;
        float targetRatio = (float)targetGraphicsWidth / (float)targetGraphicsHeight;
        int viewWidth = graphics.GraphicsDevice.Viewport.Width;
        int viewHeight = graphics.GraphicsDevice.Viewport.Height;
        viewWidth = targetGraphicsWidth;
        viewHeight = targetGraphicsHeight;

        // Centres the image in the viewport. For example, a 1280x800 viewport gives an offset of
        // (320, 200), and the image is drawn at 640x400.
        int viewPosX = Math.Abs((targetGraphicsWidth - graphics.GraphicsDevice.Viewport.Width) / 2);
        int viewPosY = Math.Abs((targetGraphicsHeight - graphics.GraphicsDevice.Viewport.Height) / 2);

        // Point sampling is set again before the final copy so the pixels stay sharp.
        PorkGame.staticThis.graphics.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
        spriteBatch.Draw(renderScreenTexture, new Rectangle(viewPosX, viewPosY, viewWidth, viewHeight), Color.White);
        spriteBatch.End();
    }
    #region Extra
    #region Save Game Device
    void GetDevice(IAsyncResult result)
    {
    }

    /// <summary>
    /// Forgets the device and the skipped flag without starting a new pick.
    /// </summary>
    public void ClearStorageDevice()
    {
        storageDevice = null;
        storageDeviceSkipped = false;
    }

    /// <summary>
    /// Clears the current device and the skipped flag, then starts a new pick.
    /// </summary>
    public void ForcePickStorageDevice()
    {
        storageDevice = null;
        storageDeviceSkipped = false;
        PickStorageDevice();
    }

    public bool StorageDeviceValid()
    {
        return true;
    }

    public bool StorageDeviceReady()
    {
        return true;
    }
    public void PickStorageDevice()
    {
    }

    #endregion
    #region Savegame Functionality
    public void ResetGameData()
    {
    }
    private void CreateSaveDirPC()
    {


        // Runs from the constructor and creates the save folder if it is missing, so
        // SaveGameDataPC finds the directory.
        string path = System.IO.Path.GetFullPath(gameSavePath);
        string dir = Path.GetDirectoryName(path);
        DirectoryInfo directory = new DirectoryInfo(dir);
        // Create save folders if they don't already exist on the hard drive
        if (!directory.Exists)
        {
            directory.Create();
        }
    }
    public void SaveGameData()
    {
        SaveGameDataPC();
    }

    private void SaveGameDataXBox()
    {
    }
    private void SaveGameDataPC()
    {
        System.Console.WriteLine("saving gamedata " + gameSavePath);

        // Any existing file is deleted before the directory check. If the directory is missing,
        // the old save is gone and nothing new is written.
        if (File.Exists(gameSavePath))
        {
            File.Delete(gameSavePath);
        }
        string path = System.IO.Path.GetFullPath(gameSavePath);
        string dir = Path.GetDirectoryName(path);
        DirectoryInfo directory = new DirectoryInfo(dir);
        if (directory.Exists)
        {
            using (FileStream fs = File.Create(gameSavePath))
            {
                // The whole save is written through this one stream, which the using block closes.
                SaveGameDataInternal(fs);
                fs.Close();
            }
        }
        else
        {
            System.Console.WriteLine("Save game data failed, directory does not exist.");
        }
    }

    public void LoadGameData()
    {
        LoadGameDataPC();
        // If no scores were loaded, because the file is missing or its version is rejected, ten
        // default entries are seeded. Each gets score (10 - i) * 110, so 1100 down to 110, with
        // difficulty 1 and level 1.
        if (localScores == null)
        {
            localScores = new LocalScoreList(maxScoreEntriesLocal);
            for (int loopScore = 0; loopScore < defScoreNames.Length; loopScore++)
            {
                localScores.addEntry(new TopScoreEntry(defScoreNames[loopScore],
                                                        (defScoreNames.Length - loopScore) * 110, 1, 1));
            }
        }
    }
    private void LoadGameDataXBox()
    {
    }
    private void LoadGameDataPC()
    {
        System.Console.WriteLine("load game data attempt: " + gameSavePath);
        // With no file, nothing is read and every setting keeps its current value.
        if (File.Exists(gameSavePath))
        {
            System.Console.WriteLine("load game data " + gameSavePath);
            // The stream is closed when the read ends, also when LoadGameDataInternal throws.
            using FileStream fsr = new FileStream(gameSavePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Shows the load path in the on-screen console.
            gameConsole.ShowString = "Loading" + gameSavePath;
            LoadGameDataInternal(fsr);
            fsr.Close();
        }
    }
    /// <summary>
    /// Layout: a version line, then a label line and a value line for each of five settings, then
    /// the front menu, score menu and level data written by their own SaveGame methods, then the
    /// binary score list. LoadGameDataInternal reads the same sequence, so new items must be added
    /// to both in the same position.
    /// </summary>
    private void SaveGameDataInternal(FileStream fs)
    {
        gameConsole.ShowString = "Saving " + gameSavePath;
        SaveLoad.AddTextLine(fs, gameSaveVersion.ToString());
        SaveLoad.AddTextLine(fs, "SystemCheckFinished bool");
        SaveLoad.AddTextLine(fs, PorkGame.SystemCheckFinished.ToString());
        SaveLoad.AddTextLine(fs, "Music on bool");
        SaveLoad.AddTextLine(fs, PorkGame.debugMusicOn.ToString());
        SaveLoad.AddTextLine(fs, "Sound on bool");
        SaveLoad.AddTextLine(fs, PorkGame.debugSoundOn.ToString());
        SaveLoad.AddTextLine(fs, "babynameindex int");
        SaveLoad.AddTextLine(fs, Baby.babyNameIndexStatic.ToString());
        SaveLoad.AddTextLine(fs, "warnings on bool");
        SaveLoad.AddTextLine(fs, PorkGame.showWarningArrows.ToString());
        frontMenu.SaveGame(fs);
        scoreMenu.SaveGame(fs);
        levelController.SaveGame(fs);


        BinaryWriter bw = new BinaryWriter(fs);
        localScores.write(bw);
        // The writer is flushed but not disposed, because disposing a BinaryWriter closes the
        // stream that the caller's using block owns.
        bw.Flush(); 
    }
    private void LoadGameDataInternal(FileStream fsr)
    {
        BinaryReader binaryReader = new BinaryReader(fsr);
        // If the version read lies outside the accepted range, nothing else is read and all
        // settings and scores stay as they are.
        int loadGameVersion = SaveLoad.ReadIntInternational(binaryReader);
        if ((loadGameVersion >= gameSaveVersionStart) && (loadGameVersion <= gameSaveVersionEnd))
        {
            // When you add a new autosaving item it must go before any high scores
            // that are currently saved on the disk
            bool skipSaveNamePurpose = false;
            // Each label line is read and discarded, so the value after it lines up for reading.
            SaveLoad.ReadString(binaryReader, ref skipSaveNamePurpose);
            PorkGame.SystemCheckFinished = SaveLoad.ReadBoolInternational(binaryReader);
            SaveLoad.ReadString(binaryReader, ref skipSaveNamePurpose);
            PorkGame.debugMusicOn = SaveLoad.ReadBoolInternational(binaryReader);
            // A save with music off stops any cue that is already playing.
            if (!PorkGame.debugMusicOn)
            {
                StopMusic();
            }
            SaveLoad.ReadString(binaryReader, ref skipSaveNamePurpose);
            PorkGame.debugSoundOn = SaveLoad.ReadBoolInternational(binaryReader);
            SaveLoad.ReadString(binaryReader, ref skipSaveNamePurpose);
            Baby.babyNameIndexStatic = SaveLoad.ReadIntInternational(binaryReader);
            SaveLoad.ReadString(binaryReader, ref skipSaveNamePurpose);
            PorkGame.showWarningArrows = SaveLoad.ReadBoolInternational(binaryReader);
            frontMenu.LoadGame(binaryReader);
            scoreMenu.LoadGame(binaryReader);
            levelController.LoadGame(binaryReader);
            // The score list is the last block and is read from the remaining bytes of the stream.
            localScores = new LocalScoreList(binaryReader);
        }
        else
        {
            System.Console.WriteLine("Skipping Load because of conflicting game data versions. old:" + loadGameVersion + ", expected: " + gameSaveVersion);
        }
    }
    #endregion
    #endregion
}
