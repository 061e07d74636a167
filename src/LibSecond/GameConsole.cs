using Microsoft.Xna.Framework;

namespace LibSecond
{
    /// <summary>
    /// shows a string for prototype in game
    /// </summary>
   public class GameConsole
    {
        

        // for prototype show some string stuff
        private string drawText = null;
        // position of displayed text
        private Vector2 pos;


        /// <summary>
        /// Show some debug string
        /// </summary>
        public string ShowString
        {
            get
            {
                return drawText;
            }
            set
            {
                drawText = value;
                System.Console.WriteLine(drawText);
                // Every assignment restarts the countdown, even when the text is unchanged or
                // null.
                showTime = defaultShowTime;
            }
        }

        /// <summary>
        /// Shared by all instances.
        /// </summary>
        private static float defaultShowTime = 2000;
        private float showTime = 0;

        /// <summary>
        /// Creates a game console object
        /// </summary>
        /// <param name="newPos">where to display this text (upper left)</param>
        /// <param name="newColor">color of text</param>
        /// <param name="newFont">text style</param>
        /// <param name="newSquare">for drawing effect</param>
        public GameConsole(Vector2 newPos, Vector3 newColor, BitmapFont newFont, BEffect newSquare)
        {

            pos = newPos;
          
        }

        /// <summary>
        /// Draws the console text
        /// </summary>
        /// <param name="graphics">GraphicsDevice</param>
        /// <param name="ddraw">DebugDraw</param>
        public void Draw(GraphicsDeviceManager graphics, DebugDraw ddraw)
        {
            if (showTime > 0)
            {
            }
        }

        /// <summary>
        /// Updates showTime
        /// </summary>
        /// <param name="timeStep">FrameTime elapsed</param>
        public void Update(float timeStep)
        {
            // Debug text time
            if (showTime > 0)
            {
                // Counts down in the same units as defaultShowTime. It may go below zero, and
                // every check treats that as expired. E.g. 2000 with steps of 16 reaches zero
                // after 125 updates.
                showTime -= timeStep;
            }
        } // end Update
    } // end class
}
