using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LibSecond
{


    /// <summary>
    /// In game pause menu
    /// </summary>
    public class InGamePauseMenu : MenuObj
    {
        #region States

        /// <summary>
        /// State it can be in. Each has its own updates and draw.
        /// </summary>
        enum STATES
        {
            INACTIVE,     // not in pause mode
            ACTIVE,       // in pause mode
            OPTIONS_ACTIVE,
            ONE_SWITCH_ACTIVE,
            CONFIG_ACTIVE,
            HOW_TO_SCREENS
        }

        // State
        STATES currentState;
        #endregion

        // State of the Paused game
        STATES CurrentState
        {
            set
            {
                // Every assignment restarts the state timer, even when the state does not change.
                currentStateTime = 0;
                currentState = value;

                switch (currentState)
                {
                    // Entering ACTIVE clears any pending exit, so a new pause never carries over
                    // an earlier exit request. INACTIVE leaves the flag alone, which lets
                    // SetupExit set it before switching.
                    case STATES.ACTIVE:
                        // Clear any need for exit
                        gameNeedsExit = false;
                        break;
                }
            }
            get { return currentState; }
        }


        // string to draw for pause
        string pauseStr = "Paused";

        // Sprite stuffs
        SpriteFont spriteFont;
        bool gameNeedsExit = false;

        // menu stuff
        int selectIndex = 0;

        /// <summary>
        /// Select enums.
        /// </summary>
        enum SELECT
        {
            RESUME = 0,   // resume game
            HOW_TO_PLAY,  // how to play screen
            OPTIONS,      // game options
            CONFIG,		  // how to configure the controls!
            /// <summary>
            /// EXIT is pinned to 4 and MAX shares that value, so MAX names the last entry. The two
            /// cannot appear as separate cases in one switch.
            /// </summary>
            EXIT = 4,     // exit to menu
            MAX = 4       // largest index

        }

        // Use to register that we actually need to exit
        public bool GameNeedsExit
        {
            get
            {
                return gameNeedsExit;
            }

            set
            {
                gameNeedsExit = value;
            }
        }

        
        /// <summary>
        /// InGamePauseMenu constructor
        /// </summary>
        public InGamePauseMenu(PorkGame newGame)
        {
            
            game = newGame;
            

        }

        /// <summary>
        /// Loads content
        /// </summary>
        public void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
        {
            spriteFont = newFont;

            // Initialize scales and positions
            selectScale = new Vector2(0.4f, 0.4f);
            nonSelectScale = new Vector2(0.4f, 0.4f);
            selectionPosAdd = new Vector2(0f, 55f);

          
        }

        /// <summary>
        /// Starting game event
        /// </summary>
        public void GameStarted()
        {
            // Cleared here as well, because switching to INACTIVE does not clear it.
            gameNeedsExit = false;

            // In game state
            CurrentState = STATES.INACTIVE;
        }

        /// <summary>
        /// Turn on in game menu
        /// </summary>
        public void TurnOn()
        {
            // Ignore unless we are in an inactive mode
            if (currentState == STATES.INACTIVE)
            {
                // Reached only from INACTIVE, so pressing pause while any menu screen is open does
                // nothing.
                cycleTimer = 0;
                // Turn pause on
                StartPause(game.FrameTimeAccess);
            }
        }

        /// <summary>
        /// Start pause - switches to active state
        /// </summary>
        private void StartPause(FrameTime frameTime)
        {
            // The state is set before the clock pauses, and the setter also clears gameNeedsExit.
            CurrentState = STATES.ACTIVE;

            // Reset state and selected entry
            selectIndex = 0;
           
            game.PauseMusic();
            // Pause the game
            frameTime.Pause();

        }

        void SetupResume(FrameTime frameTime)
        {

            // Start resume, which adjusts volume and values for game
            if (frameTime.Paused)
            {
                // Music and clock are resumed only while the clock is still paused, so a second
                // call does not resume music twice.
                game.ResumeMusic();

                frameTime.Unpause();
            }

            // INACTIVE state
            CurrentState = STATES.INACTIVE;

        }

        void SetupExit(FrameTime frameTime)
        {

            // Start resume, which adjusts volume and values for game
            if (frameTime.Paused)
            {
                // Unpauses before raising the exit flag, so the game leaves for the menu with its
                // clock and music running.
                game.ResumeMusic();
                frameTime.Unpause();
            }

            gameNeedsExit = true;
            CurrentState = STATES.INACTIVE;

        }

        
    }
}
