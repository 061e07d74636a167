using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

public class LevelArea
{
    /// <summary>
    /// States change in two ways: through the CurrentState setter, which resets the state timer and
    /// runs entry and exit actions, or through a direct write to currentState in ActiveLevelUpdate,
    /// which does neither.
    /// </summary>
    public enum STATES
    {
        INIT_OBJECTS,
        MENU,
        STARTING_NEW_GAME,
        STARTING_NEW_GAME_CONTROLS,
        STARTING_NEW_GAME_END_CONTROLS,
        STARTING,
        FADE_IN,
        TRANS_FINISHED,
        FADE_OUT,
        FADE_OUT_FINISHED,
        PLAYING,
        PLAYERS_DEAD,
        SHOW_WRAPUP,
        FINISHED_WRAPUP,
        KILL_FOR_LOOP,
    }

    protected const int numTiles = 5;

    /// <summary>
    /// Read in pairs of tipSentenceLength lines, and an empty string pads a one-line tip to two
    /// lines. Each tip therefore starts at an even index: index 0 "Stop shooting..." is followed by
    /// the empty index 1.
    /// </summary>
    private string[] gameplayTips = new string[]{
        "Stop shooting to suck up CASH.",
        "",
        "Kick Beam slows enemy shots.",
        "",
        "Hold Right Trigger and X button",
        "to KILL enemy shots (default controls).",
        "Time Surge slows time,",
        "but can also wrack up huge points.",
        "Each Cash Drop increases",
        "your Score Multiplier a little.",
        "If you stop collecting Cash",
        "your Score Multiplier will drop.",
        "Always keep some Cash chasing after you",
        "to keep your Multiplier from dropping.",
        "Use your normal shot for enemies",
        "coming past you from behind.",
        "Time Surge is good for killing enemies",
        "before they get away."
    };

    private string tipPrefix = "TIP: ";
    /// <summary>
    /// Lines per tip and the step tipIndex moves by. tipIndex is static, so the tip shown keeps
    /// advancing from one area to the next.
    /// </summary>
    private static int tipSentenceLength = 2;
    private static int tipIndex = 0;
    /// <summary>
    /// Seconds spent in SHOW_WRAPUP before the name plates and proceed prompt appear and before
    /// input is accepted.
    /// </summary>
    private static float showBestWaitTime = 2.0f;
    /// <summary>
    /// speedUpStrTime counts down from this value. The tip advances only on the frame the countdown
    /// crosses from positive to zero or below.
    /// </summary>
    private static float speedUpStrTimeStart = 3f;
    private float speedUpStrTime = 0;

    /// <summary>
    /// One entry per PorkGame.PLAYER_MAX slot, including slots with no active player. Best values
    /// are raised from the current values through CopyHighest.
    /// </summary>
    public LevelScoreInfo[] scoreInfoCurrent;
    public LevelScoreInfo[] scoreInfoBest;

    /// <summary>
    /// Fractions of the emitter screen's right and bottom edges. A single player is centred, and
    /// two players get a left and a right column.
    /// </summary>
    private Vector2 hudPosPlayer1 = new Vector2(0.5f, 0.42f);
    private Vector2[] hudPosPlayers = new Vector2[] { new Vector2(0.27f, 0.42f), new Vector2(0.65f, 0.42f) };

    /// <summary>
    /// Copied into LevelController.TravelLevelDistance when PrepForCombat starts play.
    /// </summary>
    public float travelLevelDistance = 0;

    /// <summary>
    /// Set to zero by the CurrentState setter and advanced in ActiveLevelUpdate. The fade,
    /// text-opacity and wrap-up timing all read it.
    /// </summary>
    protected float currentStateTime = 0;

    /// <summary>
    /// Latches per player once the proceed input is seen during SHOW_WRAPUP. Cleared only in
    /// PrepForCombat.
    /// </summary>
    private bool[] proceedReady;

    /// <summary>
    /// Positions in waveControllers and chainControllers of the controllers that are currently
    /// active.
    /// </summary>
    protected int waveIndex = 0, chainIndex = 0;
    public EC_Flowers flowerWave;
    protected LevelArea.STATES currentState;

    /// <summary>
    /// The setter first resets the state timer and runs the exit action of the old state; only
    /// FADE_OUT has one, restoring the default scroll speed. It then stores the new state and runs
    /// its entry action. Setting the current state again still resets the timer and repeats the
    /// entry action.
    /// </summary>
    public virtual LevelArea.STATES CurrentState
    {
        get { return currentState; }
        set
        {
            currentStateTime = 0;

            switch (currentState)
            {
                case STATES.FADE_OUT:
                    game.LevelControllerAccess.SetScrollSpeedDefault();
                    break;
            }

            currentState = value;
            switch (currentState)
            {
                // Picks up any change to the dimness option and restarts the tip countdown.
                case STATES.STARTING_NEW_GAME:
                    UpdateGroundIntensity();
                    StartSpeedUpStr();
                    break;
                case STATES.STARTING_NEW_GAME_CONTROLS:
                    GraphicsDevice device = game.GraphicsDevice;
                    break;
                case STATES.STARTING_NEW_GAME_END_CONTROLS:
                    drawTime = 0;
                    break;
                // Rewinds the level controller to its first level and resets the active wave and
                // chain controllers, so play begins from their start.
                case STATES.STARTING:
                    if (game != null && game.LevelControllerAccess != null)
                    {
                        game.LevelControllerAccess.StartFirstLevel();
                        game.LevelControllerAccess.SetScrollSpeedDefault();
                    }
                    UpdateGroundIntensity();
                    waveController.Reset();
                    chainController.Reset();
                    break;
                // Entering play resets the active wave and chain controllers. Music starts only
                // when the game reports active gameplay.
                case STATES.PLAYING:
                    if (game != null && game.LevelControllerAccess != null)
                    {
                        game.LevelControllerAccess.SetScrollSpeedDefault();
                    }
                    if (game.LevelControllerAccess != null)
                    {
                        waveController.Reset();
                        chainController.Reset();
                    }
                    if (game.ActiveGameplay())
                    {
                        PlayMusic();
                    }
                    break;
                case STATES.TRANS_FINISHED:
                    break;
                case STATES.PLAYERS_DEAD:
                    break;
                case STATES.FINISHED_WRAPUP:
                    drawTime = 0;
                    break;
                // The no-ships-lost award is flagged only if every slot of scoreInfoCurrent,
                // active or not, has zero ships lost. Then each active player's best record is
                // raised from the current one.
                case STATES.SHOW_WRAPUP:

                    // Covers all PLAYER_MAX slots. The inactive slots were zeroed by
                    // PrepForCombat.
                    bool hasLost = false;
                    for (int i = 0; i < scoreInfoCurrent.Length; i++)
                    {
                        if (scoreInfoCurrent[i].shipsLost > 0)
                        {
                            hasLost = true;
                        }
                    }
                    if (!hasLost)
                    {
                        AwardsMenu.awardsReceivedPending[(int)AwardsMenu.AWARD_TYPES.NO_SHIPS_LOST] = true;
                    }

                    game.StartTrack("wrap_up_track", false);
                    drawTime = 0;
                    for (int i = 0; i < game.LevelControllerAccess.PlayerCount; i++)
                    {
                        scoreInfoBest[i].CopyHighest(scoreInfoCurrent[i]);
                    }

                    break;
            }
        }
    }
    /// <summary>
    /// waveController and chainController are the entries chosen by waveIndex and chainIndex. When
    /// the next entry is null, ActiveLevelUpdate ends the level through KILL_FOR_LOOP.
    /// </summary>
    protected WaveController[] waveControllers;
    protected WaveController waveController;
    protected ChainController[] chainControllers;
    protected ChainController chainController;

    protected PorkGame game;
    protected LevelController levelController;

    /// <summary>
    /// groundLayer is the main ground and groundLayers are the parallax back layers. cloudLayer and
    /// extraLayer may stay null, and every use checks them first.
    /// </summary>
    protected SpriteSheet groundSheet;
    protected SpriteSheet cloudSheet;
    protected SpriteSheet extraSheet = null;
    protected TileGrid rockLayer;
    protected TileGrid groundLayer;
    protected TileGrid[] groundLayers;
    protected TileGrid extraLayer = null;
    protected TileGrid detailLayer;
    protected TileGrid cloudLayer = null;
    protected float groundLayerScale = 1f;
    protected float cloudAlpha = 1f;
    protected string levelAreaName = "Alpha";

    /// <summary>
    /// groundIntensity scales the ground tint in DrawGroundReg. It is static, so one setting
    /// applies to all areas.
    /// </summary>
    protected static float groundIntensityFull = 1f;
    protected static float groundIntensityNormal = 0.65f;
    protected static float groundIntensityLow = 0.3f;
    protected static float groundIntensityBlack = 0f;
    protected static float groundIntensity = groundIntensityFull;
    /// <summary>
    /// Maps PorkGame.ExtraDimBackground to an intensity: BLACK gives 0, LOW 0.3, NORMAL 0.65, and
    /// any other value falls through to full brightness.
    /// </summary>
    public static void UpdateGroundIntensity()
    {
        if (PorkGame.ExtraDimBackground == (int)PorkGame.BACKGROUND_DIMNESS.BLACK)
        {
            groundIntensity = groundIntensityBlack;
        }
        else if (PorkGame.ExtraDimBackground == (int)PorkGame.BACKGROUND_DIMNESS.LOW)
        {
            groundIntensity = groundIntensityLow;
        }
        else if (PorkGame.ExtraDimBackground == (int)PorkGame.BACKGROUND_DIMNESS.NORMAL)
        {
            groundIntensity = groundIntensityNormal;
        }
        else
        {
            groundIntensity = groundIntensityFull;
        }
    }
    public TileGrid GroundLayer
    {
        get { return groundLayer; }
    }
    /// <summary>
    /// groundColor is rebuilt on every DrawGroundReg and reused by DrawGroundTrans, so a fade keeps
    /// the tint of the last regular frame. The channel setters below write static fields, so they
    /// change the tint of every area.
    /// </summary>
    protected static Color groundColor;
    protected static float groundRed = 1, groundBlue = 1, groundGreen = 1;

    public float GroundRed
    {
        set { groundRed = value; }
    }
    public float GroundBlue
    {
        set { groundBlue = value; }
    }
    public float GroundGreen
    {
        set { groundGreen = value; }
    }

    /// <summary>
    /// Fade-out holds full opacity for fadeOutWaitTime seconds, then fades over fadeOutTime. With
    /// both at 1, FADE_OUT_FINISHED is reached after 2 seconds.
    /// </summary>
    private static float fadeOutWaitTime = 1;
    private static float fadeOutTime = 1;

    //transition to new level
    private static float transTime = 3;
    /// <summary>
    /// The transition title fades in over the first 0.5 s and starts fading out at 3 − 0.5 = 2.5 s,
    /// so it is gone by transTime.
    /// </summary>
    private static float textFadeTime = 0.5f;
    private static float textFadeEnd = textFadeTime;
    private static float textFadeStart = transTime - textFadeTime;

    private static Vector2 transStrScale = new Vector2(0.4f, 0.4f);
    private static Vector2 tipStrScale = new Vector2(1f, 1f);
    private static Vector2 scoreStrScale = new Vector2(0.5f, 0.55f);
    private static Vector2 scoreStrScaleName = new Vector2(0.45f, 0.55f);
    /// <summary>
    /// Prefix joined to the area name by GetTransAreaName. Left empty, the transition title is just
    /// the area name.
    /// </summary>
    private static string levelTransStr = "";
    private static string levelBeatStr = "Complete";
    protected static string levelBestStr = "Best";
    protected static string levelCurrentStr = "Current";
    protected static string levelScoreStr = "Score: ";
    protected static string levelShipMaxStr = "Ship Max: ";
    protected static string levelShipsLostStr = "Ships Lost: ";

    /// <summary>
    /// The proceed prompt is built as proceedStr, then the shoot button, then proceedStrEnd.
    /// </summary>
    protected static string proceedStr = "Press (";
    protected static string proceedStrEnd = ")";
    protected static string proceedStrWait = "Waiting...";

    protected static string vsStr = " vs ";

    /// <summary>
    /// Static and loaded only by the first LoadContent call, which finds them null. Later instances
    /// reuse the same textures.
    /// </summary>
    private static Texture2D nameBigBackTexture;
    private static Texture2D nameWideBackTexture;
    private static Texture2D levelScoreBackTexture;
    private static Texture2D pressStartBackTexture;

    /// <summary>
    /// The setter runs before the arrays below exist. This works because MENU has no entry action
    /// that touches them.
    /// </summary>
    public LevelArea(PorkGame newGame, LevelController newController)
    {
        game = newGame;
        levelController = newController;
        CurrentState = LevelArea.STATES.MENU;

        scoreInfoBest = new LevelScoreInfo[PorkGame.PLAYER_MAX];
        scoreInfoCurrent = new LevelScoreInfo[PorkGame.PLAYER_MAX];
        proceedReady = new bool[PorkGame.PLAYER_MAX];
        for (int i = 0; i < scoreInfoBest.Length; i++)
        {
            scoreInfoBest[i] = new LevelScoreInfo();
            scoreInfoCurrent[i] = new LevelScoreInfo();
        }
    }
    /// <summary>
    /// Resets the tint and centres the camera on the viewport. CameraChanged then pushes that pose
    /// into every layer before InitLooping, so each layer starts its loop from the reset position.
    /// groundLayer and groundLayers must already be set.
    /// </summary>
    public virtual void ResetToInitialPositions(Camera2D camera)
    {
        groundRed = 1;
        groundBlue = 1;
        groundGreen = 1;
        camera.Position = new Vector2(game.GraphicsDevice.Viewport.Width / 2, game.GraphicsDevice.Viewport.Height / 2);
        camera.Rotation = 0;
        camera.Zoom = 1;
        camera.MoveUsingScreenAxis = true;
        CameraChanged(camera);
        groundLayer.InitLooping();
        for (int i = 0; i < groundLayers.Length; i++)
        {
            groundLayers[i].InitLooping();
        }
        if (cloudLayer != null)
        {
            cloudLayer.InitLooping();
        }
        if (extraLayer != null)
        {
            extraLayer.InitLooping();
        }
    }
    /// <summary>
    /// The clouds take the camera X plus a tenth of the camera Y, so vertical scrolling also drifts
    /// them sideways. Camera (400, 300) gives cloud position (430, 300).
    /// </summary>
    public virtual void MoveClouds(Camera2D camera)
    {
        if (cloudLayer != null)
        {
            cloudLayer.CameraPosition = new Vector2(
                1f * camera.Position.X + 0.1f * camera.Position.Y,
                camera.Position.Y);
        }
    }
    public virtual void MoveExtra(Camera2D camera)
    {
        if (extraLayer != null)
        {
            extraLayer.CameraPosition = camera.Position;
        }
    }

    public void StartSpeedUpStr()
    {
        speedUpStrTime = speedUpStrTimeStart;
    }
    /// <summary>
    /// Copies rotation and zoom into every layer. Back layer i follows the camera X at (0.6 +
    /// 0.1·i) of its value and the Y in full, giving parallax: camera (1000, 200) puts layer 0 at
    /// (600, 200) and layer 2 at (800, 200). ResetChanged runs last, after every layer has taken
    /// the new values.
    /// </summary>
    public virtual void CameraChanged(Camera2D camera)
    {
        groundLayer.CameraRotation = camera.Rotation;
        for (int i = 0; i < groundLayers.Length; i++)
        {
            groundLayers[i].CameraRotation = camera.Rotation;
            groundLayers[i].CameraZoom = camera.Zoom;
            groundLayers[i].CameraPosition = new Vector2(
                (0.6f+(float)i*0.1f) * camera.Position.X, camera.Position.Y);
        }
        if (cloudLayer != null)
        {
            cloudLayer.CameraRotation = camera.Rotation;
        }
        if (extraLayer != null)
        {
            extraLayer.CameraRotation = camera.Rotation;
        }
        groundLayer.CameraZoom = camera.Zoom;

        if (cloudLayer != null)
        {
            cloudLayer.CameraZoom = camera.Zoom;
        }
        if (extraLayer != null)
        {
            extraLayer.CameraZoom = camera.Zoom;
        }
        groundLayer.CameraPosition = camera.Position;
        MoveClouds(camera);
        MoveExtra(camera);
        camera.ResetChanged();


    }

    /// <summary>
    /// INIT_OBJECTS has no update logic in ActiveLevelUpdate, so the area stays idle until another
    /// state is set.
    /// </summary>
    public virtual void LoadContent(ContentManager content, GraphicsDeviceManager graphics)
    {
        CurrentState = STATES.INIT_OBJECTS;

        if (nameBigBackTexture == null)
        {
            nameBigBackTexture = content.Load<Texture2D>("menus/hud_big_name");
            nameWideBackTexture = content.Load<Texture2D>("menus/hud_wide_name");
            levelScoreBackTexture = content.Load<Texture2D>("menus/hud_level_score");
            pressStartBackTexture = content.Load<Texture2D>("menus/hud_player");
        }

        flowerWave = new EC_Flowers(game);
    }

    /// <summary>
    /// Limited to STARTING and PLAYING. PlayMusic is empty here and does something only in an
    /// override.
    /// </summary>
    public void TryPlayMusic()
    {
        if (currentState == STATES.STARTING || currentState == STATES.PLAYING)
        {
            PlayMusic();
        }
    }
    public virtual void PlayMusic()
    {
    }
    
    /// <summary>
    /// Clears the records and proceed flags of all slots before entering PLAYING. That entry resets
    /// the controllers and may start the music.
    /// </summary>
    public void PrepForCombat()
    {
        for (int i = 0; i < scoreInfoCurrent.Length; i++)
        {
            scoreInfoCurrent[i].Reset();
            proceedReady[i] = false;
        }
        CurrentState = LevelArea.STATES.PLAYING;
        LevelController.TravelLevelDistance = travelLevelDistance;
    }

    /// <summary>
    /// Enters FADE_IN and rewinds to the first wave and chain controllers. It copies the loop state
    /// of srcArea's layers so the ground scrolls on without a jump, which requires
    /// srcArea.groundLayers to have at least as many entries as this area's.
    /// </summary>
    public virtual void SetupTransition(Camera2D camera, LevelArea srcArea)
    {
        CurrentState = STATES.FADE_IN;
        waveIndex = 0;
        waveController = waveControllers[waveIndex];
        waveController.Reset();
        chainIndex = 0;
        chainController = chainControllers[waveIndex];
        chainController.Reset();
        groundLayer.CopyForLoop(srcArea.groundLayer);
        for (int i = 0; i < groundLayers.Length; i++)
        {
            groundLayers[i].CopyForLoop(srcArea.groundLayers[i]);
        }
        if (cloudLayer != null)
        {
            cloudLayer.CopyForLoop(srcArea.groundLayer);
        }
        if (extraLayer != null)
        {
            extraLayer.CopyForLoop(srcArea.groundLayer);
        }
    }

    /// <summary>
    /// The predicates below let the owning controller poll for each phase end reached in
    /// ActiveLevelUpdate.
    /// </summary>
    public void StartFadeOut()
    {
        CurrentState = LevelArea.STATES.FADE_OUT;
    }

    public bool StartingWrapup()
    {
        return (currentState == LevelArea.STATES.SHOW_WRAPUP);
    }
    public bool FinishedWrapup()
    {
        return (currentState == LevelArea.STATES.FINISHED_WRAPUP);
    }
    public bool KillForLoopReady()
    {
        return (currentState == LevelArea.STATES.KILL_FOR_LOOP);
    }
    public bool FinishedFadeOut()
    {
        return (currentState == LevelArea.STATES.FADE_OUT_FINISHED);
    }
    public bool FinishedTransition()
    {
        return (currentState == LevelArea.STATES.TRANS_FINISHED);
    }

    /// <summary>
    /// The tip countdown uses GetStep, while the state timer uses GetStepNoMod, so the two timers
    /// may run at different rates. The tip index wraps when it passes the end: at 16, adding 2
    /// gives 18, which is not below the 18 tips, so it resets to 0.
    /// </summary>
    public virtual void ActiveLevelUpdate(FrameTime frameTime)
    {
        float oldTime = speedUpStrTime;
        speedUpStrTime -= frameTime.GetStep();
        if (oldTime>0 && speedUpStrTime <= 0)
        {
            tipIndex += tipSentenceLength;
            if (tipIndex >= gameplayTips.Length)
            {
                tipIndex = 0;
            }
        }


        currentStateTime += frameTime.GetStepNoMod();
        if (currentState == STATES.SHOW_WRAPUP)
        {
            for (int i = 0; i < game.LevelControllerAccess.PlayerCount; i++)
            {
                scoreInfoBest[i].CopyHighest(scoreInfoCurrent[i]);
            }
            // Input is checked only after showBestWaitTime. Readiness latches, so each player
            // needs to press only once.
            if (currentStateTime > showBestWaitTime)//wait for two seconds to proceed as to not skip farther than the player intended
            {
                int totalReady = 0;
                GamePadState[] lastGamePadStates = game.lastGamePadStates; GamePadState[] currentGamePadStates = game.currentGamePadStates;
                for (int i = 0; i < game.LevelControllerAccess.PlayerCount; i++)
                {
                    // For a pad, holding the shoot button counts, not just a fresh press. The
                    // keyboard player needs a fresh Enter or A press, found by comparing the
                    // current and last keyboard states.
                    if (currentGamePadStates[i].IsButtonDown(Baby.controlConfig.buttonShoot) ||
                    (FrontMenu.keyboardPlayerIndex == i && (GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter)) ||
                                GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A)))))
                    {
                        proceedReady[i] = true;
                    }
                    if (proceedReady[i])
                    {
                        totalReady++;
                    }
                }
                // All active players must be ready; pads past PlayerCount are not players.
                if (totalReady == game.LevelControllerAccess.PlayerCount)
                {
                    CurrentState = STATES.FINISHED_WRAPUP;
                }
            }
        }
        else if(currentState == STATES.STARTING)
        {
            // Writing the field directly skips the setter, so the timer is not reset and no entry
            // action runs.
            if (currentStateTime > transTime)
            {
                currentState = STATES.TRANS_FINISHED;
            }
        }
        else if (currentState == STATES.TRANS_FINISHED)
        {

        }
        else if (currentState == STATES.FADE_IN)
        {
            if (currentStateTime > transTime)
            {
                currentState = STATES.TRANS_FINISHED;
            }
        }
        else if (currentState == STATES.FADE_OUT)
        {
            // The direct write also skips the setter's FADE_OUT exit action, so the default scroll
            // speed is not restored at this point.
            if (currentStateTime >= fadeOutTime + fadeOutWaitTime)
            {
                currentState = STATES.FADE_OUT_FINISHED;
            }
        }
        else if (currentState == STATES.INIT_OBJECTS)
        {
        }
        else if (currentState == STATES.STARTING_NEW_GAME)
        {
            // Goes through the setter after 2 seconds. TRANS_FINISHED has no entry action, so only
            // the timer resets.
            if (currentStateTime > 2)
            {
                CurrentState = STATES.TRANS_FINISHED;
            }
        }
        else if (currentState == STATES.STARTING_NEW_GAME_CONTROLS)
        {
            // Moves on at the first update, and the setter then starts the first level.
            CurrentState = STATES.STARTING;
        }
        else
        {

            // Reached in PLAYING and in every state without its own branch above. The flower wave
            // updates in all of them, but the controllers skip FADE_OUT_FINISHED.
            flowerWave.Update(frameTime);
            if (waveController != null && chainController != null)
            {
                if (currentState != STATES.FADE_IN && currentState != STATES.FADE_OUT_FINISHED)
                {
                    waveController.Update(frameTime);
                    chainController.Update(frameTime);
                }



                // Controllers advance only while PLAYING. After the last chain finishes, the level
                // ends in FINISHED_WRAPUP only once the level controller reports no live enemies,
                // so the check repeats each frame until they are cleared.
                if (chainController.EmittersFinished)
                {
                    if (currentState == STATES.PLAYING)
                    {
                        if (chainIndex < chainControllers.Length - 1)
                        {
                            chainIndex++;
                            chainController = chainControllers[chainIndex];
                            if (chainController == null)
                            {
                                CurrentState = STATES.KILL_FOR_LOOP;
                            }
                            else
                            {
                                chainController.Reset();
                            }
                        }
                        else
                        {
                            if (!levelController.CheckForLiveEnemies())
                            {
                                CurrentState = STATES.FINISHED_WRAPUP;
                            }
                        }
                    }
                }
                // The wave check runs on its own, so either the waves or the chains running out
                // can end the level.
                if (waveController.EmittersFinished)
                {
                    if (currentState == STATES.PLAYING)
                    {
                        if (waveIndex < waveControllers.Length - 1)
                        {
                            waveIndex++;
                            waveController = waveControllers[waveIndex];
                            if (waveController == null)
                            {
                                CurrentState = STATES.KILL_FOR_LOOP;
                            }
                            else
                            {
                                waveController.Reset();
                            }
                        }
                        else
                        {
                            if (!levelController.CheckForLiveEnemies())
                            {
                                CurrentState = STATES.FINISHED_WRAPUP;
                            }
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Draws one player's results as a Best column and a Current column. After showBestWaitTime, a
    /// name plate and the proceed or waiting prompt appear one row above. Player 0 also draws the
    /// row labels to the left; other players shift their columns 100 px left instead.
    /// </summary>
    private void DrawPointSummaryPerPlayer(int i, Vector2 textPos, SpriteBatch batch, Color drawColor)
    {
        // Row spacing in pixels for every line in the panel.
        float yInc = 30;
        string drawStr;
        

        if (currentStateTime > showBestWaitTime)
        {
            textPos.Y = textPos.Y-yInc;
            batch.Draw(pressStartBackTexture, textPos - new Vector2(0.5f * pressStartBackTexture.Width, 0.5f * pressStartBackTexture.Height)+new Vector2(0,15), Color.White);
            drawStr = FrontMenu.playerNames[i];
            MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos - 0.5f * scoreStrScaleName.X * game.spriteFont.MeasureString(drawStr), scoreStrScaleName, drawColor);
            textPos.Y = textPos.Y+yInc;
            Vector2 scaleNew = new Vector2(0.3f, 0.25f);
            // Once the player has confirmed, the prompt turns into the waiting text.
            if (proceedReady[i])
            {
                drawStr = proceedStrWait;
                MenuObj.DrawString(batch, game.spriteFontBitmap, drawStr, textPos - scaleNew.X * game.spriteFont.MeasureString(drawStr), scaleNew, drawColor);
            }
            else
            {
                Vector2 scaleNewProceed = new Vector2(0.3f, 0.25f);
                drawStr = proceedStr + Baby.controlConfig.buttonShoot + proceedStrEnd;
                MenuObj.DrawString(batch, game.spriteFontBitmap, drawStr, textPos - scaleNewProceed.X * game.spriteFont.MeasureString(drawStr), scaleNewProceed, drawColor);
            }
        }
        textPos += new Vector2(0, yInc);
        Vector2 loc1 = textPos;
        Vector2 strWidth = Vector2.Zero;
        Vector2 extraOffset = Vector2.Zero;
        if (i == 0)
        {
            drawStr = levelScoreStr;
            // Labels start one row down so they line up with the value rows under the Best and
            // Current headers. They begin one "Ships Lost: " width to the left of the column, so
            // the longest label ends where the values start.
            textPos += new Vector2(0, yInc);
            strWidth = scoreStrScale.X * game.spriteFont.MeasureString(levelShipsLostStr);
            textPos -= new Vector2(strWidth.X, 0);
            MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
            textPos += new Vector2(0, yInc);
            drawStr = levelShipMaxStr;
            MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
            textPos += new Vector2(0, yInc);
            drawStr = levelShipsLostStr;
            MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        }
        else
        {
            extraOffset = new Vector2(-100, 0);
        }
        textPos = loc1+extraOffset;
        drawStr = levelBestStr;
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);
        // A fixed culture makes "N0" group thousands with commas whatever the machine's culture:
        // 1234567 becomes "1,234,567".
        string cultureName = "en-US"; // or use ru-RU, pt-PT, etc.
        System.Globalization.CultureInfo scoreCulture = new System.Globalization.CultureInfo(cultureName);

        string drawBestScoreString = scoreInfoBest[i].score.ToString("N0", scoreCulture);
        drawStr = drawBestScoreString;
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);
        drawStr = scoreInfoBest[i].shipMax.ToString();
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);
        drawStr = scoreInfoBest[i].shipsLost.ToString();
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos = loc1+extraOffset;
        string drawCurrentScoreString = scoreInfoCurrent[i].score.ToString("N0", scoreCulture);
        // The Current column sits 10 px right of the best score's width, but at least 70 px: a
        // width of 45 gives +70, a width of 90 gives +100.
        strWidth = scoreStrScale.X * game.spriteFont.MeasureString(drawBestScoreString);
        if (strWidth.X < 60)
        {
            textPos += new Vector2(70, 0);
        }
        else
        {
            textPos += new Vector2(strWidth.X+10, 0);
        }
        
        drawStr = levelCurrentStr;
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);

        drawStr = drawCurrentScoreString;
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);
        drawStr = scoreInfoCurrent[i].shipMax.ToString();
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
        textPos += new Vector2(0, yInc);
        drawStr = scoreInfoCurrent[i].shipsLost.ToString();
        MenuObj.DrawString(batch, game.spriteFont, drawStr, textPos, scoreStrScale, drawColor);
    }
    /// <summary>
    /// Panels slide in over lerpTime: drawHeightPerc grows from 0 to 1 and scales the panel y
    /// positions. At drawTime 0.2, a panel meant for 40% of the height sits at 20%. drawTime is
    /// reset by the wrap-up and control states and by ResetDrawTime.
    /// </summary>
    private static float lerpTime = 0.4f;
    private float drawHeightPerc = 1;
    private float drawTime = 0;
    public void ResetDrawTime()
    {
        drawTime = 0;
    }
    public void DrawGenericBack(SpriteBatch batch)
    {
        drawHeightPerc = 1;
        drawTime += game.FrameTimeAccess.GetStep();
        if (drawTime < lerpTime)
        {
            drawHeightPerc = drawTime / lerpTime;
        }
        // The shaded overlay is drawn before this method opens its own batch.
        game.FrontMenuAccess.DrawShadedOverlay(game.graphics, batch);
        batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 textPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.50f,
            device.Viewport.Y + device.Viewport.Height * 0.2f * drawHeightPerc);
        MenuObj.DrawMenuBack(textPos, batch, true, true);
        batch.End();
    }

    /// <summary>
    /// Opens and closes the batch itself after the overlay, so it must be called while no batch is
    /// active. It draws the area title and "Complete", each player's results, and the current tip.
    /// </summary>
    public void DrawHUDLevelScores(SpriteBatch batch, int levelIndex, int difficultyIndex)
    {
        drawHeightPerc = 1;
        drawTime += game.FrameTimeAccess.GetStep();
        if (drawTime < lerpTime)
        {
            drawHeightPerc = drawTime / lerpTime;
        }

        game.FrontMenuAccess.DrawShadedOverlay(game.graphics, batch);

        GraphicsDevice device = game.GraphicsDevice;

        Color drawColor = Color.White;
        
        Vector2 textPos = Vector2.Zero;

        string drawStr = "";

        //draw background
        batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
        textPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
            device.Viewport.Y + device.Viewport.Height * 0.4f* drawHeightPerc);
        batch.Draw(levelScoreBackTexture, textPos - new Vector2(0.5f * levelScoreBackTexture.Width, 0.5f * levelScoreBackTexture.Height)+new Vector2(0,40), Color.White);
        textPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
            device.Viewport.Y + device.Viewport.Height * 0.18f* drawHeightPerc);
        batch.Draw(nameBigBackTexture, textPos - new Vector2((int)(0.5f * nameBigBackTexture.Width), (int)(0.5f * nameBigBackTexture.Height))+new Vector2(0,15), Color.White);

        drawStr = GetAreaName(difficultyIndex);
        MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, drawStr, textPos - 0.5f * transStrScale.X * game.spriteFontBitmap.MeasureString(drawStr), transStrScale, drawColor);
        
        drawStr = levelBeatStr;
        textPos.Y = textPos.Y+40;
        MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, drawStr, textPos - 0.5f * transStrScale.X * game.spriteFontBitmap.MeasureString(drawStr), transStrScale, drawColor);


        // With two or more players, positions come from hudPosPlayers, which holds two entries.
        if (game.LevelControllerAccess.PlayerCount == 1)
        {
            textPos = new Vector2(hudPosPlayer1.X * game.GetEmitterScreenRight(), hudPosPlayer1.Y * game.GetEmitterScreenBottom());
            DrawPointSummaryPerPlayer(0, textPos, batch, drawColor);
        }
        else
        {
            for (int i = 0; i < game.LevelControllerAccess.PlayerCount; i++)
            {
                textPos = new Vector2(hudPosPlayers[i].X * game.GetEmitterScreenRight(), hudPosPlayers[i].Y * game.GetEmitterScreenBottom());
                DrawPointSummaryPerPlayer(i, textPos, batch, drawColor);
            }
        }
        textPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
            device.Viewport.Y + device.Viewport.Height * 0.8f * drawHeightPerc);

        // The first tip line carries the prefix, and the next lines come from the entries that
        // follow. tipIndex stays even and the array holds 18 entries, so index + 1 stays in range.
        drawStr = tipPrefix+gameplayTips[tipIndex];
        for (int i = 0; i < tipSentenceLength; i++)
        {
            MenuObj.ShadowDrawString(batch, game.spriteFont, drawStr, textPos - 0.5f * tipStrScale.X * game.spriteFont.MeasureString(drawStr), tipStrScale, Color.White);
            textPos.Y = textPos.Y + 35;
            if (i + 1 + tipIndex < gameplayTips.Length)
            {
                drawStr = gameplayTips[i + 1 + tipIndex];
            }
        }

        batch.End();
    }

    public string GetAreaName(int difficultyIndex)
    {
        return levelAreaName;
    }

    public string GetTransAreaName(int difficultyIndex)
    {
        return levelTransStr + GetAreaName(difficultyIndex);
    }
    public void DrawHUDGameStart(SpriteBatch batch, int levelIndex, int difficultyIndex)
    {
    }
    /// <summary>
    /// Opacity ramps up over the first 0.5 s and down after 2.5 s. At 0.25 s it is 0.25 / 0.5 =
    /// 0.5, and at 2.75 s it is (0.5 − 0.25) / 0.5 = 0.5.
    /// </summary>
    public void DrawHUDLevelTrans(SpriteBatch batch, int levelIndex, int difficultyIndex)
    {
        float opacity = 1;
        if (currentStateTime < textFadeEnd)
        {
            opacity = currentStateTime / textFadeTime;
        }
        else if (currentStateTime > textFadeStart)
        {
            opacity = (textFadeTime - (currentStateTime - textFadeStart)) / textFadeTime;
        }
        else
        {
            opacity = 1;
        }

        drawHeightPerc = 1;
        drawTime += game.FrameTimeAccess.GetStep();
        if (drawTime < lerpTime)
        {
            drawHeightPerc = drawTime / lerpTime;
        }

        game.FrontMenuAccess.DrawShadedOverlayControl(game.graphics, batch, opacity);

        GraphicsDevice device = game.GraphicsDevice;
        Vector2 textPos = Vector2.Zero;

        textPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
            device.Viewport.Y + device.Viewport.Height * 0.5f* drawHeightPerc);

        string areaStr = GetTransAreaName(difficultyIndex);

        batch.Draw(nameWideBackTexture, textPos, new Rectangle(0, 0, nameWideBackTexture.Width, nameWideBackTexture.Height), new Color(1, 1, 1, opacity), 0, new Vector2(nameWideBackTexture.Width / 2, nameWideBackTexture.Height / 2), 1, SpriteEffects.None, 1);
        // For difficultyIndex 10 and up, the title's X scale shrinks from 0.4 to 0.3 while its
        // height stays the same.
        if (difficultyIndex >= 10)
        {
            Vector2 transStrScaleBig = new Vector2(transStrScale.X - 0.1f, transStrScale.Y);
            MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, areaStr, textPos - 0.5f * transStrScaleBig * game.spriteFontBitmap.MeasureString(areaStr), transStrScaleBig, new Color(1, 1, 1, opacity));
        }
        else
        {
            MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, areaStr, textPos - 0.5f * transStrScale * game.spriteFontBitmap.MeasureString(areaStr), transStrScale, new Color(1, 1, 1, opacity));
        }
    }

    /// <summary>
    /// Redraws the layers with the last regular tint and alpha set to fade. The extra layer takes
    /// the cloud colour, which includes cloudAlpha, whenever a cloud layer exists; otherwise it
    /// takes the plain faded colour.
    /// </summary>
    public virtual void DrawGroundTrans(SpriteBatch batch, float fade)
    {
        Color drawColor = new Color(groundColor.R / 255f, groundColor.G / 255f, groundColor.B / 255f, fade);
        groundLayer.Draw(batch, drawColor);
        for (int i = 0; i < groundLayers.Length; i++)
        {
            groundLayers[i].Draw(batch, drawColor);
        }

        if (cloudLayer != null)
        {
            drawColor = new Color(groundColor.R / 255f, groundColor.G / 255f, groundColor.B / 255f, fade * cloudAlpha);
            cloudLayer.Draw(batch, drawColor);
        }
        if (extraLayer != null)
        {
            extraLayer.Draw(batch, drawColor);
        }
    }

    /// <summary>
    /// Draw order sets the depth: main ground, back layer 0, the sun, the remaining back layers,
    /// then clouds and the extra layer on top.
    /// </summary>
    public virtual void DrawGroundReg(SpriteBatch batch)
    {
        bool slowmoNow = game.FrameTimeAccess.slowMoActive;
        // Back layers are drawn with the tile scale of layer 0 as a shared scale so all of
        // them stay in step.
        Vector2 bgTileScale = groundLayers[0].TileScale;
        // Color channels here run 0–1: red 1 at intensity 0.65 becomes 0.65, about byte 166.
        groundColor = new Color(groundRed*groundIntensity, groundGreen * groundIntensity, groundBlue * groundIntensity);

        groundLayer.Draw(batch, groundColor);
        groundLayers[0].Draw(batch, groundColor, bgTileScale);
        levelController.SunWholeAccess.Draw(batch);
        for (int i = 1; i < groundLayers.Length; i++)
        {
            groundLayers[i].Draw(batch, groundColor, bgTileScale);
        }

        if (cloudLayer != null)
        {
            // The byte channels are turned back into floats so cloudAlpha can be given as the
            // alpha.
            cloudLayer.Draw(batch, new Color(groundColor.R / 255f, groundColor.G / 255f, groundColor.B / 255f, cloudAlpha));
        }
        if (extraLayer != null)
        {
            extraLayer.Draw(batch, groundColor);
        }
    }

    /// <summary>
    /// Chooses how the ground is drawn from the current state.
    /// </summary>
    public void DrawGround(SpriteBatch batch)
    {
        // Nothing is drawn once the fade-out has finished.
        if (currentState == STATES.FADE_OUT_FINISHED)
        {
            //don't trans while high scores are drawn
        }
        else if (currentState == STATES.FADE_OUT)
        {
            // Alpha stays 1 for the wait period, then falls linearly to 0. At 1.5 s it is (1 + 1 −
            // 1.5) / 1 = 0.5.
            float fadeFade = 1;
            if (currentStateTime > fadeOutWaitTime)
            {
                if (currentStateTime < fadeOutTime + fadeOutWaitTime)
                {
                    fadeFade = (fadeOutTime + fadeOutWaitTime - currentStateTime) / fadeOutTime;
                }
                else
                {
                    fadeFade = 0;
                }
            }
            DrawGroundTrans(batch, fadeFade);
        }
        else
        {
            DrawGroundReg(batch);
        }
    }
}
