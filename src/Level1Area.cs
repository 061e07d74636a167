/*
 * Sets up the first level area. The constructor fixes the order of the enemy chains and waves and
 * the total travel distance. LoadContent cuts the ground and cloud textures into sprite sheets and
 * tile grids. The update adds a repeating timer that restarts whenever play begins. Each override
 * calls the base LevelArea method first and only fills the inherited fields or adds to that
 * behaviour.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

public class Level1Area : LevelArea
{
    #region FIELDS

    /// <summary>
    /// Only the setter is overridden: entering PLAYING restarts addExtraTimer at zero, so its count
    /// begins with play.
    /// </summary>
    public override LevelArea.STATES CurrentState
    {
        set
        {
            base.CurrentState = value;
            if (currentState == STATES.PLAYING)
            {
                addExtraTimer = 0;
            }
        }
    }

    /// <summary>
    /// These values are sprite indices in the sheets built by LoadContent. Base through Base4 must
    /// stay consecutive, because the ground loop adds the band number to Base.
    /// </summary>
    public enum TileName
    {
        Empty,
        Base,
        Base2,
        Base3,
        Base4,
        Detail4,
        SoftDetail1,
        SoftDetail2,
        SoftDetail3,
        SoftDetail4,
        Rocks1,
        Rocks2,
        Rocks3,
        Rocks4,
        Clouds
    }

    public enum ExtraTileName
    {
        skip,
        Extra1,
        Extra2,
        Extra3,
        Extra4,
        Extra5,
        Extra6,
        Extra7,
        Extra8,
        MAX
    }

    static bool playTrack1 = true;

    /// <summary>
    /// Seconds counted while playing; the timer drops back to zero each time it passes
    /// addExtraTestTime.
    /// </summary>
    float addExtraTimer = 0.0f;
    float addExtraTestTime = 0.4f;
    #endregion FIELDS
    #region INIT

    /// <summary>
    /// Each chain added also adds one EnemyChainGroup.TravelDistance. The remaining 29 of the 50
    /// chain slots stay null.
    /// </summary>
    public Level1Area(PorkGame newGame, LevelController newController)
        : base(newGame, newController)
    {
        levelAreaName = "Console Graveyard";

        travelLevelDistance = 0.0f;

        chainControllers = new ChainController[50];

        int chainCount = 0;
        chainControllers[chainCount] = new EChain1A(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1B(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1C(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1B(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1NewBaby(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1C(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1D(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1E(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1C(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1F(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1NewBaby(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1D(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1F(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1G(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1F(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1B(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1NewBaby(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1H(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1I(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1D(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;
        chainControllers[chainCount] = new EChain1I(game);
        chainCount++;
        travelLevelDistance += EnemyChainGroup.TravelDistance;

        // Adds one more travel distance after the 21 chains, so the total is 22 times
        // EnemyChainGroup.TravelDistance.
        travelLevelDistance += 1.0f * EnemyChainGroup.TravelDistance;

        waveControllers = new WaveController[30];
        int currentIndex = 0;
        // startNewWaveTime is passed by reference to each wave constructor, so each one receives
        // the value left by the one before. Only 2 of the 30 wave slots are filled.
        float startNewWaveTime = 0;
        waveControllers[currentIndex] = new EC1A(game, ref startNewWaveTime);
        currentIndex++;
        waveControllers[currentIndex] = new EC1B(game, ref startNewWaveTime);
        currentIndex++;

        // Both sequences start at index 0, so that entry must be filled before these lines.
        waveIndex = 0;
        waveController = waveControllers[waveIndex];

        chainIndex = 0;
        chainController = chainControllers[chainIndex];

    }

    #endregion INIT

    #region UPDATE

    /// <summary>
    /// Always starts the same track. playTrack1 is static, so its flip is shared by every
    /// Level1Area.
    /// </summary>
    public override void PlayMusic()
    {
        game.StartTrack("Porkerpillar_track1", true);
        playTrack1 = !playTrack1;
    }

    public override void LoadContent(ContentManager content, GraphicsDeviceManager graphics)
    {
        base.LoadContent(content, graphics);

        Texture2D floorTexture = content.Load<Texture2D>(@"ground");
        Texture2D cloudTexture = content.Load<Texture2D>(@"clouds");

        cloudSheet = new SpriteSheet(cloudTexture);
        // The whole 1024 by 1024 cloud texture becomes one sprite, stored under the Clouds index.
        cloudSheet.AddSourceSprite((int)TileName.Clouds, new Rectangle(0, 0, 1024, 1024));

        groundSheet = new SpriteSheet(floorTexture);
        int camWidth = PorkGame.targetGraphicsWidth;
        int camHeight = PorkGame.targetGraphicsHeight;
        // Slices the ground texture into four screen-sized bands stacked vertically, where band i
        // starts at y = i times the screen height. With a height of 720, Base4 would start at
        // 2160.
        for (int i = 0; i < 4; i++)
        {
            groundSheet.AddSourceSprite((int)TileName.Base + i, new Rectangle(0, i * camHeight, camWidth, camHeight));
        }

        groundLayer = new TileGrid(camWidth, camHeight, 5, 1, Vector2.Zero, groundSheet, graphics);

        groundLayers = new TileGrid[4];


        // All four layers share the ground sheet and are drawn at groundLayerScale, untinted, with
        // identical tiles and no random offsets. The single groundLayer is tinted light gray
        // instead.
        for (int i = 0; i < groundLayers.Length; i++)
        {
            groundLayers[i] = new TileGrid(camWidth, camHeight, 5, 1, Vector2.Zero, groundSheet, graphics);
            groundLayers[i].TileScale = new Vector2(groundLayerScale);
            groundLayers[i].Color = Color.White;
            groundLayers[i].AllowRandomOffsets = false;
            groundLayers[i].TilesAllSame = true;
        }

        groundLayer.Color = Color.LightGray;
        groundLayer.AllowRandomOffsets = false;
        groundLayer.TilesAllSame = true;
    }
    public override void ActiveLevelUpdate(FrameTime frameTime)
    {
        base.ActiveLevelUpdate(frameTime);

        if (currentState == STATES.PLAYING)
        {
            // With steps of 1/60 second, the timer passes 0.4 after about 25 steps and wraps to
            // zero; nothing else happens on the wrap.
            addExtraTimer += frameTime.GetStep();

            if (addExtraTimer > addExtraTestTime)
            {
                addExtraTimer = 0;
            }
        }
    }

    public override void DrawGroundReg(SpriteBatch batch)
    {
        base.DrawGroundReg(batch);
    }
    #endregion UPDATE
}
