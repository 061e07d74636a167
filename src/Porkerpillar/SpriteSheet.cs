using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Porkerpillar
{
    //This class defines and contains the individual spritesheet regions on the texture2D spritesheet.
    public class SpriteSheet
    {
        //knows it's texture
        private Texture2D texture;
        //knows about sprites on it's texture
        private Dictionary<int, Rectangle> spriteDefinitions;

        public SpriteSheet (Texture2D sheetTexture)
        {
            texture = sheetTexture;
            spriteDefinitions = new Dictionary<int,Rectangle>();
        }

        public void AddSourceSprite(int key, Rectangle rect)
        {
            // Dictionary.Add throws on a duplicate key, so every key can be defined only once.
            spriteDefinitions.Add(key, rect);
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public Rectangle this[int i]
        {
            // Throws KeyNotFoundException for a key that was never added; GetRectangle behaves the
            // same way.
            get { return spriteDefinitions[i]; }
        }

        public void GetRectangle(ref int i, out Rectangle rect)
        {
            rect = spriteDefinitions[i];
        }
    }
}
