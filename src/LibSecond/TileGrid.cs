using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LibSecond
{


    /// <summary>
    /// TileGrid represents the appearance of a level
    /// </summary>
    public class TileGrid
    {

        // contents of the grid cells (tile ids) index with [x][y] coordinates
        private int[][] grid;

        // amount to offset these 
        private Vector2[][] gridOffsets;

        /// <summary>
        /// Per-cell extra scale added to the drawn scale. It is set at random in SetGridOffset or
        /// pulsed by ModScale.
        /// </summary>
        private float[][] randScale;

        // stored for looping - number of rows and columns
        private int[] gridLoopHoriz;
        private int[] gridLoopVert;

        // associated things
        private GraphicsDeviceManager graphics;
        private SpriteSheet sheet;
        private int width;                      /// # of horizonal tiles
        private int height;                     /// # of vertical tiles
        private int cellWidth;                  /// texels width
        private int cellHeight;                 /// texels height
        private Vector2 worldOffset;            /// offset from tile [0][0]
        private bool allowRandomOffsets = true;
        private Color layerColor = Color.White;

        // used for detecting when visibilty parameters change
        /// <summary>
        /// For looping or scrolling, the grid can have all the tiles be the same
        /// this way we don't have to change all the tiles
        /// </summary>
        private bool tilesAllSame = false;

        /// <summary>
        /// For looping, no random offsets, only update offseted array
        /// </summary>
        public bool AllowRandomOffsets { set { allowRandomOffsets = value; } }

        /// <summary>
        /// Variables that control visibility
        /// </summary>
        private bool visibilityChanged;
        /// <summary>
        /// In tile indices. Width and Height hold the last index.
        /// </summary>
        private Rectangle visibleTiles;

        // variables used for looping grid
        private Vector2 lastLoopCamPos;

        // values used for view transform
        private Vector2 cameraPos;
        /// <summary>
        /// Width of the random scale range, centred on zero.
        /// </summary>
        private static float randScaleStart = 0.3f;
        private static Random rand = new Random();
        private float zoomValue;
        private Vector2 scaleValue;
        private float rotationValue;
        private Matrix rotationMatrix;
        private Vector2 displaySize;

        /// <summary>
        /// returns number of of tiles across
        /// </summary>
        public int GridWidth { get { return width; } }
        
        /// <summary>
        /// returns number of tiles high
        /// </summary>
        public int GridHeight { get { return height; } }

        /// <summary>
        /// returns worldoffset of the grid
        /// </summary>
        public Vector2 WorldOffset { get { return worldOffset; } set { worldOffset = value; } }

        public bool TilesAllSame { set { tilesAllSame = value; } }

        // Constructor creates new TileGrid
        public TileGrid(int tileWidth,    /// width of each tile cell
                        int tileHeight,   /// height of each tile cell
                        int numXTiles,    /// number of horiz tiles
                        int numYTiles,    /// number of vert tiles
                        Vector2 offset,   /// tile [0][0] offset
                        SpriteSheet tileSheet,          /// Sprite Sheet
                        GraphicsDeviceManager graphicsComponent  /// gfx manager
                        )
        {
            #region Initial Checks
            // ensure valid graphics component
            if (graphicsComponent == null)
                throw new ArgumentNullException("graphicsComponent");
            #endregion
            
            // remember configuration
            graphics = graphicsComponent;
            sheet = tileSheet;
            width = numXTiles;
            height = numYTiles;
            cellWidth = tileWidth;
            cellHeight = tileHeight;
            worldOffset = offset;

            // set visibility variables
            visibleTiles = new Rectangle(0, 0, width, height);

            // fill grid that represents tile appearance
            grid = new int[width][];
            gridOffsets = new Vector2[width][];
            randScale = new float[width][];

            // Initialize all grid entries to zero, no random offsets
            for (int i = 0; i < width; i++)
            {
                grid[i] = new int[height];
                gridOffsets[i] = new Vector2[height];
                randScale[i] = new float[height];

                for (int j = 0; j < height; j++)
                {
                    grid[i][j] = 0;
                    gridOffsets[i][j] = Vector2.Zero;
                    randScale[i][j] = 0;
                }
            }

            // Initialize grid looping tiles 
            gridLoopHoriz = new int[width];
            for (int i = 0; i < width; i++)
            {
                gridLoopHoriz[i] = 0;
            }

            gridLoopVert = new int[height];
            for (int i = 0; i < height; i++)
            {
                gridLoopVert[i] = 0;
            }
            // Apply camera transform
            scaleValue = Vector2.One;
            zoomValue = 1.0f;
            // Goes through the setter so visibilityChanged is set and the first Draw computes
            // visibility.
            CameraPosition = Vector2.Zero;

            graphicsComponent.DeviceReset += new EventHandler<EventArgs>(OnGraphicsComponentDeviceReset);
            // Reads the back-buffer size now, so the graphics device must already exist. Later
            // resets refresh it through the handler.
            OnGraphicsComponentDeviceReset(this, new EventArgs());
        } // end constructor


        public void CopyForLoop(TileGrid srcGrid)
        {
            // Copies placement and the wrap anchor so this grid wraps in step with srcGrid. Tile
            // contents, tile scale and zoom are not copied.
            this.Position = srcGrid.Position;
            this.worldOffset = srcGrid.WorldOffset;
            this.rotationValue = srcGrid.rotationValue;
            this.CameraPosition = srcGrid.CameraPosition;
            this.lastLoopCamPos = srcGrid.lastLoopCamPos;
        }

        public void InitLooping()
        {
            // Anchors wrap tracking at the current camera, so wrapping counts movement from here.
            lastLoopCamPos = cameraPos;
            worldOffset = Vector2.Zero;
        }

        public void CenterWorldOffset()
        {
            // Uses the current TileScale, so set the scale first. E.g. 10 columns of 64 texels at
            // scale 1 give an X offset of 320.
            float useWidth = cellWidth * scaleValue.X;
            float useHeight = cellHeight * scaleValue.Y;
            worldOffset = new Vector2((width * 0.5f) * useWidth, (height * 0.5f) * useHeight);
        }

        /// <summary>
        /// Event to detect device resets, which leads to visibility changing
        /// </summary>
        private void OnGraphicsComponentDeviceReset(object sender, EventArgs e)
        {
            // Remember display size in case it changes
            displaySize.X = graphics.GraphicsDevice.PresentationParameters.BackBufferWidth;
            displaySize.Y = graphics.GraphicsDevice.PresentationParameters.BackBufferHeight;

            // Visibily changed with device resets
            visibilityChanged = true;
        }

        /// <summary>
        /// Property to handle setting camera position
        /// </summary>
        public Vector2 CameraPosition
        {
            set
            {
                cameraPos = value;
                visibilityChanged = true;
            }

            get { return cameraPos; }
        }

        /// <summary>
        /// Allow camera rotation
        /// </summary>
        public float CameraRotation
        {
            get { return rotationValue; }

            set
            {
                rotationValue = value;

                // Update rotationMatrix
                rotationMatrix = Matrix.CreateRotationZ(rotationValue);

                visibilityChanged = true;
            }
        }

        /// <summary>
        /// Camera zooms the view, 1.0 is normal
        /// </summary>
        public float CameraZoom
        {
            get { return zoomValue; }

            set
            {
                zoomValue = value;
                visibilityChanged = true;
            }
        }

        /// <summary>
        /// Set Color of tiles
        /// </summary>
        public Color Color
        {
            get
            {
                return layerColor;
            }
            set
            {
                layerColor = value;
            }
        }

        /// <summary>
        /// CellScale of tiles
        /// </summary>
        public Vector2 TileScale
        {
            get
            {
                return scaleValue;
            }
            set
            {
                scaleValue = value;
                visibilityChanged = true;
            }
        }

        /// <summary>
        /// Position of grid 
        /// </summary>
        public Vector2 Position
        {
            get { return worldOffset; }
            set
            {
                worldOffset = value;
                visibilityChanged = true;
            }
        }

        /// <summary>
        /// Set the tile at the given grid position
        /// </summary>
        public void SetTile(int xIndex, int yIndex, int tile)
        {
            grid[xIndex][yIndex] = tile;
            // Re-rolls the cell's offset and scale only if random offsets are allowed. Otherwise
            // the cell keeps what it had: zero for a new grid, or the values carried in by a
            // shift.
            SetGridOffset(xIndex, yIndex);
        }

        /// <summary>
        /// Set randomized offset and scale, depending on settings
        /// </summary>
        private void SetGridOffset(int xIndex, int yIndex)
        {
            // Set a random offset to make this display a bit more interesting
            if (allowRandomOffsets)
            {
                gridOffsets[xIndex][yIndex] = MathHelp.RandVector2(rand, 0.5f * cellWidth);
                // Random extra scale in [-0.15, 0.15) for randScaleStart 0.3. Draw adds it to the
                // tile's scale.
                randScale[xIndex][yIndex] = randScaleStart * (float)rand.NextDouble() - 0.5f * randScaleStart;
            }
        }

        /// <summary>
        /// Compute visible region in grid coords
        /// </summary>
        private void DetermineVisibility()
        {
            // visibily changes handled!
            visibilityChanged = false;

            // always update all, even if not visible
            visibleTiles.Width = (grid.Length - 1);
            // Reads grid[0], so the grid needs at least one column. Width and Height hold the last
            // index, not the count, and Draw iterates up to and including Right and Bottom.
            visibleTiles.Height = (grid[0].Length - 1);
            visibleTiles.X = 0;
            visibleTiles.Y = 0;

            // We determined tile visibility, but now let's scroll around
            CheckToLoop();
        }

        /// <summary>
        /// Check to loop. Based on camera position calculate what the offset is
        /// loop tiles that have scrolled of the tile grid and reset those
        /// </summary>
        private void CheckToLoop()
        {
            // Distance the camera has moved since the last wrap. Each call wraps at most one row
            // and one column, so a jump of several cells catches up over several visibility
            // updates.
            Vector2 offsetCamera = cameraPos - lastLoopCamPos;
            float useWidth = cellWidth * scaleValue.X;
            float useHeight = cellHeight * scaleValue.Y;

            // The camera moved more than one scaled cell up. Shifting the contents one row down
            // while lowering worldOffset by one cell keeps every kept tile at the same world
            // position. Only the bottom row is recycled to the top, with a fresh random offset.
            // E.g. cellHeight 64 at scale 0.5 gives useHeight 32; an offset of -40 wraps once and
            // leaves -8.
            if (offsetCamera.Y < -useHeight)
            // need to move one up
            {
                // save the last row and put it on the top
                if (!tilesAllSame)
                {
                    // With identical tiles, moving the whole layer one cell looks the same as
                    // wrapping a row, so contents, offsets and scales stay put.
                    for (int i = 0; i < gridLoopHoriz.Length; i++)
                    {
                        // Row buffer sized to the grid width. The row must be saved before the
                        // shift below overwrites it.
                        gridLoopHoriz[i] = grid[i][grid[0].Length - 1];
                    }
                        // Runs from the bottom so each row is read before it is overwritten.
                        for (int j = grid[0].Length - 1; j > 0; j--)
                        {   // Move down one row
                            for (int i = 0; i < grid.Length; i++)
                            {
                                grid[i][j] = grid[i][j - 1];
                                gridOffsets[i][j] = gridOffsets[i][j - 1];
                                randScale[i][j] = randScale[i][j - 1];
                            }
                        }
                        for(int i = 0; i < gridLoopHoriz.Length; i++)
                        {
                             grid[i][0] = gridLoopHoriz[i];
                             SetGridOffset(i, 0);
                        }
                        
                    } // end if not all the same tiles

                // Offset the world
                worldOffset.Y -= useHeight;
                // Moving the anchor by exactly one cell keeps the remainder, so the next wrap
                // triggers one cell further on.
                lastLoopCamPos.Y -= useHeight;
            }
            else if (offsetCamera.Y > useHeight)
            {
                // save the first row
                if (!tilesAllSame)
                {
                    for (int i = 0; i < gridLoopHoriz.Length; i++)
                    {
                        gridLoopHoriz[i] = grid[i][0];
                    }
                    // Runs from the top so each row is read before it is overwritten.
                    for (int j = 0; j < grid[0].Length - 1; j++)
                    {   // Move up one row
                        for (int i = 0; i < grid.Length; i++)
                        {
                            grid[i][j] = grid[i][j + 1];
                            gridOffsets[i][j] = gridOffsets[i][j + 1];
                            randScale[i][j] = randScale[i][j + 1];
                        }
                    }
                    for (int i = 0; i < gridLoopHoriz.Length; i++)
                    {
                        grid[i][grid[0].Length - 1] = gridLoopHoriz[i];
                        SetGridOffset(i, grid[0].Length - 1);
                    }
                } // end if not all the same in the tiles
                
                // Offset the world
                worldOffset.Y += useHeight;
                lastLoopCamPos.Y += useHeight;
            }

            // Same scheme horizontally, with gridLoopVert holding one column of height entries.
            if (offsetCamera.X < -useWidth)
            {
                // save the last column and put it on the left
                if (!tilesAllSame)
                {
                    for (int j = 0; j < gridLoopVert.Length; j++)
                    {
                        gridLoopVert[j] = grid[grid.Length-1][j];
                    }
                    // Runs from the right so each column is read before it is overwritten.
                    for (int i =  grid.Length - 1; i > 0; i--)
                    {   // Move right one column
                        for (int j = 0; j < grid[0].Length; j++)
                        {
                            grid[i][j] = grid[i - 1][j];
                            gridOffsets[i][j] = gridOffsets[i - 1][j];
                            randScale[i][j] = randScale[i - 1][j];
                        }
                    }
                    for (int j = 0; j < gridLoopVert.Length; j++)
                    {
                        grid[0][j] = gridLoopVert[j];
                        SetGridOffset(0, j);
                    }
                }

                // Offset the world
                worldOffset.X -= useWidth;
                lastLoopCamPos.X -= useWidth;
            }
            else if (offsetCamera.X > useWidth)
            {
                // save the first column
                if (!tilesAllSame)
                {
                    for (int j = 0; j < gridLoopVert.Length; j++)
                    {
                        gridLoopVert[j] = grid[0][j];
                    }
                    for (int i = 0; i < grid.Length - 1; i++)
                    {   // Move left one column
                        for (int j = 0; j < grid[0].Length; j++)
                        {
                            grid[i][j] = grid[i + 1][j];
                            gridOffsets[i][j] = gridOffsets[i + 1][j];
                            randScale[i][j] = randScale[i + 1][j];
                        }
                    }
                    for (int j = 0; j < gridLoopVert.Length; j++)
                    {
                        grid[grid.Length - 1][j] = gridLoopVert[j];
                        SetGridOffset(grid.Length - 1, j);
                    }
                }

                // Offset the world
                worldOffset.X += useWidth;
                lastLoopCamPos.X += useWidth;
            }


        } // end CheckToLoop


        public void ModScale(float spin, float scaleTime)
        {
            for (int i = visibleTiles.Left; i <= visibleTiles.Right; i++)
            {
                for (int j = visibleTiles.Top; j <= visibleTiles.Bottom; j++)
                {
                    // Overrides the random scale of every non-empty tile with one shared pulse
                    // between 0.44 and 0.56, so all tiles pulse together; e.g. scaleTime 0 gives
                    // 0.5.
                    if (grid[i][j] != 0)
                        randScale[i][j] = 0.5f + 0.06f * (float)System.Math.Sin(1.2f * scaleTime);
                }
            }

            // Writes the field directly, so unlike CameraRotation this neither rebuilds
            // rotationMatrix nor flags visibility.
            rotationValue = spin;
        }

        // Draw tiles
        public void Draw(SpriteBatch batch, Color drawColor)
        {
            Draw(batch, drawColor, scaleValue);
        }

        /// <summary>
        /// Visibility and wrapping are recomputed only after the camera, scale, position, rotation
        /// or display size changes. Wrapping always steps by TileScale, not useScale, so the two
        /// must match for tiles to stay aligned across a wrap.
        /// </summary>
        public void Draw(SpriteBatch batch, Color drawColor, Vector2 useScale)
        {
            // Update visibilty range if needed
            if (visibilityChanged)
                DetermineVisibility();

            // Center display
            float useWidth = cellWidth * useScale.X;
            float useHeight = cellHeight * useScale.Y;

            Vector2 drawCenter = new Vector2(displaySize.X / 2, displaySize.Y / 2);

            Rectangle srcRect = new Rectangle();

            Vector2 useScaleAll = Vector2.One;

            // Iterate through grid, only drawing visible tiles
            for (int x = visibleTiles.Left; x <= visibleTiles.Right; x++)
            {
                for (int y = visibleTiles.Top; y <= visibleTiles.Bottom; y++)
                {
                    int currGridValue = grid[x][y];
                    // Tile id 0 marks an empty cell and is never drawn. A new grid is all zeros.
                    if (currGridValue != 0)
                    {
                        // Compute draw position based on world offset, no camera                
                        Vector2 drawPos = Vector2.Zero;
                        drawPos.X = x * useWidth;
                        drawPos.Y = y * useHeight;

                        Vector2.Add(ref drawPos, ref gridOffsets[x][y], out drawPos);
                        Vector2.Add(ref drawPos, ref worldOffset, out drawPos);

                        // Apply camera offset, is mod free
                        Vector2.Subtract(ref cameraPos, ref drawPos, out drawPos);
                       
                        // Apply camera zoom
                         Vector2.Multiply(ref useScale, zoomValue, out useScaleAll);

                        // Draw
                        sheet.GetRectangle(ref grid[x][y], out srcRect);


                        // The origin is the tile's top-left corner, so rotation and scale pivot
                        // there. The per-tile scale is added to the zoomed scale, not multiplied
                        // with it: scale 1, zoom 2 and randScale 0.1 give 2.1 on both axes.
                        batch.Draw(sheet.Texture, drawCenter - drawPos, srcRect, drawColor,
                                    rotationValue, Vector2.Zero, useScaleAll + (randScale[x][y]) * Vector2.One, SpriteEffects.None, 0);
                    }
                }
            } // end iterate
        } // end Draw
    } // end class
}
