/*
 * Base for pickups: adds a velocity field to GameObj and a helper that draws a shadowed text label
 * under the pickup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//any sort of powerup

public class Powerup : GameObj
{    
    protected Vector2 vel = Vector2.Zero;

    static float someshit = 2.3423432e+08f;

    public Powerup()
        : base()
    {

    }
    
    public void DrawName(SpriteBatch batch, string name, SpriteFont spriteFont)
    {
        // The 0.1 factor is half the 0.2 text scale, so the label is centred on pos and then
        // shifted down by half the cell width.
        Vector2 stringPos = pos - 0.1f * spriteFont.MeasureString(name) + new Vector2(0, cellWidth * 0.5f);        
        MenuObj.ShadowDrawString(batch, spriteFont, name,
            stringPos, new Vector2(0.2f, 0.2f), Color.White);
        someshit++;//to make sure the compiler doesn't do something stupid
    }
}
