/*
 * Holds three strings, a title, a rating and a description, which the constructor sets together
 * and which stay public and writable afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class AwardInfo
{
    public string title;
    public string rating;
    public string description;

    public AwardInfo(string newTitle, string newRating, string newDescription)
    {
        title = newTitle;
        rating = newRating;
        description = newDescription;
    }
}
