/*
 * Holds a string to draw, with its position, a colour (white unless given) and a scale (one unless
 * given).
 */
using Microsoft.Xna.Framework;

public class Text
{
    public string Str;
    public Vector2 Pos;
    public Color Color = Color.White;
    public Vector2 scale;

    public Text(Vector2 p, string s)
    {
        Pos = p;
        Str = s;
        scale = Vector2.One;
    }

    public Text(Vector2 p, string s, Color newColor, Vector2 newScale)
    {
        Pos = p;
        Str = s;
        Color = newColor;
        scale = newScale;
    }
}
