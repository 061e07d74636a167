using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// The game's title art on the front menu. It takes the same calls as TutorialDream and shares
/// its states, sway and drawing; only the sheet and cell differ: one 299x99 cell of
/// textures\title_name.
/// </summary>
public class TitleName : TutorialDream
{
    static SpriteSheet spriteSheet = null;

    public TitleName()
        : base()
    {
        cellWidth = 299;
        cellHeight = 99;
        // Centred origin, as TutorialDream. Launched at (170, 50), the art covers about x 21 to 320
        // and y 1 to 100 of the 640x400 screen: the top left, clear of the dream at (490, 100),
        // which starts at x 341.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
    }

    protected override void LoadAnims(ContentManager content)
    {
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\title_name"));
        }

        // A single cell.
        InitAnim((int)ANIMS.IDLE, true, 1, 1, new Point(0, 0), 1, spriteSheet);
    }
}
