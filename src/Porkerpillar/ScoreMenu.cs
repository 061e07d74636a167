/*
 * Keeps local high-score tables and runs the high-score screen. LevelScoreInfo and GameScoreInfo
 * are plain records. ScoreGroup keeps a table sorted highest score first, inserts new scores with
 * a ship-count tie-break, and writes or reads the table as text lines through SaveLoad. ScoreMenu
 * creates one static array of three ScoreGroups on first construction and routes store and clear
 * calls to them by game type. Its state machine goes ACTIVE via TurnOn, SAVE_START then SAVING
 * then ACTIVE via TurnOnSave, and INACTIVE on exit. Update handles paging and exit input, and Draw
 * lays out a page of entries from game.LocalScores.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;
using System.IO;

using System.Globalization; // number formatting


namespace Porkerpillar
{
    /// <summary>
    /// Matches up with the Level Select Entries.
    /// Also matches up with their gamerscore categories.
    /// </summary>
    public class LevelScoreInfo
    {
        /// <summary>
        /// 
        /// </summary>
        public void Copy(LevelScoreInfo src)
        {
            // Plain field-by-field copy of all six values, including specialTag.
            score = src.score;
            shipMax = src.shipMax;
            shipsLost = src.shipsLost;
            gameSpeed = src.gameSpeed;
            specialTag = src.specialTag;
            difficultySetting = src.difficultySetting;
        }

        /// <summary>
        /// 
        /// </summary>
        public void CopyHighest(LevelScoreInfo src)
        {

            // Each field takes its maximum on its own, so the result can mix values from different
            // runs. For example, score 100 with shipMax 5, merged with a source of score 80 and
            // shipMax 9, gives score 100 with shipMax 9. specialTag is left untouched.
            if (score < src.score) { score = src.score; }
            if (shipMax < src.shipMax) { shipMax = src.shipMax; }
            if (shipsLost < src.shipsLost) { shipsLost = src.shipsLost; }
            if (gameSpeed < src.gameSpeed) { gameSpeed = src.gameSpeed; }
            if (difficultySetting < src.difficultySetting) { difficultySetting = src.difficultySetting; }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Reset()
        {
            score = 0;
            shipMax = 0;
            shipsLost = 0;
            specialTag = false;
            difficultySetting = 0;
            // gameSpeed goes back to 100 rather than 0, the same as its field initializer.
            gameSpeed = 100;
        }

        public long score = 0;
        public int shipMax = 0;
        public int shipsLost = 0;
        public int difficultySetting = 0;
        public bool specialTag = false;
        public int gameSpeed = 100;
    }


    /// <summary>
    /// For the local High Scores. Ported from Chain Chaos.
    /// </summary>
    public class GameScoreInfo
    {
        /// <summary>
        /// 
        /// </summary>
        public void Copy(GameScoreInfo src)
        {
            // Copies name as well, so StoreNewScore can shift whole entries down one rank with it.
            score = src.score;
            shipMax = src.shipMax;
            name = src.name;
            gameSpeed = src.gameSpeed;
            specialTag = src.specialTag;
            difficultySetting = src.difficultySetting;
        }

        /// <summary>
        /// The Score
        /// </summary>
        public long score = 0;

        /// <summary>
        /// the max number of ships used at this point in the game.
        /// </summary>
        public int shipMax = 0;

        /// <summary>
        /// The gamerTag
        /// </summary>
        public string name = "MIVENOR";

        /// <summary>
        /// Optional, not used currently.
        /// </summary>
        public int gameSpeed = 100;

        /// <summary>
        /// The center square of the HUD will flash this color, 
        /// if this was your highscore when you finished.
        /// </summary>
        public bool specialTag = false;

        /// <summary>
        /// Different difficulty modes will support different highscores.
        /// </summary>
        public int difficultySetting = 2;
    }






    /// <summary>
    /// A group of highscores that will be shown together
    /// at the same resolution.
    /// </summary>
    public class ScoreGroup
    {
        /// <summary>
        /// Sorted by score, highest first. Index 0 is the top rank, and StoreNewScore relies on
        /// this descending order.
        /// </summary>
        public GameScoreInfo[] highScores;
        /// <summary>
        /// Static, so every ScoreGroup shares it. LoadGame overwrites it with the count read from
        /// the file, and later InitHighScores calls on any group use that count.
        /// </summary>
        static int highScoresMax = 10;

        string scoreName = "Placeholder";
        Color titleColor = Color.White;
        string[] gamerTagCategoryStr = { "LOCAL", "FRIENDS", "GLOBAL" };
        
        static Vector2 headScale = new Vector2(0.65f, 0.65f);
        Vector2 pointScale = new Vector2(1);
        Vector2 saveScale = new Vector2(1);

        /// <summary>
        /// 
        /// </summary>
        public ScoreGroup(string newScoreName, Color newColor, Random rand)
        {
            scoreName = newScoreName;
            titleColor = newColor;

            // Every new group starts with the placeholder table rather than an empty one.
            InitHighScores(rand);
        }


        /// <summary>
        /// 
        /// </summary>
        public void InitHighScores(Random rand)
        {
            // Replaces the whole array, discarding any previous entries.
            highScores = new GameScoreInfo[highScoresMax];
            for (int i = 0; i < highScores.Length; i++)
            {
                highScores[i] = new GameScoreInfo();
                // rand.Next(n) returns 0 to n-1. At i=0, n=22, so shipMax is 7 to 28. At i=9, n=4,
                // so shipMax is 7 to 10. The first three entries are then overwritten with 30.
                highScores[i].shipMax = 7 + rand.Next(2 * (10 - i) + 2);
                highScores[i].gameSpeed = 100;
                // With ten entries this gives 12 at index 0, falling to 3 at index 9.
                highScores[i].difficultySetting = highScores.Length - i + 2;
            }

            // Placeholder scores run 10 down to 1, so the table starts in the descending order
            // that insertion expects.
            highScores[0].name = "--"; highScores[0].score = 10; highScores[0].shipMax = 30;
            highScores[1].name = "--"; highScores[1].score = 9; highScores[1].shipMax = 30;
            highScores[2].name = "--"; highScores[2].score = 8; highScores[2].shipMax = 30;
            highScores[3].name = "--"; highScores[3].score = 7;
            highScores[4].name = "--"; highScores[4].score = 6;
            highScores[5].name = "--"; highScores[5].score = 5;
            highScores[6].name = "--"; highScores[6].score = 4;
            highScores[7].name = "--"; highScores[7].score = 3;
            highScores[8].name = "--"; highScores[8].score = 2;
            highScores[9].name = "--"; highScores[9].score = 1;
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClearSpecialTags()
        {
            // Clears the flash flag on every entry in this table only.
            for (int i = 0; i < highScores.Length; i++)
            {
                highScores[i].specialTag = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void TurnOn()
        {

        }

        /// <summary>
        /// 
        /// </summary>
        public void StoreNewScore(string newName, long newScore, int newShips, int newDifficultyIndex,
            int newGameSpeed, int playerPadIndex)
        {
            // -1 means the score did not qualify, and nothing is stored.
            int curRank = -1;

            // If the current score is a high score.
            int i = highScores.Length - 1;
            // Walks from the bottom up to the first slot i whose score is below newScore while the
            // entry above is at least newScore. For example, with scores 10 down to 1 and newScore
            // 5, i=6 matches (4 < 5, and 5 >= 5), so the new score goes below the existing 5. The
            // loop stops at i=1, and index 0 is checked separately.
            for (; i > 0; i--)
            {
                if (highScores[i].score < newScore && highScores[i - 1].score >= newScore)
                {
                    curRank = i;
                    break;
                }
            }
            // Check 0th place.
            if (highScores[0].score < newScore) { curRank = 0; }

            // Store score in specific location shifting lower scores down.
            if (curRank > -1)
            {
                // Search downward to see if any of the scores at this point down are equal.
                // If so, use the one with the top ship rank.
                int j = curRank;
                // A tie with fewer ships is placed beneath the new entry.
                for (; j > 0; j--)
                {
                    if (highScores[j].score == newScore)
                    {
                        if (highScores[j].shipMax < newShips)
                        {
                            curRank = j;
                            break;
                        }
                    }
                }

                // Check 0th place.
                if (highScores[0].score == newScore && highScores[0].shipMax < newShips)
                {
                    curRank = 0; 
                }

                // Search downward copying elements.
                int k = highScores.Length - 1;
                // Copies each entry one rank down, starting from the bottom so nothing is
                // overwritten before it is moved. The last entry falls off the table. Copy carries
                // specialTag too, so entries flagged earlier keep their flag when they move.
                for (; k > curRank; k--)
                {
                    highScores[k].Copy(highScores[k - 1]);
                }

                // Store the high score so you know which one to flash.
                highScores[curRank].score = newScore;
                highScores[curRank].shipMax = newShips;
                highScores[curRank].name = newName;
                highScores[curRank].gameSpeed = newGameSpeed;
                // Marks the new entry so it can be picked out for flashing. ClearSpecialTags
                // resets it.
                highScores[curRank].specialTag = true;
                highScores[curRank].difficultySetting = newDifficultyIndex;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void SaveGame(FileStream fs)
        {
            // Writes a title line and the entry count, then five lines per entry in this order:
            // name, score, shipMax, gameSpeed, difficultySetting. specialTag is not saved.
            // LoadGame must read in the same order.
            SaveLoad.AddTextLine(fs, "High Scores: " + scoreName + ", num");
            SaveLoad.AddTextLine(fs, highScores.Length.ToString());
            for (int i = 0; i < highScores.Length; i++)
            {
                SaveLoad.AddTextLine(fs, highScores[i].name);
                SaveLoad.AddTextLine(fs, highScores[i].score.ToString());
                SaveLoad.AddTextLine(fs, highScores[i].shipMax.ToString());
                SaveLoad.AddTextLine(fs, highScores[i].gameSpeed.ToString());
                SaveLoad.AddTextLine(fs, highScores[i].difficultySetting.ToString());
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void LoadGame(BinaryReader sr, PorkGame game)
        {
            bool hitEnd = false;

            // The title line's contents are discarded. Only its position in the stream matters.
            SaveLoad.ReadString(sr, ref hitEnd); // skip past save title.

            // The stored count becomes the new static table size, and InitHighScores then rebuilds
            // the array at that size before the entries are read into it.
            highScoresMax = SaveLoad.ReadIntInternational(sr);
            InitHighScores(game.Rand);

            for (int i = 0; i < highScores.Length; i++)
            {
                // Reads the five fields in the order SaveGame wrote them. A change to one method's
                // order must be matched in the other.
                highScores[i].name = SaveLoad.ReadString(sr, ref hitEnd);
                highScores[i].score = SaveLoad.ReadLongInternational(sr);
                highScores[i].shipMax = SaveLoad.ReadIntInternational(sr);
                highScores[i].gameSpeed = SaveLoad.ReadIntInternational(sr);
                highScores[i].difficultySetting = SaveLoad.ReadIntInternational(sr);
                // specialTag is not in the file, so loaded entries never flash.
                highScores[i].specialTag = false;
            }
        }
    }






    /// <summary>
    /// The LevelSelect menu is the high level program
    /// which takes user input to allow the player to 
    /// launch into specific game levels.
    /// 
    /// This version now offers a set of local game scores.
    /// From TV Woes
    /// </summary>
    public class ScoreMenu : MenuObj
    {
        /// <summary>
        /// Static and created only by the first constructor, so score tables survive across
        /// ScoreMenu instances and games.
        /// </summary>
        public static ScoreGroup[] scoreGroups = null;

        /// <summary>
        /// Indexed by group index. The constructor uses only the first three entries, since
        /// GAMER_TAG_CATEGORY.MAX is 3. DrawScoresNew also reads titleColors by scoreGroupIndex.
        /// </summary>
        static string[] scoreNames = { "Chilled", "Normal", "Serious", "Score Trek" };
        static Color[] titleColors = { Color.LightBlue, Color.LightGreen, Color.LightSalmon, Color.LightPink };

        static float trialAlpha = 0.3f; // trialmode stuff.
        /// <summary>
        /// DrawTrialMessage draws these as three centred lines over every group except index 0.
        /// </summary>
        static string[] trialMessage = { "Global Highscores", "are unavailable","on PC" };

        /// <summary>
        /// Rows per page. It sets the size of pageOfEntries and is the divisor when page counts are
        /// worked out.
        /// </summary>
        static int pageEntryMax = 10;
        /// <summary>
        /// Amount added to yPushAdd per DPad press or per unit of stick deflection. Draw applies
        /// yPushAdd as a vertical offset to every row.
        /// </summary>
        static float yPushAddSize = 5.0f;
        /// <summary>
        /// Paging input is ignored until currentStateTime passes this value after entering ACTIVE.
        /// </summary>
        static float minWaitTime = 0.5f;
        /// <summary>
        /// shipTimer counts up while the menu is not INACTIVE and drops back to 0 once it passes
        /// this value.
        /// </summary>
        static float shipLaunchTime = 1.0f;
        
        /// <summary>
        /// Assign through CurrentState rather than this field, so the timer reset and save side
        /// effects run.
        /// </summary>
        ScoreMenu.STATES currentState = STATES.INACTIVE;
        SpriteFont spriteFont;

        float alphaVal = 1.0f;

        int scoreGroupIndex = 0;
        int pageIndex = 0;
        float yPushAdd = 0.0f;
        /// <summary>
        /// Filled by game.LocalScores.fillPageFromFullList. Draw skips null slots.
        /// </summary>
        TopScoreEntry[] pageOfEntries = new TopScoreEntry[pageEntryMax];
        /// <summary>
        /// Set by Y or back input while on group index 2, and cleared again by DrawScoresNew in the
        /// GLOBAL case.
        /// </summary>
        bool showMyScore = false;

        float shipTimer = 0.0f;

        string saveStr = "Recording Data...";

        static Vector2 headScale = new Vector2(0.65f, 0.65f);

        Color titleColor = Color.White;
        string[] gamerTagCategoryStr = { "LOCAL", "FRIENDS", "GLOBAL" };

        string footerAll = "XBL Gold Accounts get Global. Press Up/Down to see more scores";
        string footerGlobal = "Press (Y) for your score. Press (B) to Exit. Max 1000 names.";
        string footer2 = "Press (B) to Exit";
        string head1 = "< LB/Left";
        string head2 = "RB/Right >";

        string header1 = "";
        string header2 = "";
        string header3 = "Loop";

        Vector2 pointScaleSmall = new Vector2(1.0f);
        Vector2 pointScale = new Vector2(1);
        Vector2 saveScale = new Vector2(0.5f);

        /// <summary>
        /// While drawTime is below this value, row heights are scaled by drawTime / lerpTime. At
        /// drawTime 0.2 the factor is 0.5, so rows sit at half their final height.
        /// </summary>
        static float lerpTime = 0.4f;
        float drawTime = 0.0f;

        /// <summary>
        /// MAX is the category count. It sizes scoreGroups and bounds the group-index wrap.
        /// </summary>
        enum GAMER_TAG_CATEGORY
        {
            LOCAL = 0,
            FRIENDS = 1,
            GLOBAL = 2,
            MAX = 3,
        }

        enum STATES
        {
            INACTIVE = 0,
            ACTIVE = 1,
            SAVE_START = 2,
            SAVING = 3,
        }

        #region Properties


        /// <summary>
        /// Every assignment resets currentStateTime to 0, even when the new state equals the old
        /// one. Entering SAVING unpauses the frame timer and immediately calls game.SaveGameData.
        /// Entering ACTIVE only unpauses. INACTIVE and SAVE_START have no side effects.
        /// </summary>
        ScoreMenu.STATES CurrentState
        {
            get { return currentState; }
            set
            {
                currentStateTime = 0f;
                currentState = value;

                switch (currentState)
                {
                    case ScoreMenu.STATES.SAVING:
                        {
                            game.FrameTimeAccess.Unpause();
                            game.SaveGameData();

                            break;
                        }
                    case ScoreMenu.STATES.ACTIVE:
                        {
                            game.FrameTimeAccess.Unpause();
                            break;
                        }
                }
            }
        }


        #endregion


        /// <summary>
        /// 
        /// </summary>
        public ScoreMenu(PorkGame newGame)
        {
            cycleTime = 3.0f;

            game = newGame;

            // Load highscore for the first time, only once.
            // This is so that scores can shift from game to game.
            if (scoreGroups == null)
            {
                scoreGroups = new ScoreGroup[(int)GAMER_TAG_CATEGORY.MAX];
                for (int i = 0; i < scoreGroups.Length; i++)
                {
                    // Group i takes scoreNames[i] and titleColors[i] and starts from
                    // InitHighScores' placeholder table.
                    scoreGroups[i] = new ScoreGroup(scoreNames[i], titleColors[i], game.Rand);
                }
            }

        }

        /// <summary>
        /// 
        /// </summary>
        public void InitHighScores()
        {
            // Resets every group to the placeholder table, replacing any loaded or earned scores.
            for (int i = 0; i < scoreGroups.Length; i++)
            {
                scoreGroups[i].InitHighScores(game.Rand);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClearSpecialTags(LevelController.GAME_TYPE gameType)
        {
            // The game type's numeric value is the group index, so it must be 0 to 2.
            scoreGroups[(int)gameType].ClearSpecialTags();
        }

        /// <summary>
        /// 
        /// </summary>
        public void StoreNewScore(string newName, long newScore, int newShips, int newDifficultyIndex,
            int newGameSpeed, int playerPadIndex, LevelController.GAME_TYPE gameType)
        {
            // Passes everything through to the group chosen by game type. The same 0 to 2 range
            // rule applies.
            scoreGroups[(int)gameType].StoreNewScore(newName, newScore, newShips, newDifficultyIndex,
                newGameSpeed, playerPadIndex);
        }
        
        /// <summary>
        /// 
        /// </summary>
        public void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
        {
            spriteFont = newFont;
        }

        /// <summary>
        /// 
        /// </summary>
        public void TurnOnSave()
        {
            // Unlike TurnOn, this leaves drawTime and cycleTimer as they are. The next Update
            // moves SAVE_START to SAVING, which runs the save, and the one after that moves to
            // ACTIVE.
            showMyScore = false;
            scoreGroupIndex = 0;
            pageIndex = 0;
            CurrentState = STATES.SAVE_START;
        }

        /// <summary>
        /// 
        /// </summary>
        public void TurnOn()
        {
            // Reset Data.
            showMyScore = false;
            // Resetting drawTime restarts the slide-in of the score rows.
            cycleTimer = 0;
            scoreGroupIndex = 0;
            pageIndex = 0;

            drawTime = 0.0f;

            // Going through the property also resets currentStateTime, which starts the exit and
            // paging delays.
            CurrentState = STATES.ACTIVE;
        }

        /// <summary>
        /// 
        /// </summary>
        public void TurnOff()
        {
            CurrentState = STATES.INACTIVE;
        }

        public bool Inactive()
        {
            return currentState == ScoreMenu.STATES.INACTIVE;
        }

        public void GameStarted()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public void Update(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads)
        {
            base.Update(frameTime);
            // Accumulated every frame. The CurrentState setter resets it on each transition.
            currentStateTime += frameTime.GetStepNoMod();

            if (currentState != STATES.INACTIVE)
            {
                shipTimer += frameTime.GetStepNoMod();
                if (shipTimer > shipLaunchTime)
                {
                    shipTimer = 0f;
                }
            }

            switch (currentState)
            {
                case STATES.ACTIVE:
                    {
                        UpdateOneSwitchCycle(frameTime);

                        // Glow stuff
                        bool glowSel = false;
                        // glowTime comes from the base class. Every slot advances by the unscaled
                        // frame step.
                        for (int i = 0; i < glowTime.Length; i++)
                        {
                            glowTime[i] += frameTime.GetStepNoMod();
                        }

                        bool backSelected = false;
                        // Any pad's B or Back counts, as do the Escape and B keys. The keyboard
                        // tests do not depend on i, so they are repeated once per pad.
                        for (int i = 0; i < pads.Length; i++)
                        {
                            if (GameObj.ButtonPressed(pads[i].Buttons.B, oldPads[i].Buttons.B) ||
                                GameObj.ButtonPressed(pads[i].Buttons.Back, oldPads[i].Buttons.Back) ||
                                GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape),
                                    game.lastKeyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape)) ||
                                GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.B),
                                    game.lastKeyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.B)))
                            {
                                backSelected = true;
                            }
                        }
                        // B, Back, Escape or a number key exits.
                        backSelected = backSelected || AnyValidNumberKey();

                        if (backSelected == true)
                        {
                            // A back press within the first 1.0 of ACTIVE is ignored. Once the
                            // state is set to INACTIVE, the later checks that require ACTIVE skip
                            // their changes for the rest of this frame.
                            if (currentState == STATES.ACTIVE && currentStateTime > 1.0f)
                            {
                                CurrentState = STATES.INACTIVE;
                                game.FrontMenuAccess.TurnOn();
                                game.LevelControllerAccess.SetMenuAfterHighScores();
                            }
                        }

                        // backSelected still holds the exit result at this point, so a back press
                        // also sets showMyScore on group index 2, just as Y does.
                        for (int i = 0; i < pads.Length; i++)
                        {
                            if (GameObj.ButtonPressed(pads[i].Buttons.Y, oldPads[i].Buttons.Y))
                            {
                                backSelected = true;
                            }
                        }

                        if (backSelected == true)
                        {
                            if (scoreGroupIndex == 2)
                            {
                                showMyScore = true;
                            }
                        }

                        // Joystick checks.
                        yPushAdd = 0;

                        // Runs over every pad. A DPad Up or Down sets yPushAdd outright, and
                        // otherwise stick Y is added. The stick is added once in each branch, so
                        // with stick Y at 0.5, size 5 and no DPad, the total is 2.5 + 2.5 = 5. A
                        // later pad's DPad overrides the sum built from earlier pads.
                        for (int i = 0; i < pads.Length; i++)
                        {
                            if (pads[i].DPad.Up == ButtonState.Pressed)
                            {
                                yPushAdd = yPushAddSize;
                            }
                            else
                            {
                                yPushAdd += yPushAddSize * pads[i].ThumbSticks.Left.Y;
                            }

                            if (pads[i].DPad.Down == ButtonState.Pressed)
                            {
                                yPushAdd = -yPushAddSize;
                            }
                            else
                            {
                                yPushAdd += yPushAddSize * pads[i].ThumbSticks.Left.Y;
                            }
                        }

                        backSelected = false;
                        for (int i = 0; i < pads.Length; i++)
                        {
                            // && binds tighter than ||. The test is therefore a DPad Down press,
                            // or the stick crossing below -minStickMagMenu on this frame.
                            if (GameObj.ButtonPressed(pads[i].DPad.Down, oldPads[i].DPad.Down) ||
                                (pads[i].ThumbSticks.Left.Y) < -minStickMagMenu &&
                                (oldPads[i].ThumbSticks.Left.Y) > -minStickMagMenu)
                            {
                                backSelected = true;
                            }
                        }

                        if (backSelected == true)
                        {
                            if (currentStateTime > minWaitTime && currentState == STATES.ACTIVE)
                            {
                                pageIndex++;

                                // Only group 0 uses game.LocalScores.Count. The other groups count
                                // as empty, so their page index always wraps back to 0.
                                int pageEntriesSize = 0;
                                if (scoreGroupIndex == 0)
                                {
                                    pageEntriesSize = game.LocalScores.Count; 
                                }
                                else
                                {
                                }

                                // Figure out the high page index.
                                int max = pageEntriesSize / pageEntryMax;
                                // Rounds the page count up. With 23 entries, 23/10 = 2 with
                                // remainder 3, giving 3 pages, so pageIndex 3 wraps to 0.
                                int num = pageEntriesSize % pageEntryMax;
                                if (num > 0) { max++; }

                                // Wrap around page index
                                if (pageIndex >= max)
                                {
                                    pageIndex = 0;
                                }
                            }
                        }

                        backSelected = false;
                        for (int i = 0; i < pads.Length; i++)
                        {
                            // Same rule as the Down test: a DPad Up press, or the stick crossing
                            // above minStickMagMenu on this frame.
                            if (GameObj.ButtonPressed(pads[i].DPad.Up, oldPads[i].DPad.Up) ||
                                (pads[i].ThumbSticks.Left.Y) > minStickMagMenu &&
                                (oldPads[i].ThumbSticks.Left.Y) < minStickMagMenu)
                            {
                                backSelected = true;
                            }
                        }

                        if (backSelected == true)
                        {
                            if (currentStateTime > minWaitTime && currentState == STATES.ACTIVE)
                            {
                                pageIndex--;
                                if (pageIndex < 0)
                                {
                                    int pageEntriesSize = 0;
                                    if (scoreGroupIndex == 0)
                                    {
                                        pageEntriesSize = game.LocalScores.Count;
                                    }
                                    else
                                    {
                                    }

                                    // Figure out the high page index.
                                    int max = pageEntriesSize / pageEntryMax;
                                    int num = pageEntriesSize % pageEntryMax;
                                    if (num > 0) { max++; }

                                    // Wraps to the last page. 23 entries give 3 pages, so
                                    // pageIndex becomes 2. With no entries, max is 0 and the index
                                    // comes out as -1, which the next check clamps to 0.
                                    pageIndex = max - 1;
                                    if (pageIndex < 0)
                                    {
                                        pageIndex = 0;
                                    }
                                }
                            }
                        }

                        // The Up flag is cleared here, so an Up press pages back and does not also
                        // move the group and reset the page to 0.
                        backSelected = false;
                        if (backSelected == true)
                        {
                            if (currentStateTime > minWaitTime && currentState == STATES.ACTIVE)
                            {
                                pageIndex = 0;

                                scoreGroupIndex--;
                                showMyScore = false;
                                if (scoreGroupIndex < 0)
                                {
                                    scoreGroupIndex = (int)GAMER_TAG_CATEGORY.MAX - 1; // highscore categories.
                                }
                            }
                        }

                        if (backSelected == true || glowSel == true)
                        {
                            if (currentStateTime > minWaitTime && currentState == STATES.ACTIVE)
                            {
                                pageIndex = 0;

                                scoreGroupIndex++;
                                showMyScore = false;

                                if (scoreGroupIndex >= (int)GAMER_TAG_CATEGORY.MAX) // highscore categories.
                                {
                                    scoreGroupIndex = 0;
                                }
                            }
                        }

                        break;
                    }
                case STATES.SAVE_START:
                    {
                        // A one-frame step. Setting SAVING here triggers the save inside the
                        // setter.
                        CurrentState = STATES.SAVING;
                        break;
                    }
                case STATES.SAVING:
                    {
                        // The frame after the save the menu becomes ACTIVE, which restarts
                        // currentStateTime.
                        CurrentState = STATES.ACTIVE;
                        break;
                    }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        void DrawSaveStr(SpriteBatch batch)
        {
            // The "Recording Data..." text is drawn only when the storage device is ready, so
            // nothing appears during a save without one.
            if (game.StorageDeviceReady())
            {
                GraphicsDevice graphicsDevice = game.GraphicsDevice;

                Vector2 drawPos = Vector2.Zero;
                drawPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.5f,
                    graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.30f);

                // Offset from the point at 50% of viewport width and 30% of height. The extra
                // Vector2.One below moves it one more pixel each way.
                drawPos += new Vector2(-100, 50);

                ShadowDrawString(batch, spriteFont, saveStr, drawPos + Vector2.One, saveScale, Color.White);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        void DrawScoresNew(SpriteBatch batch)
        {

            switch (scoreGroupIndex)
            {
                case (int)GAMER_TAG_CATEGORY.LOCAL:
                    {
                        // LOCAL and FRIENDS both fill the page from game.LocalScores. GLOBAL
                        // leaves pageOfEntries as it was last filled and only clears showMyScore.
                        game.LocalScores.fillPageFromFullList(pageIndex, pageOfEntries);
                        break;
                    }
                case (int)GAMER_TAG_CATEGORY.GLOBAL:
                    {
                        if (showMyScore)
                        {
                            showMyScore = false;
                        }
                        break;
                    }
                case (int)GAMER_TAG_CATEGORY.FRIENDS:
                    {
                        game.LocalScores.fillPageFromFullList(pageIndex, pageOfEntries);
                        break;
                    }
            }

            if (pageOfEntries == null) { return; }

            // Overwritten on every draw, so game.spriteFont replaces the font passed to
            // LoadContent.
            spriteFont = game.spriteFont;

            // Advances once per draw call. TurnOn resets it.
            drawTime += game.FrameTimeAccess.GetStepNoMod();

            float pageEntrySpace = 27.0f;

            GraphicsDevice graphicsDevice = game.GraphicsDevice;
            Vector2 drawPos = Vector2.Zero;

            float extraYOffset = 1f;
            // Stays at 1 once drawTime reaches lerpTime. Until then every Y position below is
            // scaled down toward the top of the screen.
            if (drawTime < lerpTime)
            {
                extraYOffset = (drawTime / lerpTime);
            }

            drawPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.25f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.15f * extraYOffset);

            Vector2 headScale = new Vector2(0.50f);
            string strHigh = "High Scores";
            // Centres the title on drawPos by subtracting half its measured size scaled by 0.5 on
            // both axes. For example, a 200x40 measurement shifts it by (50, 10).
            Vector2 titlePos = drawPos - 0.5f * game.spriteFontBitmap.MeasureString(strHigh) * headScale.X;
            ShadowDrawString(batch, game.spriteFontBitmap, strHigh, titlePos, headScale, titleColors[scoreGroupIndex]);

            drawPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.50f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.81f * extraYOffset);

            // The footer is shown only on groups other than LOCAL. It is centred horizontally at
            // 81% of viewport height, scaled by the slide-in factor.
            if (scoreGroupIndex != 0)
            {
                Vector2 lengthV = new Vector2(0.5f * pointScaleSmall.X * spriteFont.MeasureString(footerAll).X, 0.0f);
                ShadowDrawString(batch, spriteFont, footerAll,
                    MathHelp.RoundVector2(new Vector2(graphicsDevice.Viewport.Width * 0.50f, drawPos.Y) - lengthV),
                    pointScaleSmall, titleColor);
            }

            drawPos.Y += 25.0f;

            // Column anchors: rank is right-aligned to 10% of width, score is right-aligned to 20%
            // of width plus 200 pixels, and name starts at 55%. All start at 20% of height.
            Vector2 rankPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.1f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.2f * extraYOffset);

            drawPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.2f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.2f * extraYOffset);
            ShadowDrawString(batch, spriteFont, header1, drawPos + Vector2.One, pointScale, Color.White);

            Vector2 namePos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.55f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.2f * extraYOffset);

            // Format the number.
            string culture = "en-US";
            // A fixed en-US number format, so "N0" always gives comma grouping and no decimals.
            // 1234567 becomes "1,234,567" regardless of the device's culture.
            NumberFormatInfo provider = new System.Globalization.CultureInfo(culture).NumberFormat;

            drawPos.X += 200;
            string outStr;

            // Loop through the entries.
            int i = 0;

            Color scoreColor = Color.LightCyan;
            Color nameColor = Color.LightGoldenrodYellow;
            Vector2 yPush = new Vector2(0, yPushAdd);

            foreach (TopScoreEntry entry in pageOfEntries)
            {
                if (entry != null)
                {
                    // Each non-null entry advances all three columns before drawing, so the first
                    // row sits 27 pixels below the header. Null slots leave no gap.
                    rankPos.Y += pageEntrySpace;
                    drawPos.Y += pageEntrySpace;
                    namePos.Y += pageEntrySpace;

                    outStr = "(" + (entry.RankAtLastPageFill).ToString() + ")";
                    Vector2 scale = new Vector2(1);
                    // Right-aligns the rank text so it ends at rankPos, offset 6 pixels down to line
                    // up with the score row.
                    ShadowDrawString(batch, spriteFont, outStr, rankPos + new Vector2(0, 6) + yPush -
                        new Vector2(scale.X * spriteFont.MeasureString(outStr).X, 0),
                        scale, Color.Cyan);

                    outStr = entry.PlayerScore.ToString("N0", provider);

                    // Moves left by the scaled text width so every score ends at the same x.
                    Vector2 scoreDrawPos = drawPos - new Vector2(pointScale.X * spriteFont.MeasureString(outStr).X, 0)
                        + yPush;

                    ShadowDrawString(batch, spriteFont, outStr, scoreDrawPos,
                        pointScale, scoreColor);

                    ShadowDrawString(batch, spriteFont, entry.Gamertag, namePos + Vector2.One + yPush,
                        pointScale, nameColor);
                }
                i++;
            }

            drawPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.52f,
                graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.2f * extraYOffset);
            // header2 is drawn 100 pixels left of 52% of viewport width, on the header row.
            ShadowDrawString(batch, spriteFont, header2, drawPos + new Vector2(-100, 0), pointScale, Color.White);

            drawPos.X -= 20;

            i = 0;
            scoreColor = Color.Goldenrod;

            drawPos.Y += pageEntrySpace;
        }

        /// <summary>
        /// The new draw method that is mainly just a placeholder.
        /// </summary>
        void DrawTrialMessage(SpriteBatch batch)
        {
            // Lines are centred on half the viewport width, starting at y=200 and spaced 40 pixels
            // apart, at scale 0.4.
            Vector2 drawPos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width * 0.5f, 200 + 0);
            Vector2 stringSize;

            Vector2 headScale = new Vector2(0.40f);

            for (int i = 0; i < trialMessage.Length; i++)
            {
                string str = trialMessage[i];
                // Only the width is halved for centring. The y position is used as it is.
                stringSize = new Vector2(0.5f * headScale.X * game.spriteFontBitmap.MeasureString(str).X, 0.0f);

                ShadowDrawString(batch, game.spriteFontBitmap, str, drawPos - stringSize, headScale, Color.White);
                drawPos.Y += 40.0f;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            switch (currentState)
            {
                // During saving only the save text is drawn. The score table is hidden.
                case STATES.SAVE_START:
                case STATES.SAVING:
                    {
                        DrawSaveStr(batch);
                        break;
                    }
                case STATES.INACTIVE:
                // INACTIVE falls through to the same drawing as ACTIVE, so the table is still
                // drawn whenever Draw is called.
                case STATES.ACTIVE:
                    {
                        if (scoreGroupIndex != 0)
                        {
                            // Groups other than LOCAL use the reduced alpha value.
                            alphaVal = trialAlpha;
                        }
                        else
                        {
                            alphaVal = 1.0f;
                        }

                        // New
                        DrawScoresNew(batch);

                        // The trial message is drawn after the table, so it appears on top of it.
                        if (scoreGroupIndex != 0)
                        {
                            // New
                            DrawTrialMessage(batch);
                        }
                        break;
                    }
            }
        }

             
        /// <summary>
        /// Write; simplified version of LevelSelectMenu's SaveGame.
        /// </summary>
        public void SaveGame(FileStream fs)
        {
            // Setup what combos you've been.
            SaveLoad.AddTextLine(fs, "scoreGroups.Length");
            SaveLoad.AddTextLine(fs, scoreGroups.Length.ToString());
            for (int i = 0; i < scoreGroups.Length; i++)
            {
                scoreGroups[i].SaveGame(fs);
            }

        }

        /// <summary>
        /// Load Level data! Simplified version of LevelSelectMenu's Load.
        /// </summary>
        public void LoadGame(BinaryReader sr)
        {
            bool hitEnd = false;

            SaveLoad.ReadString(sr, ref hitEnd); // skip past save title.

            // The loop runs over the existing scoreGroups array. Each group then reads its own
            // entry count from its block and rebuilds its table at that size.
            int length = SaveLoad.ReadIntInternational(sr);
            for (int i = 0; i < scoreGroups.Length; i++)
            {
                scoreGroups[i].InitHighScores(game.Rand);
                scoreGroups[i].LoadGame(sr, game);
            }
        }

    }
}
