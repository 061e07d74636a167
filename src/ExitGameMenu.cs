/*
 * Shows a two-choice shutdown prompt and reports the player's answer to the caller. TurnOn resets
 * the prompt and makes it ACTIVE. In ACTIVE, Update reads every gamepad and the keyboard, moves
 * the wrapping selection at a limited rate, and on confirm either enters NO_GAME_EXIT or sets
 * gameNeedsExit and goes INACTIVE. Callers then poll GameNeedsExit or CancelGameExit. Draw renders
 * only in ACTIVE, sliding the title up into place, and needs LoadContent to have set the font
 * first.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


    public class ExitGameMenu : MenuObj
    {
        private const string titleStr = "Shut down your MediaBall?";

        enum STATES
        {
            INACTIVE,
            ACTIVE,
            NO_GAME_EXIT,
        }

		/// <summary>
		/// Minimum seconds between selection moves, so a held stick repeats about every 0.3 s.
		/// </summary>
		private static float selectChangeTimeMax = 0.3f;
		/// <summary>
		/// Starts at the maximum so the first move after creation is not delayed.
		/// </summary>
		private float selectChangeTime = selectChangeTimeMax;

        /// <summary>
        /// Seconds over which Draw slides the title from below into its resting height.
        /// </summary>
        const float lerpTime = 0.4f;

        enum SELECT
        {
            RESUME,
            EXIT,
            /// <summary>
            /// Used as the wrap limit for selectIndex, so a new option also needs MAX updated.
            /// </summary>
            MAX = EXIT,
        }

        private float drawTime = 0.0f;
        private STATES currentState;
        /// <summary>
        /// Every assignment resets currentStateTime, even to the same state. Entering ACTIVE also
        /// clears gameNeedsExit.
        /// </summary>
        STATES CurrentState 
        {
            set
            {
                currentStateTime = 0.0f;
                currentState = value;
                switch (currentState)
                {
                    case STATES.INACTIVE:
                        {
                            break;
                        }
                    case STATES.ACTIVE:
                        {
                            gameNeedsExit = false;
                            break;
                        }
                    case STATES.NO_GAME_EXIT:
                        {
                            break;
                        }
                }
            }
            get
            {
                return currentState;
            }
        }

        /// <summary>
        /// True when the player chose to exit the game.
        /// </summary>
        public bool GameNeedsExit
        {
            get { return gameNeedsExit; }
            set { gameNeedsExit = value; }
        }

        bool gameNeedsExit = false;

        /// <summary>
        /// Indexes both selectStr and backwordsStr, so each needs one entry per SELECT value.
        /// </summary>
        int selectIndex = 0;

        /// <summary>
        /// Order follows SELECT: index 0 (RESUME) reads "NO" and index 1 (EXIT) reads "YES".
        /// </summary>
        String[] selectStr = new String[]
        {
            "NO",
            "YES"
        };

        Vector2 titleScale = new Vector2(0.55f, 0.55f);
        
        /// <summary>
        /// Indexed by selectIndex in Draw and passed to DrawBackWords.
        /// </summary>
        String[] backwordsStr = new string[]
        {
            "Avenge Your Fleet",
            "They Call to You",
        };

        SpriteFont spriteFont;

        /// <summary>
        /// Stores only the game; spriteFont and the scales stay unset until LoadContent runs.
        /// </summary>
        public ExitGameMenu(PorkGame newGame)
        {
            game = newGame;
        }

        public void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
        {
            spriteFont = newFont;

            selectScale = new Vector2(0.5f, 0.5f);
            nonSelectScale = new Vector2(0.5f, 0.5f);
            // Each option is drawn 55 pixels below the previous one.
            selectionPosAdd = new Vector2(0.0f, 55.0f);
        }

        /// <summary>
        /// Wraps from the top option to MAX and restarts the repeat delay.
        /// </summary>
        private void SelectUp()
        {
            selectIndex--;
            if (selectIndex < 0)
            {
                selectIndex = (int)SELECT.MAX;
            }
            selectChangeTime = 0.0f;
        }

        /// <summary>
        /// Wraps from MAX back to 0 and restarts the repeat delay.
        /// </summary>
        private void SelectDown()
        {
            selectIndex++;
            if (selectIndex > (int)SELECT.MAX)
            {
                selectIndex = 0;
            }
            selectChangeTime = 0.0f;
        }

		public void GameStarted()
		{
            gameNeedsExit = false;
			CurrentState = STATES.INACTIVE;
		}

        /// <summary>
        /// Restarts the slide-in (drawTime) and defaults the selection to RESUME, so a stray
        /// confirm does not shut down.
        /// </summary>
        public void TurnOn()
        {
            cycleTimer = 0.0f;
            drawTime = 0.0f;
            selectIndex = 0;
            gameNeedsExit = false;
            CurrentState = STATES.ACTIVE;
        }

        public void TurnOff()
        {
			gameNeedsExit = false;
			CurrentState = STATES.INACTIVE;
        }

        /// <summary>
        /// Becomes true once the player picks RESUME. Update never leaves NO_GAME_EXIT, so it stays
        /// true until TurnOn, TurnOff or GameStarted changes state.
        /// </summary>
        public bool CancelGameExit()
        {
            return (currentState == STATES.NO_GAME_EXIT);
        }

        public void Update(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads)
        {
            base.Update(frameTime);
            currentStateTime += frameTime.GetStepNoMod();
            // glowTime is reached through MenuObj, so this advances a timer shared by all menus.
            MenuObj.glowTime[(int)GLOWS.SELECTOR] += frameTime.GetStepNoMod();

            switch (currentState)
            {
                case STATES.INACTIVE:
                    {
                        break;
                    }
                case STATES.ACTIVE:
                    {
                        UpdateOneSwitchCycle(frameTime);
						bool leftTriggerPulled = false;
                        selectChangeTime += frameTime.GetStepNoMod();
                        bool selectChosen = false;
                        int dPadDir = 0;
                        
                        // Any pad can confirm. When several pads steer in one frame, the last
                        // pad's direction wins, and on each pad up is checked before down.
                        for (int i = 0; i < pads.Length; i++)
                        {
                            if (GameObj.ButtonPressed(pads[i].Buttons.Start, oldPads[i].Buttons.Start) ||
                            GameObj.ButtonPressed(pads[i].Buttons.A, oldPads[i].Buttons.A) ||
                            GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter)) ||
                            GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A)))
                            {
                                selectChosen = true;
                            }

                            // The stick counts as up once past minStickMagMenu, either after the
                            // repeat delay or on the frame it first crosses the threshold. The
                            // move itself is still gated by selectChangeTime further down.
                            if (GameObj.ButtonPressed(pads[i].DPad.Up, oldPads[i].DPad.Up) ||
                                (pads[i].ThumbSticks.Left.Y > minStickMagMenu && (selectChangeTime > selectChangeTimeMax || oldPads[i].ThumbSticks.Left.Y <= minStickMagMenu)) ||
                                GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Up), game.lastKeyboardState.IsKeyDown(Keys.Up)))
                            {
                                cycleTimer = 0.0f;
                                dPadDir = 1;
                            }
                            else if (GameObj.ButtonPressed(pads[i].DPad.Down, oldPads[i].DPad.Down) ||
                                     (pads[i].ThumbSticks.Left.Y < -minStickMagMenu && (selectChangeTime > selectChangeTimeMax || oldPads[i].ThumbSticks.Left.Y >= -minStickMagMenu)) ||
                                     GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Down), game.lastKeyboardState.IsKeyDown(Keys.Down)))
                            {
                                cycleTimer = 0.0f;
                                dPadDir = -1;
                            }                            
                        }
                        
                        // Confirming takes priority, so a direction pressed in the same frame is
                        // ignored.
                        if (selectChosen == true)
                        {
                            switch (selectIndex)
                            {
                                case (int)SELECT.RESUME:
                                    // Update does nothing in NO_GAME_EXIT, so the menu waits for
                                    // the caller to react.
                                    CurrentState = STATES.NO_GAME_EXIT;
                                    break;
                                case (int)SELECT.EXIT:
                                    {
                                        // Stays true after going INACTIVE, because only the ACTIVE
                                        // case of the state setter clears it.
                                        gameNeedsExit = true;
                                        CurrentState = STATES.INACTIVE;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            {
                                // dPadDir 1 moves up, which lowers the index. A move waits until
                                // 0.3 s have passed since the last one.
                                if (selectChangeTime > selectChangeTimeMax)
                                {
                                    if (dPadDir > 0)
                                    {
                                        SelectUp();
                                    }
                                    else if ((dPadDir < 0) || leftTriggerPulled)
                                    {
                                        SelectDown();
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            // Only ACTIVE draws anything, so INACTIVE and NO_GAME_EXIT show nothing.
            switch (currentState)
            {
                case STATES.ACTIVE:
                    {
                        GraphicsDevice dev = game.GraphicsDevice;
                        Vector2 drawPos = Vector2.Zero;
                        // drawTime advances per Draw call, so the slide-in follows draw frames
                        // rather than Update.
                        drawTime += game.FrameTimeAccess.GetStepNoMod();
                        
                        // Fraction of viewport height for the title: 0.4 + (0.4 − t)/0.4. At t = 0
                        // this is 1.4, below the screen; at t = 0.2 it is 0.9; from t = 0.4 on it
                        // rests at 0.4.
                        float lerpedDrawPos = 0.4f;
                        if (drawTime < lerpTime)
                        {
                            lerpedDrawPos += (lerpTime - drawTime) / lerpTime;
                        }
                        drawPos = new Vector2(dev.Viewport.X + dev.Viewport.Width * 0.5f,
                             dev.Viewport.Y + dev.Viewport.Height * lerpedDrawPos);
                        ShadowDrawString(batch, spriteFont, titleStr, drawPos, titleScale, Color.White);

                        // The options start 50 pixels left of and 50 below the title's position.
                        drawPos += new Vector2(-50, 50);
                        DrawBackWords(backwordsStr[selectIndex], drawPos, batch, spriteFont);
                        for (int i = 0; i < selectStr.Length; i++)
                        {
                            if (selectIndex == i)
                            {
                                Vector2 glowAdd = new Vector2(40, 30);
                                // The glow target sits 40 left of and 30 above the selected
                                // option. DrawGlowSelector runs after the loop, so it uses this
                                // frame's target.
                                targetGlowPos[(int)MenuObj.GLOWS.SELECTOR] = drawPos - glowAdd;
                                ShadowDrawString(batch, spriteFont, selectStr[i], drawPos, selectScale, Color.LightCyan);
                            }
                            else
                            {
                                ShadowDrawString(batch, spriteFont, selectStr[i], drawPos, nonSelectScale, offColorBlack);
                            }

                            drawPos += selectionPosAdd;
                        }
                        DrawGlowSelector(batch, (int)GLOWS.SELECTOR, new Vector2(0.4f, 1.0f));
                        break;
                    }
            }
        }
    }
