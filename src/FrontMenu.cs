/*
 * Runs the title menu as a state machine: Update reads pad and keyboard input and advances
 * currentState, and Draw renders what that state shows. Assigning CurrentState restarts
 * currentStateTime and runs entry actions, so slides and the music cue are timed from the last
 * assignment. From FIRST_PICK a number key leads through GUIDE_WAIT and LOAD_WAIT, where game data
 * is loaded, to ACTIVE and then SELECTION_MADE. Outside code detects that with GameStartRequested
 * and clears it with GameStarted. An owned ExitGameMenu is switched on while in EXIT_READY and off
 * when leaving it.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

// Initial menu screen
public class FrontMenu : MenuObj
{
    /// <summary>
    /// Indexes into anims and spriteAnimShared; MAX sizes both arrays at 2.
    /// </summary>
    enum ANIMS { STATEMENT, WELCOME, MAX };
    /// <summary>
    /// About 1/6 second per frame, which gives six frames per second for the menu animations.
    /// </summary>
    protected float animTimePerFrame = 0.16666667f;
    protected static SpriteSheet spriteSheet = null;
    protected static SpriteAnimShared[] spriteAnimShared = null;

    /// <summary>
    /// Counts up in the menu states outside story, options, awards and inactive, and wraps to 0
    /// once it passes shipLaunchTime (1 second).
    /// </summary>
    private float shipTimer = 0f;
    private Vector2 startScale = new Vector2(0.8f, 0.8f);
    private Vector2 buyScale = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// MAX is given the value of IDLE, which is 0, so the selection index can only wrap within the
    /// single Start entry.
    /// </summary>
    enum SELECT { IDLE, START, MAX = IDLE };
    public static string[] playerNames = { "Player1", "Player2" };
    public static string[] playerShareStatus = { "", "" };
    public static string sharesScoresStr = "Shares Scores";
    /// <summary>
    /// Pad indices of joined players; -1 marks an empty slot, which is what PlayerJoinedCount tests
    /// for.
    /// </summary>
    public static int[] playerJoinedIndices = { -1, -1 };
    public static int keyboardPlayerIndex = -1;   // index of who is using keyboard to play, -1 if no keyboard players.
    /// <summary>
    /// Drawn one under another while in NEED_LIVE.
    /// </summary>
    public static string[] needLiveStrs = { "Xbox LIVE Account Required:", "Sign in to LIVE with purchase priviliges.", "Press (A)" };
    string dataStr = "Gathering Data...";
    private string firstPickStr = "Use keys 1, 2, 3, 4, or 5";
    enum STATES
    {
        INACTIVE,
        ACTIVE,
        FIRST_PICK,
        GUIDE_WAIT,
        LOAD_WAIT,
        SELECTION_MADE,
        EXIT_READY,
        NEED_LIVE,
        OPTIONS,
        AWARDS,
        STORY_INTRO,
        STORY_ENDING,
        STORY_GAME_OVER,
        PLAYING_MOVIE,
    };
    static float shipLaunchTime = 1f;

    private bool firstPickMade = false;
    private bool storyDone = false;

    private STATES currentState = STATES.INACTIVE;
    private bool menuNeedsExit = false;
    /// <summary>
    /// Cleared whenever the menu turns on, turns off or enters ACTIVE.
    /// </summary>
    public bool MenuNeedsExit
    {
        get { return menuNeedsExit; }
        set { menuNeedsExit = value; }
    }
    /// <summary>
    /// Forwards the exit sub-menu's flag, so its value comes from that menu's state.
    /// </summary>
    public bool GameNeedsExit
    {
        get { return exitGame.GameNeedsExit; }
    }
    private SpriteFont spriteFont;
    ExitGameMenu exitGame;
    private string pauseStr = "Make Selection";
    /// <summary>
    /// Every assignment, even to the same state, zeros currentStateTime and then runs the entry
    /// action for the new state.
    /// </summary>
    private STATES CurrentState
    {
        get { return currentState; }
        set
        {
            // if we're canceling out of the needed exit, turn this guy back off.
            if (value != STATES.EXIT_READY && currentState == STATES.EXIT_READY)
            {
                exitGame.TurnOff();
            }
            currentStateTime = 0f;
            currentState = value;
            switch (currentState)
            {
                case STATES.OPTIONS:
                    break;
                case STATES.AWARDS:
                    break;
                case STATES.PLAYING_MOVIE:
                    // Starts the STATEMENT animation that Draw shows while in this state.
                    PlayAnim((int)ANIMS.STATEMENT, 1f);
                    break;
                case STATES.FIRST_PICK:
                    // Title art is set up again each time the first-pick screen is entered.
                    game.LevelControllerAccess.InitTitleArt();
                    break;
                case STATES.STORY_INTRO:
                    storyDone = true;
                    break;
                case STATES.STORY_ENDING:
                    break;
                case STATES.STORY_GAME_OVER:
                    break;
                case STATES.ACTIVE:
                    // Resets the slide offsets; selectX has one slot per entry in selectStr.
                    for (int i = 0; i < selectX.Length; i++)
                    {
                        selectX[i] = 0f;
                    }
                    menuNeedsExit = false;
                    break;
                case STATES.EXIT_READY:
                    // Entering EXIT_READY shows the exit sub-menu; leaving it is handled at the
                    // top of this setter.
                    exitGame.TurnOn();
                    break;
            }
        }
    }

    private int selectIndex = 0;

    static string[] selectStr = { "Start" };
    private const float lerpTime = 0.4f;
    private Vector2 titleScale = new Vector2(1.2f, 1.4f);
    private Vector2 copyrightScale = new Vector2(0.7f, 0.7f);
    private Vector2 previewScale = new Vector2(0.6f, 0.6f);
    private float drawTime = 0f;

    private string copyrightText = "Example Studio, Inc. 2012";
    /// <summary>
    /// Sized from selectStr, which is static and so already set when this instance initializer
    /// runs.
    /// </summary>
    private float[] selectX = new float[selectStr.Length];

    /// <summary>
    /// Gives 2 only when both slots hold a player, and 1 otherwise, including when neither slot is
    /// set.
    /// </summary>
    public static int PlayerJoinedCount()
    {
        if (playerJoinedIndices[0] > -1 && playerJoinedIndices[1] > -1)
            return 2;
        return 1;
    }

    public FrontMenu(PorkGame newGame)
    {
        game = newGame;
        exitGame = new ExitGameMenu(newGame);

        // Origin is the cell centre by integer division: 749/2 = 374 and 439/2 = 219.
        cellWidth = 749;
        cellHeight = 439;
        origin = new Vector2(cellWidth/2, cellHeight/2);

        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
    }

    /// <summary>
    /// Builds one SpriteAnim in slot newAnimIndex, tied to the matching shared-data slot and to the
    /// menu's per-frame time.
    /// </summary>
    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, int cWidth, int cHeight, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, cWidth, cHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    /// <summary>
    /// Must run before Draw, because the font, the glow texture and the animations used there are
    /// set here.
    /// </summary>
    public void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
    {
        spriteFont = newFont;
        exitGame.LoadContent(newFont, content, graphics);
        selectScale = new Vector2(0.5f, 0.5f);
        nonSelectScale = new Vector2(0.5f, 0.5f);
        selectionPosAddFront = new Vector2(0, 55);

        selectionGlow = content.Load<Texture2D>("menus\\menu_glow");

        // The sheet is static, loaded on the first call only and shared by both animations, which
        // differ only in their start frame.
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("menus\\welcome_movie"));
        }

        InitAnim(spriteSheet, (int)ANIMS.STATEMENT, true, 2, 1, cellWidth, cellHeight, new Point(0, 0), 1);
        InitAnim(spriteSheet, (int)ANIMS.WELCOME, true, 2, 1, cellWidth, cellHeight, new Point(0, 1), 1);
    }

    /// <summary>
    /// Called right after the switch to ACTIVE, so the menu goes straight on to GUIDE_WAIT in the
    /// same frame, and Update turns that into LOAD_WAIT one frame later.
    /// </summary>
    private void CheckStorage()
    {
        CurrentState = STATES.GUIDE_WAIT;
        firstPickMade = true;

    }

    /// <summary>
    /// Date gate; while useLimitDate is false, ValidLimitDate returns true without reading the
    /// clock.
    /// </summary>
    private bool useLimitDate = false;
    private int limitMonth = 11;
    private int limitDay = 10;
    private int limitYear = 2011;
    public bool ValidLimitDate()
    {
        if (!useLimitDate)
            return true;

        // Compares year, then month, then day against the limit fields and returns at the first
        // comparison that decides. A date matching the limit month and day falls through to true.
        DateTime currentDate = System.DateTime.Now;
        if (currentDate.Date.Year > limitYear)
        {
            return false;   
        }
        else if (currentDate.Date.Month > limitMonth)
        {
            return false;           
        }
        else if (currentDate.Date.Month < limitMonth)
        {
            return true;
        }
        else if (currentDate.Date.Day > limitDay)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// True only on the exact limit day; this check does not look at useLimitDate.
    /// </summary>
    public bool IsLastPreviewDay()
    {
        DateTime currentDate = System.DateTime.Now;
        if ((currentDate.Date.Year == limitYear)
           && (currentDate.Date.Month == limitMonth)
           && (currentDate.Date.Day == limitDay))
        {
            return true;
        }
        return false;
    }

    public bool GameStartRequested()
    {
		// True only once ACTIVE has moved to SELECTION_MADE with Start chosen, and it stays true
		// until GameStarted or another state change.
		if (currentState == STATES.SELECTION_MADE && selectIndex == (int)SELECT.START)
	        return true;
		else
			return false;
    }
	/// <summary>
	/// Sends the menu to INACTIVE, which also makes GameStartRequested return false.
	/// </summary>
	public void GameStarted()
	{
        menuNeedsExit = false;
        CurrentState = STATES.INACTIVE;
	}

    public void Reset()
    {
        TurnOn();
    }

    public void TurnOnBig()
    {
        TurnOn();
    }
    /// <summary>
    /// The story states do nothing in Update, so the menu stays here until another call changes the
    /// state.
    /// </summary>
    public void TurnOnStoryEnding()
    {
        drawTime = 0f;
        menuNeedsExit = false;
        CurrentState = STATES.STORY_ENDING;
    }
    public void TurnOnGameOver()
    {
        drawTime = 0f;
        menuNeedsExit = false;
        CurrentState = STATES.STORY_GAME_OVER;
    }
    /// <summary>
    /// Resets the timers and selection and enters FIRST_PICK; Reset and TurnOnBig both route
    /// through here.
    /// </summary>
    public void TurnOn()
    {
        cycleTimer = 0f;
        drawTime = 0f;
        selectIndex = 0;
        menuNeedsExit = false;
        CurrentState = STATES.FIRST_PICK;
    }
    public void TurnOff()
    {
        menuNeedsExit = false;
        CurrentState = STATES.INACTIVE;
    }
    /// <summary>
    /// Any state other than INACTIVE counts as active, including the waiting and story states.
    /// </summary>
    public bool Active()
    {
        if (currentState == STATES.INACTIVE)
            return false;
        return true;
    }
    public bool ActiveTileMenu()
    {
        if (currentState == STATES.ACTIVE)
            return true;
        return false;
    }
    /// <summary>
    /// True while a selection is pending, that is, in SELECTION_MADE.
    /// </summary>
    public bool CancelSelection()
    {
        if (currentState == STATES.SELECTION_MADE)
            return true;
        return false;
    }
    /// <summary>
    /// With SELECT.MAX equal to 0, stepping up from 0 gives -1, which wraps back to 0, so the index
    /// stays at 0.
    /// </summary>
    void SelectUp()
    {
        int lastIndex = selectIndex;
        selectIndex--;
        
        // The maximum index in the menu we're looking at
        int maxSelectIndex = (int)SELECT.MAX;
        if (selectIndex < 0)
        {
            selectIndex = maxSelectIndex;
        }
    }
    /// <summary>
    /// Stepping down from 0 gives 1, which is above the maximum of 0, so it wraps back to 0.
    /// </summary>
    void SelectDown()
    {
        int lastIndex = selectIndex;
        selectIndex++;

        int maxSelectIndex = (int)SELECT.MAX;
        if (selectIndex > maxSelectIndex)
        {
            selectIndex = 0;
        }
    }

    public void Update(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads)
    {
        base.Update(frameTime);
        // Keeps the time from before this step, so timed cues fire on the single frame that
        // crosses their threshold.
        float oldStateTime = currentStateTime;
        currentStateTime += frameTime.GetStepNoMod();
        // The ship timer runs only outside the inactive, story, options and awards states.
        if (currentState != STATES.INACTIVE
         && currentState != STATES.STORY_ENDING
         && currentState != STATES.STORY_GAME_OVER
         && currentState != STATES.STORY_INTRO
         && currentState != STATES.OPTIONS
         && currentState != STATES.AWARDS)
        {
            shipTimer += frameTime.GetStepNoMod();
            if (shipTimer > shipLaunchTime)
            {
                shipTimer = 0f;
            }
        }

        switch (currentState)
        {
            // Each waiting state lasts one Update: GUIDE_WAIT hands over to LOAD_WAIT, which loads
            // game data and then opens ACTIVE.
            case STATES.GUIDE_WAIT:
                CurrentState = STATES.LOAD_WAIT;
                break;
            case STATES.LOAD_WAIT:
                game.LoadGameData();
                CurrentState = STATES.ACTIVE;
                break;
            case STATES.EXIT_READY:
                exitGame.Update(frameTime, oldPads, pads);
                // if we're done, make the menu slide back in.
                if (exitGame.CancelGameExit())
                {
                    // TurnOn moves to FIRST_PICK, and because the state was EXIT_READY, the setter
                    // also turns the exit menu off.
                    TurnOn();
                    exitGame.TurnOff();
                }
                break;
            case STATES.STORY_INTRO:
                break;
            case STATES.STORY_ENDING:
                break;
            case STATES.STORY_GAME_OVER:
                break;
            case STATES.FIRST_PICK:
                float musicDelay = 1f;
                // Starts the menu track once, on the frame where state time crosses 1 second, for
                // example from 0.98 to 1.02. On later frames oldStateTime is above 1, so the call
                // is skipped.
                if (oldStateTime <= musicDelay && currentStateTime > musicDelay)
                    game.StartTrack("Porkerpillar_track_menu", false);
                bool somePressed = false;
                if (AnyValidNumberKey())
                {
                    somePressed = true;
                }

                if (somePressed)
                {
                    // Entering ACTIVE first clears the selection offsets and the exit flag, and
                    // then CheckStorage moves on to GUIDE_WAIT in the same frame.
                    CurrentState = STATES.ACTIVE;
                    CheckStorage();
                }
                break;
            case STATES.NEED_LIVE:
                bool somePressedL = false;
                Boolean anyButtonPressed = false;
                // Tests every pad for any of seven buttons, passing the current and previous
                // state. Once anyButtonPressed is set, it stays set for the remaining pads.
                for (int i = 0; i < pads.Length; i++)
                {
                    if (ButtonPressed(pads[i].Buttons.Start, oldPads[i].Buttons.Start)
                     || ButtonPressed(pads[i].Buttons.A, oldPads[i].Buttons.A)
                     || ButtonPressed(pads[i].Buttons.B, oldPads[i].Buttons.B)
                     || ButtonPressed(pads[i].Buttons.X, oldPads[i].Buttons.X)
                     || ButtonPressed(pads[i].Buttons.Y, oldPads[i].Buttons.Y)
                     || ButtonPressed(pads[i].Buttons.RightShoulder, oldPads[i].Buttons.RightShoulder)
                     || ButtonPressed(pads[i].Buttons.LeftShoulder, oldPads[i].Buttons.LeftShoulder))
                        anyButtonPressed = true;
                    if (anyButtonPressed)
                    {
                        somePressedL = true;
                    }
                }
                
                // Enter as A
                anyButtonPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter));
                anyButtonPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A));
                
                if (anyButtonPressed)
                {
                    somePressedL = true;
                }


                // Any accepted press on a pad or on the keyboard leaves for ACTIVE.
                if (somePressedL)
                {
                    CurrentState = STATES.ACTIVE;
                }
                break;
            case STATES.PLAYING_MOVIE:
                bool somePressedM = false;
                bool backPressedM = false;
                int movieIndexM = 0;
                // The keyboard tests sit inside the pad loop, so they are checked only when pads
                // has at least one entry.
                for (int i = 0; i < pads.Length; i++)
                {
                    if (ButtonPressed(pads[i].Buttons.Start, oldPads[i].Buttons.Start)
                     || ButtonPressed(pads[i].Buttons.A, oldPads[i].Buttons.A)
                     || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter))
                     || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A))
                     )
                    {
                        movieIndexM = i;
                        somePressedM = true;
                    }

                    if (ButtonPressed(pads[i].Buttons.Back, oldPads[i].Buttons.Back)
                     || ButtonPressed(pads[i].Buttons.B, oldPads[i].Buttons.B))
                    {
                        movieIndexM = i;
                        backPressedM = true;
                    }
                }

                // Confirm and back both lead to ACTIVE.
                if (somePressedM || backPressedM)
                {
                    CurrentState = STATES.ACTIVE;
                }
                break;
            case STATES.ACTIVE:
                // goPressed starts true, so one Update in ACTIVE runs the switch cycle, picks
                // Start and moves to SELECTION_MADE.
                bool goPressed = true;
                UpdateOneSwitchCycle(frameTime);
                if (goPressed)
                {
                    selectIndex = (int)SELECT.START;
                    CurrentState = STATES.SELECTION_MADE;
                }
                break;
        }
    }

    /// <summary>
    /// Draws the Start entry sliding in from the left. drawFactor scales the x position from 0 up
    /// to menuDisplayWidthPerc of the viewport width.
    /// </summary>
    private void ActiveDraw(SpriteBatch batch, float drawFactorTime)
    {
        GraphicsDevice device = game.GraphicsDevice;
        Vector2 position = Vector2.Zero;
        string finalStr = pauseStr;
        float drawFactor = 1f;
        if (drawFactorTime < lerpTime)
        {
            drawFactor = (lerpTime - drawFactorTime) / lerpTime;
            // Example: 0.2 seconds into the state with lerpTime 0.4 gives drawFactor 0.5, so the
            // entry is halfway along its slide. From 0.4 seconds on, drawFactor stays at 1.
            drawFactor = currentStateTime / lerpTime;
        }
        position = new Vector2(device.Viewport.X + device.Viewport.Width * menuDisplayWidthPerc * drawFactor, device.Viewport.Y + device.Viewport.Height * 0.15f);
        
        // Together with the next line, this shifts the text 50 pixels left and 25 pixels down from
        // the computed point.
        position -= new Vector2(0f, 25f);
        position += new Vector2(-50f, 50);

        int loopMax = 0;
        float statementOffsetX = 0.5f;
        // A loopMax of 0 draws only index 0, the single entry in selectStr.
        for (int i = 0; i < (loopMax + 1); i++)
        {
            if (selectIndex == i)
            {
                // The selected entry also places the glow selector, 50 pixels left of and 30
                // pixels above the text.
                targetGlowPos[0] = position - new Vector2(50f, 30f);
                ShadowDrawString(batch, spriteFont, selectStr[i], position, selectScale, Color.LightCyan);
            }
            else
            {
                ShadowDrawString(batch, spriteFont, selectStr[i], position, nonSelectScale, offColorBlack);
            }
            position += selectionPosAddFront;
        }
    }

    public override void Draw(SpriteBatch batch)
    {
        // The exit menu is drawn first in every state, so this menu's own text lands on top of it.
        exitGame.Draw(batch);
        switch (currentState)
        {
            case STATES.FIRST_PICK:
                // drawTime advances here in Draw by the frame step, and is zeroed by TurnOn and by
                // the story-ending and game-over turn-ons.
                drawTime += game.FrameTimeAccess.GetStepNoMod();
                GraphicsDevice device = game.GraphicsDevice;
                string finalStr = pauseStr;
                float yLoc = 0.3f;
                if (drawTime < lerpTime)
                {
                    yLoc += (lerpTime - drawTime) / lerpTime;
                }
                float drawFactor = 1f;
                // The title and prompts slide in from the left edge over lerpTime as drawFactor
                // grows from 0 to 1.
                if (currentStateTime < lerpTime)
                {
                    drawFactor = currentStateTime / lerpTime;
                }
                Vector2 titlePosition = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f * drawFactor, device.Viewport.Y + device.Viewport.Height * 0.25f);
                Vector2 firstPosition = new Vector2(device.Viewport.X + device.Viewport.Width * 0.35f * drawFactor, device.Viewport.Y + device.Viewport.Height * 0.6f);

                string secondPickStr = "5 Button Contest-Party";
                // Centres each prompt on firstPosition by subtracting half its measured size
                // scaled by selectScale. The extra 50 times selectScale (0.5) raises the contest
                // line a further 25 pixels, so it sits above the key prompt.
                ShadowDrawString(batch, spriteFont, secondPickStr, firstPosition - selectScale * new Vector2(0.5f * spriteFont.MeasureString(secondPickStr).X, (0.5f * spriteFont.MeasureString(secondPickStr).Y) + 50), new Vector2(.3f), Color.LightCyan); 

                ShadowDrawString(batch, spriteFont, firstPickStr, firstPosition - selectScale * new Vector2(0.5f * spriteFont.MeasureString(firstPickStr).X, 0.5f * spriteFont.MeasureString(firstPickStr).Y), new Vector2(.3f), Color.LightCyan); 
                targetGlowPos[0] = firstPosition - new Vector2(100f, 50f);
                Vector2 position = new Vector2(device.Viewport.X + device.Viewport.Width * 0.15f, device.Viewport.Y + device.Viewport.Height * 0.88f * drawFactor);
                // take out the full version letter from the Version
                string entireTitle = System.Reflection.Assembly.GetExecutingAssembly().FullName;
                // FullName has the form Name, Version=a.b.c.d, Culture=..., so the text after the
                // first '=' up to the next comma is the version number.
                string finalText = "v: " + entireTitle.Split('=')[1].Split(',')[0];
                ShadowDrawString(batch, game.spriteFont, finalText, MathHelp.RoundVector2(position - new Vector2(0, -20)), Vector2.One, Color.Goldenrod);
                ShadowDrawString(batch, game.spriteFont, copyrightText, MathHelp.RoundVector2(position), Vector2.One, Color.Goldenrod);
                DrawGlowSelector(batch, 0, new Vector2(0.5f, 1f));
                break;
            case STATES.GUIDE_WAIT:
            case STATES.LOAD_WAIT:
                // Shown while waiting and loading, and each of these states lasts one Update.
                device = game.GraphicsDevice;
                yLoc = 0.4f;
                position = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f, device.Viewport.Y + device.Viewport.Height * yLoc);
                position += new Vector2(-50f, 50);

                ShadowDrawString(batch, game.spriteFont, dataStr, position, new Vector2(1f), Color.White);
                break;
            case STATES.ACTIVE:
                ActiveDraw(batch, currentStateTime);
                break;
            case STATES.OPTIONS:
                break;
            case STATES.AWARDS:
                break;
            case STATES.STORY_INTRO:
                device = game.GraphicsDevice;
                finalStr = firstPickStr;
                drawTime += game.FrameTimeAccess.GetStepNoMod();
                yLoc = 0.3f;
                if (drawTime < lerpTime)
                {
                    yLoc += (lerpTime - drawTime) / lerpTime;
                }
                drawFactor = 1f;
                if (currentStateTime < lerpTime)
                {
                    drawFactor = currentStateTime / lerpTime;
                }
                // The story intro shows the key prompt near the bottom, sliding in horizontally as
                // in FIRST_PICK.
                position = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f * drawFactor, device.Viewport.Y + device.Viewport.Height * 0.85f);
                ShadowDrawString(batch, spriteFont, firstPickStr, position - selectScale * new Vector2(0.5f * spriteFont.MeasureString(firstPickStr).X, 0.5f * spriteFont.MeasureString(firstPickStr).Y), selectScale, Color.LightCyan); 
                targetGlowPos[0] = position - new Vector2(100f, 50f);
                DrawGlowSelector(batch, 0, new Vector2(0.5f, 1f));
                break;
            case STATES.STORY_GAME_OVER:
                break;
            case STATES.STORY_ENDING:
                break;
            case STATES.PLAYING_MOVIE:
                // The animation is drawn at Pos offset to the viewport centre, and origin centres
                // the cell on that point.
                currentAnim.Draw(batch, Pos + new Vector2(game.GraphicsDevice.Viewport.Width / 2, game.GraphicsDevice.Viewport.Height / 2), angle, origin, Scale, ColorAccess);
                break;
            case STATES.NEED_LIVE:
                device = game.GraphicsDevice;
                position = Vector2.Zero;
                finalStr = pauseStr;
                // yLoc starts at 1.4 of the viewport height and settles at 0.4 over lerpTime. At
                // drawTime 0.2 it is 0.9, so the text rises into place.
                yLoc = 0.4f;
                drawTime += game.FrameTimeAccess.GetStepNoMod();
                if (drawTime < lerpTime)
                {
                    yLoc += (lerpTime - drawTime) / lerpTime;
                }
                position = new Vector2(device.Viewport.X + device.Viewport.Width * 0.25f, device.Viewport.Y + device.Viewport.Height * yLoc);
                position += new Vector2(0f, 60);
                // Each account line is drawn 40 pixels below the one before it.
                for (int i = 0; i < needLiveStrs.Length; i++)
                {
                    ShadowDrawString(batch, game.spriteFont, needLiveStrs[i], position, new Vector2(0.6f, 0.6f), Color.White);
                    position += new Vector2(0f, 40);
                }
                break;
        }

    }

    /// <summary>
    /// Both the save and the load hook leave the stream untouched.
    /// </summary>
    public void SaveGame(FileStream fs)
    {
        // Not for this guy.
    }

    public void LoadGame(BinaryReader sr)
    {
        // Not for this guy.
    }
}
